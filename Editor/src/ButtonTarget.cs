/*
 * Declares something that reports a number and draws its own outline.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Editor
{
    interface ButtonTarget
    {
        int GetThisN();

        void DrawOutline(SpriteBatch batch, Color color);
    }
}
