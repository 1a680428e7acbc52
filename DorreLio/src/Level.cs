/*
 * Runs one playable level at a time. It loads maps from a playlist, moves between levels, draws
 * the map, the title card and the end-of-level summary, and resolves collisions for the player and
 * for enemies. play stores the playlist and setLevel loads an entry from it. Each frame, update
 * advances the flash timer, the run clocks and the platforms, fires a flash on a short tap, and
 * calls EndLevel when the player stands in the exit. EndLevel records medals and starts a fade to
 * black; once the fader finishes, update calls FadeOut each frame, and FadeOut fades in two steps
 * before calling advanceLevel. Flash state (timer, start position, tile range, offset) is shared
 * by update, draw and the map's flash methods, and the collision methods read the shapes the map
 * rebuilds at the end of update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using System.IO;

using MapLoader;

using DorreLio.GameScreens;
using Talmevik;
using DorreLio;

using Microsoft.Xna.Framework.Audio;

namespace DorreLio
{
    /// <summary>
    /// Holds the state carried across levels: playlist position, flash mechanics, run counters and
    /// end-of-level timers. LoadContent must run before setLevel and drawBg, because the title
    /// rendering uses titleRenderBatch and the background draws bottomless.
    /// </summary>
    class Level
    {
        /// <summary>
        /// Incremented in update each time a flash fires. It is zeroed by reset, stored and
        /// restored with checkpoints, and handed to solvedFlashes in EndLevel.
        /// </summary>
        public int flashesUsed { get; private set; }
        /// <summary>
        /// Grows only while game_wait and game_win are both false. It is zeroed by reset,
        /// checkpointed, and handed to solvedTime and formatted for the summary in EndLevel.
        /// </summary>
        public TimeSpan runTime { get; private set; }
        public void HideTitle()
        {
            // Setting the title clock to textFadeOutComplete makes drawUI compute alpha 0 at
            // exactly 3000 ms, and drawUI skips the title once update adds any more time.
            levelTotalRunTime = textFadeOutComplete;
        }

        /// <summary>
        /// Scales the player's displacement into flash_offset while the flash is active; for
        /// example, a 40 px move gives a 30 px offset. draw also uses the value as the gray tint
        /// when flash_wiggle is non-zero.
        /// </summary>
        const float FLASH_MOVE_MULT = 0.75f;
        /// <summary>
        /// Measured in tiles, because update divides the player position by 64 before centring this
        /// 16 by 12 box on it.
        /// </summary>
        public static Vector2 FLASH_SIZE = new Vector2(16,12);
        /// <summary>
        /// All flash timings below are measured on flashTimer from the moment a flash fires. For
        /// the first 950 ms the flash follows the player's movement.
        /// </summary>
        static TimeSpan FLASH_ACTIVETIME = new TimeSpan(0, 0, 0, 0, 950);
        /// <summary>
        /// A new flash can fire only once flashTimer passes 250 ms, when flashCharged is set again.
        /// </summary>
        static TimeSpan FLASH_CHARGETIME = new TimeSpan(0, 0, 0, 0, 250);
        /// <summary>
        /// At 5 s the flash is cleared. Dismissing a flash jumps flashTimer straight to this value.
        /// </summary>
        static TimeSpan FLASH_VISTIME = new TimeSpan(0, 0, 5);
        /// <summary>
        /// Added to FLASH_ACTIVETIME to give the 3450 ms point from which draw measures the fade of
        /// the flash overlay.
        /// </summary>
        static TimeSpan FLASH_FADEDELAY = new TimeSpan(0, 0, 0, 2, 500);

        /// <summary>
        /// Lowest overlay opacity factor, and also the bias added before clamping in draw. It
        /// doubles as the divisor in the medal size formula in drawOverAll.
        /// </summary>
        const float FLASH_VIS_THRESHOLD = 0.3f;

        /// <summary>
        /// Length of the fade-in that FadeOut starts after advanceLevel loads the next map.
        /// </summary>
        TimeSpan fadeInTime = new TimeSpan(0, 0, 0, 0, 850);
        /// <summary>
        /// Length of the fade to black that EndLevel starts. It also bounds the summary in
        /// drawOverAll, whose text fades away over its last 0.5 s.
        /// </summary>
        TimeSpan fadeOutTime = new TimeSpan(0, 0, 0, 5);
        
        /// <summary>
        /// The medal chime plays once timeSinceLevelEnd reaches 1.6 s, and only when a medal was
        /// newly earned outside immersive play.
        /// </summary>
        TimeSpan medalSoundTime = new TimeSpan(0, 0, 0, 1, 600);
        public bool isCustomLevel = false;

        /// <summary>
        /// Switches FadeOut between its two calls: false starts the short fade to black, true
        /// advances the level.
        /// </summary>
        bool faderEnded = false;
        
        /// <summary>
        /// Length of FadeOut's fade to black, and of the music fade when the next level's music
        /// differs.
        /// </summary>
        TimeSpan secondaryFadeTotalTime = new TimeSpan(0, 0, 0, 0, 500);

        /// <summary>
        /// Cleared when a crush involving a flash rectangle kills an enemy. EndLevel reads it for
        /// an achievement and reset sets it back to true.
        /// </summary>
        bool noKillsHere = true;
        bool medalSoundPlayed = false;

        /// <summary>
        /// Time since the map loaded, which drives the title card. Unlike runTime it always
        /// advances.
        /// </summary>
        TimeSpan levelTotalRunTime = TimeSpan.Zero;

        /// <summary>
        /// Render target built by RenderLevelTitle and drawn by drawUI. The next title disposes it.
        /// </summary>
        Texture2D levelTitle;
        /// <summary>
        /// Title card timeline: fade in to 1000 ms, hold until 2300 ms, fade out by 3000 ms.
        /// </summary>
        TimeSpan textFadeInComplete = new TimeSpan(0, 0, 0, 1, 0);
        TimeSpan textStartFadeOut = new TimeSpan(0, 0, 0, 2, 300);
        TimeSpan textFadeOutComplete = new TimeSpan(0, 0, 0, 3, 0);

        /// <summary>
        /// Counts only after a finished win. It drives the summary animation in drawOverAll and the
        /// chime timing in update, and EndLevel zeroes it.
        /// </summary>
        TimeSpan timeSinceLevelEnd = TimeSpan.Zero;

        /// <summary>
        /// playlist is indexed by currentLevel, while currentLevel + progressionStart is the number
        /// passed to ZoneManager.
        /// </summary>
        List<ZoneLevel> playlist;
        int progressionStart;
        public Map currentMap { get; private set; }

        public int currentLevel { get; private set; }

        /// <summary>
        /// When true, levels chain one after another. When false, each finished level shows the
        /// summary and then returns to the overworld.
        /// </summary>
        public bool isImmersivePlay = true;

        /// <summary>
        /// False from the moment a flash fires until flashTimer passes FLASH_CHARGETIME. reset and
        /// loadCheckpoint set it true so a flash is available right away.
        /// </summary>
        bool flashCharged = false;

        /// <summary>
        /// Player position when the flash fired. Vector2.Zero means no flash is showing, and update
        /// and draw test for exactly that value.
        /// </summary>
        Vector2 flash_playerStart = Vector2.Zero;
        public Vector2 flash_offset;
        /// <summary>
        /// Tile rectangle covered by the current flash, passed to the map's Flash, DrawFlash and
        /// BuildRectangles calls.
        /// </summary>
        Rectangle flashed_range;
        const float flash_wiggle_mag = 0.85f;
        /// <summary>
        /// Added to flash_offset only when drawing. update sets it to zero unless debugWiggle is
        /// set.
        /// </summary>
        Vector2 flash_wiggle = Vector2.Zero;
        const float flashClearAccel = 3f;
        /// <summary>
        /// Change in flash_offset during the last active frame.
        /// </summary>
        public Vector2 flashVelocity;
        /// <summary>
        /// Control state from the previous frame, kept so update can detect the frame the flash
        /// control is released.
        /// </summary>
        bool flashWasPressed = false;
        /// <summary>
        /// Set false when a flash fires. While true, draw skips the 0.6 tint and update stops
        /// moving the flash.
        /// </summary>
        bool flashForceFreeze = false;
        /// <summary>
        /// How long the flash control has been held. A release only fires a flash if this is below
        /// Controls.MinimumHoldTime.
        /// </summary>
        TimeSpan flashHeldFor = TimeSpan.Zero;
        /// <summary>
        /// The cue of the last flash sound, stopped when a new flash fires or the flash is
        /// dismissed.
        /// </summary>
        Cue flashCue;

        /// <summary>
        /// Time since the last flash fired. The flash pipeline checks every threshold above against
        /// it.
        /// </summary>
        TimeSpan flashTimer = TimeSpan.Zero;

        /// <summary>
        /// Reused for the summary strings so drawOverAll builds them in one buffer every frame.
        /// </summary>
        StringBuilder m_sb = new StringBuilder();

        Texture2D bottomless;

        /// <summary>
        /// Sized to the virtual resolution set in gameProperties.
        /// </summary>
        public RenderTarget2D backgroundRT;
        SpriteBatch titleRenderBatch;

        public Level()
        {
        }

        /// <summary>
        /// Creates the resources that later calls depend on: the bottomless strip for drawBg,
        /// backgroundRT, and the SpriteBatch that RenderLevelTitle draws into.
        /// </summary>
        public void LoadContent()
        {
            bottomless = Global.gameProperties.content.Load<Texture2D>("bottomless");
            backgroundRT = new RenderTarget2D(Global.gameProperties.graphics.GraphicsDevice, Global.gameProperties.VIRTUALWIDTH, Global.gameProperties.VIRTUALHEIGHT);
            titleRenderBatch = new SpriteBatch(Global.gameProperties.graphics.GraphicsDevice);
        }

        /// <summary>
        /// Only stores the list and its offset. Nothing loads until setLevel is called.
        /// </summary>
        public void play(List<ZoneLevel> list, int progressionStart)
        {
            playlist = list;
            this.progressionStart = progressionStart;
        }

        /// <summary>
        /// Completes the current entry and moves on. Official levels mark completion and unlock the
        /// next number; custom levels mark their package and bump the custom counter.
        /// </summary>
        public void advanceLevel()
        {
            // Clears platform sound cues before anything else runs.
            PlatformSoundManager.ClearCues();

            // Computed before UnlockNext and setLevel change anything, so it describes the level
            // just finished. ReturnToMenu receives it as nextZone.
            bool lastInZone = ZoneManager.LevelIsLastInZone(currentLevel + progressionStart);
            
            if (!isCustomLevel)
            {
                playlist[currentLevel].complete();
                ZoneManager.UnlockNext(currentLevel + progressionStart);
            }
            else if (Global.CurrentCustomPackage != null)
            {
                Global.CurrentCustomPackage.MarkAsCompleted();

                ZoneManager.customLevelsCompleted++;
            }
            // Outside immersive play each finished level goes straight back to the menu, and no
            // further level loads.
            if (!isImmersivePlay)
            {
                ReturnToMenu(lastInZone);                
                return;
            }

            // If setLevel ran past the end of the playlist it has already returned to the menu.
            // The Count check then stops the unlock from indexing out of range.
            setLevel(currentLevel + 1);
            if(currentLevel < playlist.Count)
            {
                playlist[currentLevel].unlock();
            }
        }
        /// <summary>
        /// Loads playlist[level], or returns to the menu when level is at or past the end.
        /// level_loading stays true for the whole clear-and-load sequence.
        /// </summary>
        public void setLevel(int level)
        {
            Global.gameState.level_loading = true;
            Global.gameState.clear();
            currentLevel = level;
            if (currentLevel >= playlist.Count)
            {
                ReturnToMenu(true);
            }
            else
            {
                LoadLevel(playlist[currentLevel].absoluteFilename);

                // When the level comes from the album, no new title texture is rendered.
                if(!DorreLio.GameScreens.Engine.fromAlbum)
                    RenderLevelTitle();
            }
            Global.gameState.level_loading = false;
        }

        /// <summary>
        /// Draws the level name, a 100 px rule, and the theme name at half scale into a fresh
        /// render target. Each piece gets a black copy shifted 2 px right and down as a shadow,
        /// then a white copy on top. The previous title texture is disposed after the new one is
        /// complete.
        /// </summary>
        void RenderLevelTitle()
        {
            Vector2 nameSize = Global.gameProperties.titlefont.MeasureString(playlist[currentLevel].name);
            Vector2 themeSize = Global.gameProperties.titlefont.MeasureString(MapManager.themeName);
            // The target is as wide as the wider string plus 4 px and tall enough for both strings
            // plus a 60 px gap. For example, a 300x40 name and a 200x40 theme give 304x140. The
            // theme is measured at full scale even though it is drawn at half scale.
            RenderTarget2D rt = new RenderTarget2D(Global.gameProperties.graphics.GraphicsDevice, (int)Math.Max(nameSize.X, themeSize.X) + 4, (int)(nameSize.Y + 60 + themeSize.Y));

            Global.gameProperties.graphics.GraphicsDevice.SetRenderTarget(rt);
            Global.gameProperties.graphics.GraphicsDevice.Clear(Color.Transparent);

            titleRenderBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, null);

            // The shadow pass comes first, because with Deferred sorting the later white strings
            // draw over it.
            titleRenderBatch.DrawString(Global.gameProperties.titlefont, playlist[currentLevel].name, new Vector2((rt.Width / 2) + 2, (rt.Height / 2) + 2), Color.Black, 0f, nameSize / 2f, 1f, SpriteEffects.None, 1f);
            titleRenderBatch.DrawString(Global.gameProperties.titlefont, MapManager.themeName, new Vector2((rt.Width / 2) + 2, (rt.Height / 2) + 62), Color.Black, 0f, themeSize / 2f, 0.5f, SpriteEffects.None, 1f);
            // Black rule at x-48, y+39, which is the white rule's x-50, y+37 shifted by 2 px.
            titleRenderBatch.Draw(Global.gameProperties.debugPixel, new Rectangle((rt.Width / 2) - 48, (rt.Height / 2) + 39, 100, 2), Color.Black);

            titleRenderBatch.DrawString(Global.gameProperties.titlefont, playlist[currentLevel].name, new Vector2(rt.Width, rt.Height) / 2f, Color.White, 0f, nameSize / 2f, 1f, SpriteEffects.None, 1f);
            titleRenderBatch.DrawString(Global.gameProperties.titlefont, MapManager.themeName, new Vector2(rt.Width / 2, (rt.Height / 2) + 60), Color.White, 0f, themeSize / 2f, 0.5f, SpriteEffects.None, 1f);
            titleRenderBatch.Draw(Global.gameProperties.debugPixel, new Rectangle((rt.Width / 2) - 50, (rt.Height / 2) + 37, 100, 2), Color.White);

            titleRenderBatch.End();

            // Restores the back buffer before the old title is disposed and replaced.
            Global.gameProperties.graphics.GraphicsDevice.SetRenderTarget(null);

            if (levelTitle != null)
                levelTitle.Dispose();
            levelTitle = rt;
        }

        /// <summary>
        /// Pops the top screen, stops the music, then shows either the credits or the overworld.
        /// nextZone is passed to the Overworld constructor.
        /// </summary>
        private void ReturnToMenu(bool nextZone)
        {
            Global.gameProperties.screenManager.Peek().ExitScreen();
            MusicManager.Stop();


            // Credits show once the global number after this level reaches officialCount, and
            // never for custom levels. For example, with progressionStart 10, currentLevel 4 and
            // officialCount 15, 4 + 10 + 1 = 15, so the credits show. When called from setLevel
            // past the end, currentLevel already points one beyond the last entry.
            if (currentLevel + progressionStart + 1 >= ZoneManager.officialCount && ! isCustomLevel)
            {
                //Game finished.
                Global.gameProperties.screenManager.AddScreen(new NewCredits(), Global.controllingPlayer);
            }
            else
            {
                // Starts a 1.5 s fade in from black before the Overworld screen is pushed.
                Global.gameState.screenFader.setFadeColor(Color.Black);
                Global.gameState.screenFader.setFade(new TimeSpan(0, 0, 0, 0, 1500), ScreenFader.FadeMode.IN);
                Global.gameProperties.screenManager.AddScreen(new Overworld(nextZone) , Global.controllingPlayer);

                MusicManager.PlayMusic(NewMainMenu.music);

                //Ensure all other endgames are incompatible
                NewCredits.EndedGame = NewCredits.EndGameType.NONE;
            }

            
        }


        /// <summary>
        /// Reports whether the music will change at the next level. It returns true at the end of
        /// the playlist, when the next theme has no solution song, or when nothing is playing.
        /// Otherwise it compares the first playing song's name with the next theme's escape song,
        /// or with the solution song if there is no escape song.
        /// </summary>
        private bool nextBGMDifferent()
        {
            if (currentLevel + 1 >= playlist.Count)
            {
                return true;
            }

            Song solution;
            Song escape;
            // Reads the theme from the next level's file without loading the map.
            MapManager.getThemeMusic(MapLoader.CameraObscuraMap.GetMapTheme(playlist[currentLevel + 1].absoluteFilename), out solution, out escape);
            if (solution == null || MapManager.music.Count == 0)
            {
                return true;
            }
            else if (escape == null)
            {
                return ! MapManager.music[0].Name.Equals(solution.Name);
            }
            return !MapManager.music[0].Name.Equals(escape.Name);
        }

        /// <summary>
        /// Puts an empty Map in place and clears currentTheme, so theme string checks such as "the
        /// approach" no longer match.
        /// </summary>
        public void setOverworldMap()
        {
            currentMap = new Map();

            MapManager.currentTheme = "";
        }

        /// <summary>
        /// Replaces the current map with the one in filename and resets everything tied to it. This
        /// includes flash state, player messages, the camera, the AI, gameState and the title
        /// clock.
        /// </summary>
        void LoadLevel(string filename)
        {
            // Clears the flash marker first, so a flash from the previous map is not drawn or
            // rebuilt on the new one.
            flash_playerStart = Vector2.Zero;
            PlayerMessager.Clear();
            Global.gameState.camera.reset();

            currentMap = Map.Load(filename, isImmersivePlay);

            // Forces a generation-1 collection here, while loading, right after the new map is
            // built.
            GC.Collect(1, GCCollectionMode.Forced);
            
            // An AI opponent is created only for maps that define waypoints. Otherwise it is set
            // to null, and checks such as the one in update's flash code skip it.
            if (currentMap.aiWaypoints.Count > 0)
            {
                Global.gameState.ai = new Charles();
            }
            else
            {
                Global.gameState.ai = null;
            }

            // setLevelBounds runs after the map is assigned so it can read the new map's size.
            // Zeroing levelTotalRunTime restarts the title card fade.
            Global.gameState.reset();
            levelTotalRunTime = TimeSpan.Zero;
            Global.gameState.camera.setLevelBounds();

            // Only "the approach" theme in immersive play starts the cutscene.
            if(MapManager.currentTheme.Equals("the approach") && isImmersivePlay)
            {
                Cutscene.Enter(4);
            }
        }
        public void RenderBackground()
        {
            
        }

        /// <summary>
        /// Draws, in order, the background layer, the moving platform paths, the start and end
        /// doors when visible, and, outside "the approach", the strip along the bottom of the map.
        /// </summary>
        public void drawBg(SpriteBatch spriteBatch, MyGameTime gameTime)
        {
            currentMap.DrawBackground(spriteBatch, new Rectangle(0, 0, currentMap.width, currentMap.height), Vector2.Zero);
            foreach (MovingPlatform mp in currentMap.movingPlatforms)
            {
                mp.drawPath(spriteBatch);
            }

            //Start Door
            if (currentMap.startDoorVisible)
            {
                // Offsetting by half the width and the full height places the door's bottom centre
                // on the player start point. The end door below is placed the same way.
                MapManager.DrawMapElement(spriteBatch, MapManager.door_start, (currentMap.playerStart - new Vector2(MapManager.door_start.Width / 2, MapManager.door_start.Height)));
            }

            //End Door
            if (currentMap.endDoorVisible)
            {
                MapManager.DrawMapElement(spriteBatch, MapManager.door_end, (currentMap.playerEnd - new Vector2(MapManager.door_end.Width / 2, MapManager.door_end.Height)));
            }

            if (MapManager.currentTheme != "the approach")
            {
                // Tiles enough copies to cover the virtual width starting from camera.Left. With a
                // width of 1280 and a 256 px texture, ceil gives 5 and the <= loop draws 6 copies.
                for (int i = 0; i <= (int)Math.Ceiling((float)Global.gameProperties.VIRTUALWIDTH / bottomless.Width); i++)
                {
                    // The y value puts the texture's bottom edge on the map's bottom edge in
                    // pixels, using 64 px tiles.
                    spriteBatch.Draw(bottomless, new Vector2(Global.gameState.camera.Left + (i * bottomless.Width), currentMap.height * 64 - bottomless.Height), Color.White);
                }
            }
        }

        /// <summary>
        /// Draws the platforms, then the map tiles (skipped in "the graveyard" theme), then the
        /// flash overlay and the flashed platforms with a shared tint.
        /// </summary>
        public void draw(SpriteBatch spriteBatch, MyGameTime gameTime, bool clip)
        {
            foreach (MovingPlatform mp in currentMap.movingPlatforms)
            {
                mp.draw(spriteBatch);
            }
            if (MapManager.currentTheme != "the graveyard")
            {
                currentMap.Draw(spriteBatch, new Rectangle(0, 0, currentMap.width, currentMap.height), Vector2.Zero, clip);
            }
            if (flash_playerStart != Vector2.Zero)
            {
                // The opacity factor stays at 1 until the ratio term falls below 1, then drops
                // linearly to 0.3, and the background's FlashAlpha scales the result. With a 1550
                // ms span from 3450 ms to 5000 ms, the factor is clamped to 1 until about 3915 ms.
                // At 4500 ms it is 1 - 1050/1550 + 0.3 ≈ 0.62, and at 5000 ms it is 0.3.
                float visAlpha = MathHelper.Clamp(1f - ((float)(flashTimer - FLASH_ACTIVETIME - FLASH_FADEDELAY).TotalMilliseconds / (float)(FLASH_VISTIME - FLASH_ACTIVETIME - FLASH_FADEDELAY).TotalMilliseconds) + FLASH_VIS_THRESHOLD, FLASH_VIS_THRESHOLD, 1f) * (MapManager.background.FlashAlpha / 255f);
                float c = 1f;
                // Gray at 0.6 while the flash is still active and tracking, 0.75 while wiggling,
                // and otherwise full brightness.
                if (flashTimer < FLASH_ACTIVETIME && !flashForceFreeze)
                {
                    c = 0.6f;
                }
                else if (flash_wiggle != Vector2.Zero)
                {
                    c = FLASH_MOVE_MULT;
                }
                Color flashColor = new Color(c, c, c, visAlpha);
                currentMap.DrawFlash(spriteBatch, flashed_range, (flash_offset + flash_wiggle), flashColor);
                foreach (FlashedPlatform fp in currentMap.flashedPlatforms)
                {
                    fp.draw(spriteBatch, flashColor);
                }
            }
        }
        /// <summary>
        /// Draws the level title centred on screen until the title clock passes
        /// textFadeOutComplete, and only while the top screen is an Engine.
        /// </summary>
        public void drawUI(SpriteBatch spriteBatch)
        {
            if(levelTotalRunTime <= textFadeOutComplete && (Global.gameProperties.screenManager.Peek() as Engine) != null)
            {
                float alpha = 1f;
                if (levelTotalRunTime < textFadeInComplete)
                {
                    // Fade-in ratio; for example, at 500 ms the alpha is 0.5.
                    alpha = (float)(levelTotalRunTime.TotalMilliseconds / textFadeInComplete.TotalMilliseconds);
                }
                else if(levelTotalRunTime > textStartFadeOut)
                {
                    // Fade-out over the 700 ms after textStartFadeOut; for example, at 2650 ms the
                    // alpha is 1 - 350/700 = 0.5.
                    alpha = Math.Max(0f, 1f - (float)(levelTotalRunTime - textStartFadeOut).TotalMilliseconds / (float)(textFadeOutComplete - textStartFadeOut).TotalMilliseconds);
                }

                spriteBatch.Draw(levelTitle, (new Vector2(Global.gameProperties.VIRTUALWIDTH - levelTitle.Width, Global.gameProperties.VIRTUALHEIGHT - levelTitle.Height)) / 2f, new Color(alpha, alpha, alpha, alpha));
            }
        }

        /// <summary>
        /// Shows the end-of-level summary with flash count, time and medals, only after a finished
        /// win outside immersive play.
        /// </summary>
        public void drawOverAll(SpriteBatch spriteBatch)
        {
            if(m_IsFinished && Global.gameState.game_win && !Global.gameState.game_win_special && !isImmersivePlay)
            {
                // The text alpha rises over the first 0.5 s after the level ends and falls over
                // the last 0.5 s before fadeOutTime. For example, at 0.25 s it is 0.5, at 2 s it
                // is 1, and at 4.75 s it is 0.5. Despite their names, fadeOut drives the rise and
                // fadeIn the fall.
                float fadeIn = (float)(fadeOutTime.TotalSeconds - timeSinceLevelEnd.TotalSeconds) / 0.5f;
                float fadeOut = (float)(timeSinceLevelEnd.TotalSeconds / 0.5);
                float alpha = Math.Min(1f, Math.Min(fadeIn, fadeOut));
                Color alphaColor = new Color(alpha, alpha, alpha, alpha);
                Color flashColor = alphaColor;
                // Text from Profile.GetString(50), a colon, then the flash count, centred at 0.9
                // scale below the screen middle.
                m_sb.Clear();
                m_sb.Append(Profile.GetString(50));
                m_sb.Append(": ");
                m_sb.Append(flashesUsed);
                string flashesText = m_sb.ToString();
                spriteBatch.DrawString(Global.gameProperties.gamefont, flashesText, new Vector2((Global.gameProperties.VIRTUALWIDTH - Global.gameProperties.gamefont.MeasureString(flashesText).X * 0.9f) / 2, Global.gameProperties.VIRTUALHEIGHT / 2 + 100), alphaColor, 0f, Vector2.Zero, 0.9f, SpriteEffects.None, 1f);
                
                // The time line uses the string EndLevel cached, placed 40 px below the flash
                // line.
                m_sb.Clear();
                m_sb.Append(Profile.GetString(51));
                m_sb.Append(": ");
                m_sb.Append(m_cachedTimeString);
                string timeText = m_sb.ToString();
                spriteBatch.DrawString(Global.gameProperties.gamefont, timeText, new Vector2((Global.gameProperties.VIRTUALWIDTH - Global.gameProperties.gamefont.MeasureString(timeText).X * 0.9f) / 2, Global.gameProperties.VIRTUALHEIGHT / 2 + 140), alphaColor, 0f, Vector2.Zero, 0.9f, SpriteEffects.None, 1f);

                // One slot for flash medals and one for time medals, each counted when a medal
                // already existed or one was just earned. With two slots the positions split to
                // centre -40 and centre +40.
                int numMedals = (gotTrophyFlash || m_OldFlashMedal != ZoneLevel.MedalType.NONE ? 1 : 0) + 
                    (gotTrophyTime || m_OldTimeMedal != ZoneLevel.MedalType.NONE ? 1 : 0);
                Vector2 medalPos = new Vector2(Global.gameProperties.VIRTUALWIDTH, Global.gameProperties.VIRTUALHEIGHT) / 2f;
                // New medals appear from 1.5 s to 2 s after the level ends: at 1.75 s the alpha is
                // 0.5.
                alpha = Math.Min(1f, Math.Min((float)(fadeOutTime.TotalSeconds - timeSinceLevelEnd.TotalSeconds) / 0.5f, (float)(timeSinceLevelEnd.TotalSeconds - 1.5) / 0.5f));
                // Scale shrinks from 2.5 at 1.5 s to 1.5 at 1.8 s and stays there; for example, at
                // 1.65 s it is 2.
                float size = 2f - Math.Min(0.5f, ((float)timeSinceLevelEnd.TotalSeconds - 1.65f) / FLASH_VIS_THRESHOLD);
                alphaColor = new Color(alpha, alpha, alpha, alpha);

                
                // The heading from Profile.GetString(65) appears only when some medal was newly
                // earned.
                if(gotTrophyFlash || gotTrophyTime)
                {
                    spriteBatch.DrawString(Global.gameProperties.gamefont, Profile.GetString(65), new Vector2((Global.gameProperties.VIRTUALWIDTH - Global.gameProperties.gamefont.MeasureString(Profile.GetString(65)).X) / 2, Global.gameProperties.VIRTUALHEIGHT / 2 - 100), alphaColor);
                }



                if (numMedals == 2)
                {
                    medalPos.X = medalPos.X - 40;
                }
                // The previously held medal is drawn at scale 1 with the text alpha. When a new
                // flash medal replaced it, it is drawn only while fadeIn exceeds 1, which means
                // before 4.5 s.
                int m = (int)m_OldFlashMedal;
                if (m_OldFlashMedal != ZoneLevel.MedalType.NONE)
                {
                    if (fadeIn > 1f || !gotTrophyFlash)
                    {
                        spriteBatch.Draw(Overworld.flashMedalsBig[m], medalPos, null, flashColor, 0f, new Vector2(Overworld.flashMedalsBig[m].Width, Overworld.flashMedalsBig[m].Height) / 2f, 1f, SpriteEffects.None, 1f);
                    }
                }
                // The newly earned medal is drawn over the old one at the animated scale and
                // alpha.
                m = (int)playlist[currentLevel].flashMedal;
                if (gotTrophyFlash && playlist[currentLevel].flashMedal != ZoneLevel.MedalType.NONE)
                {
                    spriteBatch.Draw(Overworld.flashMedalsBig[m], medalPos, null, alphaColor, 0f, new Vector2(Overworld.flashMedalsBig[m].Width, Overworld.flashMedalsBig[m].Height) / 2f, size, SpriteEffects.None, 1f);
                }

                if (numMedals == 2)
                {
                    // Moves from centre -40 to centre +40 for the time medal slot.
                    medalPos.X = medalPos.X + 80;
                }
                int t = (int)m_OldTimeMedal;
                if (m_OldTimeMedal != ZoneLevel.MedalType.NONE)
                {
                    if (fadeIn > 1f || !gotTrophyTime)
                    {
                        spriteBatch.Draw(Overworld.timeMedalsBig[t], medalPos, null, flashColor, 0f, new Vector2(Overworld.timeMedalsBig[t].Width, Overworld.timeMedalsBig[t].Height) / 2f, 1f, SpriteEffects.None, 1f);
                    }
                }
                t = (int)playlist[currentLevel].timeMedal;
                if (gotTrophyTime && playlist[currentLevel].timeMedal != ZoneLevel.MedalType.NONE)
                {
                    spriteBatch.Draw(Overworld.timeMedalsBig[t], medalPos, null, alphaColor, 0f, new Vector2(Overworld.timeMedalsBig[t].Width, Overworld.timeMedalsBig[t].Height) / 2f, size, SpriteEffects.None, 1f);
                }
                
            }
        }
        /// <summary>
        /// Runs one frame of level logic. The order matters: the flash timer and clocks advance
        /// first, then dismissal, clearing and charging of the flash, then firing on release and
        /// tracking, then platforms and spawners, then the win and exit checks, and finally
        /// collision shapes are rebuilt and the flash control state is stored for the next frame.
        /// </summary>
        public void update(MyGameTime gameTime)
        {
            MapManager.background.Update(gameTime.ElapsedGameTime);
            
            bool debugWiggle = false;
            // Advances flashTimer by the elapsed ticks, scaled by flashClearAccel only when
            // debugWiggle is set.
            flashTimer = new TimeSpan(flashTimer.Ticks + (long)(gameTime.ElapsedGameTime.Ticks * (debugWiggle ? flashClearAccel : 1f)));
            if (debugWiggle)
            {
                double wiggleRadians = Global.gameProperties.generator.NextAngleRadians();
                flash_wiggle = new Vector2((float)Math.Cos(wiggleRadians), (float)Math.Sin(wiggleRadians)) * flash_wiggle_mag;
            }
            else
            {
                flash_wiggle = Vector2.Zero;
            }

            // Only a finished, ordinary win advances the summary clock, and only outside immersive
            // play can the chime play. medalSoundPlayed keeps it to one chime per level.
            if (Global.gameState.game_win && !Global.gameState.game_win_special && m_IsFinished)
            {

                timeSinceLevelEnd += gameTime.ElapsedGameTime;
                if (!isImmersivePlay)
                {
                    if (gotTrophyFlash || gotTrophyTime)
                    {
                        if (!medalSoundPlayed && timeSinceLevelEnd >= medalSoundTime)
                        {
                            medalSoundPlayed = true;
                            MusicManager.PlaySound("Medal Chime");
                        }
                    }
                }
            }
            
            // The scored run time stops during game_wait and after a win, but the title clock
            // below keeps running.
            if(!Global.gameState.game_wait && !Global.gameState.game_win)
            {
                runTime += gameTime.ElapsedGameTime;
            }

            levelTotalRunTime += gameTime.ElapsedGameTime;

            // Dismissing jumps the timer to FLASH_VISTIME so the clear below runs in this same
            // frame. It also cuts the flash sound and plays the dismiss sound, and it has no
            // effect once the flash has already expired.
            if (Global.gameState.controlManager.getControl("flash_dismiss") && flashTimer < FLASH_VISTIME)
            {
                flashTimer = FLASH_VISTIME;
                if (flashCue != null)
                {
                    flashCue.Stop(AudioStopOptions.AsAuthored);
                }
                MusicManager.PlaySound("Flash Dismiss");
            }

            // Once the flash has expired, the start marker goes back to zero, which turns off
            // drawing and tracking of the overlay.
            if (flashTimer >= FLASH_VISTIME)
            {
                flash_playerStart = Vector2.Zero;
                currentMap.ClearFlash();
            }

            Global.gameState.controlManager.getControl("levelskip");

            // Recharges once the flash has been out for 250 ms, and tells the player the flash is
            // ready.
            if (!flashCharged && flashTimer > FLASH_CHARGETIME)
            {
                flashCharged = true;
                Global.gameState.player.FlashCharged();
            }
            // A flash fires on release of the flash control after a tap shorter than
            // MinimumHoldTime. The frame must not be won or waiting, and the flash must be
            // charged. Holding the control longer and then releasing fires nothing.
            if (!Global.gameState.controlManager.getControl("flash") && flashWasPressed
                && flashHeldFor < Controls.MinimumHoldTime && !Global.gameState.game_win && !Global.gameState.game_wait && flashCharged)
            {
                flashCharged = false;
                flashForceFreeze = false;
                
                flashesUsed++;
                AchievementManager.IncrementCounter(AchievementManager.CounterId.FLASHES);

                // A triggered AI is told that the player has flashed.
                if(Global.gameState.ai != null && Global.gameState.ai.triggered)
                {
                    Global.gameState.ai.playerHasFlashed = true;
                }

                ScreenFlash.doFlash();
                if (flashCue != null)
                {
                    flashCue.Stop(AudioStopOptions.AsAuthored);
                }
                flashCue = MusicManager.PlaySound("Flash");
                flash_playerStart = Global.gameState.player.position;
                // Converts the player position to tiles and centres the 16x12 box on it. For
                // example, a position of (640, 384) gives tile (10, 6) and a range starting at (2,
                // 0).
                flashed_range = new Rectangle((int)(Global.gameState.player.position.X / 64f - (FLASH_SIZE.X / 2)), (int)(Global.gameState.player.position.Y / 64f - (FLASH_SIZE.Y / 2)), (int)FLASH_SIZE.X, (int)FLASH_SIZE.Y);


                // Restarting the timer here begins the new flash's active, charge and fade windows
                // from zero.
                flashTimer = TimeSpan.Zero;
                currentMap.Flash(FLASH_SIZE, flashed_range);
            }
            // During the 950 ms active window the flash offset follows the player's displacement
            // since firing, scaled by 0.75. After that the flash stays frozen where it was.
            if (flashTimer <= FLASH_ACTIVETIME && !flashForceFreeze)
            {
                Vector2 prevFlashOffset = flash_offset;
                flash_offset = (Global.gameState.player.position - flash_playerStart) * FLASH_MOVE_MULT;
                flashVelocity = flash_offset - prevFlashOffset;
                currentMap.UpdateFlash(flash_offset);
            }
            foreach (MovingPlatform mp in currentMap.movingPlatforms)
            {
                mp.update(gameTime);
            }
            PlatformSoundManager.Update();

            foreach (Spawner spawner in currentMap.spawners)
            {
                spawner.Update(gameTime);
            }

            // Once the fade to black started by EndLevel, and later FadeOut's own fades, report
            // done, FadeOut is called again each frame to move through its steps.
            if (Global.gameState.game_win && !Global.gameState.game_win_special && Global.gameState.screenFader.done())
            {
                FadeOut();
            }
            // A win already in progress blocks a second EndLevel while the player is still in the
            // exit.
            if (!Global.gameState.game_win && !Global.gameState.game_win_special && currentMap.GetPlayerInExit())
            {
                EndLevel();
            }

            // Rebuilt every frame so the collision methods see flash rectangles at the current
            // offset.
            currentMap.BuildRectangles(flash_playerStart, flashed_range, flash_offset);
            // Saved last, so next frame's release test compares against this frame. The hold time
            // grows while the control is held and is zeroed when it is released.
            flashWasPressed = Global.gameState.controlManager.getControl("flash");
            if(flashWasPressed)
            {
                flashHeldFor += gameTime.ElapsedGameTime;
            }
            else
            {
                flashHeldFor = TimeSpan.Zero;
            }
        }
        /// <summary>
        /// Runs in two steps driven by faderEnded. The first call starts a 500 ms fade between
        /// themeColor and black, and fades the music too when the next level's music differs. The
        /// next call, after that fade completes, advances the level, restarts the music if the
        /// theme changed and an Engine is on top, and fades in over fadeInTime.
        /// </summary>
        void FadeOut()
        {
            if (faderEnded)
            {
                faderEnded = false;

                advanceLevel();

                if (MapManager.thismusic != MapManager.lastmusic && MapManager.themechanged)
                {
                    if (Global.gameProperties.screenManager.Peek() is Engine)
                    {
                        MusicManager.PlayMusic(MapManager.music);
                    }
                }

                Global.gameState.screenFader.setFadeColor(MapManager.themeColor);
                Global.gameState.screenFader.setFade(fadeInTime, ScreenFader.FadeMode.IN);
            }
            else
            {
                Global.gameState.screenFader.setFadeColor(MapManager.themeColor, Color.Black);
                Global.gameState.screenFader.setFade(secondaryFadeTotalTime, ScreenFader.FadeMode.OUT);
                faderEnded = true;

                if (nextBGMDifferent())
                {
                    MusicManager.fade(secondaryFadeTotalTime);
                }
            }
        }
        /// <summary>
        /// Starts a win: clears the flash, stops jumping and horizontal movement, sets game_win,
        /// picks the next theme color, and begins the 5 s fade to black. With isFinished true it
        /// also plays the win sound and, for official levels, scores the run and saves the profile.
        /// </summary>
        public void EndLevel(bool isFinished = true)
        {
            currentMap.ClearFlash();
            Global.gameState.player.disableJump();
            Global.gameState.game_win = true;
            Global.gameState.game_win_special = false;
            Global.gameState.player.velocity.X = 0;
            m_IsFinished = isFinished;
            if(m_IsFinished)
            {
                MusicManager.PlaySound("Level Win");
            }
            timeSinceLevelEnd = TimeSpan.Zero;
            loadNextThemeColor();
            Global.gameState.screenFader.setFadeColor(Color.Black);
            Global.gameState.screenFader.setFade(fadeOutTime, ScreenFader.FadeMode.OUT);

            if(!isCustomLevel)
            {
                if (isFinished)
                {
                    // The medals held before scoring are kept so that drawOverAll can show both
                    // medals and so that a change after solvedFlashes and solvedTime marks a newly
                    // earned trophy.
                    m_OldFlashMedal = playlist[currentLevel].flashMedal;
                    m_OldTimeMedal = playlist[currentLevel].timeMedal;

                    playlist[currentLevel].solvedFlashes(flashesUsed);
                    playlist[currentLevel].solvedTime(runTime);

                    gotTrophyFlash = m_OldFlashMedal != playlist[currentLevel].flashMedal;
                    gotTrophyTime = m_OldTimeMedal != playlist[currentLevel].timeMedal;

                    Global.gameProperties.currentProfile.saveProfile();

                    // Formats the time without hours. For example, "00:01:23.4567890" has length
                    // 16, so Substring(3, 8) gives "01:23.45". A whole-second value such as
                    // "00:01:23" gives Substring(3, 5), which is "01:23".
                    if (runTime == TimeSpan.Zero)
                    {
                        m_cachedTimeString = "--";
                    }
                    else
                    {
                        m_cachedTimeString = runTime.ToString();
                        m_cachedTimeString = m_cachedTimeString.Substring(3, Math.Min(8, m_cachedTimeString.Length - 3));
                    }

                    // These two achievements depend on the level's file name: one needs no flash
                    // kills in that level, the other needs zero flashes.
                    if (noKillsHere && Path.GetFileName(playlist[currentLevel].filename) == "19_Dilapidated_Steps.cmb")
                    {
                        AchievementManager.Unlock(AchievementManager.AchievementId.GO_WITH_THE_FLOW);
                    }

                    if (flashesUsed == 0 && Path.GetFileName(playlist[currentLevel].filename) == "49_Grand_Skyway.cmb")
                    {
                        AchievementManager.Unlock(AchievementManager.AchievementId.ROOM_FOR_ONE_MORE);
                    }
                }
            }
        }

        ZoneLevel.MedalType m_OldFlashMedal, m_OldTimeMedal;

        bool gotTrophyFlash = false;
        bool gotTrophyTime = false;

        bool m_IsFinished = false;

        string m_cachedTimeString = "";

        /// <summary>
        /// Sets the fade color for the transition from the next level in the zone at the player's
        /// overworld location. Moving between "the approach" and "base exterior" in either
        /// direction uses "default", and the last level of the zone uses "menu transition".
        /// </summary>
        private void loadNextThemeColor()
        {
            List<ZoneLevel> levels = ZoneManager.GetZone(Global.gameState.menubg.PlayerLocation).getLevels();

            if (currentLevel < levels.Count - 1)
            {
                string theme = Map.GetTheme(levels[currentLevel + 1].absoluteFilename);
                if((Global.gameState.level.currentMap.theme.Equals("the approach") || Global.gameState.level.currentMap.theme.Equals("base exterior"))
                    && (theme.Equals("the approach") || theme.Equals("base exterior")))
                {
                    MapManager.SetThemeColor("default");
                }
                else
                {
                    MapManager.SetThemeColor(theme);
                }
            }
            else
            {
                MapManager.SetThemeColor("menu transition");
            }
        }

        /// <summary>
        /// Restores the level to its starting state for a retry. Flash, map, finish flag, kill
        /// flag, chime and both counters are reset, and the flash is immediately charged.
        /// </summary>
        public void reset()
        {
            flash_playerStart = Vector2.Zero;
            flashCharged = true;
            currentMap.Reset();
            medalSoundPlayed = false;

            noKillsHere = true;

            m_IsFinished = false;

            runTime = TimeSpan.Zero;
            flashesUsed = 0;
        }
        /// <summary>
        /// Along with the map state, the checkpoint keeps the run time and flash count, so loading
        /// it restores them too.
        /// </summary>
        public void saveCheckpoint(Checkpoint checkpoint)
        {
            currentMap.saveCheckpoint(checkpoint);

            checkpoint.Level_runTime = runTime;
            checkpoint.Level_flashesUsed = flashesUsed;
        }

        /// <summary>
        /// Also clears the flash marker and recharges the flash so no flash carries over across the
        /// restore.
        /// </summary>
        public void loadCheckpoint(Checkpoint checkpoint)
        {
            flash_playerStart = Vector2.Zero;
            flashCharged = true;
            currentMap.loadCheckpoint(checkpoint);

            runTime = checkpoint.Level_runTime;
            flashesUsed = checkpoint.Level_flashesUsed;
        }

        /// <summary>
        /// Resolves the player against moving platforms, then slope triangles, then static
        /// rectangles, and returns a contact normal whose components are -1, 0 or 1. Along the way
        /// it updates the player's attachment (mp, tri), velocity cap, crush counter and
        /// betweenTwoWalls flag.
        /// </summary>
        public Vector2 fixPlayerCollision(Player player)
        {
            int n = 0;

            Vector2 normal = Vector2.Zero;
            Vector2 reverse = Vector2.Zero;

            bool colLeft = false;
            bool colRight = false;

            bool colUp = false;
            bool colDown = false;

            // A hit on either side or on the top or bottom of a moving platform marks the player
            // as stuck to it. Top and bottom hits also record the platform in player.mp, so a
            // crush can be detected later.
            for (int i = 0; i < currentMap.colMovingPlatforms.Count; i++)
            {
                reverse = Collision.playerCollision(player, currentMap.colMovingPlatforms[i].getBox(), 0, 0);

                if (!reverse.Equals(Vector2.Zero))
                {
                    n++;
                    if (reverse.X == -1)
                    {
                        colLeft = true;
                        normal.X = -1;
                        player.stuckToRectangle = true;
                    }
                    else if (reverse.X == 1)
                    {
                        colRight = true;
                        // Contacts on both sides within this loop cancel normal.X to 0.
                        if (normal.X != -1)
                        {
                            normal.X = 1;
                        }
                        else
                        {
                            normal.X = 0;
                        }
                        player.stuckToRectangle = true;
                    }
                    if (reverse.Y == -1)
                    {
                        colDown = true;
                        normal.Y = -1;
                        player.mp = currentMap.colMovingPlatforms[i];
                        player.stuckToRectangle = true;
                    }
                    else if (reverse.Y == 1)
                    {
                        colUp = true;
                        normal.Y = 1;
                        player.mp = currentMap.colMovingPlatforms[i];
                        player.stuckToRectangle = true;
                    }

                    // A flash acting as a platform never stays attached: mp is cleared and the
                    // stuck flag is dropped.
                    if (player.mp is ColFlashAsPlatform)
                    {
                        player.mp = null;
                        player.stuckToRectangle = false;
                    }
                }
            }
            bool triStuck = false;
            for (int i = 0; i < currentMap.triangles.Count; i++)
            {
                // Charles ignores flash triangles here and flash rectangles below.
                if (player is Charles && currentMap.triangles[i].isFlash)
                {
                    continue;
                }
                Triangle tri = currentMap.triangles[i].triangle;
                // Uses a probe inset 1 px on each side and extended 7 px down, so a slope just
                // underfoot counts.
                if (tri.getRectangle(player).Intersects(new Rectangle((int)player.position.X + 1, (int)player.position.Y, player.Width - 2, player.Height + 7)))
                {
                    // While standing or falling, the first triangle found becomes player.tri. A
                    // later triangle takes over only if it overlaps more than half the player's
                    // width.
                    if (player.velocity.Y >= 0)
                    {
                        if (!triStuck)
                        {
                            player.tri = tri;
                            player.stuckToTriangle = true;
                            triStuck = true;
                        }
                        else
                        {
                            if (Rectangle.Intersect(tri.fullRectangle(), new Rectangle((int)player.position.X, (int)player.position.Y, player.Width, player.Height + 6)).Width > player.Width/2)
                            {
                                player.tri = tri;
                            }
                        }
                        player.stuckToTriangle = true;
                    }

                    reverse = Collision.playerTriangleCollision(player, tri);

                    if (!reverse.Equals(Vector2.Zero))
                    {
                        triStuck = true;

                        if (reverse.Y == -1)
                        {
                            // Landing on a slope caps the velocity to the triangle's adjusted
                            // maximum, and a floor contact keeps priority over a ceiling contact.
                            player.cappedVelocity = tri.adjustVelocity(player.getMaxVelocity());

                            colDown = true;
                            normal.Y = -1;

                        }

                        else if (normal.Y != -1 && reverse.Y == 1)
                        {
                            colUp = true;
                            normal.Y = 1;
                        }

                        if (reverse.X != 0)
                        {
                            normal.X = reverse.X;
                        }
                    }
                }

            }



            // With no slope contact the attachment is dropped and the normal maximum speed is
            // restored.
            if (!triStuck)
            {
                player.stuckToTriangle = false;
                player.cappedVelocity = player.getMaxVelocity();
            }

            player.flashInvolvedCrush = false;

            // Walks rectangles from last to first. Those not enabled for the player are skipped,
            // and after a win those not enabled for enemies are skipped too.
            for (int i = currentMap.rectangles.Count - 1; i >= 0; i--)
            {
                if(Global.gameState.game_win && !currentMap.rectangles[i].enemyEnabled)
                {
                    continue;
                }
                if (!currentMap.rectangles[i].playerEnabled)
                {
                    continue;
                }
                if (player is Charles && currentMap.rectangles[i].isFlash)
                {
                    continue;
                }

                {
                    reverse = Collision.playerCollision(player, currentMap.rectangles[i].rectangle, currentMap.rectangles[i].rectangle.X, currentMap.rectangles[i].rectangle.Y);

                    if (!reverse.Equals(Vector2.Zero))
                    {
                        n++;
                        // Any flash rectangle among the contacts marks a crush as involving the
                        // flash.
                        if (currentMap.rectangles[i].isFlash)
                        {
                            player.flashInvolvedCrush = true;
                        }
                        if (reverse.X == -1)
                        {
                            colLeft = true;
                            // In this loop a right contact overrides a left one, and a floor
                            // contact overrides a ceiling one.
                            if (normal.X != 1)
                            {
                                normal.X = -1;
                            }
                        }
                        else if (reverse.X == 1)
                        {
                            colRight = true;
                            normal.X = 1;

                        }

                        if (reverse.Y == -1)
                        {
                            player.cappedVelocity = player.getMaxVelocity();

                            colDown = true;
                            normal.Y = -1;
                        }
                        else if (reverse.Y == 1)
                        {
                            colUp = true;
                            player.hitCeiling = true;
                            if (normal.Y != -1)
                            {
                                normal.Y = 1;
                            }

                        }

                    }
                }
            }





            {
                // Counts crush frames only while riding a moving platform off any slope and
                // pressed from both opposite sides. Any other frame zeroes the count.
                if (!player.stuckToTriangle && player.stuckToRectangle && player.mp != null)
                {
                    if ((colUp && colDown) || (colRight && colLeft))
                    {
                        player.crushCounter++;
                    }
                    else
                    {
                        player.crushCounter = 0;
                    }

                }
                else
                {
                    player.crushCounter = 0;
                }
            }

            player.betweenTwoWalls = false;

            // Wedged vertically on a slope while moving into it, the player stops and is nudged by
            // (int)(1/slope) horizontally and (int)|slope| vertically. For example, a slope of 0.5
            // moves X by -2 and Y by 0.
            if (colUp && colDown && player.tri != null)
            {
                if (!player.tri.positiveSlope && player.velocity.X < 0)
                {
                    player.canMoveLeft = false;
                    player.velocity.X = 0;

                    player.position.X -= (int)(1 / player.tri.slope());

                    player.position.Y += (int)(1 * Math.Abs(player.tri.slope()));

                }
                else if (player.tri.positiveSlope && player.velocity.X > 0)
                {
                    player.canMoveRight = false;
                    player.velocity.X = 0;

                    player.position.X -= (int)(1 / player.tri.slope());

                    player.position.Y += (int)(1 * Math.Abs(player.tri.slope()));
                }
            }

            else if (!player.stuckToRectangle)
            {
                // Flags opposite contacts when the player is not riding a platform.
                if ((colLeft && colRight) || (colUp && colDown))
                {
                    player.betweenTwoWalls = true;
                }
            }

            return normal;
        }

        /// <summary>
        /// True if the box intersects any moving platform or any rectangle enabled for enemies.
        /// Player-only rectangles are ignored.
        /// </summary>
        public bool checkCollidesSolid(Rectangle box)
        {
            foreach (ColMovingPlatform mp in currentMap.colMovingPlatforms)
            {
                Microsoft.Xna.Framework.Rectangle rect = mp.getBox();
                if (rect.Intersects(box))
                {
                    return true;
                }
            }
            foreach (CollisionRectangle r in currentMap.rectangles)
            {
                if(!r.enemyEnabled)
                {
                    continue;
                }
                Rectangle rect = r.rectangle;
                if (rect.Intersects(box))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves an enemy against moving platforms, triangles and enemy-enabled rectangles,
        /// using the collision routine for its type. It returns the same kind of -1/0/1 normal and
        /// kills the enemy after a sustained crush. A null enemy returns Vector2.Zero.
        /// </summary>
        public Vector2 fixEnemyCollision(Enemy enemy)
        {
            if (enemy == null)
            {
                return Vector2.Zero;
            }

            int n = 0;

            Vector2 normal = Vector2.Zero;
            Vector2 reverse = Vector2.Zero;
            bool colLeft = false;
            bool colRight = false;

            bool colUp = false;
            bool colDown = false;

            ColMovingPlatform mp;

            for (int i = 0; i < currentMap.colMovingPlatforms.Count; i++)
            {
                mp = currentMap.colMovingPlatforms[i];

                if (enemy is Walker || enemy is Flyer)
                {
                    reverse = Collision.walkerCollision(enemy, mp.getBox());
                }
                else if (enemy is Pacer)
                {
                    reverse = Collision.pacerCollision(enemy, mp.getBox());
                }
                else if (enemy is Climber)
                {
                    reverse = Collision.climberCollision(enemy, mp.getBox());
                }

                if (!reverse.Equals(Vector2.Zero))
                {
                    n++;
                    if (reverse.X == -1)
                    {
                        colLeft = true;
                        normal.X = -1;
                        // Climbers attach to a platform on side contact as well. Top and bottom
                        // contact attaches any enemy.
                        if (enemy is Climber)
                        {
                            enemy.stuckToRectangle = true;
                            enemy.mp = mp;
                        }
                    }

                    else if (reverse.X == 1)
                    {
                        colRight = true;
                        if (normal.X != -1)
                        {
                            normal.X = 1;
                        }
                        else
                        {
                            normal.X = 0;
                        }
                        if (enemy is Climber)
                        {
                            enemy.stuckToRectangle = true;
                            enemy.mp = mp;
                        }
                    }
                    if (reverse.Y == -1)
                    {
                        colDown = true;
                        normal.Y = -1;
                        enemy.mp = mp;
                        enemy.stuckToRectangle = true;
                    }
                    else if (reverse.Y == 1)
                    {
                        colUp = true;
                        normal.Y = 1;
                        enemy.mp = mp;
                        enemy.stuckToRectangle = true;
                    }
                }
            }
            // Reset after the platform pass so only a slope contact below can lower the cap.
            enemy.cappedVelocity = enemy.getMaxVelocity();
            bool triStuck = false;
            for (int i = 0; i < currentMap.triangles.Count; i++)
            {
                // Flyers pass through flash triangles.
                if (enemy is Flyer && currentMap.triangles[i].isFlash)
                {
                    continue;
                }

                Triangle tri = currentMap.triangles[i].triangle;

                if (tri.fullRectangle().Intersects(new Rectangle((int)enemy.position.X, (int)enemy.position.Y, enemy.width, enemy.height + 6)))
                {
                    if (!triStuck)
                    {
                        enemy.tri = tri;
                        enemy.stuckToTriangle = true;
                        triStuck = true;
                    }
                    else
                    {
                        // A later triangle takes over if its overlap plus 20 px exceeds half the
                        // enemy's width.
                        if (Rectangle.Intersect(tri.fullRectangle(), new Rectangle((int)enemy.position.X, (int)enemy.position.Y, enemy.width, enemy.height + 6)).Width + 20 > enemy.width / 2)
                        {
                            enemy.tri = tri;
                        }
                    }

                    reverse = Collision.enemyTriangleCollision(enemy, tri);

                    if (!reverse.Equals(Vector2.Zero))
                    {
                        triStuck = true;

                        if (reverse.Y == -1)
                        {
                            enemy.cappedVelocity = tri.adjustVelocity(enemy.getMaxVelocity());

                            colDown = true;
                            normal.Y = -1;

                        }

                        else if (normal.Y != -1 && reverse.Y == 1)
                        {
                            colUp = true;
                            normal.Y = 1;
                        }

                        if (reverse.X != 0)
                        {
                            normal.X = reverse.X;
                        }
                    }
                }
                // These checks run inside the triangle loop, once per triangle. An enemy wedged
                // vertically on a slope while walking into it has its horizontal velocity
                // reversed.
                if (!triStuck)
                {
                    if (enemy.stuckToTriangle)
                    {
                        enemy.stuckToTriangle = false;
                        enemy.tri = null;
                    }
                }
                if (colDown)
                {
                    if (colUp && enemy.stuckToTriangle && enemy.tri != null)
                    {
                        if (!enemy.tri.positiveSlope && enemy.getVelocity().X < 0)
                        {
                            enemy.setXVelocity(-enemy.getVelocity().X);
                        }
                        else if (enemy.tri.positiveSlope && enemy.getVelocity().X > 0)
                        {
                            enemy.setXVelocity(-enemy.getVelocity().X);
                        }
                    }
                }
            }

            bool killingFlash = false;

            for (int i = 0; i < currentMap.rectangles.Count; i++)
            {
                Rectangle rect = currentMap.rectangles[i].rectangle;

                if (currentMap.rectangles[i].enemyEnabled)
                {
                    // Flyers collide with non-flash rectangles only. Any enemy type not handled
                    // here gets a zero result.
                    if (enemy is Walker || (enemy is Flyer && !currentMap.rectangles[i].isFlash))
                    {
                        reverse = Collision.walkerCollision(enemy, rect);
                    }
                    else if (enemy is Pacer)
                    {
                        reverse = Collision.pacerCollision(enemy, rect);
                    }
                    else if (enemy is Climber)
                    {
                        reverse = Collision.climberCollision(enemy, rect);
                    }
                    else
                    {
                        reverse = Vector2.Zero;
                    }

                    if (!reverse.Equals(Vector2.Zero))
                    {
                        n++;
                        if (currentMap.rectangles[i].isFlash)
                        {
                            killingFlash = true;
                        }
                        if (reverse.X == -1)
                        {
                            colLeft = true;
                            if (normal.X != 1)
                            {
                                normal.X = -1;
                            }
                        }
                        else if (reverse.X == 1)
                        {
                            colRight = true;
                            normal.X = 1;
                        }

                        if (reverse.Y == -1)
                        {
                            colDown = true;
                            normal.Y = -1;
                        }
                        else if (reverse.Y == 1)
                        {
                            colUp = true;
                            normal.Y = 1;
                        }
                    }
                }
            }
            // A vertical squeeze must persist for more than 3 consecutive calls before the kill,
            // and a horizontal one for more than 1. A kill counts for the achievement only if kill
            // returns true and a flash rectangle took part.
            if (colUp && colDown)
            {
                enemy.yCrushCounter++;
                if (enemy.yCrushCounter > 3)
                {
                    if (enemy.kill(true))
                    {
                        if (killingFlash)
                        {
                            noKillsHere = false;
                            AchievementManager.IncrementCounter(AchievementManager.CounterId.KILLS);
                        }
                    }
                }
            }
            else
            {
                enemy.yCrushCounter = 0;
            }
            if (colLeft && colRight)
            {
                enemy.xCrushCounter++;
                if (enemy.xCrushCounter > 1)
                {
                    if (enemy.kill(true))
                    {
                        if (killingFlash)
                        {
                            noKillsHere = false;
                            AchievementManager.IncrementCounter(AchievementManager.CounterId.KILLS);
                        }
                    }
                }
            }
            else
            {
                enemy.xCrushCounter = 0;
            }

            return normal;
        }

        /// <summary>
        /// Before a win and outside game_wait, any living enemy overlapping the player kills the
        /// player and triggers the enemy's attack. Contact from above, with an overlap wider than
        /// it is tall, still kills the player but unlocks achievements first, including one that
        /// requires fallDistance below -12.
        /// </summary>
        public void checkPlayerEnemyCollision()
        {
            if (!Global.gameState.game_win)
            {
                Vector2 collisionVelocity = Vector2.Zero;

                foreach (Enemy enemy in Global.gameState.enemies.enemies)
                {
                    if (enemy.isAlive())
                    {
                        Rectangle enemyBox = enemy.getBounds();
                        if (Global.gameState.player.getBounds().Intersects(enemyBox) && !Global.gameState.game_wait)
                        {

                            Rectangle collisionBox = Rectangle.Intersect(Global.gameState.player.getBounds(), enemyBox);
                            if (collisionBox.Width > collisionBox.Height && Global.gameState.player.getBounds().Y < enemyBox.Y)
                            {
                                AchievementManager.Unlock(AchievementManager.AchievementId.NO_TURTLE);
                                if (Global.gameState.player.fallDistance < -12)
                                {
                                    AchievementManager.Unlock(AchievementManager.AchievementId.NOT_THE_FALL);
                                }
                            }
                            Global.gameState.player.collision = collisionVelocity;
                            Global.gameState.player.killPlayer();
                            enemy.attack();
                        }
                    }
                }
            }
        }

        void chooseAngle(Enemy enemy, Triangle tri)
        {
            // Applies only to a grounded Walker overlapping a triangle by more than 10 px. On a
            // positive slope it then checks whether the Walker's right edge is left of the
            // triangle's right edge.
            if (enemy is Walker && tri != null && !enemy.isFalling() && Rectangle.Intersect(enemy.getBounds(), tri.fullRectangle()).Width > 10)
            {

                if (tri.positiveSlope)
                {
                    if (enemy.position.X + enemy.width < tri.fullRectangle().Right)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Map size in pixels at 64 px per tile, with 16 px trimmed from the height in "the
        /// approach". Returns (-1, -1) when no map is loaded.
        /// </summary>
        public Vector2 getLevelDimensionsPixels()
        {
            if (currentMap == null)
            {
                return new Vector2(-1f, -1f);
            }

            return new Vector2(currentMap.width * 64, currentMap.height * 64 - (MapManager.currentTheme == "the approach" ? 16 : 0));
        }
    }
}
