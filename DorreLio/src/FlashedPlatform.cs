/*
 * Holds a tile group that was spawned at a fixed start position and is moved by changing offset;
 * it exposes its world rectangle and draws itself at start plus offset.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Tilesets;
using Microsoft.Xna.Framework.Graphics;

namespace DorreLio
{
    class FlashedPlatform
    {
        public TileGroup group;
        public Vector2 startPos;
        public Vector2 offset; /// offset from where they were spawned relative to the moving platform that fired them

        public Rectangle rect
        {
            get
            {
                // Tile counts become pixels at 64 per tile, so a 3x1 group gives a 192x64 box; the
                // position is truncated to int.
                return new Rectangle((int)(startPos.X + offset.X), (int)(startPos.Y + offset.Y),
                    group.Width * 64, group.Height * 64);
            }
        }

        public FlashedPlatform(TileGroup group, Vector2 position)
        {
            this.group = group;
            startPos = position;
        }

        public void draw(SpriteBatch spriteBatch, Color color)
        {
            // Draws at the same start plus offset point that rect uses, so what is drawn and what
            // collides stay aligned.
            group.Draw(spriteBatch, startPos + offset, Vector2.Zero, 1, color, true);
        }
    }
}
