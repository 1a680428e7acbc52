/*
 * A popup screen shows a title graphic, a "Credits" heading and a fixed column of names, each
 * followed by one or more indented role lines. Update closes the screen when the menu confirm or
 * back control fires. Draw places every line by multiplying one shared row step by its row number
 * and the text scale. Names are drawn in wheat and role lines in a darker shade of it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using DorreLio;
using Talmevik;

namespace DorreLio.GameScreens
{
    /// <summary>
    /// The screen is marked Obsolete, and its constructor sets IsPopup.
    /// </summary>
    [Obsolete]
    class Credits : GameScreen
    {
        private Texture2D tex_title;

        /// <summary>
        /// This is the top-left of the first credit line; each later line sits increment * row *
        /// scale below it.
        /// </summary>
        private Vector2 startPos = new Vector2(400, 125);
        private Vector2 increment = new Vector2(0, 40);
        /// <summary>
        /// The font is read from the global game properties when the screen is constructed, so
        /// those must be set up by then.
        /// </summary>
        private SpriteFont font = Global.gameProperties.popupfont;
        
        /// <summary>
        /// Each wheat channel is cut to 80 percent for role lines, so they read dimmer than the
        /// names.
        /// </summary>
        private Color titleColor = new Color((byte)(Color.Wheat.R * 0.8f), (byte)(Color.Wheat.G * 0.8f), (byte)(Color.Wheat.B * 0.8f));

        /// <summary>
        /// The scale shrinks both the text and the row step, so rows end up 40 * 0.7 = 28 pixels
        /// apart.
        /// </summary>
        private float scale = 0.7f;

        public Credits()
        {
            IsPopup = true;
        }

        public override void LoadContent()
        {
            tex_title = Global.gameProperties.content.Load<Texture2D>("UI/emptymenu_film");
        }

        public override void Update(MyGameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Either control closes the screen, and the sound plays right after ExitScreen is
            // requested.
            if (Global.gameState.controlManager.getControl("menu_enter") || Global.gameState.controlManager.getControl("menu_back"))
            {
                ExitScreen();
                MusicManager.PlaySound("Menu Back");
            }

            // The base update still runs on the frame the screen starts to exit.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(SpriteBatch spriteBatch, SpriteBatch cameraBatch, MyGameTime gameTime)
        {
            // The origin is the texture centre and y is half its height, so the graphic is centred
            // horizontally with its top at the top of the virtual screen.
            spriteBatch.Draw(tex_title, new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, tex_title.Height / 2), null, Color.White,
                0f, new Vector2(tex_title.Width / 2, tex_title.Height / 2), 1, SpriteEffects.None, 0);

            spriteBatch.DrawString(Global.gameProperties.menufont, "Credits", new Vector2(465, 75), Color.Black);

            // Row 0 sits exactly at startPos, and the last row, 18, lands at y = 125 + 18 * 28 =
            // 629.
            spriteBatch.DrawString(font, "Alden Voss",                   startPos + increment*0,       Color.Wheat,   0, Vector2.Zero, scale, SpriteEffects.None, 0);
            // Role lines are indented with leading spaces, not with a position offset.
            spriteBatch.DrawString(font, "     Project & Design Lead",   startPos + increment*1*scale, titleColor,    0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "Corin Hale",                   startPos + increment*2*scale, Color.Wheat,   0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "     Lead Programmer",         startPos + increment*3*scale, titleColor,    0, Vector2.Zero, scale, SpriteEffects.None, 0);
            // A second role under the same name just takes the next row.
            spriteBatch.DrawString(font, "     Assistant Producer",      startPos + increment*4*scale, titleColor,    0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "Dario Penn",                   startPos + increment*5*scale, Color.Wheat,   0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "     Programmer",              startPos + increment*6*scale, titleColor,    0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "Elias Marr",                   startPos + increment*7*scale, Color.Wheat,   0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "     Programmer",              startPos + increment*8*scale, titleColor,    0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "Felix Orme",                   startPos + increment*9*scale, Color.Wheat,   0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "     Character Artist",        startPos + increment*10*scale,titleColor,    0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "Gareth Lune",                  startPos + increment*11*scale,Color.Wheat,   0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "     Environment Artist",      startPos + increment*12*scale,titleColor,    0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "Hollis Crane",                 startPos + increment*13*scale,Color.Wheat,   0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "     Level Designer",          startPos + increment*14*scale,titleColor,    0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "Ivo Strand",                   startPos + increment*15*scale,Color.Wheat,   0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "     Music",                   startPos + increment*16*scale,titleColor,    0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "Jasper Quill",                 startPos + increment*17*scale,Color.Wheat,   0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, "     Sound Effects",           startPos + increment*18*scale,titleColor,    0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }
    }
}
