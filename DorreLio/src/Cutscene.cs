/*
 * Runs scripted scenes as a step machine and draws black letterbox bars above and below the screen
 * while they play. Enter marks the game state as won, stores the scene id and sets frame to -1. On
 * each Update, once the wait timer has run out (and, after a key wait, once menu_enter is
 * reported), frame goes up by one and the step method for that scene runs the matching case, which
 * usually sets the next wait. The bars ease between hidden and full over letterboxTime seconds, so
 * most scenes spend their first step waiting that long. Some scenes end with Exit, others by
 * ending the level.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorreLio
{
    internal static class Cutscene
    {
        /// <summary>
        /// Scene ids passed to Enter and matched in Update's switch; an id with no case still
        /// counts frames but does nothing.
        /// </summary>
        public const int CUTSCENE_OBLIVION_START = 1;
        public const int CUTSCENE_OBLIVION_WIN = 2;
        public const int CUTSCENE_OBLIVION_LOSE = 3;
        public const int CUTSCENE_APPROACH = 4;
        public const int CUTSCENE_OBLIVION_DIE = 5;

        /// <summary>
        /// Full bar height in virtual pixels; Draw scales it by currentLetterboxPos.
        /// </summary>
        private const int letterboxHeight = 45;
        /// <summary>
        /// Seconds for the bars to slide fully in or out, and the length of the first wait in most
        /// scenes.
        /// </summary>
        private const double letterboxTime = 1.2;
        /// <summary>
        /// Time left before the next step; counted down in Update and replaced by WaitTime.
        /// </summary>
        private static TimeSpan waitTime;
        /// <summary>
        /// When set, the next step waits for menu_enter once the timer has run out; key waits set
        /// no timer, so the timer has usually already expired.
        /// </summary>
        private static bool waitKey;

        private static bool cutsceneActive = false;
        private static int currentCutscene = 0;
        /// <summary>
        /// 0 means no bars and 1 means full height; it moves by elapsed seconds / letterboxTime per
        /// update.
        /// </summary>
        private static double currentLetterboxPos = 0.0;

        /// <summary>
        /// Index of the step being run in the active scene's switch.
        /// </summary>
        private static int frame;

        /// <summary>
        /// Returns true if a cutscene is currently playing.
        /// </summary>
        public static bool CutsceneActive
        {
            get
            {
                return cutsceneActive;
            }
        }

        /// <summary>
        /// Enters a cutscene.
        /// </summary>
        /// <param name="cutscene">The cutscene to start.</param>
        public static void Enter(int cutscene)
        {
            // Update only runs steps while game_win_special is true, so both flags are raised here
            // and cleared in Exit.
            Global.gameState.game_win = true;
            Global.gameState.game_win_special = true;

            cutsceneActive = true;
            currentCutscene = cutscene;
            // Starts at -1 so the first frame++ in Update runs case 0; waitTime is not changed
            // here, and after Exit or Reset it is zero, so case 0 runs on the next Update.
            frame = -1;
        }

        /// <summary>
        /// The cutscene has ended, go back to game.
        /// </summary>
        public static void Exit()
        {
            Global.gameState.game_win = false;
            Global.gameState.game_win_special = false;

            cutsceneActive = false;
            // Clears the timer and key wait so a later Enter does not inherit a pending wait.
            waitTime = TimeSpan.Zero;
            waitKey = false;

            // Just in case.
            PlayerMessager.Reset();
        }

        /// <summary>
        /// Resets things to the start of the level.
        /// </summary>
        public static void Reset()
        {
            // Unlike Exit, this leaves the game_win flags and PlayerMessager as they are; the bars
            // then ease out in Update because no scene is active.
            cutsceneActive = false;
            waitTime = TimeSpan.Zero;
            waitKey = false;
        }

        /// <summary>
        /// Updates the cutscene.
        /// </summary>
        /// <param name="gameTime"></param>
        public static void Update(MyGameTime gameTime)
        {
            // Example at 60 updates per second: 0.0167 / 1.2 is about 0.0139 per update, so the
            // bars take about 72 updates to open or close.
            if (currentLetterboxPos > 0 && !CutsceneActive)
            {
                currentLetterboxPos -= gameTime.ElapsedGameTime.TotalSeconds / letterboxTime;
                if (currentLetterboxPos < 0)
                    currentLetterboxPos = 0;
            }

            if (currentLetterboxPos < 1 && CutsceneActive)
            {
                currentLetterboxPos += gameTime.ElapsedGameTime.TotalSeconds / letterboxTime;
                if (currentLetterboxPos > 1)
                    currentLetterboxPos = 1;
            }

            // The letterbox above keeps easing even with no scene running; everything below needs
            // both the flag and an active scene.
            if (!Global.gameState.game_win_special || !cutsceneActive)
                return;

            if (Global.gameState.player.GetForcedRun)
            {
                // Additional trick to prevent player from recovering if they're outside the map
                if (Global.gameState.ai != null && Global.gameState.player.position.X >= Global.gameState.level.currentMap.aiWaypoints[Global.gameState.level.currentMap.aiWaypoints.Count - 1].X)
                {
                    // Ending the forced run and zeroing horizontal velocity leaves the player
                    // standing at or past the last AI waypoint's X.
                    Global.gameState.player.ExitForceRun();
                    Global.gameState.player.velocity.X = 0;
                }
            }

            // Only the OBLIVION_START scene can be skipped; this path clears all forced states and
            // then does what its final step does (start the AI, then Exit).
            if (currentCutscene == CUTSCENE_OBLIVION_START && Global.gameState.controlManager.getControl("menu_back"))
            {
                // Allow user to skip past oblivionStart cutscene.
                
                // End every forced run and animation.
                Global.gameState.ai.ExitForceAnim();
                Global.gameState.ai.ExitForceRun();
                Global.gameState.player.ExitForceAnim();
                Global.gameState.player.ExitForceRun();
                
                // make sure ai begins his chasing.
                Global.gameState.ai.Start();
                // end the cutscene for good.
                Exit();
                Global.gameState.controlManager.eatControl("pause");
                return;
            }

            // The timer keeps counting down during a key wait and can go negative; it is set back
            // to zero once the step advances.
            waitTime -= gameTime.ElapsedGameTime;
            if (waitTime <= TimeSpan.Zero)
            {
                if (waitKey && !Global.gameState.controlManager.getControl("menu_enter"))
                    return;

                // Move to next frame.
                frame++;
                waitKey = false;
                waitTime = TimeSpan.Zero;

                // Each step method runs once per advance. A step that sets no wait leaves the
                // timer at zero, so the next Update advances again; frames past the last case
                // match nothing and do nothing.
                switch (currentCutscene)
                {
                    case CUTSCENE_OBLIVION_START:
                        DoOblivionStart();
                        break;
                    case CUTSCENE_OBLIVION_WIN:
                        DoOblivionWin();
                        break;
                    case CUTSCENE_OBLIVION_LOSE:
                        DoOblivionLose();
                        break;
                    case CUTSCENE_APPROACH:
                        DoApproach();
                        break;
                    case CUTSCENE_OBLIVION_DIE:
                        DoOblivionDie();
                        break;
                }
            }
        }

        public static void Draw(SpriteBatch spriteBatch)
        {
            if (currentLetterboxPos > 0)
            {
                // Example: at position 0.5 the bars are (int)(45 * 0.5) = 22 pixels tall.
                int h = (int)(letterboxHeight * currentLetterboxPos);

                spriteBatch.Draw(Global.gameProperties.debugPixel, new Rectangle(0, 0, Global.gameProperties.VIRTUALWIDTH, h), Color.Black);
                // The bottom bar starts h pixels above VIRTUALHEIGHT, so both bars grow toward the
                // middle.
                spriteBatch.Draw(Global.gameProperties.debugPixel, new Rectangle(0, Global.gameProperties.VIRTUALHEIGHT - h, Global.gameProperties.VIRTUALWIDTH, h), Color.Black);
            }
        }

        /// <summary>
        /// Only sets the flag; Update clears it when the step advances.
        /// </summary>
        private static void WaitKey()
        {
            waitKey = true;
        }

        /// <summary>
        /// Replaces any remaining time rather than adding to it.
        /// </summary>
        private static void WaitTime(TimeSpan time)
        {
            waitTime = time;
        }

        /// <summary>
        /// Moves the player to X -100, runs them in at speed 3.4 for 1.4 s, stops, plays "look up"
        /// for 3140 ms, waits 1 s, then calls Exit.
        /// </summary>
        private static void DoApproach()
        {
            switch (frame)
            {
                case 0:
                    Global.gameState.player.position.X = -100;
                    WaitTime(TimeSpan.FromSeconds(letterboxTime));
                    break;
                case 1:
                    Global.gameState.player.EnterForceRun(3.4f);
                    WaitTime(TimeSpan.FromSeconds(1.4));
                    break;
                case 2:
                    Global.gameState.player.ExitForceRun();
                    WaitTime(TimeSpan.FromSeconds(1.5));
                    break;
                case 3:
                    Global.gameState.player.EnterForceAnim("look up");
                    WaitTime(TimeSpan.FromMilliseconds(3140));
                    break;
                case 4:
                    Global.gameState.player.ExitForceAnim();
                    WaitTime(TimeSpan.FromSeconds(1));
                    break;
                case 5:
                    Exit();
                    break;
            }
        }

        /// <summary>
        /// After the bar wait and 1.3 s, shows strings 32 to 37 in turn, each needing menu_enter.
        /// Every later message first releases the hold on the one before, and the second argument
        /// alternates between 1 and -1. The AI is flipped while the middle lines show. The last
        /// step starts the AI and exits, the same result as skipping with menu_back.
        /// </summary>
        private static void DoOblivionStart()
        {
            switch (frame)
            {
                case 0:
                    WaitTime(TimeSpan.FromSeconds(letterboxTime));
                    break;
                case 1:
                    WaitTime(TimeSpan.FromSeconds(1.3));
                    break;
                case 2:
                    PlayerMessager.Post(new PlayerMessager.Message(Profile.GetString(32), 1, true));
                    WaitKey();
                    break;
                case 3:
                    PlayerMessager.ReleaseHold();
                    PlayerMessager.Post(new PlayerMessager.Message(Profile.GetString(33), -1, true));
                    WaitKey();
                    break;
                case 4:
                    PlayerMessager.ReleaseHold();
                    PlayerMessager.Post(new PlayerMessager.Message(Profile.GetString(34), 1, true));
                    Global.gameState.ai.flip = true;
                    WaitKey();
                    break;
                case 5:
                    PlayerMessager.ReleaseHold();
                    PlayerMessager.Post(new PlayerMessager.Message(Profile.GetString(35), -1, true));
                    WaitKey();
                    break;
                case 6:
                    PlayerMessager.ReleaseHold();
                    PlayerMessager.Post(new PlayerMessager.Message(Profile.GetString(36), 1, true));
                    WaitKey();
                    break;
                case 7:
                    PlayerMessager.ReleaseHold();
                    PlayerMessager.Post(new PlayerMessager.Message(Profile.GetString(37), -1, true));
                    Global.gameState.ai.flip = false;
                    WaitKey();
                    break;
                case 8:
                    PlayerMessager.ReleaseHold();
                    // Releases the last message and leaves a short pause before the AI starts.
                    WaitTime(TimeSpan.FromSeconds(0.5));
                    break;
                case 9:
                    Global.gameState.ai.Start();
                    Exit();
                    break;
            }
        }

        /// <summary>
        /// Both run forward (AI at 1, player at 4) for 1 s; the player then dives for 780 ms and
        /// the AI stops a second later. The last step ends the level, unlocks the win achievement
        /// and sets the credits ending. It does not call Exit, so later frames match no case.
        /// </summary>
        private static void DoOblivionWin()
        {
            switch (frame)
            {
                case 0:
                    WaitTime(TimeSpan.FromSeconds(letterboxTime));
                    break;
                case 1:
                    Global.gameState.camera.setZoom(1);
                    Global.gameState.ai.EnterForceRun(1);
                    Global.gameState.player.EnterForceRun(4);
                    WaitTime(TimeSpan.FromSeconds(1));
                    break;
                case 2:
                    Global.gameState.player.ExitForceRun();
                    Global.gameState.player.EnterForceAnim("dive");
                    WaitTime(TimeSpan.FromMilliseconds(780));
                    break;
                case 3:
                    Global.gameState.ai.ExitForceRun();
                    WaitTime(TimeSpan.FromSeconds(1));
                    break;
                case 4:
                    Global.gameState.level.EndLevel(true);
                    Global.gameState.ai.flip = false;

                    // unlock achievement
                    AchievementManager.Unlock(AchievementManager.AchievementId.ENDING_WIN);
                    GameScreens.NewCredits.EndedGame = GameScreens.NewCredits.EndGameType.DELIVERANCE;
                    break;
            }
        }

        /// <summary>
        /// Both run forward, the AI fading; after 0.5 s the AI loses its hat and a hat particle
        /// spawns, then the player sobs with a sound. The last step ends the level, records the
        /// lose achievement and sets the credits ending, without calling Exit.
        /// </summary>
        private static void DoOblivionLose()
        {
            switch (frame)
            {
                case 0:
                    WaitTime(TimeSpan.FromSeconds(letterboxTime));
                    break;
                case 1:
                    Global.gameState.camera.setZoom(1);
                    Global.gameState.player.EnterForceRun(2.5f);
                    Global.gameState.ai.EnterForceRun(2f);
                    Global.gameState.ai.fadeOn = true;
                    WaitTime(TimeSpan.FromSeconds(0.5));
                    break;
                case 2:
                    Global.gameState.ai.GoHatless();
                    // Spawns at the AI's top centre (position plus half its width) and passes the
                    // AI's bottom-edge Y as the second argument.
                    Particles.CreateHat(Global.gameState.ai.position + new Vector2(Global.gameState.ai.Width / 2, 0),
                        Global.gameState.ai.position.Y + Global.gameState.ai.Height);
                    WaitTime(TimeSpan.FromSeconds(2.5));
                    break;
                case 3:
                    Global.gameState.player.EnterForceAnim("sobbing");
                    Talmevik.MusicManager.PlaySound("Sob");
                    WaitTime(TimeSpan.FromSeconds(2));
                    break;
                case 4:
                    Global.gameState.level.EndLevel(true);

                    // unlock achievement
                    AchievementManager.Unlock(AchievementManager.AchievementId.ENDING_LOSE);
                    GameScreens.NewCredits.EndedGame = GameScreens.NewCredits.EndGameType.DESPAIR;
                    break;
            }
        }

        /// <summary>
        /// Waits only for the bars, then ends the level with false, unlocks the die achievement and
        /// sets the credits ending.
        /// </summary>
        private static void DoOblivionDie()
        {
            switch (frame)
            {
                case 0:
                    WaitTime(TimeSpan.FromSeconds(letterboxTime));
                    break;
                case 1:
                    Global.gameState.level.EndLevel(false);

                    // unlock achievement
                    AchievementManager.Unlock(AchievementManager.AchievementId.ENDING_DIE);
                    GameScreens.NewCredits.EndedGame = GameScreens.NewCredits.EndGameType.DEATH;
                    break;
            }
        }
    }
}
