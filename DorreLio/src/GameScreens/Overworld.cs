/*
 * Runs the overworld level-select screen, which has two modes chosen by the menu background's
 * slide slot: a map where the player walks between zones, and a list of custom packages. Update
 * reads input, advances the zone-name typewriter and a small transition state machine, and records
 * the choice in the static PlayLevelData before fading out. Draw uses that same state to animate
 * the zone name, the level list, medals and stats, and it sizes the menu's cursor slots. When the
 * screen closes, cleanUp reads PlayLevelData and either starts the chosen level on a new Engine
 * screen or returns to the main menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Talmevik;
using Steamworks;

namespace DorreLio.GameScreens
{
    class Overworld : GameScreen
    {
        /// <summary>
        /// Left x position of the level list, indexed by mode: 560 in map mode (0) and 275 in
        /// custom mode (1).
        /// </summary>
        public static int[] menuLeft = {560, 275};

        /// <summary>
        /// How long the level list takes to slide in or out; Draw also divides this by the number
        /// of entries to stagger each row.
        /// </summary>
        static TimeSpan detailTransitionTime = new TimeSpan(0, 0, 0, 0, 700);
        /// <summary>
        /// How long the zone name takes to glide between its spot above the player and its heading
        /// spot over the list.
        /// </summary>
        static TimeSpan detailTransitionTimeText = new TimeSpan(0, 0, 0, 0, 550);
        /// <summary>
        /// Period of the hint arrow's bob; arrowCycleCurrent wraps back to zero after this long.
        /// </summary>
        static TimeSpan arrowCycleLength = new TimeSpan(0, 0, 0, 0, 600);
        /// <summary>
        /// Bob range of the hint arrow in pixels; it also pads cursor slot widths and sets the x
        /// offset of the time trophy.
        /// </summary>
        const float cycleMag = 20f;

        /// <summary>
        /// Zone or menu title revealed a few characters at a time; NewDisplay reloads and restarts
        /// it.
        /// </summary>
        TypewriterText typewriterDisplay;
        /// <summary>
        /// Phase in radians of the tab label's nudge; zero means idle, and a small positive value
        /// starts the wave in Update.
        /// </summary>
        float modeswitchWave;

        static Texture2D hintArrow;
        /// <summary>
        /// Small medal images indexed by medal value: 0 to 2 are loaded, and slot 3 is null, so
        /// callers check for NONE before drawing.
        /// </summary>
        static Texture2D[] flashMedals;
        static Texture2D[] timeMedals;
        public static Texture2D[] flashMedalsBig;
        public static Texture2D[] timeMedalsBig;
        static Texture2D[] trophies;

        int mCustomDetailLevel;
        int mDetailLevel;
        /// <summary>
        /// 0 = settled, 1 = name moving to its heading, 2 = list sliding in, 3 = list sliding out,
        /// 4 = name moving back; Update walks these using detailTransTimeCurrent.
        /// </summary>
        int transitionState;

        /// <summary>
        /// Timer for the current transition state; it counts down in states 1 and 2 and up in
        /// states 3 and 4.
        /// </summary>
        TimeSpan detailTransTimeCurrent;
        TimeSpan arrowCycleCurrent;
        /// <summary>
        /// The zone whose levels are listed: in map mode the zone at the player's location,
        /// otherwise the zone of the selected custom package, or null if there is none.
        /// </summary>
        Zone currentZone
        {
            get
            {
                if (mode == 0)
                    return ZoneManager.GetZone(Global.gameState.menubg.PlayerLocation);
                else
                {
                    if (currentPackage == null)
                        return null;
                    return currentPackage.zone;
                }
            }
        }
        /// <summary>
        /// Custom package at ZoneManager.currentCustomZone; null in map mode or when that index is
        /// past the end of the custom list.
        /// </summary>
        Package currentPackage
        {
            get
            {
                if (mode == 0)
                    return null;
                if (ZoneManager.currentCustomZone < ZoneManager.custom.Count)
                    return ZoneManager.custom[ZoneManager.currentCustomZone];
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Menu that takes input and is drawn: the package list while browsing custom zones,
        /// otherwise the level menu of the current zone.
        /// </summary>
        CustomMenu currentZoneMenu
        {
            get
            {
                if (mode == 1 && customDetailLevel == 0)
                {
                    return ZoneManager.customZones;
                }
                else if (currentZone != null)
                    return currentZone.selectLevel;
                else
                    return null;
            }
        }

        /// <summary>
        /// Custom mode depth: 0 lists packages, 1 lists one package's levels; setting it also
        /// restarts the typewriter title.
        /// </summary>
        int customDetailLevel
        {
            get { return mCustomDetailLevel; }
            set
            {
                mCustomDetailLevel = value;
                NewDisplay();
            }
        }
        /// <summary>
        /// Map mode depth: 0 walks the map, 1 shows the zone's level list. The setter primes the
        /// timer (zero for states 3 and up, the full slide time otherwise), but callers often
        /// overwrite it right after.
        /// </summary>
        int detailLevel
        {
            get { return mDetailLevel; }
            set
            {
                mDetailLevel = value;
                if (transitionState >= 3)
                    detailTransTimeCurrent = TimeSpan.Zero;
                else
                    detailTransTimeCurrent = detailTransitionTime;
            }
        }

        /// <summary>
        /// Depth of whichever mode is active, so code such as the quit check does not need to know
        /// the mode.
        /// </summary>
        public int currentDetailLevel
        {
            get
            {
                if (mode == 0)
                    return detailLevel;
                else
                    return customDetailLevel;
            }
        }

        /// <summary>
        /// Maps the background's slide slot to a mode: slot 0 gives -1, slot -1 gives custom mode
        /// 1, and any other slot gives map mode 0.
        /// </summary>
        public static int mode
        {
            get
            {
                if (Global.gameState.menubg.SlideSlot() == 0)
                    return -1;
                else if (Global.gameState.menubg.SlideSlot() == -1)
                    return 1;
                else return 0;
            }
        }
        /// <summary>
        /// Asks the background to slide toward the wanted mode: 0 slides right and any other value
        /// slides left. It does nothing once the screen is exiting, so a tab press cannot move the
        /// background during a fade-out.
        /// </summary>
        void SetMode(int mode)
        {
            if (!IsExiting)
            {
                if (mode == 0)
                    Global.gameState.menubg.SlideRight();
                else
                    Global.gameState.menubg.SlideLeft();
            }
        }
        /// <summary>
        /// True only in state 0; Draw uses it to decide when the hint arrow and the finished list
        /// may show.
        /// </summary>
        bool DetailTransitionDone { get { return transitionState == 0; } }

        /// <summary>
        /// Static, so the selection outlives this screen instance and is still there when cleanUp
        /// runs after the exit transition.
        /// </summary>
        static class PlayLevelData
        {
            public static bool isCustomLevel = false;
            public static int levelSelection = 0;
            public static bool immersivePlay = false;

            /// <summary>
            /// A negative level, which happens when the menu reports slot 0, is stored as level 0
            /// with immersivePlay turned on.
            /// </summary>
            public static void SelectLevel(int level)
            {
                levelSelection = level;
                if (levelSelection < 0)
                {
                    levelSelection = 0;
                    immersivePlay = true;
                }
                isCustomLevel = false;
            }
            /// <summary>
            /// Same clamping as SelectLevel, but it marks the choice as coming from a custom
            /// package.
            /// </summary>
            public static void SelectCustomLevel(int level)
            {
                levelSelection = level;
                if (levelSelection < 0)
                {
                    levelSelection = 0;
                    immersivePlay = true;
                }
                isCustomLevel = true;
            }
            /// <summary>
            /// A levelSelection of -2 is the quit marker, so after a reset the next close counts as
            /// a quit unless a level is picked.
            /// </summary>
            public static void Reset()
            {
                levelSelection = -2;
                isCustomLevel = false;
                immersivePlay = false;
            }

            public static bool IsQuit()
            {
                return levelSelection == -2;
            }
        }
        /// <summary>
        /// Loads the shared medal and trophy textures once for all instances; it must run before
        /// any Draw. Index 0 is gold, 1 silver and 2 bronze in every array. The big arrays put a
        /// no-medal image at slot 3 so the stats panel can always draw.
        /// </summary>
        public static void sLoadContent() {
            Overworld.hintArrow = Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/mainmenu/overworld_arrow");
            Overworld.flashMedals = new Microsoft.Xna.Framework.Graphics.Texture2D[4];
            Overworld.flashMedals[0] = Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/levelselect/medal_flash_gold");
            Overworld.flashMedals[1] = Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/levelselect/medal_flash_silver");
            Overworld.flashMedals[2] = Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/levelselect/medal_flash_bronze");
            Overworld.flashMedals[3] = null;
            Overworld.timeMedals = new Microsoft.Xna.Framework.Graphics.Texture2D[4];
            Overworld.timeMedals[0] = Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/levelselect/medal_time_gold");
            Overworld.timeMedals[1] = Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/levelselect/medal_time_silver");
            Overworld.timeMedals[2] = Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/levelselect/medal_time_bronze");
            Overworld.timeMedals[3] = null;
            Overworld.flashMedalsBig = new Microsoft.Xna.Framework.Graphics.Texture2D[4];
            Overworld.flashMedalsBig[0] = Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/levelselect/bigmedal_flash_gold");
            Overworld.flashMedalsBig[1] = Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/levelselect/bigmedal_flash_silver");
            Overworld.flashMedalsBig[2] = Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/levelselect/bigmedal_flash_bronze");
            Overworld.flashMedalsBig[3] = Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/levelselect/bigmedal_none");
            Overworld.timeMedalsBig = new Microsoft.Xna.Framework.Graphics.Texture2D[4];
            Overworld.timeMedalsBig[0] = Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/levelselect/bigmedal_time_gold");
            Overworld.timeMedalsBig[1] = Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/levelselect/bigmedal_time_silver");
            Overworld.timeMedalsBig[2] = Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/levelselect/bigmedal_time_bronze");
            Overworld.timeMedalsBig[3] = Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/levelselect/bigmedal_none");
            Overworld.trophies = new Microsoft.Xna.Framework.Graphics.Texture2D[4];
            Overworld.trophies[0] = Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/levelselect/trophy_gold");
            Overworld.trophies[1] = Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/levelselect/trophy_silver");
            Overworld.trophies[2] = Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/levelselect/trophy_bronze");
            // Slot 3 stays null; the trophy draw only indexes this array with values below 3.
            Overworld.trophies[3] = null; //not possible 
        }

        /// <summary>
        /// NewDisplay runs here so the typewriter shows the zone name from the first frame, and the
        /// camera is switched to its overworld view.
        /// </summary>
        public Overworld()
        {
            TransitionOnTime = new TimeSpan(0, 0, 0, 1, 200);
            TransitionOffTime = new TimeSpan(0, 0, 0, 0, 800);
            typewriterDisplay = new TypewriterText("a");
            NewDisplay();
            Global.gameState.camera.switchToOverworld();
        }

        /// <summary>
        /// Used when coming back from a level. A loss, or a return in custom mode, reopens the
        /// level list by writing mDetailLevel directly, which skips the setter's timer so no
        /// transition plays. A win refreshes zone state and paths and walks the player up if
        /// another reachable zone lies ahead.
        /// </summary>
        public Overworld(bool win) : this()
        {
            if (!win || mode == 1)
            {
                mDetailLevel = 1;
                return;
            }
            // Clears the flag first so Update does not run the same refresh again on its first
            // frame.
            ZoneManager.forceMenuUpdate = false;
            ZoneManager.RefreshAll();
            ZoneManager.updatePaths();
            if (ZoneManager.GetNextLegit(MenuBackground.playerLocation) != null)
                movePlayerUp();
        }

        /// <summary>
        /// Only a successful move resets the view: the level list closes and every transition is
        /// cut short. The two lines after the setter overwrite the timer it primed.
        /// </summary>
        void movePlayerUp()
        {
            if (Global.gameState.menubg.MoveUp())
            {
                detailLevel = 0;
                detailTransTimeCurrent = TimeSpan.Zero;
                transitionState = 0;
            }
        }

        /// <summary>
        /// Mirror of movePlayerUp for moving down the map.
        /// </summary>
        void movePlayerDown()
        {
            if (Global.gameState.menubg.MoveDown())
            {
                detailLevel = 0;
                detailTransTimeCurrent = TimeSpan.Zero;
                transitionState = 0;
            }
        }

        /// <summary>
        /// Title the typewriter should show: the localized custom-zones label in the package list,
        /// the current zone's name where there is one, and an empty string otherwise.
        /// </summary>
        private string DesiredTypewriterText
        {
            get
            {
                if (mode == 1 && customDetailLevel == 0)
                    return Profile.GetLevelString(67); //"Custom Zones";
                else if (currentZone != null)
                {
                    return currentZone.name;
                }
                else return "";
            }
        }

        /// <summary>
        /// Reset restarts the reveal, so every call replays the typing effect even if the text did
        /// not change.
        /// </summary>
        public void NewDisplay()
        {
            typewriterDisplay.FullText = DesiredTypewriterText;
            typewriterDisplay.Reset();
        }

        /// <summary>
        /// Each frame it syncs the camera, title and zone data, handles the global keys (workshop,
        /// quit, tab), then the transition timer and menu input. Input is read only when this
        /// screen has focus, is not covered and has finished transitioning on.
        /// </summary>
        public override void Update(MyGameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            Global.gameState.camera.update(gameTime, true);

            // Catches title changes that happen after NewDisplay has already run, such as
            // selecting a package, where the zone index is set only after customDetailLevel has
            // restarted the display.
            if (typewriterDisplay.FullText != DesiredTypewriterText)
                NewDisplay();

            if (modeswitchWave > 0)
            {
                // At 7 radians per second the wave passes pi in about 0.45 s and then stops at
                // zero, so the tab label nudges out and back once.
                modeswitchWave += (float)gameTime.ElapsedGameTime.TotalSeconds * 7;
                if (modeswitchWave > Math.PI)
                    modeswitchWave = 0;
            }

            // A flag other code sets to ask for a refresh; cleanUp sets it before a level starts,
            // so progress shows up when this menu comes back.
            if (ZoneManager.forceMenuUpdate)
            {
                ZoneManager.forceMenuUpdate = false;
                ZoneManager.RefreshAll();
                ZoneManager.updatePaths();
            }

            // Opens the workshop web page in the Steam overlay; this is checked only when the
            // overlay is enabled.
            if (SteamUtils.IsOverlayEnabled() && Global.gameState.controlManager.getControl("workshop"))
            {
                SteamFriends.ActivateGameOverlayToWebPage("http://steamcommunity.com/app/341500/workshop/");
            }

            // Back at the top level of either mode quits. The -2 marker tells cleanUp to open the
            // main menu instead of a level.
            if (currentDetailLevel == 0 && !IsExiting && Global.gameState.controlManager.getControl("menu_back"))
            {
                //QUIT
                PlayLevelData.levelSelection = -2;
                ExitScreen();
                Global.gameState.screenFader.setFadeColor(Color.Black);
                Global.gameState.screenFader.setFade(TransitionOffTime, ScreenFader.FadeMode.OUT);
            }

            // 1 - mode flips 0 and 1. From -1 it gives 2, which SetMode treats like 1.
            if (Global.gameState.controlManager.getControl("tab"))
            {
                int oldMode = mode;
                SetMode(1 - mode);
                // The mode is read again after SetMode; the wave and title reset only if the slide
                // slot actually changed.
                if (oldMode != mode)
                {
                    modeswitchWave = 0.01f;
                    NewDisplay();
                }
            }

            typewriterDisplay.Update(gameTime);
            Global.gameState.menubg.Update(gameTime);
            if (!otherScreenHasFocus && !coveredByOtherScreen &&
                TransitionPosition == 0)
            {
                // States 3 and 4 count up: state 3 runs the full 700 ms list slide-out, then state
                // 4 runs the 550 ms name return. State 4 ends in state 0 with the timer at 700 ms,
                // which the count-down branch then drains on later frames.
                if (transitionState >= 3)
                {
                    if (detailTransTimeCurrent < detailTransitionTime)
                    {
                        detailTransTimeCurrent += gameTime.ElapsedGameTime;
                        if (detailTransTimeCurrent > (transitionState == 4 ? detailTransitionTimeText : detailTransitionTime))
                        {
                            if (transitionState == 4)
                            {
                                transitionState = 0;
                                detailTransTimeCurrent = detailTransitionTime;
                            }
                            else if (transitionState == 3)
                            {
                                transitionState = 4; //delay for detail trans time
                                detailTransTimeCurrent = TimeSpan.Zero;
                            }
                        }
                    }
                }
                else if (detailTransTimeCurrent > TimeSpan.Zero)
                {
                    detailTransTimeCurrent -= gameTime.ElapsedGameTime;
                    if (detailTransTimeCurrent < TimeSpan.Zero)
                    {
                        if (transitionState == 1)
                        {
                            transitionState = 2;
                            detailTransTimeCurrent = detailTransitionTime;
                        }
                        else if (transitionState == 2)
                        {
                            transitionState = 0;
                            detailTransTimeCurrent = TimeSpan.Zero;
                        }
                    }
                }

                // Map input waits until the player stops walking; custom mode ignores walking.
                // Both wait for any mode slide to finish.
                if (!Global.gameState.menubg.PlayerMoving || mode == 1)
                {
                    if (!Global.gameState.menubg.SlideActive())
                    {
                        arrowCycleCurrent += gameTime.ElapsedGameTime;
                        if (arrowCycleCurrent > arrowCycleLength)
                            arrowCycleCurrent = TimeSpan.Zero;

                        // Restarts the title when the package list had nothing to show yet, or
                        // when the player has just stopped on a new zone.
                        if ((mode == 1 && typewriterDisplay.FullText == "") ||
                            (mode == 0 && Global.gameState.menubg.PlayerWasMoving))
                        {
                            NewDisplay();
                        }

                        // -1 means no choice this frame; the menu calls return a slot index, or -2
                        // for back in custom mode.
                        int status = -1;

                        if (mode == 0)
                        {
                            if (detailLevel == 0)
                            {
                                if (Global.gameState.controlManager.getControl("menu_up"))
                                    movePlayerUp(); 
                                else if (Global.gameState.controlManager.getControl("menu_down"))
                                    movePlayerDown();

                                // Enter or right opens the level list: state 1 starts the name's
                                // 550 ms move, overwriting the timer the setter just primed.
                                if (Global.gameState.controlManager.getControl("menu_enter") || Global.gameState.controlManager.getControl("menu_right"))
                                {
                                    detailLevel = 1;
                                    transitionState = 1;
                                    detailTransTimeCurrent = detailTransitionTimeText;
                                }
                            }
                            else if (detailLevel == 1)
                            {
                                //lock in
                                status = ZoneManager.UpdateZoneMenu(gameTime, Global.gameState.menubg.PlayerLocation);

                                // Left or back closes the list: state 3 counts up from zero while
                                // the rows slide out.
                                if (Global.gameState.controlManager.getControl("menu_left") || Global.gameState.controlManager.getControl("menu_back"))
                                {
                                    detailLevel = 0;
                                    transitionState = 3;
                                    detailTransTimeCurrent = TimeSpan.Zero;
                                }

                                // Slot 0 of the zone menu comes before the first level, so status
                                // 1 is level 0. Status 0 becomes -1, which SelectLevel turns into
                                // level 0 with immersive play.
                                if (status > -1)
                                {
                                    //level select
                                    Global.gameState.menubg.EnterLevel();
                                    Global.gameState.camera.setZoom(3f);
                                    PlayLevelData.SelectLevel( status - 1);

                                    FadeToLevel();
                                }
                            }
                        }
                        else
                        {
                            // The menu is null when no package is selected, so status stays -1 and
                            // nothing is chosen.
                            if (currentZoneMenu != null)
                            {
                                status = currentZoneMenu.handleInput();
                                currentZoneMenu.update(gameTime);
                            }
                            if (customDetailLevel == 0)
                            {
                                if (status >= 0)
                                {
                                    // The setter restarts the title before currentCustomZone
                                    // changes, so for one frame the text can be stale until the
                                    // check at the top of Update corrects it.
                                    customDetailLevel = 1;
                                    ZoneManager.currentCustomZone = status;
                                }
                            }
                            else
                            {
                                if (status >= 0)
                                {
                                    // Same slot offset as map mode: status minus one is the level
                                    // index inside the package.
                                    PlayLevelData.SelectCustomLevel(status - 1);

                                    FadeToLevel();
                                }
                                else if (status == -2)
                                {
                                    customDetailLevel = 0;
                                }
                            }
                        }

                    }
                }
            }

            // After FadeToLevel, the screen waits for the fader to finish, then removes itself and
            // returns so base.Update does not run on a removed screen.
            if (m_FadingToLevel > 0)
            {
                if (Global.gameState.screenFader.done())
                {
                    removeScreen();
                    m_FadingToLevel = 0;
                    return;
                }
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Must run after PlayLevelData has a level, because the fade colour comes from that
        /// level's theme in the current zone. The fade is 60 ms shorter than the exit transition
        /// (740 ms against 800 ms), so the screen is fully coloured before cleanUp starts the
        /// level.
        /// </summary>
        void FadeToLevel()
        {
            MusicManager.fade(TransitionOffTime);

            MapManager.SetThemeColor(Map.GetTheme(
                            currentZone.getLevels()[PlayLevelData.levelSelection].absoluteFilename));
            // The byte channels are divided by 255 to build the fade colour from floats.
            Global.gameState.screenFader.setFadeColor(
                new Color(MapManager.themeColor.R / 255f,
                    MapManager.themeColor.G / 255f,
                    MapManager.themeColor.B / 255f));
            Global.gameState.screenFader.setFade(
                TransitionOffTime - new TimeSpan(0, 0, 0, 0, 60), ScreenFader.FadeMode.OUT);
            m_FadingToLevel = 1;
            ExitScreen();
        }

        /// <summary>
        /// Nonzero while the screen fades out toward a level; Update watches it to remove the
        /// screen once the fader is done.
        /// </summary>
        private int m_FadingToLevel = 0;

        /// <summary>
        /// Draw also changes transition state: in custom mode it zeroes the timer and state each
        /// frame, so custom lists appear without the slide animation.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch, SpriteBatch cameraBatch, MyGameTime gameTime)
        {
            // The shared background stops drawing once the screen has fully transitioned off.
            if (TransitionPosition < 1f)
            {
                Global.gameState.menubg.Draw(cameraBatch, Color.White);
            }

            // The tab hint appears in map and custom modes only, and it shifts left by up to 15 px
            // while modeswitchWave runs.
            if (mode >= 0)
            {
                string text = Global.gameState.controlManager.currentControls["tab"]+": "+(mode == 0 ? 
                    Profile.GetString(18) : //Workshop
                    Profile.GetString(19));
                spriteBatch.DrawString(Global.gameProperties.overworldfont, text,
                    new Vector2(Global.gameProperties.VIRTUALWIDTH - 15 * (float)Math.Sin(modeswitchWave) - Global.gameProperties.overworldfont.MeasureString(text).X - 35,
                        35), Color.Black);
            }

            if (mode == 1)
            {
                string txt = "";
                if (SteamUtils.IsOverlayEnabled())
                    txt += Global.gameState.controlManager.getControlName("workshop")+": ";
                spriteBatch.DrawString(Global.gameProperties.overworldfont, txt + Profile.GetString(59), //Go to Steam Workshop
                    new Vector2(35, 35),
                    Color.Black);
            }

            // Name, trophies, leader line and list are drawn only for the topmost screen, with no
            // transition or slide running and, in map mode, the player standing still.
            if (!Global.gameState.menubg.PlayerMoving || mode == 1)
            {
                if (TransitionPosition == 0 && Global.gameProperties.screenManager.Peek() == this && !Global.gameState.menubg.SlideActive())
                {
                    //display menu locations
                    float typeWriterSpeed = 0.5f;
                    // The name sits 120 px above the player, clamped to y 50 or lower on screen so
                    // it stays visible.
                    Vector2 pos = new Vector2(370f, Math.Max(50, Global.gameState.menubg.PlayerPosition.Y - 120));
                    Vector2 posText = new Vector2(menuLeft[0] - 60, 150);

                    float scaleSpeedOffset = 0.5f;
                    // typeWriterSpeed is used as the text scale. Names over 22 characters get a
                    // smaller offset so the heading width stays about the same: 44 characters give
                    // 11/44 = 0.25 and a scale of 0.75, while 22 or fewer give 0.5 and a scale of
                    // 1.0.
                    if (typewriterDisplay.CurrentText.Length > 22)
                    {
                        scaleSpeedOffset = 11.0f / typewriterDisplay.CurrentText.Length;
                    }

                    if (mode == 1) //switching
                    {
                        pos = posText;
                        pos.X = menuLeft[1] - 60;
                        typeWriterSpeed = 1;
                    }
                    else if (transitionState == 1 || transitionState == 4)
                    {
                        // transPerc goes 0 to 1 as the timer drains in state 1, moving the name
                        // from above the player to the heading spot. In state 4 the timer rises
                        // from 0, so it starts at 1 and the name moves back.
                        float transPerc = 1f - (float)(detailTransTimeCurrent.TotalMilliseconds / detailTransitionTimeText.TotalMilliseconds);
                        pos = pos + (posText - pos) * transPerc;

                        typeWriterSpeed = 0.5f + scaleSpeedOffset * transPerc;
                    }
                    else if (detailLevel == 1 || transitionState == 3)
                    {
                        pos = posText;
                        typeWriterSpeed = 0.5f+scaleSpeedOffset;
                    }

                    spriteBatch.DrawString(Global.gameProperties.gamefont, typewriterDisplay.CurrentText,
                        pos, Color.Black, 0, Vector2.Zero, typeWriterSpeed, SpriteEffects.None, 1);

                    // Zone trophies appear only while walking the map with no transition running.
                    if (detailLevel == 0 && mode == 0 && transitionState == 0)
                    {
                        Zone z = ZoneManager.GetZone(Global.gameState.menubg.PlayerLocation);
                        int flash = 0;
                        int time = 0;
                        // Medal values go 0 gold to 2 bronze, so the maximum is the weakest medal
                        // in the zone. A level at 3 or more hides that trophy, and a zone with no
                        // levels leaves 0 and shows the gold one.
                        foreach (ZoneLevel lvl in z.getLevels())
                        {
                            flash = Math.Max(flash, (int)lvl.flashMedal);
                            time = Math.Max(time, (int)lvl.timeMedal);
                        }
                        if (flash < 3)
                            spriteBatch.Draw(trophies[flash], pos - new Vector2(40, 0), Color.White);
                        if (time < 3)
                            spriteBatch.Draw(trophies[time], pos - new Vector2(cycleMag, 0), Color.White);
                    }

                    if (mode == 0)
                    {
                        // Leader line: a segment runs from the middle of the player sprite to a
                        // point 60 px left of the name's baseline, then a horizontal rule
                        // underlines the name. Each is drawn black and again in white 1 px lower
                        // right, as a shadow.
                        Vector2 textVecBottom = pos + new Vector2(0,
                            (Global.gameProperties.gamefont.GetHeight()) * typeWriterSpeed + 2);

                        Vector2 textSize = Global.gameProperties.gamefont.MeasureString(typewriterDisplay.FullText) * typeWriterSpeed;
                        Vector2 arrowPoint = textVecBottom + new Vector2(-60, 0);
                        Vector2 startPoint = Global.gameState.menubg.PlayerPosition +
                            new Vector2(Global.gameState.menubg.getPlayerSpriteWidth() / 2,
                                            -Global.gameState.menubg.getPlayerSpriteHeight() / 2);

                        // Keeps the elbow of the line at or left of the name's left edge.
                        if (arrowPoint.X > pos.X)
                            arrowPoint.X = pos.X;

                        spriteBatch.Draw(Global.gameProperties.debugPixel,
                            new Rectangle((int)startPoint.X, (int)startPoint.Y,
                                (int)(startPoint - arrowPoint).Length(), 1), null, Color.Black,
                            (float)Math.Atan2(arrowPoint.Y - startPoint.Y, arrowPoint.X - startPoint.X),
                            Vector2.Zero, SpriteEffects.None, 1);
                        spriteBatch.Draw(Global.gameProperties.debugPixel,
                            new Rectangle((int)startPoint.X + 1, (int)startPoint.Y + 1,
                                (int)(startPoint - arrowPoint).Length(), 1), null, Color.White,
                            (float)Math.Atan2(arrowPoint.Y - startPoint.Y, arrowPoint.X - startPoint.X),
                            Vector2.Zero, SpriteEffects.None, 1);
                        spriteBatch.Draw(Global.gameProperties.debugPixel,
                                new Rectangle((int)arrowPoint.X, (int)arrowPoint.Y,
                                    (int)(textVecBottom - arrowPoint).Length() + (int)textSize.X, 1), null, Color.Black,
                                0,
                                Vector2.Zero, SpriteEffects.None, 1);
                        spriteBatch.Draw(Global.gameProperties.debugPixel,
                                new Rectangle((int)arrowPoint.X + 1, (int)arrowPoint.Y + 1,
                                    (int)(textVecBottom - arrowPoint).Length() + (int)textSize.X, 1), null, Color.White,
                                0,
                                Vector2.Zero, SpriteEffects.None, 1);
                        // The bobbing hint arrow appears only once the name is fully typed and the
                        // map view is settled.
                        if (typewriterDisplay.Done && detailLevel == 0 && DetailTransitionDone)
                        {
                            spriteBatch.Draw(hintArrow,
                                pos + new Vector2(textSize.X, textSize.Y/2 - hintArrow.Height/2) +
                                new Vector2((float)Math.Pow((
                                    arrowCycleCurrent.TotalMilliseconds / arrowCycleLength.TotalMilliseconds)-0.5, 2) * cycleMag + 10, 0),
                                Color.White);
                        }
                    }
                    // && binds tighter than ||, so the list draws when it is settled open, while
                    // it slides out (3) or in (2), or at any time in custom mode.
                    if (DetailTransitionDone && detailLevel == 1 || transitionState == 3 || transitionState == 2 || mode == 1)
                    {

                        List<ZoneLevel> levels;
                        string[] levelNames;
                        if (mode == 0)
                        {
                            if (currentZone == null)
                                levels = new List<ZoneLevel>();
                            else
                                levels = currentZone.getLevels();
                            levelNames = levels.Select(z => z.name).ToArray();
                        }
                        else
                        {
                            // Custom mode skips the slide, and zeroing here satisfies the
                            // menu-draw check below on the same frame.
                            detailTransTimeCurrent = TimeSpan.Zero;
                            transitionState = 0;
                            if (customDetailLevel == 0)
                            {
                                // A null levels marks the package list; later code uses it to skip
                                // lock checks and medals.
                                levels = null;
                                levelNames = ZoneManager.custom.Select(p => p.name).ToArray();
                            }
                            else
                            {
                                if (currentZone == null)
                                    levels = new List<ZoneLevel>();
                                else
                                    levels = currentZone.getLevels();
                                levelNames = levels.Select(z => z.name).ToArray();
                            }
                        }

                        float fullLength = (float)detailTransitionTime.TotalSeconds;
                        // Rows are staggered by delay: with 3 names, delay = 0.7 / 4 = 0.175 s,
                        // and row i starts moving when the timer passes delay * (n - i - 1).
                        float delay = fullLength / (levelNames.Length + 1);

                        // An empty list shows a gray notice and ends the frame's drawing here.
                        if (!levelNames.Any())
                        {
                            spriteBatch.DrawString(Global.gameProperties.overworldfont, Profile.GetString(20), //no levels here yet
                            new Vector2(menuLeft[mode], 200), Color.Gray);
                            return;
                        }

                        // The menu's own drawing shows only when the slide has settled: timer at
                        // zero while opening, or at the full 700 ms while closing.
                        if ((detailTransTimeCurrent == TimeSpan.Zero && transitionState < 3) ||
                            (detailTransTimeCurrent == detailTransitionTime && transitionState >= 3))
                        {
                            currentZoneMenu.draw(spriteBatch);
                        }
                        
                        // Slot 0 is not a level, so the panel shows stats for level cursorSpot -
                        // 1, and only once a best time or flash count exists.
                        if (mode == 0 && levels != null && currentZoneMenu.cursorSpot > 0)
                        {
                            if (levels[currentZoneMenu.cursorSpot - 1].bestTime > TimeSpan.Zero ||
                                levels[currentZoneMenu.cursorSpot - 1].bestFlashes > -1)
                            {
                                string originalFlash = levels[currentZoneMenu.cursorSpot - 1].bestFlashes.ToString();
                                {
                                    string count = Profile.GetString(54) + ":"; //Flashes
                                    spriteBatch.DrawString(Global.gameProperties.overworldfont,
                                        count,
                                        new Vector2(880, 290),
                                        Color.Black, 0, Global.gameProperties.overworldfont.MeasureString(count) / 2, 1, SpriteEffects.None, 1);
                                    // A best flash count of -1 means none recorded and is shown as
                                    // dashes.
                                    count = originalFlash == "-1" ? "--" : originalFlash;
                                    spriteBatch.DrawString(Global.gameProperties.overworldfont,
                                        count,
                                        new Vector2(880, 308),
                                        Color.Black, 0, Global.gameProperties.overworldfont.MeasureString(count) / 2, 1, SpriteEffects.None, 1);

                                    if (levels[currentZoneMenu.cursorSpot - 1].nextLevelFlash.HasValue) {
                                        count = levels[currentZoneMenu.cursorSpot - 1].nextLevelFlash.ToString();
                                        count = Profile.GetString(55) + ": " + (count == "" ? "--" : count); //Target
                                        spriteBatch.DrawString(Global.gameProperties.overworldfont,
                                            count,
                                            new Vector2(880, 330),
                                            Color.Black, 0, Global.gameProperties.overworldfont.MeasureString(count) / 2,
                                            0.75f, SpriteEffects.None, 1);
                                    }
                                    // The big arrays hold an image at slot 3 too, so a level with
                                    // no medal still draws a placeholder.
                                    Texture2D medal = flashMedalsBig[(int)levels[currentZoneMenu.cursorSpot - 1].flashMedal];
                                    spriteBatch.Draw(medal, new Vector2(880, 250) - new Vector2(medal.Width, medal.Height) / 2, Color.White);
                                }

                                {

                                    string originalTimeSpan = levels[currentZoneMenu.cursorSpot - 1].bestTime.ToString();
                                    // TimeSpan text is hh:mm:ss followed by the fraction; skipping
                                    // three characters and keeping up to eight turns
                                    // 00:01:23.4560000 into 01:23.45. An all-zero time shows as
                                    // dashes.
                                    string count = originalTimeSpan == "" || originalTimeSpan == "00:00:00" ? "--" : originalTimeSpan.Substring(3, Math.Min(8, originalTimeSpan.Length - 3));
                                    string tag = Profile.GetString(56) + ":"; //Time
                                    spriteBatch.DrawString(Global.gameProperties.overworldfont,
                                        tag,
                                        new Vector2(880, 410),
                                        Color.Black, 0, Global.gameProperties.overworldfont.MeasureString(tag) / 2, 1, SpriteEffects.None, 1);
                                    spriteBatch.DrawString(Global.gameProperties.overworldfont,
                                        count,
                                        new Vector2(880, 428),
                                        Color.Black, 0, Global.gameProperties.overworldfont.MeasureString(count) / 2, 1, SpriteEffects.None, 1);
                                    if (levels[currentZoneMenu.cursorSpot - 1].nextLevelTime.HasValue) {
                                        count = levels[currentZoneMenu.cursorSpot - 1].nextLevelTime.ToString();
                                        count = count == "" ? "--" : count.Substring(3, Math.Min(8, count.Length - 3));
                                        count = Profile.GetString(55) + ": " + count; //Target
                                        spriteBatch.DrawString(Global.gameProperties.overworldfont,
                                            count,
                                            new Vector2(880, 450),
                                            Color.Black, 0, Global.gameProperties.overworldfont.MeasureString(count) / 2,
                                            0.75f, SpriteEffects.None, 1);
                                    }
                                    Texture2D medal = timeMedalsBig[(int)levels[currentZoneMenu.cursorSpot - 1].timeMedal];
                                    spriteBatch.Draw(medal, new Vector2(880, 370) - new Vector2(medal.Width, medal.Height) / 2, Color.White);
                                }

                            }
                        }

                        // In map mode the back entry is drawn at y 200, above the first row at y
                        // 235.
                        if (mode == 0 && detailLevel > 0)
                            spriteBatch.DrawString(Global.gameProperties.overworldfont, Profile.GetString(58), //Main Menu
                            new Vector2(menuLeft[mode], 200), Color.Black);

                        int drSpotMin = 0;
                        int drSpotMax = levelNames.Length;

                        // Custom lists show a window from one row above the cursor to 14 rows
                        // below it. For example, cursor 5 in a list of 30 draws rows 4 to 18.
                        if (mode == 1)
                        {
                            int cursorSpot = currentZoneMenu.cursorSpot;
                            drSpotMin = Math.Max(0, cursorSpot - 1);
                            drSpotMax = Math.Min(levelNames.Length, currentZoneMenu.cursorSpot + 14);
                            // Inside a package, a Main Menu entry uses row 0's timing and is
                            // hidden (alpha zero) once drSpotMin passes 0, that is when the cursor
                            // is at 2 or more. The window then widens by one row above.
                            if (customDetailLevel > 0)
                            {
                                int i = 0;
                                float timeChange = (float)(detailTransTimeCurrent.TotalSeconds - (delay * (levelNames.Length - i - 1)));
                                float timeChangeC = (float)Math.Max(0, timeChange) * 500;

                                float transMult = 1;
                                if (i < drSpotMin)
                                    transMult = 0;
                                else if (i >= drSpotMax)
                                    transMult = 0;
                                //special corrections for this menu, slide in
                                transMult = MathHelper.Clamp(transMult, 0, 1);

                                float alphChange = 1 - (float)MathHelper.Clamp(timeChangeC / 100, 0, 1);
                                alphChange *= transMult;
                                spriteBatch.DrawString(Global.gameProperties.overworldfont, Profile.GetString(58), //Main Menu
                                    new Vector2(menuLeft[mode] + timeChangeC, 240 - currentZoneMenu.cursorOffset.Y), new Color(0, 0, 0, alphChange));
                                
                                drSpotMin = Math.Max(0, drSpotMin - 1);
                            }
                        }

                        for (int i = drSpotMin; i < drSpotMax; i++)
                        {
                            // timeChangeC is the row's x offset: 500 px per second past its start.
                            // Alpha reaches zero at 100 px, that is 0.2 s after the row starts
                            // sliding.
                            float timeChange = (float)(detailTransTimeCurrent.TotalSeconds - (delay * (levelNames.Length - i - 1)));
                            float timeChangeC = (float)Math.Max(0, timeChange) * 500;

                            float transMult = 1;
                            if (mode == 1)
                            {
                                // In a package list the window starts one row earlier, so that row
                                // is not faded.
                                int iShift = customDetailLevel == 1 ? 1 : 0;
                                if (i < drSpotMin - iShift)
                                    transMult = 0;
                                else if (i >= drSpotMax)
                                    transMult = 0;
                                //special corrections for this menu, slide in
                                transMult = MathHelper.Clamp(transMult, 0, 1);
                            }

                            // Rows are 25 px apart from y 235. Package level lists drop 40 px
                            // below their Main Menu entry, and custom lists scroll up by the
                            // menu's cursor offset.
                            Vector2 disposOff = new Vector2(menuLeft[mode] + timeChangeC, 240 + i * 25 - 5 + (mode == 1 && customDetailLevel == 1 ? 40 : 0) -
                                            (mode == 1 ? currentZoneMenu.cursorOffset.Y : 0));
                            // Package list entries have no lock state; a locked level shows a gray
                            // placeholder instead of its name.
                            if (levels == null || levels[i].unlocked)
                            {
                                float alphChange = 1 - (float)MathHelper.Clamp(timeChangeC / 100, 0, 1);
                                alphChange *= transMult;
                                string text = levelNames[i];
                                
                                spriteBatch.DrawString(Global.gameProperties.overworldfont, text,
                                disposOff, new Color(0, 0, 0, alphChange));
                                if (levels != null)
                                {
                                    if (levels[i].flashMedal != ZoneLevel.MedalType.NONE)
                                        spriteBatch.Draw(flashMedals[(int)levels[i].flashMedal], disposOff + new Vector2(-50, 7), new Color(alphChange, alphChange, alphChange, alphChange));
                                    if (levels[i].timeMedal != ZoneLevel.MedalType.NONE)
                                        spriteBatch.Draw(timeMedals[(int)levels[i].timeMedal], disposOff + new Vector2(-37, 7), new Color(alphChange, alphChange, alphChange, alphChange));
                                }
                            }
                            else
                            {
                                float alphChange = 1 - (float)MathHelper.Clamp(timeChangeC / 100, 0, 1);
                                alphChange *= transMult;
                                string text = "--" + Profile.GetString(57) + "--";
                                spriteBatch.DrawString(Global.gameProperties.overworldfont, text,
                                    disposOff, new Color(0.75f * alphChange, 0.75f * alphChange, 0.75f * alphChange, alphChange));

                            }

                            // Writes each row's measured width plus 20 px into the menu's cursor
                            // slots so the cursor matches the text. Lists with a slot-0 entry
                            // store row i at i + 1, and the package list stores it at i.
                            currentZoneMenu.cursorLoc[mode == 0 || (mode == 1 && customDetailLevel == 1) ? i + 1 : i].size =
                                Global.gameProperties.overworldfont.MeasureString(levels == null || levels[i].unlocked ? levelNames[i] : "--" + Profile.GetString(57) + "--") +
                                new Vector2(cycleMag, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the screen closes. Unless PlayLevelData holds the quit marker, it loads the
        /// chosen zone's levels, adds the Engine screen, sets the level and fades in with the theme
        /// colour; otherwise it fades from black into a new main menu. It always ends with Reset so
        /// the next screen starts from the quit marker.
        /// </summary>
        public override void cleanUp()
        {
            if (!PlayLevelData.IsQuit())
            {
                //PLAY THAT MULTI MAP!
                m_FadingToLevel = 0;
                Global.gameState.level.isCustomLevel = PlayLevelData.isCustomLevel;
                Global.gameState.level.isImmersivePlay = PlayLevelData.immersivePlay;
                // The whole zone is handed to play with its start index, and setLevel below picks
                // the chosen level within it.
                Global.gameState.level.play(currentZone.getLevels(), currentZone.startIndex);
                Global.CurrentCustomPackage = currentPackage;
                if (Global.CurrentCustomPackage != null)
                {
                    Global.CurrentCustomPackage.MarkAsPlayed();
                }
                // If the level after this one is still locked, play is forced to immersive
                // whatever the menu chose.
                if (ZoneManager.NextLevelIsLocked(currentZone, PlayLevelData.levelSelection))
                {
                    Global.gameState.level.isImmersivePlay = true;
                }

                Global.gameProperties.screenManager.AddScreen(new Engine(false), ControllingPlayer);
                //Unlock current map
                if (!Global.gameState.level.isCustomLevel)
                    ZoneManager.progression[currentZone.startIndex + PlayLevelData.levelSelection].unlock();
                Global.gameState.level.setLevel(PlayLevelData.levelSelection);

                MusicManager.PlayMusic(MapManager.music);

                // Asks the next overworld Update to refresh zones and paths, so results from this
                // level show up on return.
                ZoneManager.forceMenuUpdate = true;

                Global.gameState.screenFader.setFadeColor(MapManager.themeColor);
                Global.gameState.screenFader.setFade(new TimeSpan(0, 0, 0, 1), ScreenFader.FadeMode.IN);
                detailTransTimeCurrent = TimeSpan.Zero;
            }
            else
            {
                //bye!
                Global.gameState.screenFader.setFadeColor(Color.Black);
                Global.gameState.screenFader.setFade(new TimeSpan(0, 0, 0, 0, 800), ScreenFader.FadeMode.IN);
                Global.gameProperties.screenManager.AddScreen(new NewMainMenu(), ControllingPlayer);
            }
            PlayLevelData.Reset();
        }
    }
}
