/*
 * Keeps the live enemies and their gib effects, loads one sprite sheet per enemy type when
 * constructed, and passes reset, checkpoint, draw and update calls on to each member. update steps
 * gibs first and then enemies, removing any whose delete flag is set after its own update, and
 * kills enemies that fall below the map. drawNormals and draw both visit enemies before gibs, so
 * in each pass gibs are drawn after the enemies.
 */
using System.Collections.Generic;
using Sprites;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DorreLio
{
    class EnemyManager
    {
        /// <summary>
        /// Indexed by the integer value of EnemyType, and the constructor fills slots 0 to 3, so
        /// GetSpriteSheet needs the cast of the type to land in that range.
        /// </summary>
        protected SpriteSheet[] spriteSheets;

        public List<Enemy> enemies { get; private set; }
        public List<EnemyGib> gibs { get; private set; }

        public EnemyManager()
        {
            this.enemies = new List<Enemy>();
            this.gibs = new List<EnemyGib>();
            this.spriteSheets = new SpriteSheet[4];

            this.spriteSheets[3] = Global.gameProperties.content.Load<SpriteSheet>("enemies/climber_frames");
            this.spriteSheets[2] = Global.gameProperties.content.Load<SpriteSheet>("enemies/flyer_frames");
            this.spriteSheets[1] = Global.gameProperties.content.Load<SpriteSheet>("enemies/pacer_frames");
            this.spriteSheets[0] = Global.gameProperties.content.Load<SpriteSheet>("enemies/walker_frames");

            // LoadContent runs only after all four Load calls, so every slot must already be
            // filled; a null entry would throw here.
            foreach(SpriteSheet spriteSheet in spriteSheets)
            {
                spriteSheet.LoadContent(Global.gameProperties.content);
            }
        }

        public SpriteSheet GetSpriteSheet(EnemyType type)
        {
            return this.spriteSheets[(int)type];
        }

        public void clear()
        {
            this.enemies.Clear();
            this.gibs.Clear();
        }

        public void addEnemy(Enemy enemy)
        {
            this.enemies.Add(enemy);
        }

        public void removeEnemy(Enemy enemy)
        {
            this.enemies.Remove(enemy);
        }

        /// <summary>
        /// Unlike clear, the enemy list is kept and each enemy restores itself; gibs are dropped
        /// either way.
        /// </summary>
        public void reset()
        {
            foreach (Enemy enemy in this.enemies)
            {
                enemy.reset();
            }
            this.gibs.Clear();
        }


        /// <summary>
        /// Each enemy restores from the checkpoint and leftover gibs are discarded; saveCheckpoint
        /// stores nothing for gibs.
        /// </summary>
        public void loadCheckpoint(Checkpoint checkpoint)
        {
            for (int i = 0; i < enemies.Count; i++)
            {
                enemies[i].loadCheckpoint(checkpoint);
            }
            gibs.Clear();
        }

        public void saveCheckpoint(Checkpoint checkpoint)
        {
            for (int i = 0; i < enemies.Count; i++)
            {
                enemies[i].saveCheckpoint(checkpoint);
            }
        }

        public void drawNormals(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < enemies.Count; i++)
            {
                enemies[i].drawNormal(spriteBatch);
            }
            foreach (EnemyGib gib in this.gibs)
            {
                gib.drawNormal(spriteBatch);
            }
        }

        public void draw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < enemies.Count; i++)
            {
                enemies[i].draw(spriteBatch);
            }
            foreach (EnemyGib gib in this.gibs)
            {
                gib.draw(spriteBatch);
            }
        }

        public void update(MyGameTime gameTime)
        {
            // Walking backwards lets RemoveAt(i) run without shifting entries that have not yet
            // been visited.
            for (int i = gibs.Count - 1; i >= 0; i--)
            {
                this.gibs[i].update(gameTime);
                if (this.gibs[i].delete)
                {
                    this.gibs.RemoveAt(i);
                }
            }
            for (int i = enemies.Count - 1; i >= 0; i--)
            {
                enemies[i].update(gameTime);
                // An enemy whose Y exceeds the map height times 64 is killed with false and null,
                // and the delete check below then runs on it in the same pass.
                if (enemies[i].position.Y > Global.gameState.level.currentMap.height * 64) { this.enemies[i].kill(false, null); }
                if (enemies[i].delete)
                {
                    enemies.RemoveAt(i);
                }
            }
        }
    }
}
