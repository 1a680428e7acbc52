/*
 * Asks the player to pick keyboard or gamepad and exits on the first press of either the
 * keyboard-side "keyboard" control or the gamepad-side "gamepad" control, storing the choice in
 * Global.XBoxController. Exiting lifts the main menu's music block and restarts its music. Draw
 * lays out the gamepad image, a prompt string and two labelled columns that name each control's
 * current binding.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DorreLio.GameScreens
{
    class InputSelection : GameScreen
    {
        Texture2D gamepadSprite;
        public InputSelection()
            : base()
        {
            // A 200 ms fade-out follows the choice.
            this.TransitionOffTime = new TimeSpan(0, 0, 0, 0, 200);
        }

        public override void LoadContent()
        {
            gamepadSprite = Global.gameProperties.content.Load<Texture2D>("sprite_gamepad");
        }

        public override void ExitScreen()
        {
            NewMainMenu.BlockMusic = false;
            NewMainMenu.PlayMusic();
            base.ExitScreen();
        }

        public override void HandleInput(InputState input)
        {
            // Input is ignored until the screen has fully transitioned on, and while it is
            // exiting, so one press cannot exit twice. Keyboard is tested first, so it wins if
            // both are pressed in the same frame.
            if (TransitionPosition == 0.0f && !IsExiting)
            {
                if (Global.gameState.controlManager.getControlPC("keyboard"))
                {
                    Global.XBoxController = false;
                    this.ExitScreen();
                    return;
                }
                if (Global.gameState.controlManager.getControlXBox("gamepad"))
                {
                    Global.XBoxController = true;
                    this.ExitScreen();
                    return;
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch, SpriteBatch cameraBatch, MyGameTime gameTime)
        {
            Vector2 mid = new Vector2(Global.gameProperties.VIRTUALWIDTH, Global.gameProperties.VIRTUALHEIGHT) / 2.0f;
            String str;
            // Both colours scale with TransitionAlpha; fade also halves RGB for dimmer labels
            // while keeping full alpha.
            Color fade = new Color(TransitionAlpha * 0.5f, TransitionAlpha * 0.5f, TransitionAlpha * 0.5f, TransitionAlpha);
            Color full = new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha);

            spriteBatch.Draw(gamepadSprite, mid - new Vector2(0.0f, 120.0f) - new Vector2(gamepadSprite.Width, gamepadSprite.Height) / 2.0f, full);

            // Rows sit at centre -40 for the prompt, +60 for the column labels and +100 for the
            // binding names. Columns sit a quarter of the virtual width either side of centre, and
            // each string is centred by its measured size.
            mid -= new Vector2(0.0f, 40.0f);
            str = Profile.GetString(60);
            spriteBatch.DrawString(Global.gameProperties.gamefont, str, mid - Global.gameProperties.gamefont.MeasureString(str) / 2.0f, fade);

            mid += new Vector2(0.0f, 100.0f);
            str = Profile.GetString(61);
            spriteBatch.DrawString(Global.gameProperties.gamefont, str, mid - new Vector2(Global.gameProperties.VIRTUALWIDTH / 4, 0.0f) - Global.gameProperties.gamefont.MeasureString(str) / 2.0f, fade);
            str = Profile.GetString(62);
            spriteBatch.DrawString(Global.gameProperties.gamefont, str, mid + new Vector2(Global.gameProperties.VIRTUALWIDTH / 4, 0.0f) - Global.gameProperties.gamefont.MeasureString(str) / 2.0f, fade);

            mid += new Vector2(0.0f, 40.0f);
            // The left column pairs string 61 with the gamepad binding, and the right column pairs
            // string 62 with the keyboard binding.
            str = Global.gameState.controlManager.getControlNameXBox("gamepad");
            spriteBatch.DrawString(Global.gameProperties.gamefont, str, mid - new Vector2(Global.gameProperties.VIRTUALWIDTH / 4, 0.0f) - Global.gameProperties.gamefont.MeasureString(str) / 2.0f, full);
            str = Global.gameState.controlManager.getControlNamePC("keyboard");
            spriteBatch.DrawString(Global.gameProperties.gamefont, str, mid + new Vector2(Global.gameProperties.VIRTUALWIDTH / 4, 0.0f) - Global.gameProperties.gamefont.MeasureString(str) / 2.0f, full);
        }
    }
}
