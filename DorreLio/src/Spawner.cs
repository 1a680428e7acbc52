/*
 * Map object that spawns enemies of one type at a fixed position on a timer while switched on. A
 * reference count set by switches and the default toggle decides whether the timer runs. Spawned
 * enemies are tracked as children so the spawner can cap their number, free a slot when one dies,
 * remove them on reset and save or restore them with checkpoints.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Tilesets;
using Talmevik;
using MapLoader;

namespace DorreLio
{
    class Spawner : Target
    {
        public Vector2 position;
        MapLoader.EnemyType enemyType;
        int maxChildren;
        float interval;
        bool startsLeft;

        bool mDefToggle;
        /// <summary>
        /// Setting this to true also counts as one switch-on, so a default-on spawner starts active
        /// before reset runs.
        /// </summary>
        public bool defaultToggle { set { mDefToggle = value; if (value) onRefs++; } get { return mDefToggle; } }
        /// <summary>
        /// Number of active switch-ons; the spawn timer runs only while it is above 0.
        /// </summary>
        int onRefs;
        /// <summary>
        /// Countdown to the next spawn attempt.
        /// </summary>
        public TimeSpan toNext = TimeSpan.Zero;

        /// <summary>
        /// Live spawned enemies; the count is checked against maxChildren.
        /// </summary>
        List<Enemy> children = new List<Enemy>();

        /// <summary>
        /// The first spawn comes one full interval after creation.
        /// </summary>
        public Spawner(Vector2 position, MapLoader.EnemyType enemyType, float interval, int maxChildren, bool startsLeft)
        {
            this.position = position;
            this.enemyType = enemyType;
            this.maxChildren = maxChildren;
            this.interval = interval;
            this.startsLeft = startsLeft;
            toNext = TimeSpan.FromSeconds(interval);
        }

        /// <summary>
        /// Does nothing when the child cap is reached or a 64x64 box at the spawn position overlaps
        /// solid level geometry.
        /// </summary>
        public void SpawnEnemy()
        {
            if (children.Count >= maxChildren)
            {
                return;
            }
            if (Global.gameState.level.checkCollidesSolid(new Rectangle((int)position.X, (int)position.Y, 64, 64)))
            {
                return;
            }

            Enemy child = makeEnemy(enemyType);
            children.Add(child);
            child.OnDeath += OnChildDeath;

            Global.gameState.enemies.addEnemy(child);
        }

        /// <summary>
        /// Each type moves at 100 units per second, negative for leftward starts; a Climber takes
        /// its speed as a horizontal vector.
        /// </summary>
        private Enemy makeEnemy(MapLoader.EnemyType type)
        {
            Enemy child = null; //will never actually be null because we're using an enum type

            int dir = startsLeft ? -1 : 1;

            switch (type)
            {
                case MapLoader.EnemyType.Climber:
                    child = new Climber((int)position.X, (int)position.Y, new Vector2(100 * dir, 0));
                    break;
                case MapLoader.EnemyType.Walker:
                    child = new Walker((int)position.X, (int)position.Y, 100 * dir);
                    break;
                case MapLoader.EnemyType.Pacer:
                    child = new Pacer((int)position.X, (int)position.Y, 100 * dir);
                    break;
                case MapLoader.EnemyType.Flyer:
                    child = new Flyer((int)position.X, (int)position.Y, 100 * dir);
                    break;
            }

            return child;
        }

        /// <summary>
        /// Subscribed to each child's OnDeath; removing the child frees a slot under the cap.
        /// </summary>
        public void OnChildDeath(Enemy e)
        {
            children.Remove(e);
            e.delete = true; //enemy will be deleted next timestep
        }

        /// <summary>
        /// The timer resets after every attempt, even a blocked one; with interval 2 a blocked
        /// spawn is next tried 2 s later.
        /// </summary>
        public void Update(MyGameTime gameTime)
        {
            if (onRefs > 0)
            {
                toNext -= gameTime.ElapsedGameTime;
                if (toNext <= TimeSpan.Zero)
                {
                    SpawnEnemy();
                    toNext = TimeSpan.FromSeconds(interval);
                }
            }
        }

        /// <summary>
        /// Restores onRefs to 1 or 0 from defaultToggle, whatever switches did, and removes every
        /// child from the game's enemy list.
        /// </summary>
        public void reset()
        {
            if (defaultToggle)
            {
                onRefs = 1;
            }
            else
            {
                onRefs = 0;
            }
            toNext = TimeSpan.FromSeconds(interval);
            foreach (Enemy e in children)
            {
                Global.gameState.enemies.removeEnemy(e);
            }
            children.Clear();
        }

        /// <summary>
        /// Saves the switch count, the timer and one data entry per child.
        /// </summary>
        public void saveCheckpoint(Checkpoint checkpoint)
        {
            Spawner_CheckpointData spawnerData = new Spawner_CheckpointData();
            spawnerData.onRefs = onRefs;
            spawnerData.toNext = toNext;
            spawnerData.numberOfChildren = children.Count;
            foreach (Enemy e in children)
            {
                spawnerData.saveEnemy(e.createEnemyData());
            }
            checkpoint.saveSpawner(spawnerData);
        }

        /// <summary>
        /// Each loadEnemy call reads the next saved enemy, rebuilds it through makeEnemy and hooks
        /// its death event again.
        /// </summary>
        public void loadCheckpoint(Checkpoint checkpoint)
        {
            Spawner_CheckpointData spawnerData = checkpoint.loadSpawner();
            onRefs = spawnerData.onRefs;
            toNext = spawnerData.toNext;
            for (int i = 0; i < spawnerData.spawnedEnemyList.Count; i++)
            {
                Enemy_CheckpointData enemyData = spawnerData.loadEnemy();
                Enemy childEnemy = makeEnemy(enemyData.type);
                childEnemy.loadEnemyData(enemyData);
                children.Add(childEnemy);
                childEnemy.OnDeath += OnChildDeath;

                Global.gameState.enemies.addEnemy(childEnemy);
            }
        }

        /// <summary>
        /// Switch-ons are counted, so two setOn calls need two setOff calls before spawning stops.
        /// </summary>
        public void setOn()
        {
            onRefs++;
        }

        public void setOff()
        {
            onRefs--;
        }

        /// <summary>
        /// Spawns at once, ignoring the timer but not the cap or the collision check.
        /// </summary>
        public void bounce()
        {
            SpawnEnemy();
        }
    }
}
