using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorreLio
{
    /// <summary>
    /// A font drawn from one texture holding the characters 32 to 127 in a grid of 16 columns and
    /// 6 rows. A monospaced font advances a whole cell per character; otherwise each character
    /// advances by the width of its visible (non-transparent) pixels plus one.
    /// </summary>
    class BitmapFont
    {
        public enum Justification { LEFT, CENTER, RIGHT }

        const int Columns = 16, Rows = 6, First = 32;

        Texture2D texture;
        int cellWidth, cellHeight;
        int[] advance = new int[Columns * Rows];

        public BitmapFont(string asset, bool monospace)
        {
            texture = Global.gameProperties.content.Load<Texture2D>(asset);
            cellWidth = texture.Width / Columns;
            cellHeight = texture.Height / Rows;
            Color[] pixels = new Color[texture.Width * texture.Height];
            if (!monospace) texture.GetData(pixels);
            for (int c = 0; c < advance.Length; c++)
            {
                advance[c] = cellWidth;
                if (monospace) continue;
                int right = 0;
                for (int x = 0; x < cellWidth; x++)
                    for (int y = 0; y < cellHeight; y++)
                        if (pixels[(c / Columns * cellHeight + y) * texture.Width + c % Columns * cellWidth + x].A > 0)
                            right = x + 1;
                advance[c] = right == 0 ? cellWidth / 2 : right + 1;
            }
        }

        int Index(char c)
        {
            return c >= First && c < First + advance.Length ? c - First : '?' - First;
        }

        public float MeasureString(string text)
        {
            int width = 0;
            foreach (char c in text) width += advance[Index(c)];
            return width;
        }

        public void DrawString(SpriteBatch batch, string text, Vector2 position, float scale, Justification justification, Color color)
        {
            if (justification == Justification.CENTER) position.X -= MeasureString(text) * scale / 2;
            else if (justification == Justification.RIGHT) position.X -= MeasureString(text) * scale;
            foreach (char c in text)
            {
                int index = Index(c);
                batch.Draw(texture, position, new Rectangle(index % Columns * cellWidth, index / Columns * cellHeight, cellWidth, cellHeight),
                    color, 0, Vector2.Zero, scale, SpriteEffects.None, 1);
                position.X += advance[index] * scale;
            }
        }
    }
}
