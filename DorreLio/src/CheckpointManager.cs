/*
 * Tracks every checkpoint of a level and, in the order they were touched, the ones the player has
 * reached. Each call to checkPlayerCheckpointCollision marks newly touched checkpoints as reached
 * and has the game state save into them. loadLastCheckpoint then restores the most recently
 * reached one, or resets the game state when none has been reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Talmevik;

namespace DorreLio
{
	///<summary>
	///Manager keeping track of the input and of the checkpoints.
	///</summary>
	class CheckpointManager
	{
        // The checkpoints that this level has
		private List<Checkpoint> checkpointList;
        // Checkpoints that have been reached
		private List<Checkpoint> checkpointsReached;

        public CheckpointManager()
        {
            checkpointList = new List<Checkpoint>();
            checkpointsReached = new List<Checkpoint>();
        }

        public void addCheckpoint(Checkpoint checkpoint)
        {
            checkpointList.Add(checkpoint);
        }

		public void loadLastCheckpoint()
		{
            if (isCheckpointReached())
            {
                // The last entry is the most recently reached checkpoint, because entries are only
                // ever appended.
                Global.gameState.loadCheckpoint(checkpointsReached[checkpointsReached.Count - 1]);
            }
            else
            {
                Global.gameState.reset();
            }
		}

        public bool isCheckpointReached()
        {
            return !(checkpointsReached.Count == 0);
        }

        /// <summary>
        /// Forgets both lists without clearing the checkpoints' saved records, unlike reset.
        /// </summary>
        public void clear()
        {
            checkpointsReached.Clear();
            checkpointList.Clear();
        }

        /// <summary>
        /// Clears the saved records of reached checkpoints only and marks them all unreached; the
        /// level's checkpoint list is kept.
        /// </summary>
        public void reset()
        {
            for (int i = 0; i < checkpointsReached.Count; i++)
            {
                checkpointsReached[i].reset();
            }
            checkpointsReached.Clear();
        }

        public void checkPlayerCheckpointCollision()
        {
            for (int i = 0; i < checkpointList.Count; i++)
            {
                // The Contains test means each checkpoint is saved once, on first touch, until
                // reset or clear empties the reached list.
                if (checkpointList[i].Intersects(Global.gameState.player.getBounds()) && !checkpointsReached.Contains(checkpointList[i]))
                {
                    checkpointsReached.Add(checkpointList[i]);
                    // Save the checkpoint since it was just reached
                    Global.gameState.saveCheckpoint(checkpointList[i]);
                }
            }
        }
    }
}
