/*
 * Cuts each supplied sprite sheet into an array of single-tile textures once, at construction, and
 * later draws one of them by index with a tint and scale. Four sheets (main, flashed, normal and
 * background) are split the same way, and each draw method skips a sheet that was not supplied.
 * Equality and hashing depend only on comparisonType, and the display name comes from
 * TilesetManager.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Tilesets
{
    public class Tileset
    {
        /// <summary>
        /// Each array holds one texture per tile, in the row-major order that Split builds, or is
        /// null when that sheet was not given.
        /// </summary>
        public readonly Texture2D[] image;
        public readonly Texture2D[] flashedImage;

        public readonly Texture2D[] normalImage;

        public readonly Texture2D[] bgImage;

        public readonly bool isTriangle;

        public readonly int mergeType;

        public readonly int comparisonType;

        public readonly int TileSizeX, TileSizeY;

        public readonly int TilesAcross;
        public readonly int TilesVertical;

        /// <summary>
        /// Counts the tiles of the main sheet only, and stays 0 when the main image was null.
        /// </summary>
        public int TileCount { get { return TilesAcross * TilesVertical; } }

        /// <summary>
        /// Gives the number of tile columns in the given sheet by integer division, so a
        /// 100-pixel-wide sheet with 32-pixel tiles gives 3.
        /// </summary>
        private int TilesX(Texture2D useimg) { return useimg.Width / TileSizeX; }

        public bool solid, flashable, illuminates;

        public Tileset(Texture2D image, Texture2D flashedImage, Texture2D normalImage, Texture2D bgImage, bool isTriangle, int mergeType, int compType, bool solid, bool flashable, bool illuminates, int TileSizeX, int TileSizeY)
        {
            // As a result, DrawBgTile draws the main sheet's tiles when no background sheet was
            // supplied.
            if (bgImage == null) bgImage = image;   //Make us capable of handling null bg images
            this.solid = solid; this.flashable = flashable; this.illuminates = illuminates; this.isTriangle = isTriangle; this.mergeType = mergeType;
            Split(image, ref this.image, TileSizeX, TileSizeY);
            Split(flashedImage, ref this.flashedImage, TileSizeX, TileSizeY);
            Split(normalImage, ref this.normalImage, TileSizeX, TileSizeY);
            Split(bgImage, ref this.bgImage, TileSizeX, TileSizeY);
            comparisonType = compType;
            this.TileSizeX = TileSizeX;
            this.TileSizeY = TileSizeY;
            if (image != null) {
                this.TilesAcross = image.Width / TileSizeX;
                this.TilesVertical = image.Height / TileSizeY;
            }
        }

        //Reusable buffer for splitting
        private static Color[] splitBuffer;

        /// <summary>
        /// Copies each tile rectangle into its own texture and stores column x, row y at x + y *
        /// WIDTH. For a 96x64 sheet with 32x32 tiles, WIDTH is 3 and HEIGHT is 2, so the tile at x
        /// 1, y 1 lands at index 4. Pixels past the last whole tile are dropped by the integer
        /// division.
        /// </summary>
        public static void Split(Texture2D input, ref Texture2D[] output, int tilex, int tiley)
        {
            if (input == null)
            {
                output = null;
                return;
            }
            int WIDTH = input.Width / tilex, HEIGHT = input.Height / tiley;
            output = new Texture2D[WIDTH * HEIGHT];

            // The static buffer is shared by every tileset and is reallocated only when the tile
            // size changes, so each read must be copied out by SetData before the next GetData
            // overwrites it.
            if ((splitBuffer == null) || (splitBuffer.Length != tilex * tiley))
                splitBuffer = new Color[tilex * tiley];

            for (int x = 0; x < WIDTH; x++)
                for (int y = 0; y < HEIGHT; y++)
                {
                    input.GetData<Color>(0, new Rectangle(x * tilex, y * tiley, tilex, tiley), splitBuffer, 0, splitBuffer.Length);
                    output[x + y * WIDTH] = new Texture2D(input.GraphicsDevice, tilex, tiley);
                    output[x + y * WIDTH].SetData<Color>(splitBuffer);
                }
        }
        public void DrawTile(SpriteBatch batch, int tile, Vector2 position, float scale, Color color)
        {
            if (image != null) DrawTile(image, batch, tile, position, scale, color);
        }
        public void DrawBgTile(SpriteBatch batch, int tile, Vector2 position, float scale, Color color)
        {
            if (bgImage != null) DrawTile(bgImage, batch, tile, position, scale, color);
        }

        public void DrawFlashedTile(SpriteBatch batch, int tile, Vector2 position, float scale, Color color)
        {
            if (flashedImage != null) DrawTile(flashedImage, batch, tile, position, scale, color);
        }

        public void DrawTileNormal(SpriteBatch batch, int tile, Vector2 position, float scale)
        {
            if (normalImage != null) DrawTile(normalImage, batch, tile, position, scale, Color.White);
        }

        public void DrawTile(Texture2D[] use, SpriteBatch batch, int tile, Vector2 position, float scale, Color color)
        {
            // Any index outside 1..Length-1, such as 9 for a six-tile sheet or a negative one,
            // falls back to tile 0.
            if (tile > 0 && tile < use.Length)
                batch.Draw(use[tile], position, null, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            else
                batch.Draw(use[0], position, null, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Two tilesets with the same comparisonType are equal whatever their images, and
        /// GetHashCode uses the same value so that hashed collections agree.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj is Tileset) && (((Tileset)obj).comparisonType == comparisonType);
        }

        public override int GetHashCode()
        {
            return comparisonType.GetHashCode();
        }

        public override string ToString()
        {
            return TilesetManager.GetTilesetName(this);
        }
    }
}
