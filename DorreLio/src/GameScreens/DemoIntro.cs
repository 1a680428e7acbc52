/*
 * Shows a demo welcome screen of text lines whose last line works as a clickable link. The
 * constructor shows the mouse cursor and ExitScreen hides it again, so the cursor is visible only
 * while this screen is up. Update turns a fresh left-button press inside the last line's bounds
 * into copying the link to the clipboard and opening it through the system shell, after which Draw
 * adds a notice. The menu_enter or menu_back control leaves the screen.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TextCopy;
using System.Diagnostics;

namespace DorreLio.GameScreens
{
    class DemoIntro : GameScreen
    {
        SpriteFont font;
        string[] demoText;
        /// <summary>
        /// Tracks that the left button is still down, so a held press acts only once.
        /// </summary>
        bool clicked;
        /// <summary>
        /// Set after the first click that hits the link and never cleared, so the notice stays up.
        /// </summary>
        bool copied;

        string greenlightLink = "http://www.demo-site.example/";

        public DemoIntro()
        {
            demoText = new String[4];
            demoText[0] = "Welcome to the Camera Obscura demo! We hope you";
            demoText[1] = "enjoy the game. For more information, visit our";
            demoText[2] = "website and support us on Steam Greenlight!";
            demoText[3] = "DemoSite.example";
            Global.gameProperties.game.ShowMouse();
        }

        public override void ExitScreen()
        {
            Global.gameProperties.game.HideMouse();
            base.ExitScreen();
        }

        public override void LoadContent()
        {
            font = Global.gameProperties.content.Load<SpriteFont>("titlefont");
        }

        public override void Update(MyGameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            MouseState ms = Mouse.GetState();
            if (ms.LeftButton == ButtonState.Pressed)
            {

                if (!clicked)
                {
                    clicked = true;
                    // The text is drawn at half scale, so the hit box uses half the measured size;
                    // with four lines it starts at (150, 420).
                    Vector2 measure = font.MeasureString(demoText[demoText.Length - 1]) * .5f;
                    Rectangle r = new Rectangle(150, 300 + (demoText.Length - 1) * 40, (int)measure.X, (int)measure.Y);
                    if (r.Contains(new Point(Mouse.GetState().X, Mouse.GetState().Y)))
                    {
                        ClipboardService.SetText(greenlightLink);
                        // UseShellExecute lets the shell open the address with its default
                        // handler.
                        Process.Start(new ProcessStartInfo(greenlightLink) { UseShellExecute = true });
                        copied = true;
                    }
                }
                
            }
            else
            {
                // Releasing the button re-arms the click check.
                clicked = false;
            }

            if (Global.gameState.controlManager.getControl("menu_enter") ||
                Global.gameState.controlManager.getControl("menu_back"))
                ExitScreen();

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(SpriteBatch spriteBatch, SpriteBatch cameraBatch, MyGameTime gameTime)
        {
            spriteBatch.DrawString(font, "", new Vector2(150, 220), Color.White, 0, Vector2.Zero, .7f, SpriteEffects.None, 1f);

            for (int i = 0; i < demoText.Length; i++)
            {
                spriteBatch.DrawString(font, demoText[i], new Vector2(150, 300 + i * 40),
                    i == demoText.Length - 1 ? Color.DodgerBlue : Color.White, 0, Vector2.Zero, .5f, SpriteEffects.None, 1f);

                if (i == demoText.Length - 1)
                {
                    Vector2 measure = font.MeasureString(demoText[i]) * .5f;
                    // Underline drawn at 80 percent of the scaled text height and as wide as the
                    // link text.
                    spriteBatch.Draw(Global.gameProperties.debugPixel, new Rectangle(150, 300 + i * 40 + (int)(measure.Y * .8f), (int)measure.X, 2),
                        Color.DodgerBlue);
                }
            }

            if (copied)
            {
                spriteBatch.DrawString(font, "Link copied to clipboard.", new Vector2(200, 300 + demoText.Length * 40), Color.White, 0, Vector2.Zero,
                    .3f, SpriteEffects.None, 1f);
            }
        }
    }
}
