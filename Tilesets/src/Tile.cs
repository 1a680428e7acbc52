/*
 * Represents one map cell that names its tileset rather than holding it and resolves the name
 * through TilesetManager on every access. It draws the image at its tile index, switching to the
 * background sheet and a darker tint when background is set, while auto picks the triangle side
 * that GetSurroundingType reports.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Tilesets
{
    public class Tile
    {
        private string tilesetName;
        public Tileset tileset
        {
            // Looked up fresh on every read, so a tileset whose image array is null is reported as
            // null, and Draw then treats the cell as empty.
            get
            {
                Tileset ret = TilesetManager.GetTileset(tilesetName);
                if (ret == null || ret.image == null) ret = null;
                return ret;
            }
            // Only the name is stored, and null is kept as the name "empty" rather than as a null
            // string.
            set { if (value == null) tilesetName = "empty"; else tilesetName = TilesetManager.GetTilesetName(value); }
        }

        /// <summary>
        /// Reads tileset.isTriangle directly, so the tileset must resolve to non-null here; any
        /// nonzero auto, such as 2, gives the right-facing triangle.
        /// </summary>
        public byte GetSurroundingType() {
            if (!tileset.isTriangle) return TileGroup.Surrounding.SOLID_NONTRIANGLE;
            if (auto == 0) return TileGroup.Surrounding.TRIANGLE_LEFT;
            return TileGroup.Surrounding.TRIANGLE_RIGHT;
        }
        
        public int tilesetIndex = -1;

        public int auto;

        public int tile = 4;

        public bool flooded;

        public bool background;

        public Tile(Tileset tileset)
        {
            this.tileset = tileset;
            auto = 0;
        }

        public Tile(int tileset, int auto)
        {
            tilesetIndex = tileset; this.auto = auto;
        }

        public Tile(Tileset tileset, int auto)
        {
            this.tileset = tileset;
            this.auto = auto;
        }

        public Tile(Tileset tileset, int auto, bool background)
            : this(tileset, auto)
        {
            this.background = background;
        }

        public Tile(Tileset tileset, int tile, int auto)
        {
            this.tileset = tileset;
            this.tile = tile;
            this.auto = auto;
        }

        public Tile(Tileset tileset, int tile, int auto, bool background)
            : this(tileset, tile, auto)
        {
            this.background = background;
        }

        /// <summary>
        /// Restores the values a fresh cell gets: no tileset, auto 0 and tile 4. The flooded and
        /// background flags keep their values.
        /// </summary>
        public void Clear()
        {
            tileset = null;
            auto = 0;
            tile = 4;
        }

        public void SetTile(int tile)
        {
            this.tile = tile;
        }

        public void Draw(SpriteBatch batch, Vector2 position, float scale, Color color)
        {
            if (tileset != null)
            {
                // Each channel is normalized to 0..1 and multiplied, so with a white color DimGray
                // (105) yields about 0.41 per channel, while the White branch leaves color's
                // channels unchanged.
                if (background)
                {
                    tileset.DrawBgTile(batch, tile, position, scale, new Color(Color.DimGray.R / 255.0f * (color.R / 255.0f), Color.DimGray.G / 255.0f * (color.G / 255.0f), Color.DimGray.B / 255.0f * (color.B / 255.0f), color.A / 255.0f));
                }
                else
                {
                    tileset.DrawTile(batch, tile, position, scale, new Color(Color.White.R / 255.0f * (color.R / 255.0f), Color.White.G / 255.0f * (color.G / 255.0f), Color.White.B / 255.0f * (color.B / 255.0f), color.A / 255.0f));
                }
            }
        }
    }
}
