/*
 * Title screen that scrolls the camera across a graveyard background and shows six menu options.
 * LoadContent sets up music, background, cursor spots and the menu, and HandleInput acts on the
 * menu's selection once the screen has finished transitioning on. Choosing Play runs a two-stage
 * fade that Update finishes by switching to the overworld. Draw loops the background scroll,
 * fading to black near the end of the range and back in after it wraps to the start.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using BackgroundImporter;
using Talmevik;
using DorreLio;

namespace DorreLio.GameScreens
{
    class NewMainMenu : GameScreen
    {
        /// <summary>
        /// Camera x range of the background loop; at 70 units per second one pass of 10900 units
        /// takes about 156 s.
        /// </summary>
        const float bgxoffstart = 2800;
        const float bgxoffend = 13700;
        const float bgfadeInterval = 150f;

        /// <summary>
        /// Static so that PlayMusic, which is static, can reach the songs loaded by LoadContent.
        /// </summary>
        public static List<Song> music;

        float bgxoff = bgxoffstart;

        /// <summary>
        /// The order must match optionTextIndices and the spot layout; COUNT gives the number of
        /// options.
        /// </summary>
        private enum MenuOption
        {
            PLAY,
            OPTIONS,
            ALBUM,
            ACHIEVEMENTS,
            CREDITS,
            QUIT,
            COUNT
        }

        /// <summary>
        /// Starts the title music only when nothing is playing and BlockMusic is false; BlockMusic
        /// starts true, so other code must clear it first.
        /// </summary>
        public static void PlayMusic()
        {
            if (MediaPlayer.State != MediaState.Playing && !BlockMusic)
            {
                MusicManager.PlayMusic(music);
            }
        }


        int optionSpacing = 40;

        CustomMenu menu;
        Texture2D title;
        Background background;
        CursorSpot[] spot;
        public static bool BlockMusic = true;
        bool exiting;


        /// <summary>
        /// An 800 ms transition-on, during which HandleInput ignores the menu.
        /// </summary>
        public NewMainMenu()
        {
            TransitionOnTime = new TimeSpan(0, 0, 0, 0, 800);
            ResetCamera();

            optionTextIndices = new int[]
            {
                (int)StringsEnum.MENU_SELECT_PLAY,
                (int)StringsEnum.MENU_SELECT_OPTIONS,
                (int)StringsEnum.MENU_SELECT_ALBUM,
                (int)StringsEnum.MENU_SELECT_ACHIEVEMENTS,
                (int)StringsEnum.MENU_SELECT_CREDITS,
                (int)StringsEnum.MENU_SELECT_QUIT,
            };
        }

        /// <summary>
        /// Wide level bounds and half zoom let the camera travel the whole 30000x2000 background
        /// from the loop's start.
        /// </summary>
        public static void ResetCamera()
        {
            Global.gameState.camera.overrideLevelBounds(30000, 2000);
            Global.gameState.camera.hardSetZoom(0.5f);
            Global.gameState.camera.setPosition(new Vector2(bgxoffstart, 600f));
        }

        /// <summary>
        /// Clears a leftover exit flag and puts the camera back when this screen comes back into
        /// view.
        /// </summary>
        public override void OnTransitionedTo()
        {
            exiting = false;
            ResetCamera();
        }

        /// <summary>
        /// Loading a Song throws InvalidOperationException when no audio device exists; the warning
        /// is posted and the list keeps any songs that loaded before the failure.
        /// </summary>
        public override void LoadContent()
        {
            music = new List<Song>();
            try
            {
                music.Add(Global.gameProperties.content.Load<Song>("audio/music/titlestart"));
                music.Add(Global.gameProperties.content.Load<Song>("audio/music/title"));
            }
            catch (InvalidOperationException)
            {
                PlayerMessager.Post(new PlayerMessager.Message("Warning: No audio devices found. Game music cannot be played.", 0, false));
            }
            PlayMusic();

            background = Global.gameProperties.content.Load<Background>("theme/the graveyard/background");
            background.LoadContent(Global.gameProperties.content, Global.gameProperties.debugPixel);

            // Spots are centred at x = 512, starting at y = 370 and 40 apart, so the sixth option
            // (QUIT) sits at y = 570.
            int width = 260;
            Vector2 pos = new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, 370);
            int height = 40;
            spot = new CursorSpot[(int)NewMainMenu.MenuOption.COUNT];
            for (int i = 0; i < (int)NewMainMenu.MenuOption.COUNT; i++)
            {
                spot[i] = new CursorSpot(new Vector2(pos.X, (int)Math.Floor(pos.Y + optionSpacing * i)), new Vector2(width, height));
            }

            menu = new CustomMenu(Global.gameProperties.content.Load<Texture2D>("UI/emptymenu_filmonly"), Global.gameProperties.content.Load<Texture2D>("UI/fancyarrow"), spot, (int)CustomMenu.CursorMode.cursorTowards);
            menu.cursorTime = 0.05f;

            title = Global.gameProperties.content.Load<Texture2D>("ui/mainmenu/title");
        }

        /// <summary>
        /// Selection is taken only when the screen is fully transitioned on and no exit fade is
        /// running.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (TransitionPosition == 0f && !exiting)
            {
                int selectionResult = menu.handleInput();
                switch ((NewMainMenu.MenuOption)selectionResult)
                {
                    // Play only starts a 1 s fade to black; Update finishes the switch once the
                    // fade is done.
                    case NewMainMenu.MenuOption.PLAY:
                        Global.gameState.screenFader.setFadeColor(Color.Black);
                        Global.gameState.screenFader.setFade(TimeSpan.FromSeconds(1.0), ScreenFader.FadeMode.OUT);
                        exiting = true;
                        firstFade = true;
                        break;
                    case NewMainMenu.MenuOption.OPTIONS:
                        Global.gameProperties.screenManager.AddScreen(new Options(), ControllingPlayer);
                        break;
                    case NewMainMenu.MenuOption.ALBUM:
                        Global.gameProperties.screenManager.AddScreen(new NewAlbum(), this.ControllingPlayer);
                        break;
                    case NewMainMenu.MenuOption.ACHIEVEMENTS:
                        Global.gameProperties.screenManager.AddScreen(new AchievementScreen(), ControllingPlayer);
                        break;
                    // Credits replace the menu instead of stacking on top of it.
                    case NewMainMenu.MenuOption.CREDITS:
                        Global.gameProperties.screenManager.AddScreen(new NewCredits(), this.ControllingPlayer);
                        this.ExitScreen();
                        break;
                    case NewMainMenu.MenuOption.QUIT:
                        Global.gameProperties.game.Exit();
                        break;
                }
            }
            base.HandleInput(input);
        }

        /// <summary>
        /// True while the first (black) stage of the Play fade runs.
        /// </summary>
        bool firstFade;

        /// <summary>
        /// The Play exit runs in two stages after the fader finishes: first a 400 ms fade between
        /// white and black, then the overworld is pushed, this screen exits and a 300 ms white
        /// fade-in begins.
        /// </summary>
        public override void Update(MyGameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            menu.update(gameTime);
            if (exiting && Global.gameState.screenFader.done())
            {
                if (firstFade)
                {
                    Global.gameState.screenFader.setFadeColor(Color.White, Color.Black);
                    Global.gameState.screenFader.setFade(TimeSpan.FromMilliseconds(400), ScreenFader.FadeMode.OUT);
                    firstFade = false;
                }
                else
                {
                    Global.gameProperties.screenManager.AddScreen(new Overworld(), this.ControllingPlayer);
                    Global.gameState.camera.switchToOverworld();
                    exiting = false;
                    ExitScreen();
                    Global.gameState.screenFader.setFadeColor(Color.White);
                    Global.gameState.screenFader.setFade(TimeSpan.FromMilliseconds(300), ScreenFader.FadeMode.IN);
                }
            }

            // The background scrolls at 70 units per second, except while the album is on top and
            // this screen's transition position is 0.5 or more.
            if (!coveredByOtherScreen)
            {
                if (!(Global.gameProperties.screenManager.Peek() is NewAlbum) || TransitionPosition < 0.5)
                {
                    bgxoff += (float)gameTime.ElapsedGameTime.TotalSeconds * 70;
                    Global.gameState.camera.setPosition(new Vector2((int)bgxoff, 600f));
                    Global.gameState.camera.update(gameTime, false);
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(SpriteBatch spriteBatch, SpriteBatch cameraBatch, MyGameTime gameTime)
        {
            #region cameraBatch drawing

            // Drawn through the camera batch, so the scroll comes from the camera position set in
            // Update.
            background.Draw(cameraBatch, Global.gameState.camera.Bounds, new Rectangle(0, 0, 30000, 2000), false, Pass.COLOR);

            // Near the end the screen fades out over 150 units (bgxoff 13775 gives 0.5); once past
            // it, bgxoff wraps to the start, and the first 150 units fade back in (2875 gives
            // 0.5).
            float fade = 0;
            if (bgxoff > bgxoffend)
            {
                fade = (bgxoff - bgxoffend) / bgfadeInterval;
                if (fade > 1)
                {
                    fade = 1;
                    bgxoff = bgxoffstart;
                }
            }
            else if (bgxoff < bgxoffstart + 150)
            {
                fade = 1 - (bgxoff - bgxoffstart) / bgfadeInterval;
                if (fade < 0)
                {
                    fade = 0;
                }
            }

            if (fade > 0)
                spriteBatch.Draw(Global.gameProperties.debugPixel, new Rectangle(0, 0, Global.gameProperties.VIRTUALWIDTH, Global.gameProperties.VIRTUALHEIGHT), new Color(0, 0, 0, fade));

            #endregion

            //if the top screen isn't the menu, the album or the overworld, bail out
            if (!(Global.gameProperties.screenManager.Peek() is NewMainMenu || Global.gameProperties.screenManager.Peek() is NewAlbum || Global.gameProperties.screenManager.Peek() is Overworld))
            {
                return;
            }

            #region spriteBatch drawing

            menu.drawBg(spriteBatch);

            spriteBatch.Draw(title, new Vector2(Global.gameProperties.VIRTUALWIDTH / 2 - title.Width / 2, 120), Color.White);

            // Faint dark bar, 340 px wide, behind the option under the cursor, following the
            // cursor's on-screen y.
            spriteBatch.Draw(Global.gameProperties.debugPixel, new Rectangle(Global.gameProperties.VIRTUALWIDTH / 2 - 169, (int)menu.cursorPosReal.Y + 5, 340, 28), new Color(0f, 0f, 0f, 0.2f));

            menu.drawSelector(spriteBatch, Color.White);

            for (int i = 0; i < (int)NewMainMenu.MenuOption.COUNT; i++)
            {
                // Each label is centred horizontally on its spot by subtracting half its measured
                // width.
                SpriteBatchExtender.DrawStringShadowed(spriteBatch, Global.gameProperties.menufont, Profile.GetString(optionTextIndices[i]), spot[i].position - new Vector2(Global.gameProperties.menufont.MeasureString(Profile.GetString(optionTextIndices[i])).X / 2f, 0f), Color.White, Color.Black, new Vector2(2f, 1f));
            }

            // Version text drawn at 0.6 scale, so its width is scaled by 0.6 too to right-align it
            // 10 px from the edge.
            spriteBatch.DrawString(Global.gameProperties.popupfont, Global.version, new Vector2(Global.gameProperties.VIRTUALWIDTH - 10, 10) - new Vector2(Global.gameProperties.popupfont.MeasureString(Global.version).X, 0) * 0.6f, Color.White, 0f, Vector2.Zero, 0.6f, SpriteEffects.None, 1.0f);

            #endregion
        }

        /// <summary>
        /// String ids for the option labels, indexed by MenuOption.
        /// </summary>
        int[] optionTextIndices;
    }
}
