/*
 * Shows a popup menu that lists each bindable action beside its current binding and lets the
 * player rebind one, restore the defaults or leave. The constructor fills parallel arrays indexed
 * by the Options values (cursor spots, control-manager names and profile string ids), so one row
 * index from the menu selects all three. HandleInput has two modes: normal menu navigation, and a
 * capture mode while modifying holds a control object. In capture mode it waits until input is
 * released, then calls setControl each frame until a binding is taken. Draw reads the bindings
 * from the control manager every frame, so changes show at once.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorreLio
{
    class ControlRemapper: GameScreen
    {
        /// <summary>
        /// Order matters: JUMP through LOOKDOWN are the rebindable rows, and every loop and range
        /// check stops at LOOKDOWN; OPTION_COUNT sizes the arrays.
        /// </summary>
        enum Options
        {
            JUMP,
            FLASH,
            FLASH_DISMISS,
            LEFT,
            RIGHT,
            LOOKLEFT,
            LOOKRIGHT,
            LOOKUP,
            LOOKDOWN,
            DEFAULT,
            BACK,
            OPTION_COUNT
        }

        CustomMenu menu;
        CursorSpot[] loc;

        /// <summary>
        /// Control-manager names indexed by Options; the DEFAULT and BACK entries stay null because
        /// they bind nothing.
        /// </summary>
        string[] mappableControls;
        /// <summary>
        /// Ids passed to Profile.GetString for each row's label, indexed the same way as
        /// mappableControls.
        /// </summary>
        int[] profStrings;

        Vector2 textOffset;

        /// <summary>
        /// Non-null while waiting for the player to press a new binding for this control.
        /// </summary>
        ControlAction modifying;

        /// <summary>
        /// During capture, setControl is only tried once this has become true.
        /// </summary>
        bool keyReleased;

        public ControlRemapper()
        {
            this.IsPopup = true;
            loc = new CursorSpot[(int)Options.OPTION_COUNT];
            // Rebindable rows sit 40 apart starting at y 150, so LOOKDOWN lands at 470, just above
            // DEFAULT at 500 and BACK at 540.
            for (int i = 0; i <= (int)Options.LOOKDOWN; i++)
            {
                loc[i] = new CursorSpot(new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, 150 + 40 * i), new Vector2(260, 30));
            }

            // Width starts at zero; centerString sets it on every draw to the text width plus 40.
            loc[(int)Options.DEFAULT] = new CursorSpot(new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, 500), new Vector2(0, 40));
            loc[(int)Options.BACK] = new CursorSpot(new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, 540), new Vector2(0, 40));

            mappableControls = new String[(int)Options.OPTION_COUNT];
            mappableControls[(int)Options.JUMP] = "jump";
            mappableControls[(int)Options.FLASH] = "flash";
            mappableControls[(int)Options.FLASH_DISMISS] = "flash_dismiss";
            mappableControls[(int)Options.LEFT] = "left";
            mappableControls[(int)Options.RIGHT] = "right";
            mappableControls[(int)Options.LOOKLEFT] = "peekleft";
            mappableControls[(int)Options.LOOKRIGHT] = "peekright";
            mappableControls[(int)Options.LOOKUP] = "peekup";
            mappableControls[(int)Options.LOOKDOWN] = "peekdown";

            profStrings = new int[(int)Options.OPTION_COUNT];
            profStrings[(int)Options.JUMP] = 6;
            profStrings[(int)Options.FLASH] = 7;
            profStrings[(int)Options.FLASH_DISMISS] = 67;
            profStrings[(int)Options.LEFT] = 8;
            profStrings[(int)Options.RIGHT] = 9;
            profStrings[(int)Options.LOOKLEFT] = 28;
            profStrings[(int)Options.LOOKRIGHT] = 29;
            profStrings[(int)Options.LOOKUP] = 30;
            profStrings[(int)Options.LOOKDOWN] = 31;

            menu = new CustomMenu(
                Global.gameProperties.content.Load<Texture2D>("UI/emptymenu_film"),
                Global.gameProperties.content.Load<Texture2D>("UI/fancyarrow"),
                loc, 0);

            // Labels start 115 left of centre and bindings end 115 right of it, because
            // drawExtraString subtracts this offset, which gives the 230-wide span used in Draw.
            textOffset = new Vector2(-115, 0);
        }

        public override void Draw(SpriteBatch spriteBatch, SpriteBatch cameraBatch, MyGameTime gameTime)
        {
            menu.draw(spriteBatch);

            spriteBatch.DrawString(Global.gameProperties.menufont,
                Profile.GetString(15),
                new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, 75) -
                new Vector2(Global.gameProperties.menufont.MeasureString(Profile.GetString(15)).X / 2, 0),
                Color.Black);

            // Width from a label's start to its binding's right edge, twice the text offset.
            int RIGHT_ALIGN = 230;

            for (int i = 0; i <= (int)Options.LOOKDOWN; i++)
            {
                string str = Profile.GetString(profStrings[i]) + ": ";
                drawString(spriteBatch, str, (Options)i, Color.Wheat);

                // Room left for the binding after the label.
                int rightAlign = RIGHT_ALIGN - (int)Global.gameProperties.menufont_sm.MeasureString(str).X;

                str = abbreviate(Global.gameState.controlManager.getControlName(mappableControls[i]));

                // Horizontal squeeze so a long binding fits: a 100-wide label leaves 130, and a
                // 260-wide binding gets scale 0.5. The clamp below keeps the scale at most 1, so
                // short names are never stretched.
                float scale = rightAlign / Global.gameProperties.menufont_sm.MeasureString(str).X;

                drawExtraString(spriteBatch, str, (Options)i, CustomMenu.extraStringColor, new Vector2(Math.Max(0, Math.Min(1, scale)), 1));
            }

            centerString(spriteBatch, Profile.GetString(10), Options.DEFAULT, Color.Wheat);
            centerString(spriteBatch, Profile.GetString(11), Options.BACK, Color.Wheat);
        }

        public override void HandleInput(InputState input)
        {
            if (modifying == null)
            {
                int selection = menu.handleInput();

                // Reset on every frame outside capture, so each capture starts by waiting for
                // release.
                keyReleased = false;

                // The menu_back control closes the screen whichever row is selected.
                if (selection == (int)Options.BACK || Global.gameState.controlManager.getControl("menu_back"))
                {
                    Talmevik.MusicManager.PlaySound("Menu Back");
                    ExitScreen();
                }
                else if (selection >= 0 && selection <= (int)Options.LOOKDOWN)
                {
                    // Clearing first removes the old binding; the screen then stays in capture
                    // mode until setControl succeeds.
                    Global.gameState.controlManager.getControlObject(mappableControls[selection]).clear();
                    modifying = Global.gameState.controlManager.getControlObject(mappableControls[selection]);
                }
                else if (selection == (int)Options.DEFAULT)
                {
                    Global.gameState.controlManager.setDefaultControls();
                }
            }
            else
            {
                // Capture waits until no keyboard key is down and the gamepad check returns
                // BigButton, so the press that chose the row is not taken as the new binding.
                if (Keyboard.GetState().GetPressedKeys().Length == 0 && Controls.gamePadPressed(GamePad.GetState(Global.controllingPlayer)) == Buttons.BigButton)
                {
                    keyReleased = true;
                }
                // setControl is polled every frame; when it returns true, capture ends and normal
                // menu input resumes.
                if (keyReleased && modifying.setControl())
                    modifying = null;
            }
            base.HandleInput(input);
        }

        public override void Update(MyGameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            menu.update(gameTime);
            
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Shortens key names for the binding column, and only the first matching rule applies:
        /// OemComma becomes Comma, LeftControl becomes LeftCtrl, PageUp becomes PgUp, and any other
        /// name is returned unchanged.
        /// </summary>
        public static string abbreviate(string str)
        {
            if (str.StartsWith("Oem"))
                str = str.Substring(3);
            else if (str.EndsWith("Control"))
                str = str.Substring(0, str.Length - 7) + "Ctrl";
            else if (str.StartsWith("Page"))
                str = "Pg" + str.Substring(4);
            return str;
        }

        void centerString(SpriteBatch spriteBatch, string str, Options opt, Color color)
        {
            int centering = (int)Global.gameProperties.menufont.MeasureString(str).X;
            // Resizes the cursor spot each time the text is drawn, so the highlight matches the
            // label width.
            menu.cursorLoc[(int)opt].size.X = centering + 40;
            spriteBatch.DrawStringShadowed(Global.gameProperties.menufont, str, new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, menu.cursorLoc[(int)opt].position.Y)
                - new Vector2(centering / 2, 0), color, Color.Black, new Vector2(2, 1));
        }

        void drawString(SpriteBatch spriteBatch, string str, Options opt, Color color)
        {
            spriteBatch.DrawStringShadowed(Global.gameProperties.menufont_sm, str, new Vector2(Global.gameProperties.VIRTUALWIDTH / 2 +
                textOffset.X , menu.cursorLoc[(int)opt].position.Y), color, Color.Black, new Vector2(2, 1));
        }

        void drawExtraString(SpriteBatch spriteBatch, string str, Options opt, Color color, Vector2 scale)
        {
            int rightAlign = (int)Global.gameProperties.menufont_sm.MeasureString(str).X;
            // Right-aligns at 115 right of centre: the start point moves left by the scaled width,
            // so at scale 0.5 it shifts by half the measured width.
            spriteBatch.DrawStringShadowed(Global.gameProperties.menufont_sm, str, new Vector2(Global.gameProperties.VIRTUALWIDTH / 2 -
                textOffset.X, menu.cursorLoc[(int)opt].position.Y)
                - new Vector2(rightAlign * scale.X, 0), color, Color.Black, new Vector2(2, 1), scale);
        }
    }
}
