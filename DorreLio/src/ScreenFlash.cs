/*
 * Shows a white flash that fades out over 200 ms. doFlash starts it, update recomputes mainOpacity
 * from elapsed time and clamps it to 0 to 1, and draw paints two full-screen layers only while
 * active. LoadContent must run before draw, which uses the loaded texture.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace DorreLio
{
    static class ScreenFlash
    {
        public static float mainOpacity;
        static Texture2D flash;
        static bool active = false;
        static int elapsedMS;
        /// <summary>
        /// Fade length: 200 ms.
        /// </summary>
        static TimeSpan totalTime = new TimeSpan(0, 0, 0, 0, 200);

        public static void LoadContent()
        {
            flash = Global.gameProperties.content.Load<Texture2D>("flash");
        }

        public static void reset()
        {
            active = false;
            // Along with clearing active, pushes elapsed time far past totalTime.
            elapsedMS = 100000;
        }

        public static void doFlash()
        {
            active = true;
            elapsedMS = 0;
        }

        public static void update(MyGameTime gameTime)
        {
            if (active)
            {
                elapsedMS += (int)gameTime.ElapsedGameTime.TotalMilliseconds;
                // Linear fade: example at 100 ms elapsed, (200 - 100) / 200 = 0.5. Milliseconds
                // are truncated to int each update, so a 16.67 ms step adds 16.
                mainOpacity = (float)(totalTime.TotalMilliseconds - elapsedMS) / (float)totalTime.TotalMilliseconds;
                if (elapsedMS > totalTime.TotalMilliseconds)
                {
                    active = false;
                }
                if (mainOpacity > 1f)
                {
                    mainOpacity = 1f;
                }
                if (mainOpacity < 0f)
                {
                    mainOpacity = 0f;
                }
            }
        }

        public static void draw(SpriteBatch spriteBatch)
        {
            if (active)
            {
                // The texture is drawn at 0.7 of the opacity and the plain pixel over it at 0.8,
                // with every color channel set to the intensity.
                float intensity = mainOpacity * 0.7f;
                spriteBatch.Draw(flash, new Rectangle(0, 0, Global.gameProperties.VIRTUALWIDTH, Global.gameProperties.VIRTUALHEIGHT), null, new Color(intensity, intensity, intensity, intensity), 0, Vector2.Zero, SpriteEffects.None, 0);
                intensity = mainOpacity * 0.8f;
                spriteBatch.Draw(Global.gameProperties.debugPixel, new Rectangle(0, 0, Global.gameProperties.VIRTUALWIDTH, Global.gameProperties.VIRTUALHEIGHT), new Color(intensity, intensity, intensity, intensity));
            }
        }
    }
}
