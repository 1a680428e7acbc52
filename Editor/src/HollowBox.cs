/*
 * Draws a one-pixel rectangle outline by stretching the shared white texture into four thin
 * strips.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace Editor
{
    static class HollowBox
    {
        public static void DrawHollowBox(SpriteBatch batch, Rectangle rectangle, Color color)
        {
            batch.Draw(Global.gameProperties.white, new Rectangle(rectangle.X, rectangle.Y, 1, rectangle.Height), color); //left
            batch.Draw(Global.gameProperties.white, new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, 1), color); //top
            // The right and bottom strips sit at X+Width and Y+Height, so the outline covers
            // Width+1 by Height+1 pixels; for example, (10,10,5,5) puts the right edge at x=15.
            batch.Draw(Global.gameProperties.white, new Rectangle(rectangle.X + rectangle.Width, rectangle.Y, 1, rectangle.Height), color); //right
            batch.Draw(Global.gameProperties.white, new Rectangle(rectangle.X, rectangle.Y + rectangle.Height, rectangle.Width, 1), color); //bottom
        }
    }
}
