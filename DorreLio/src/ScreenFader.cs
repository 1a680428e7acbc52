/*
 * Draws a full-screen tinted rectangle whose alpha follows elapsed time to fade in, fade out, or
 * fade out and back in. setFade chooses the mode and duration and zeroes the elapsed time, update
 * advances it and recomputes alpha, and draw paints while the fade is unfinished or while setAlpha
 * holds a fixed alpha. An optional background colour is painted beneath the fade colour.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorreLio
{
    class ScreenFader
    {

        public enum FadeMode
        {
            IN = 0,
            OUT = 1,
            OUTTHENIN = 2,
            NONE = 3
        }
        /// <summary>
        /// Its alpha is rewritten by setFade, update and setAlpha; its RGB comes only from
        /// setFadeColor.
        /// </summary>
        private Color current;
        private Color background;
        private TimeSpan taking;
        private TimeSpan taken;
        private FadeMode currentMode = FadeMode.NONE;
        /// <summary>
        /// While set, update leaves alpha alone and draw paints whether or not the fade is done.
        /// </summary>
        private bool overridea = false;

        public ScreenFader()
        {
            background = Color.Transparent;
        }

        #region Screen fading for level change
        public bool done()
        {
            return taken >= taking;
        }

        public FadeMode getMode()
        {
            return currentMode;
        }

        public void draw(SpriteBatch spriteBatch)
        {
            if (!done() || overridea)
            {
                if (background != Color.Transparent)
                {
                    spriteBatch.Draw(Global.gameProperties.debugPixel, new Rectangle(0, 0, Global.gameProperties.VIRTUALWIDTH, Global.gameProperties.VIRTUALHEIGHT), Color.FromNonPremultiplied(background.R, background.G, background.B, background.A));
                }
                spriteBatch.Draw(Global.gameProperties.debugPixel, new Rectangle(0, 0, Global.gameProperties.VIRTUALWIDTH, Global.gameProperties.VIRTUALHEIGHT), null, Color.FromNonPremultiplied(current.R, current.G, current.B, current.A), 0, Vector2.Zero, SpriteEffects.None, 0.1f);
            }
        }

        public void reset()
        {
            // Sets elapsed to one hour, so done is true for any fade up to that length and the
            // overlay stops drawing.
            taken = new TimeSpan(1, 0, 0);
        }

        public void update(MyGameTime gameTime)
        {
            if (!overridea)
            {
                taken += gameTime.ElapsedGameTime;
                // Fraction of the fade elapsed, clamped to 0–1; 250 ms of 1000 gives 0.25.
                float alpha = MathHelper.Clamp((float)(taken.TotalMilliseconds / taking.TotalMilliseconds), 0f, 1f);

                if (currentMode == FadeMode.IN)
                {
                    alpha = 1 - alpha;
                    current.A = (byte)(alpha * 255);
                }
                else if (currentMode == FadeMode.OUT)
                {
                    current.A = (byte)(alpha * 255);
                }
                else
                {
                    // OUTTHENIN and NONE both reach this branch. Alpha is doubled: at 250 of 1000
                    // ms it is 0.25*510, about 127; at the midpoint it peaks at 255; at 750 ms,
                    // 1-0.75 gives 127 again.
                    if (taken.TotalMilliseconds >= taking.TotalMilliseconds / 2)
                    {
                        alpha = 1 - alpha;
                        current.A = (byte)(alpha * 255 * 2);
                    }
                    else
                    {
                        current.A = (byte)(alpha * 255 * 2);
                    }
                }
            }
        }

        public void setFadeColor(Color color)
        {
            current = color;
            background = Color.Transparent;
        }
        public Color getFadeColor()
        {
            return current;
        }
        public void setFadeColor(Color color, Color bg)
        {
            current = color;
            background = bg;
        }
        public void setAlpha(byte A)
        {
            overridea = true;
            current.A = A;
        }

        public void unsetAlpha()
        {
            overridea = false;
        }

        /// <summary>
        /// OUTTHENIN starts transparent like OUT, and NONE keeps the current alpha. Zeroing taken
        /// makes done false again until time passes.
        /// </summary>
        public void setFade(TimeSpan time, FadeMode mode)
        {
            currentMode = mode;
            if (mode == FadeMode.IN)
            {
                current.A = 255;
            }
            else if (mode == FadeMode.OUT)
            {
                current.A = 0;
            }
            else if (mode == FadeMode.OUTTHENIN)
            {
                current.A = 0;
            }
            taken = TimeSpan.Zero;
            taking = time;
        }

        #endregion
    }
}
