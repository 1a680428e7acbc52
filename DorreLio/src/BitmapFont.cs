using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorreLio
{
    /// <summary>
    /// A monospaced font drawn from one texture holding the characters 32 to 127 in a grid of 16
    /// columns and 6 rows; each character advances a whole cell. Text is drawn left-justified.
    /// </summary>
    class BitmapFont
    {
        public enum Justification { LEFT }

        const int Columns = 16, Rows = 6, First = 32;

        Texture2D texture;
        int cellWidth, cellHeight;

        public BitmapFont(string asset, bool monospace)
        {
            texture = Global.gameProperties.content.Load<Texture2D>(asset);
            cellWidth = texture.Width / Columns;
            cellHeight = texture.Height / Rows;
        }

        int Index(char c)
        {
            return c >= First && c < First + Columns * Rows ? c - First : '?' - First;
        }

        public void DrawString(SpriteBatch batch, string text, Vector2 position, float scale, Justification justification, Color color)
        {
            foreach (char c in text)
            {
                int index = Index(c);
                batch.Draw(texture, position, new Rectangle(index % Columns * cellWidth, index / Columns * cellHeight, cellWidth, cellHeight),
                    color, 0, Vector2.Zero, scale, SpriteEffects.None, 1);
                position.X += cellWidth * scale;
            }
        }
    }
}
