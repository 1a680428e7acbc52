/*
 * Holds the shared game objects and flags that other code reaches through Global.gameState, and
 * drives them together. reset returns each listed subsystem to its start state. clear empties
 * enemies, pop-ups, checkpoints and messages. saveCheckpoint and loadCheckpoint store and restore
 * the parts that take part in checkpoints.
 */
using Microsoft.Xna.Framework;
using Talmevik;

namespace DorreLio {
	class GameState {
		public Level level;
		public Joan player;
		public Charles ai;
		public PlayerGib gib;
		public EnemyManager enemies;
		public Camera camera;
		public ButtonManager buttons;
		public CheckpointManager checkpoints;
		public PopUpManager popUpManager;
		public ScreenFader screenFader;
		public Controls controlManager;
		public MenuBackground menubg;

		public bool game_wait;
		public bool game_win;
		public bool game_win_special;
		
		public bool level_loading;

		public Vector2 gravityPlayer = new Vector2(0, 18f);
        public Vector2 gravity = new Vector2(0, 700f);

		/// <summary>
		/// Unlike loadCheckpoint, this also clears game_win_special.
		/// </summary>
		public void reset() {
            checkpoints.reset();
			ScreenFlash.reset();
			level.reset();
			player.reset();
			if (ai != null) ai.reset();
			enemies.reset();
			buttons.reset();
			camera.reset();
			gib = null;
			popUpManager.init();
			MapManager.Reset();
			Particles.Reset();
			PlayerMessager.Reset();
			game_wait = false;
			game_win = false;
			game_win_special = false;
			Cutscene.Reset();
		}

		public void clear()
		{
			this.gib = null;
			this.enemies.clear();
			this.popUpManager.clear();
			checkpoints.clear();
			PlayerMessager.Clear();
			PlayerMessager.Show();
		}

		/// <summary>
		/// Writes level, enemy, spawner and button state into the checkpoint. Player and camera
		/// only read from it, in loadCheckpoint.
		/// </summary>
		public void saveCheckpoint(Checkpoint checkpoint) {
			level.saveCheckpoint(checkpoint);
			enemies.saveCheckpoint(checkpoint);
			foreach (Spawner spawner in level.currentMap.spawners)
				spawner.saveCheckpoint(checkpoint);
			buttons.saveCheckpoint(checkpoint);
		}

		public void loadCheckpoint(Checkpoint checkpoint) {
			ScreenFlash.reset();
			level.loadCheckpoint(checkpoint);
			player.loadCheckpoint(checkpoint);
			// Spawners are reset before enemies are restored, and they get their saved state only
			// after enemies.loadCheckpoint. Each spawner's restore therefore starts from its reset
			// state.
			foreach (Spawner spawner in level.currentMap.spawners)
				spawner.reset();
			enemies.loadCheckpoint(checkpoint);
			foreach (Spawner spawner in level.currentMap.spawners)
				spawner.loadCheckpoint(checkpoint);
			buttons.loadCheckpoint(checkpoint);
			camera.loadCheckpoint(checkpoint);
			gib = null;
			popUpManager.init();
			game_wait = false;
			game_win = false;
		}
	}
}
