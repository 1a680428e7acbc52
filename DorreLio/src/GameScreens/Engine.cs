/*
 * Runs a loaded level as a game screen, working on the shared level, player, AI, enemies, camera
 * and map state held in Global.gameState and MapManager. While nothing else has focus, Update
 * advances the simulation in a fixed order and pushes a Pause screen when the pause control fires
 * or the game window is inactive. The screen manager renders in three passes: DrawNormal feeds the
 * normal-map target, DrawColor the colour target, and Draw adds particles, foreground, UI and
 * cutscenes after lighting. The static fromAlbum flag, set by the constructor, makes the screen
 * render-only: player, AI, gib, UI and trigger drawing are skipped, and ExitScreen skips the base
 * exit.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Sprites;
using Talmevik;

namespace DorreLio.GameScreens
{
    class Engine : GameScreen
    {
        /// <summary>
        /// Mirrors the otherScreenHasFocus flag from the most recent Update, so the screen counts
        /// as paused whenever another screen holds focus.
        /// </summary>
        bool paused;
        /// <summary>
        /// Value of paused from the previous Update, kept so Update can detect the moment pausing
        /// starts or ends.
        /// </summary>
        bool wasPaused;
        public bool Paused { get { return paused; } }

        /// <summary>
        /// Static, so it is shared by every Engine and also read by PopUpManager.init; constructing
        /// any Engine overwrites it for all of them.
        /// </summary>
        public static bool fromAlbum = false;

        public Engine(bool renderOnly)
        {
            fromAlbum = renderOnly;
        }

        public override void HandleInput(InputState input)
        {
        }


        /// <summary>
        /// Unloads the map, resets the camera zoom to 1 and drops the custom package; in album mode
        /// it stops there and does not call the base exit.
        /// </summary>
        public override void ExitScreen()
        {
            MapManager.UnloadContent();
            Global.gameState.camera.setZoom(1.0f);
            Global.CurrentCustomPackage = null;

            if(!fromAlbum)
                base.ExitScreen();
        }

    
        public override void Update(MyGameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Edge detection: going from false to true parks the music with pauseToTemp, going
            // from true to false restores it with resumeFromTemp, and an unchanged state leaves
            // the music alone.
            wasPaused = paused;
            paused = otherScreenHasFocus;

            if(wasPaused && !paused)
                Talmevik.MusicManager.resumeFromTemp();
            else if(!wasPaused && paused)
                Talmevik.MusicManager.pauseToTemp();


            // The whole simulation, including the pause check, is frozen while another screen has
            // focus; ScreenFlash and the popup manager below still update.
            if (!paused)
            {
                if(MapManager.foreground != null)
                    MapManager.foreground.Update(gameTime);

                Particles.Update(gameTime.ElapsedGameTime.TotalSeconds);

                Cutscene.Update(gameTime);

                // Each StartProfile returns a handle that must be passed to the matching
                // EndProfile, so each labelled section is timed between the two calls.
                int changablePointerForProfiler = FpsCounter.StartProfile(new Color(1.0f, 0.7f, 0.7f), "Update Level", ProfileType.UPDATE);
                
                Global.gameState.level.update(gameTime);
                FpsCounter.EndProfile(changablePointerForProfiler);

                changablePointerForProfiler = FpsCounter.StartProfile(new Color(0.7f, 1.0f, 0.7f), "Update Player", ProfileType.UPDATE);

                // The player is held still while game_wait is set or a level is loading; the AI is
                // updated only when one exists and no level is loading.
                if(Global.gameState.game_wait == false && Global.gameState.level_loading == false)
                    Global.gameState.player.update(gameTime);

                if (!Global.gameState.level_loading && Global.gameState.ai != null)
                    Global.gameState.ai.update(gameTime);

                FpsCounter.EndProfile(changablePointerForProfiler);

                changablePointerForProfiler = FpsCounter.StartProfile(new Color(0.7f, 0.7f, 1.0f), "Update Enemies", ProfileType.UPDATE);

                if (Global.gameState.level_loading == false)
                    Global.gameState.enemies.update(gameTime);

                FpsCounter.EndProfile(changablePointerForProfiler);

                changablePointerForProfiler = FpsCounter.StartProfile(new Color(1.0f, 1.0f, 0.7f), "Update Camera", ProfileType.UPDATE);
                
                // The camera is updated after the player and enemies, so it uses the positions
                // from this frame.
                Global.gameState.camera.update(gameTime, true);
                
                FpsCounter.EndProfile(changablePointerForProfiler);

                Global.gameState.buttons.update(gameTime);

                // Checkpoint collision is tested after the player has moved this frame.
                Global.gameState.checkpoints.checkPlayerCheckpointCollision();


                if(Global.gameState.gib != null)
                    Global.gameState.gib.update(gameTime);


                SpriteManager.Update(gameTime.ElapsedGameTime);


                // Pausing is requested either by the pause control or by the game window losing
                // activity.
                bool pause = Global.gameState.controlManager.getControl("pause");
                if (pause || !Global.gameProperties.game.IsActive)
                {
                    // After a win the pause screen is suppressed, unless the win is the special
                    // kind.
                    if (!Global.gameState.game_win || Global.gameState.game_win_special)
                    {
                        MusicManager.PlaySound("Pause");

                        // Sounds are paused before the Pause screen is pushed; once that screen is
                        // on top and active, the screen manager passes otherScreenHasFocus as true
                        // here, which sets paused on the next Update.
                        PlatformSoundManager.PauseAll();
                        
                        Global.gameProperties.screenManager.AddScreen(new Pause(), ControllingPlayer);
                    }
                }
            }

            // These run even while paused, so flashes finish and popup triggers keep bobbing.
            ScreenFlash.update(gameTime);
            Global.gameState.popUpManager.update(gameTime);

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        


        /// <summary>
        /// Fills the normal-map pass with the actors' normal sprites only; in album mode nothing is
        /// drawn here.
        /// </summary>
        public override void DrawNormal(SpriteBatch spriteBatch, MyGameTime gameTime)
        {
            if (fromAlbum == false)
            {
                Global.gameState.player.drawNormal(spriteBatch);

                if (Global.gameState.ai != null)
                    Global.gameState.ai.drawNormal(spriteBatch);
                Global.gameState.enemies.drawNormals(spriteBatch);
                
                if (Global.gameState.gib != null && fromAlbum == false)
                    Global.gameState.gib.drawNormal(spriteBatch);
            }
        }

        /// <summary>
        /// Sprites are drawn in call order, so later calls cover earlier ones: background, level
        /// background, buttons, player and AI, level, enemies, then gib. The background's world
        /// rectangle is the map size in 64-pixel tiles; for example, a 40×20 map gives 2560×1280.
        /// </summary>
        public override void DrawColor(SpriteBatch cameraBatch, MyGameTime gameTime)
        {
            int changablePointerForProfiler = FpsCounter.StartProfile(new Color(1.0f, 0.4f, 1.0f), "Draw Background", ProfileType.DRAW);
            
            MapManager.background.SetOffset(Global.gameState.level.currentMap.backgroundOffset);
            MapManager.background.Draw(cameraBatch, Global.gameState.camera.Bounds, new Rectangle(0, 0, Global.gameState.level.currentMap.width * 64, Global.gameState.level.currentMap.height * 64), false, BackgroundImporter.Pass.COLOR);
            
            FpsCounter.EndProfile(changablePointerForProfiler);


            changablePointerForProfiler = FpsCounter.StartProfile(new Color(0.3f, 0.6f, 1.0f), "Draw Features", ProfileType.DRAW);
            
            Global.gameState.level.drawBg(cameraBatch, gameTime);
            Global.gameState.buttons.draw(cameraBatch, gameTime);
            
            if (fromAlbum == false)
            {
                Global.gameState.player.draw(cameraBatch);
                if (Global.gameState.ai != null)
                    Global.gameState.ai.draw(cameraBatch);
            }
            Global.gameState.level.draw(cameraBatch, gameTime, true);
            Global.gameState.enemies.draw(cameraBatch);
            
            if (Global.gameState.gib != null && fromAlbum == false)
                Global.gameState.gib.draw(cameraBatch);

            FpsCounter.EndProfile(changablePointerForProfiler);

            if (fromAlbum == false)
                Global.gameState.popUpManager.drawTriggers(cameraBatch);
        }
        
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch, SpriteBatch cameraBatch, MyGameTime gameTime)
        {
            // spriteBatch and cameraBatch receive the manager's screen-space and camera-space
            // batches; particles go into the manager's separate particle batch instead.
            if (fromAlbum == false)
                Global.gameState.player.drawParticles(cameraBatch);
            Particles.Draw(Global.gameProperties.screenManager.batch_particles);

            if (MapManager.foreground != null)
                MapManager.foreground.Draw(cameraBatch);

            if (fromAlbum == false)
            {
                // The level UI is hidden while a cutscene runs.
                if (!Cutscene.CutsceneActive)
                    Global.gameState.level.drawUI(spriteBatch);

                ScreenFlash.draw(spriteBatch);
            }
            // Cutscenes are drawn even in album mode.
            Cutscene.Draw(spriteBatch);
        }
    }
}
