/*
 * Stores one checkpoint's snapshot of level state: run time, flashes used, and one queue each of
 * moving-platform, enemy, button and spawner records, where each spawner record holds its own
 * queue of spawned enemies. Saving enqueues records in call order. Each load dequeues the oldest
 * record and enqueues it again, so loads walk the records in save order and, after as many loads
 * as saves, leave the queue as it was, ready to reload the same checkpoint. Loads must match saves
 * in order and count per queue, and a load on an empty queue throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Talmevik;
using Tilesets;

namespace DorreLio
{
	class Checkpoint
	{
        /// <summary>
        /// The area the player must overlap to reach this checkpoint; Intersects defers to it.
        /// </summary>
        TileGroup shape;

        /// <summary>
        /// Public snapshot fields that this class never assigns.
        /// </summary>
        public TimeSpan Level_runTime;
        public int Level_flashesUsed;

        public Queue<MovingPlatform_CheckpointData> movPlatList;
        public Queue<Enemy_CheckpointData> enemyList;
        public Queue<Button_CheckpointData> buttonList;
        public Queue<Spawner_CheckpointData> spawnerList;

        // The position that a checkpoint will be recorded
        Vector2 position;

        public Checkpoint(TileGroup shape)
        {
            this.shape = shape;

            // Position is the first known point in this checkpoint
            position = shape.position + (new Vector2(64, 64) * shape.pointPosition);

            movPlatList = new Queue<MovingPlatform_CheckpointData>();
            enemyList = new Queue<Enemy_CheckpointData>();
            buttonList = new Queue<Button_CheckpointData>();
            spawnerList = new Queue<Spawner_CheckpointData>();
        }

        public Vector2 getPosition()
        {
            return position;
        }

        public bool Intersects(Rectangle box)
        {
            return shape.Intersects(box);
        }

        /// <summary>
        /// Empties every record queue but keeps the shape, the position and the two level fields,
        /// so the checkpoint can be saved into again.
        /// </summary>
        public void reset()
        {
            movPlatList.Clear();
            enemyList.Clear();
            buttonList.Clear();
            spawnerList.Clear();
        }

        public void saveMovingPlatform(MovingPlatform_CheckpointData mpData)
        {
            movPlatList.Enqueue(mpData);
        }

        /// <summary>
        /// Rotates the queue instead of consuming it: with records A and B saved, successive loads
        /// return A, B, A, B.
        /// </summary>
        public MovingPlatform_CheckpointData loadMovingPlatform()
        {
            MovingPlatform_CheckpointData ret = movPlatList.Dequeue();
            movPlatList.Enqueue(ret);
            return ret;
        }

        public void saveEnemy(Enemy_CheckpointData enemyData)
        {
            enemyList.Enqueue(enemyData);
        }

        public Enemy_CheckpointData loadEnemy()
        {
            Enemy_CheckpointData ret = enemyList.Dequeue();
            enemyList.Enqueue(ret);
            return ret;
        }

        public void saveButton(Button_CheckpointData buttonData)
        {
            buttonList.Enqueue(buttonData);
        }

        public Button_CheckpointData loadButton()
        {
            Button_CheckpointData ret = buttonList.Dequeue();
            buttonList.Enqueue(ret);
            return ret;
        }

        public void saveSpawner(Spawner_CheckpointData spawnerData)
        {
            spawnerList.Enqueue(spawnerData);
        }

        public Spawner_CheckpointData loadSpawner()
        {
            Spawner_CheckpointData ret = spawnerList.Dequeue();
            spawnerList.Enqueue(ret);
            return ret;
        }
    }

    class MovingPlatform_CheckpointData
    {
        public Vector2 position;
        public PlatformWaypoint current;
        public int onRefs;
        public bool stopAtNextWaypoint;
    }

    class Enemy_CheckpointData
    {
        public MapLoader.EnemyType type;

        public Vector2 position;
        public Vector2 velocity;
        public bool alive;

        public bool falling;
        public float rotation;
        public int thisRotation;
        public int nextRotation;

        public int width;
        public int height;
    }

    class Button_CheckpointData
    {
        public bool isPressed;
        public bool isOn;
    }

    class Spawner_CheckpointData
    {
        public int onRefs;
        public TimeSpan toNext;
        public int numberOfChildren;

        /// <summary>
        /// Enemies created by this spawner, saved and loaded with the same rotate-on-load scheme as
        /// Checkpoint's queues.
        /// </summary>
        public Queue<Enemy_CheckpointData> spawnedEnemyList;

        public Spawner_CheckpointData()
        {
            spawnedEnemyList = new Queue<Enemy_CheckpointData>();
        }

        public void saveEnemy(Enemy_CheckpointData enemyData)
        {
            spawnedEnemyList.Enqueue(enemyData);
        }

        public Enemy_CheckpointData loadEnemy()
        {
            Enemy_CheckpointData ret = spawnedEnemyList.Dequeue();
            spawnedEnemyList.Enqueue(ret);
            return ret;
        }
    }
}
