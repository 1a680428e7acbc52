/*
 * Runs a popup options screen on top of a CustomMenu. LoadContent builds one spot per MenuOption
 * and fills each spot's value from the current audio and profile settings. Every HandleInput call
 * writes the volume, rumble and language values back straight away, while fullscreen and
 * resolution are applied only through ApplyResolution, when one of those entries is selected or
 * the screen is left. Draw writes each label centred on its spot and resizes that spot to fit the
 * text, which the menu's cursor then follows. Leaving the screen saves the profile.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DorreLio;

namespace DorreLio.GameScreens
{ 
    class Options : GameScreen
    {
        /// <summary>
        /// The order of the members matches the spot array indices, COUNT sets the array length,
        /// and the results of handleInput are compared after casting to this type.
        /// </summary>
        enum MenuOption
        {
            SOUND,
            MUSIC,
            RUMBLE,
            FULLSCREEN,
            RESOLUTION,
            LANGUAGE,
            CONTROLS,
            BACK,
            COUNT,
        };
        
        /// <summary>
        /// Number of slider steps: a value of 7 becomes a volume of 0.7, and back again.
        /// </summary>
        const float sliderRes = 10f;
        
        CustomMenu menu;

        /// <summary>
        /// The Y positions are fixed here; the X positions are recomputed in Draw from the slider
        /// width.
        /// </summary>
        Vector2 soundPos;
        Vector2 musicPos;
        
        Texture2D slider;
        Texture2D knob;

        /// <summary>
        /// The resolution spot's value is an index into this array.
        /// </summary>
        DisplayMode[] m_DisplayModes;


        /// <summary>
        /// Falls back to the last mode when no mode matches the size exactly; for an empty array
        /// this returns -1.
        /// </summary>
        private int DisplayModeIndex(int w, int h)
        {
            for (int i = 0; i < m_DisplayModes.Length; ++i)
            {
                if (m_DisplayModes[i].Width == w && m_DisplayModes[i].Height == h)
                {
                    return i;
                }
            }
            return m_DisplayModes.Length - 1;
        }

        /// <summary>
        /// SetResolution is called only when fullscreen, width or height differ from the profile,
        /// so selecting an entry with nothing changed leaves the window alone.
        /// </summary>
        private void ApplyResolution()
        {
            bool newFullscreen = menu.getControlValue((int)MenuOption.FULLSCREEN) == 1;
            int newWidth = m_DisplayModes[menu.getControlValue((int)MenuOption.RESOLUTION)].Width;
            int newHeight = m_DisplayModes[menu.getControlValue((int)MenuOption.RESOLUTION)].Height;

            if (Profile.Fullscreen != newFullscreen || Profile.screenWidth != newWidth || Profile.screenHeight != newHeight)
            {
                Profile.Fullscreen = newFullscreen;
                Profile.screenWidth = newWidth;
                Profile.screenHeight = newHeight;

                IndependentResolutionRendering.Resolution.SetResolution(Profile.screenWidth, Profile.screenHeight, Profile.Fullscreen);
            }
        }

        public Options()
        {
            IsPopup = true;

            soundPos = new Vector2(0, 205);
            musicPos = new Vector2(0, 290);
        }

        /// <summary>
        /// The profile is saved before the screen is removed.
        /// </summary>
        public override void ExitScreen()
        {
            Global.gameProperties.currentProfile.saveProfile();
            base.ExitScreen();
        }


        public override void LoadContent()
        {
            // The resolution spot's range comes from the length of this array, so the array must
            // be filled before the spots are built.
            m_DisplayModes = GraphicsAdapter.DefaultAdapter.SupportedDisplayModes.ToArray();

            CursorSpot[] spots = new CursorSpot[(int)MenuOption.COUNT];
            // Sound and music use 0 to 10 with clamping; rumble and fullscreen use 0 to 1 with
            // wrapping, so each step toggles them.
            spots[(int)MenuOption.SOUND] = new CursorSpot(
                new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, 130),
                10, 0, false, new Vector2(0, 40));
            spots[(int)MenuOption.MUSIC] = new CursorSpot(
                new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, 230),
                10, 0, false, new Vector2(0, 40));
            spots[(int)MenuOption.RUMBLE] = new CursorSpot(
                new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, 320),
                1, 0, true, new Vector2(0, 40));
            spots[(int)MenuOption.FULLSCREEN] = new CursorSpot(
                new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, 360),
                1, 0, true, new Vector2(0, 40));
            spots[(int)MenuOption.RESOLUTION] = new CursorSpot(
                new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, 400),
                m_DisplayModes.Length - 1, 0, true, new Vector2(0, 40));
            spots[(int)MenuOption.LANGUAGE] = new CursorSpot(
                new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, 480),
                Profile.languages.Count - 1, 0, true, new Vector2(0, 40));
            // Controls and Back carry no value, so left and right do nothing on them.
            spots[(int)MenuOption.CONTROLS] = new CursorSpot(
                new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, 560), new Vector2(0, 40));
            spots[(int)MenuOption.BACK] = new CursorSpot(
                new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, 600), new Vector2(0, 40));
            menu = new CustomMenu(
                Global.gameProperties.content.Load<Texture2D>("UI/emptymenu_film"),
                Global.gameProperties.content.Load<Texture2D>("UI/fancyarrow"),
                spots, 0);

            this.slider = Global.gameProperties.content.Load<Texture2D>("UI/Options/slider");
            this.knob = Global.gameProperties.content.Load<Texture2D>("UI/Options/knob");

            // These calls replace the maximum that each value spot starts with. Rounding turns a
            // volume of 0.72 into step 7.
            menu.setControlValue((int)MenuOption.MUSIC, (Int32)Math.Round(Talmevik.MusicManager.MusicVolume * sliderRes));
            menu.setControlValue((int)MenuOption.SOUND, (Int32)Math.Round(Talmevik.MusicManager.SoundVolume * sliderRes));
            menu.setControlValue((int)MenuOption.RUMBLE, Profile.RumbleEnabled ? 1 : 0);
            menu.setControlValue((int)MenuOption.FULLSCREEN, Profile.Fullscreen ? 1 : 0);
            menu.setControlValue((int)MenuOption.RESOLUTION, DisplayModeIndex(Profile.screenWidth, Profile.screenHeight));
            menu.setControlValue((int)MenuOption.LANGUAGE, Profile.language);
        }

        public override void HandleInput(InputState input)
        {
            // Menu input is acted on only when TransitionPosition is 0, but the settings below are
            // written back on every call.
            if (TransitionPosition == 0)
            {
                int option = menu.handleInput();

                // The none and back codes (-1, -2) match no member, so they fall through every
                // branch here.
                if ((MenuOption)option == MenuOption.CONTROLS)
                {
                    Talmevik.MusicManager.PlaySound("Menu Select");
                    ControlRemapper cr = new ControlRemapper();
                    Global.gameProperties.screenManager.AddScreen(cr, ControllingPlayer);
                }
                else if ((MenuOption)option == MenuOption.RUMBLE ||
                    (MenuOption)option == MenuOption.LANGUAGE)
                {
                    menu.moveValueUp();
                }
                else if ((MenuOption)option == MenuOption.FULLSCREEN ||
                    (MenuOption)option == MenuOption.RESOLUTION)
                {
                    ApplyResolution();
                }
                else if ((MenuOption)option == MenuOption.BACK ||
                    Global.gameState.controlManager.getControl("menu_back"))
                {
                    // Reset window size in case resolution changed
                    ApplyResolution();

                    ExitScreen();
                    Talmevik.MusicManager.PlaySound("Menu Back");
                }
            }
            // Dividing by the float sliderRes gives a fractional volume, so slider changes are
            // heard at once.
            Talmevik.MusicManager.MusicVolume = menu.getControlValue((int)MenuOption.MUSIC) / sliderRes;
            Talmevik.MusicManager.SoundVolume = menu.getControlValue((int)MenuOption.SOUND) / sliderRes;
            Profile.RumbleEnabled = menu.getControlValue((int)MenuOption.RUMBLE) == 1;
            Profile.language = menu.getControlValue((int)MenuOption.LANGUAGE);

            base.HandleInput(input);
        }

        public override void Update(MyGameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The menu timer has to advance every frame, or the cursor would stay frozen partway
            // through a move.
            menu.update(gameTime);
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(SpriteBatch spriteBatch, SpriteBatch cameraBatch, MyGameTime gameTime)
        {
            // Nothing is drawn unless this screen is the top of the stack, so the screen is hidden
            // while the control remapper is open.
            if (Global.gameProperties.screenManager.Peek() != this)
                return;
                
            menu.draw(spriteBatch);

            // Subtracting half the measured width centres the title horizontally.
            spriteBatch.DrawString(Global.gameProperties.menufont, Profile.GetString(12),
                new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, 75) -
                new Vector2(Global.gameProperties.menufont.MeasureString(Profile.GetString(12)).X / 2, 0),
                Color.Black);

            // Both sliders are centred horizontally and share one X position.
            soundPos.X = Global.gameProperties.VIRTUALWIDTH / 2 - slider.Width / 2;
            musicPos.X = soundPos.X;

            centerString(spriteBatch, Profile.GetString(13), MenuOption.SOUND, Color.Wheat);

            spriteBatch.Draw(slider, soundPos, Color.White);

            // Each step moves the knob slider.Width / 10 px: with a 300 px slider, value 4 puts
            // the knob centre 120 px in. The knob is also centred vertically on the bar.
            spriteBatch.Draw(knob, new Vector2((int)soundPos.X + ((slider.Width / sliderRes) * menu.getControlValue((int)MenuOption.SOUND)) - knob.Width / 2, soundPos.Y - knob.Height / 2 + slider.Height / 2), Color.White);
            
            centerString(spriteBatch, Profile.GetString(14), MenuOption.MUSIC, Color.Wheat);

            spriteBatch.Draw(slider, musicPos, Color.White);

            // soundPos.X is used here, which equals musicPos.X after the assignment above.
            spriteBatch.Draw(knob, new Vector2((int)soundPos.X + ((slider.Width / sliderRes) * menu.getControlValue((int)MenuOption.MUSIC)) - knob.Width / 2, musicPos.Y - knob.Height / 2 + slider.Height / 2), Color.White);


            centerString(spriteBatch, Profile.GetString(15), MenuOption.CONTROLS, Color.Wheat);

            // The rumble label reads the profile, which HandleInput has already updated; the
            // fullscreen label reads the menu value, because the profile changes only when the
            // setting is applied.
            centerString(spriteBatch, Profile.GetString(16) + ": " + (Profile.RumbleEnabled ? Profile.GetString(25) : Profile.GetString(26)), MenuOption.RUMBLE, Color.Wheat);

            centerString(spriteBatch, Profile.GetString(27) + ": " + (menu.getControlValue((int)MenuOption.FULLSCREEN) > 0 ? Profile.GetString(25) : Profile.GetString(26)), MenuOption.FULLSCREEN, Color.Wheat);

            // The resolution value indexes m_DisplayModes, whose text is drawn below the label.
            int resolution = menu.getControlValue((int)MenuOption.RESOLUTION);
            centerString(spriteBatch, Profile.GetString(64) + ":", MenuOption.RESOLUTION, Color.Wheat);
            centerExtraString(spriteBatch, m_DisplayModes[resolution].Width + "x" + m_DisplayModes[resolution].Height, MenuOption.RESOLUTION, CustomMenu.extraStringColor);

            centerString(spriteBatch, Profile.GetString(17) + ":", MenuOption.LANGUAGE, Color.Wheat);
            centerExtraString(spriteBatch, Profile.LanguageDisplay, MenuOption.LANGUAGE, CustomMenu.extraStringColor);


            centerString(spriteBatch, Profile.GetString(11), MenuOption.BACK, Color.Wheat);

        }

        /// <summary>
        /// Sets the spot's width to the text width plus 40 on every draw; the menu's update
        /// rebuilds its rectangle from it, so with CENTER justification the cursor halves centre 20
        /// px beyond each end of the text (text 200 wide, size 240, halves at ±120).
        /// </summary>
        private void centerString(SpriteBatch spriteBatch, string str, MenuOption opt, Color color)
        {
            float len = Global.gameProperties.menufont.MeasureString(str).X;

            menu.cursorLoc[(int)opt].size.X = len + 40;

            spriteBatch.DrawStringShadowed(
                Global.gameProperties.menufont,
                str,
                new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, menu.cursorLoc[(int)opt].position.Y) -
                new Vector2(len / 2, 0), color, Color.Black, new Vector2(2, 1));
        }

        /// <summary>
        /// Draws in the small font 38 px below the spot's label and leaves the spot's size
        /// unchanged.
        /// </summary>
        private void centerExtraString(SpriteBatch spriteBatch, string str, MenuOption opt, Color color)
        {
            spriteBatch.DrawStringShadowed(
                Global.gameProperties.menufont_sm,
                str,
                new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, menu.cursorLoc[(int)opt].position.Y + 38) -
                new Vector2(Global.gameProperties.menufont_sm.MeasureString(str).X / 2, 0), color, Color.Black, new Vector2(2, 1));
        }
    }
}
