/*
 * Extension methods that draw text with a drop shadow, as two DrawString calls, and that read a
 * font's line height.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorreLio
{
    static class SpriteBatchExtender
    {
        public static void DrawStringShadowed(this SpriteBatch spriteBatch,
            SpriteFont font, string text, Vector2 position, Color color, Color shadowColor, Vector2 shadowOffset)
        {
            // Same as the overload below at scale 1.
            spriteBatch.DrawStringShadowed(font, text, position, color, shadowColor, shadowOffset, Vector2.One);
        }

        public static void DrawStringShadowed(this SpriteBatch spriteBatch,
            SpriteFont font, string text, Vector2 position, Color color, Color shadowColor, Vector2 shadowOffset, Vector2 scale)
        {
            // The shadow is drawn first at position plus shadowOffset, so in submission order the
            // main text lands over it; both use depth 1 and no rotation.
            spriteBatch.DrawString(font, text, position + shadowOffset, shadowColor, 0, Vector2.Zero, scale, SpriteEffects.None, 1);
            spriteBatch.DrawString(font, text, position, color, 0, Vector2.Zero, scale, SpriteEffects.None, 1);
        }

        /// <summary>
        /// The height of one line of text.
        /// </summary>
        public static int GetHeight(this SpriteFont font)
        {
            // LineSpacing is the distance between baselines of consecutive lines, so it includes
            // the gap between lines.
            return font.LineSpacing;
        }
    }
}
