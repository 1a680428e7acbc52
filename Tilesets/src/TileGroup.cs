/*
 * Holds a rectangular grid of tiles and picks each tile's sprite from the tiles around it. It also
 * crops, resizes, copies, draws, hit-tests, flood-fills and saves that grid. The grid is stored
 * column by column and indexed from zero, while bounds places it in world tile coordinates and
 * position places it in pixels. Every write path (SetTile, SetTileLocal, flood fill) ends in
 * UpdateTile, which reads the eight neighbours and finds the first matching entry in one of the
 * static pattern tables. A group read from a stream holds only tileset indices until
 * LoadTilesetsFromIndex resolves them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tilesets
{
    public class TileGroup
    {
        /// <summary>
        /// One-pixel white texture used by DrawOutline; it is null until the first outline draw
        /// creates it from that call's graphics device.
        /// </summary>
        private Texture2D white;

        /// <summary>
        /// Indexed as tiles[x][y] in local coordinates; the outer array length always equals
        /// bounds.Width, because Initialize, Crop and the reader constructor each rebuild it
        /// together with bounds.
        /// </summary>
        public Tile[][] tiles { get; private set; }
        /// <summary>
        /// X and Y are the group's origin in world tile units, used by GetTile and SetTile; Width
        /// and Height are the grid size in tiles.
        /// </summary>
        public Rectangle bounds;
        /// <summary>
        /// Pixel size of one cell; the constructors that take sizes overwrite this initial value,
        /// while the stream constructor keeps 64.
        /// </summary>
        public readonly int TileSizeX = 64;
        public readonly int TileSizeY = 64;

        public int Width { get { return bounds.Width; } }
        public int Height { get { return bounds.Height; } }
        /// <summary>
        /// Pixel location of local cell (0,0); Crop shifts it so that tiles keep their screen place
        /// when the origin moves.
        /// </summary>
        public Vector2 position;

        /// <summary>
        /// Scans columns left to right and each column top to bottom, returning the local cell of
        /// the first tile whose tileset is the one registered as "zone point".
        /// </summary>
        public Vector2 pointPosition
        {
            get
            {
                for (int x = 0; x < Width; x++)
                {
                    for (int y = 0; y < Height; y++)
                    {
                        if (tiles[x][y].tileset == TilesetManager.GetTileset("zone point"))
                            return new Vector2(x, y);
                    }
                }
                // With no such tile the result is (0,0), which cannot be told apart from a match
                // in the first cell.
                return Vector2.Zero;
            }
        }

        /// <summary>
        /// True when no cell has a tileset; cells that hold a Tile with a null tileset count as
        /// empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                for (int x = 0; x < Width; x++)
                {
                    for (int y = 0; y < Height; y++)
                    {
                        if (tiles[x][y].tileset != null)
                            return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Reused by Rectangles on every call, so the list that call returns is cleared and
        /// refilled by the next call.
        /// </summary>
        private List<Rectangle> m_Rectangles = new List<Rectangle>();

        /// <summary>
        /// Four-neighbour patterns for small tilesets; each entry pairs a required neighbourhood
        /// with the column and row of the sprite to use.
        /// </summary>
        private static List<Surrounding> tilemap = new List<Surrounding>();
        /// <summary>
        /// Patterns for tilesets with 17 to 63 tiles; the entries that check corners come first and
        /// the basic tilemap is appended after them.
        /// </summary>
        private static List<Surrounding> tilemapLarge = new List<Surrounding>();
        /// <summary>
        /// Patterns for tilesets with more than 63 tiles, with corner checks that go further than
        /// tilemapLarge's, again followed by the basic tilemap.
        /// </summary>
        private static List<Surrounding> tilemapExtended = new List<Surrounding>();
        /// <summary>
        /// Patterns for triangle tilesets; each entry also carries a tridir of 0 or 1 that
        /// UpdateTile compares with the tile's auto value.
        /// </summary>
        private static List<Surrounding> triangleTilemap = new List<Surrounding>();

        /// <summary>
        /// Fills the pattern tables once per process, in priority order: UpdateTile takes the first
        /// entry that validates, so an entry placed before a more general one wins.
        /// </summary>
        static TileGroup()
        {
            // These locals repeat the Surrounding constants (0x12 is 18). ANY is 0, which
            // ContainsFlags accepts against any neighbour value.
            byte ANY = 0, SOLID_ANY = 2, EMPTY = 1, TRIANGLE_LEFT = 162, TRIANGLE_RIGHT = 98, TRIANGLE_ANY = 34, SOLID_NONTRIANGLE = 0x12;

            // Arguments are up, down, left, right, then the sprite column and row; the
            // four-direction constructor leaves the diagonals at 0, so they match anything.
            tilemap.Add(new Surrounding(EMPTY, EMPTY, EMPTY, EMPTY, 0, 0));
            tilemap.Add(new Surrounding(SOLID_ANY, EMPTY, EMPTY, SOLID_ANY, 1, 0));
            tilemap.Add(new Surrounding(SOLID_ANY, EMPTY, SOLID_ANY, EMPTY, 2, 0));
            tilemap.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, 3, 0));
            tilemap.Add(new Surrounding(EMPTY, EMPTY, SOLID_ANY, SOLID_ANY, 0, 1));
            tilemap.Add(new Surrounding(SOLID_ANY, EMPTY, EMPTY, EMPTY, 1, 1));
            tilemap.Add(new Surrounding(SOLID_ANY, EMPTY, SOLID_ANY, SOLID_ANY, 2, 1));
            tilemap.Add(new Surrounding(EMPTY, EMPTY, EMPTY, SOLID_ANY, 3, 1));
            tilemap.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_ANY, EMPTY, 0, 2));
            tilemap.Add(new Surrounding(EMPTY, EMPTY, SOLID_ANY, EMPTY, 1, 2));
            tilemap.Add(new Surrounding(SOLID_ANY, SOLID_ANY, EMPTY, SOLID_ANY, 2, 2));
            tilemap.Add(new Surrounding(EMPTY, SOLID_ANY, SOLID_ANY, SOLID_ANY, 3, 2));
            tilemap.Add(new Surrounding(EMPTY, SOLID_ANY, EMPTY, EMPTY, 0, 3));
            tilemap.Add(new Surrounding(EMPTY, SOLID_ANY, EMPTY, SOLID_ANY, 1, 3));
            tilemap.Add(new Surrounding(EMPTY, SOLID_ANY, SOLID_ANY, EMPTY, 2, 3));
            tilemap.Add(new Surrounding(SOLID_ANY, SOLID_ANY, EMPTY, EMPTY, 3, 3));

            // Eight-direction entries: up, down, left, right, then ne, se, sw, nw, then column and
            // row. Here the corner that must be EMPTY selects an inner-corner sprite.
            tilemapLarge.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, EMPTY, SOLID_ANY, SOLID_ANY, 4, 0));
            tilemapLarge.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, EMPTY, SOLID_ANY, 5, 0));
            tilemapLarge.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, EMPTY, EMPTY, SOLID_ANY, 6, 0));
            tilemapLarge.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_ANY, EMPTY, EMPTY, SOLID_ANY, SOLID_ANY, SOLID_ANY, 4, 1));
            tilemapLarge.Add(new Surrounding(SOLID_ANY, SOLID_ANY, EMPTY, SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, EMPTY, 5, 1));
            tilemapLarge.Add(new Surrounding(SOLID_ANY, SOLID_ANY, EMPTY, EMPTY, EMPTY, SOLID_ANY, SOLID_ANY, EMPTY, 6, 1));
            tilemapLarge.Add(new Surrounding(SOLID_ANY, SOLID_ANY, EMPTY, SOLID_ANY, SOLID_ANY, EMPTY, SOLID_ANY, SOLID_ANY, 4, 2));
            tilemapLarge.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_ANY, EMPTY, SOLID_ANY, SOLID_ANY, EMPTY, SOLID_ANY, 5, 2));
            tilemapLarge.Add(new Surrounding(SOLID_ANY, SOLID_ANY, EMPTY, EMPTY, SOLID_ANY, SOLID_ANY, SOLID_ANY, EMPTY, 6, 2));
            tilemapLarge.Add(new Surrounding(SOLID_ANY, SOLID_ANY, EMPTY, EMPTY, EMPTY, SOLID_ANY, SOLID_ANY, SOLID_ANY, 4, 3));
            tilemapLarge.Add(new Surrounding(SOLID_ANY, SOLID_ANY, EMPTY, EMPTY, SOLID_ANY, SOLID_ANY, SOLID_ANY, EMPTY, 5, 3));
            tilemapLarge.Add(new Surrounding(SOLID_ANY, SOLID_ANY, EMPTY, EMPTY, EMPTY, SOLID_ANY, SOLID_ANY, SOLID_ANY, 6, 3));
            // TRIANGLE_ANY is 34 (0x22). Its bits are contained in both TRIANGLE_LEFT 162 (0xA2)
            // and TRIANGLE_RIGHT 98 (0x62), so this side matches a triangle neighbour of either
            // direction.
            tilemapLarge.Add(new Surrounding(EMPTY, SOLID_ANY, TRIANGLE_ANY, SOLID_ANY, 4, 4));
            tilemapLarge.Add(new Surrounding(EMPTY, SOLID_ANY, SOLID_ANY, TRIANGLE_ANY, 5, 4));
            tilemapLarge.Add(new Surrounding(EMPTY, SOLID_ANY, TRIANGLE_ANY, SOLID_ANY, SOLID_ANY, EMPTY, SOLID_ANY, SOLID_ANY, 6, 4));
            tilemapLarge.Add(new Surrounding(EMPTY, EMPTY, TRIANGLE_ANY, SOLID_ANY, 4, 5));
            tilemapLarge.Add(new Surrounding(EMPTY, EMPTY, SOLID_ANY, TRIANGLE_ANY, 5, 5));
            tilemapLarge.Add(new Surrounding(EMPTY, SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, EMPTY, SOLID_ANY, 6, 5));
            // The basic patterns are appended last, so they only apply when no corner-aware entry
            // above matched.
            tilemapLarge.AddRange(tilemap);

            // SOLID_NONTRIANGLE is 18 (0x12). A triangle value such as 162 (0xA2) lacks its 0x10
            // bit, so a side marked this way rejects triangle neighbours while SOLID_ANY accepts
            // them.
            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_NONTRIANGLE, SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, EMPTY, 4, 0));
            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_NONTRIANGLE, EMPTY, SOLID_ANY, SOLID_ANY, SOLID_ANY, 5, 0));
            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, EMPTY, SOLID_ANY, 6, 0));
            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, EMPTY, SOLID_ANY, SOLID_ANY, 7, 0));

            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_NONTRIANGLE, SOLID_ANY, SOLID_ANY, SOLID_ANY, EMPTY, EMPTY, 4, 1));
            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_NONTRIANGLE, EMPTY, EMPTY, SOLID_ANY, SOLID_ANY, 5, 1));
            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_NONTRIANGLE, SOLID_NONTRIANGLE, EMPTY, SOLID_ANY, SOLID_ANY, EMPTY, 6, 1));
            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_ANY, EMPTY, EMPTY, SOLID_ANY, 7, 1));

            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_ANY, SOLID_NONTRIANGLE, EMPTY, EMPTY, EMPTY, SOLID_ANY, 4, 2));
            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_NONTRIANGLE, SOLID_ANY, SOLID_ANY, EMPTY, EMPTY, EMPTY, 5, 2));
            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_NONTRIANGLE, SOLID_NONTRIANGLE, EMPTY, EMPTY, SOLID_ANY, EMPTY, 6, 2));
            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_NONTRIANGLE, SOLID_NONTRIANGLE, EMPTY, SOLID_ANY, EMPTY, EMPTY, 7, 2));

            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_NONTRIANGLE, SOLID_NONTRIANGLE, EMPTY, EMPTY, EMPTY, EMPTY, 4, 3));
            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_NONTRIANGLE, SOLID_NONTRIANGLE, SOLID_ANY, EMPTY, SOLID_ANY, EMPTY, 5, 3));
            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_NONTRIANGLE, SOLID_NONTRIANGLE, EMPTY, SOLID_ANY, EMPTY, SOLID_ANY, 6, 3));
            // From here on, some corners are ANY, so those diagonals do not affect the match.
            tilemapExtended.Add(new Surrounding(SOLID_ANY, EMPTY, EMPTY, SOLID_NONTRIANGLE, EMPTY, ANY, ANY, ANY, 7, 3));

            tilemapExtended.Add(new Surrounding(EMPTY, SOLID_ANY, EMPTY, SOLID_NONTRIANGLE, ANY, EMPTY, ANY, ANY, 7, 4));
            tilemapExtended.Add(new Surrounding(EMPTY, SOLID_ANY, SOLID_NONTRIANGLE, EMPTY, ANY, ANY, EMPTY, ANY, 7, 5));
            tilemapExtended.Add(new Surrounding(SOLID_ANY, EMPTY, SOLID_NONTRIANGLE, EMPTY, ANY, ANY, ANY, EMPTY, 7, 6));

            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_NONTRIANGLE, EMPTY, ANY, ANY, EMPTY, SOLID_ANY, 4, 4));
            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_NONTRIANGLE, EMPTY, ANY, ANY, SOLID_ANY, EMPTY, 5, 4));
            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, SOLID_NONTRIANGLE, EMPTY, ANY, ANY, EMPTY, EMPTY, 6, 4));

            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, EMPTY, SOLID_NONTRIANGLE, SOLID_ANY, EMPTY, ANY, ANY, 4, 5));
            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, EMPTY, SOLID_NONTRIANGLE, EMPTY, SOLID_ANY, ANY, ANY, 5, 5));
            tilemapExtended.Add(new Surrounding(SOLID_ANY, SOLID_ANY, EMPTY, SOLID_NONTRIANGLE, EMPTY, EMPTY, ANY, ANY, 6, 5));

            tilemapExtended.Add(new Surrounding(EMPTY, SOLID_ANY, SOLID_ANY, SOLID_ANY, ANY, SOLID_ANY, EMPTY, ANY, 4, 6));
            tilemapExtended.Add(new Surrounding(EMPTY, SOLID_ANY, SOLID_ANY, SOLID_ANY, ANY, EMPTY, SOLID_ANY, ANY, 5, 6));
            tilemapExtended.Add(new Surrounding(EMPTY, SOLID_ANY, SOLID_ANY, SOLID_ANY, ANY, EMPTY, EMPTY, ANY, 6, 6));

            tilemapExtended.Add(new Surrounding(SOLID_ANY, EMPTY, SOLID_ANY, SOLID_ANY, SOLID_ANY, ANY, ANY, EMPTY, 4, 7));
            tilemapExtended.Add(new Surrounding(SOLID_ANY, EMPTY, SOLID_ANY, SOLID_ANY, EMPTY, ANY, ANY, SOLID_ANY, 5, 7));
            tilemapExtended.Add(new Surrounding(SOLID_ANY, EMPTY, SOLID_ANY, SOLID_ANY, EMPTY, ANY, ANY, EMPTY, 6, 7));

            // As with tilemapLarge, the basic tilemap follows as the fallback.
            tilemapExtended.AddRange(tilemap);

            // Seven-argument entries: four sides, sprite column and row, then tridir, where 0
            // marks entries that TriangleTileIsLeft reports and 1 those that TriangleTileIsRight
            // reports.
            triangleTilemap.Add(new Surrounding(ANY, SOLID_ANY, TRIANGLE_LEFT, SOLID_ANY, 2, 4, 0));
            triangleTilemap.Add(new Surrounding(ANY, TRIANGLE_LEFT, ANY, SOLID_ANY, 3, 4, 0));
            triangleTilemap.Add(new Surrounding(TRIANGLE_RIGHT, SOLID_ANY, SOLID_ANY, ANY, 0, 5, 1));
            triangleTilemap.Add(new Surrounding(ANY, SOLID_ANY, SOLID_ANY, TRIANGLE_RIGHT, 2, 5, 1));
            triangleTilemap.Add(new Surrounding(ANY, SOLID_ANY, TRIANGLE_RIGHT, ANY, 3, 5, 1));
            triangleTilemap.Add(new Surrounding(ANY, TRIANGLE_RIGHT, SOLID_ANY, ANY, 1, 5, 1));
            triangleTilemap.Add(new Surrounding(ANY, SOLID_ANY, SOLID_ANY, ANY, 0, 6, 1));
            triangleTilemap.Add(new Surrounding(TRIANGLE_LEFT, SOLID_ANY, ANY, SOLID_ANY, 1, 6, 0));
            triangleTilemap.Add(new Surrounding(ANY, SOLID_ANY, ANY, TRIANGLE_LEFT, 1, 4, 0));
            triangleTilemap.Add(new Surrounding(ANY, SOLID_ANY, ANY, SOLID_ANY, 0, 4, 0));

            triangleTilemap.Add(new Surrounding(ANY, EMPTY, TRIANGLE_LEFT, SOLID_ANY, 2, 7, 0));
            triangleTilemap.Add(new Surrounding(TRIANGLE_RIGHT, EMPTY, SOLID_ANY, ANY, 0, 8, 1));
            triangleTilemap.Add(new Surrounding(ANY, EMPTY, SOLID_ANY, TRIANGLE_RIGHT, 2, 8, 1));
            triangleTilemap.Add(new Surrounding(ANY, EMPTY, TRIANGLE_RIGHT, ANY, 3, 8, 1));
            triangleTilemap.Add(new Surrounding(ANY, EMPTY, SOLID_ANY, ANY, 4, 8, 1));
            triangleTilemap.Add(new Surrounding(TRIANGLE_LEFT, EMPTY, ANY, SOLID_ANY, 5, 8, 0));
            triangleTilemap.Add(new Surrounding(ANY, EMPTY, ANY, TRIANGLE_LEFT, 1, 7, 0));
            triangleTilemap.Add(new Surrounding(ANY, EMPTY, ANY, SOLID_ANY, 0, 7, 0));

            triangleTilemap.Add(new Surrounding(ANY, SOLID_ANY, TRIANGLE_LEFT, EMPTY, 2, 9, 0));
            triangleTilemap.Add(new Surrounding(ANY, TRIANGLE_LEFT, ANY, EMPTY, 3, 9, 0));
            triangleTilemap.Add(new Surrounding(TRIANGLE_RIGHT, SOLID_ANY, EMPTY, ANY, 0, 10, 1));
            triangleTilemap.Add(new Surrounding(ANY, SOLID_ANY, EMPTY, TRIANGLE_RIGHT, 2, 10, 1));
            triangleTilemap.Add(new Surrounding(ANY, TRIANGLE_RIGHT, EMPTY, ANY, 1, 10, 1));
            triangleTilemap.Add(new Surrounding(ANY, SOLID_ANY, EMPTY, ANY, 2, 6, 1));
            triangleTilemap.Add(new Surrounding(TRIANGLE_LEFT, SOLID_ANY, ANY, EMPTY, 3, 6, 0));
            triangleTilemap.Add(new Surrounding(ANY, SOLID_ANY, ANY, EMPTY, 0, 9, 0));

            triangleTilemap.Add(new Surrounding(ANY, EMPTY, TRIANGLE_LEFT, EMPTY, 6, 9, 0));
            triangleTilemap.Add(new Surrounding(TRIANGLE_RIGHT, EMPTY, EMPTY, ANY, 4, 10, 1));
            triangleTilemap.Add(new Surrounding(ANY, EMPTY, EMPTY, TRIANGLE_RIGHT, 6, 10, 1));
            triangleTilemap.Add(new Surrounding(ANY, EMPTY, TRIANGLE_RIGHT, ANY, 7, 10, 1));
            triangleTilemap.Add(new Surrounding(ANY, EMPTY, EMPTY, ANY, 6, 8, 1));
            triangleTilemap.Add(new Surrounding(TRIANGLE_LEFT, EMPTY, ANY, EMPTY, 7, 8, 0));
            triangleTilemap.Add(new Surrounding(ANY, EMPTY, ANY, TRIANGLE_LEFT, 5, 9, 0));
            triangleTilemap.Add(new Surrounding(ANY, EMPTY, ANY, EMPTY, 4, 9, 0));

            // The looser entries from here on keep only the triangle-neighbour requirement, so
            // they are reached only after every stricter entry above has failed.
            triangleTilemap.Add(new Surrounding(ANY, ANY, TRIANGLE_LEFT, ANY, 2, 4, 0));
            triangleTilemap.Add(new Surrounding(ANY, TRIANGLE_LEFT, ANY, ANY, 3, 4, 0));
            triangleTilemap.Add(new Surrounding(ANY, ANY, TRIANGLE_RIGHT, ANY, 0, 6, 1));
            triangleTilemap.Add(new Surrounding(ANY, TRIANGLE_RIGHT, ANY, ANY, 1, 5, 1));
            triangleTilemap.Add(new Surrounding(TRIANGLE_LEFT, ANY, ANY, ANY, 1, 6, 0));
            triangleTilemap.Add(new Surrounding(ANY, ANY, ANY, TRIANGLE_LEFT, 1, 4, 0));
            triangleTilemap.Add(new Surrounding(TRIANGLE_RIGHT, ANY, ANY, ANY, 0, 5, 1));
            triangleTilemap.Add(new Surrounding(ANY, ANY, ANY, TRIANGLE_RIGHT, 2, 5, 1));
            // These two catch-all entries match any neighbourhood, so a triangle tile whose auto
            // value is 0 or 1 always finds a sprite.
            triangleTilemap.Add(new Surrounding(ANY, ANY, ANY, ANY, 0, 4, 0));
            triangleTilemap.Add(new Surrounding(ANY, ANY, ANY, ANY, 0, 6, 1));
        }

        /// <summary>
        /// Linear search of triangleTilemap for an entry at this sprite column and row whose tridir
        /// is 0.
        /// </summary>
        public static bool TriangleTileIsLeft(int x, int y)
        {
            foreach (Surrounding s in triangleTilemap)
            {
                if (s.x == x && s.y == y && s.tridir == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same search as TriangleTileIsLeft, but for tridir 1.
        /// </summary>
        public static bool TriangleTileIsRight(int x, int y)
        {
            foreach (Surrounding s in triangleTilemap)
            {
                if (s.x == x && s.y == y && s.tridir == 1)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Both return a constant whatever the coordinates are.
        /// </summary>
        public static bool TriangleTileIsUp(int x, int y) { return true; }
        public static bool TriangleTileIsDown(int x, int y) { return false; }

        /// <summary>
        /// Used two ways: as a table pattern whose byte fields hold the required flags, and as an
        /// observed neighbourhood built in UpdateTile and passed to Validates.
        /// </summary>
        public struct Surrounding
        {
            public const byte TRIANGLE_RIGHT = 98;
            public const byte TRIANGLE_LEFT = 162;
            public const byte TRIANGLE_ANY = 34;
            public const byte SOLID_NONTRIANGLE = 18;
            public const byte SOLID_ANY = 2;
            public const byte EMPTY = 1;
            /// <summary>
            /// Side values for the cell above, below, left and right; in a pattern each is a set of
            /// flag bits the neighbour must contain.
            /// </summary>
            public byte up, dn, lt, rt;
            /// <summary>
            /// Diagonal values; the four-direction constructors set them to 0, which ContainsFlags
            /// treats as match-anything.
            /// </summary>
            public byte ne, se, sw, nw;
            /// <summary>
            /// Column and row of the sprite in the tileset image; unused in the observed
            /// neighbourhood, where UpdateTile passes 0, 0.
            /// </summary>
            public int x, y;
            /// <summary>
            /// Null for entries in the square tables; 0 or 1 in triangleTilemap.
            /// </summary>
            public int? tridir;
            /// <summary>
            /// Builds a four-side pattern with unchecked corners and no tridir.
            /// </summary>
            public Surrounding(byte up, byte dn, byte lt, byte rt, int x, int y)
            {
                this.up = up; this.dn = dn; this.lt = lt; this.rt = rt;
                this.ne = 0; this.se = 0; this.sw = 0; this.nw = 0;
                this.x = x; this.y = y;
                this.tridir = null;
            }

            public Surrounding(byte up, byte dn, byte lt, byte rt, byte ne, byte se, byte sw, byte nw, int x, int y)
            {
                this.up = up; this.dn = dn; this.lt = lt; this.rt = rt;
                this.ne = ne; this.se = se; this.sw = sw; this.nw = nw;
                this.x = x; this.y = y;
                this.tridir = null;
            }

            public Surrounding(byte up, byte dn, byte lt, byte rt, int x, int y, int tridir)
            {
                this.up = up; this.dn = dn; this.lt = lt; this.rt = rt;
                this.ne = 0; this.se = 0; this.sw = 0; this.nw = 0;
                this.x = x; this.y = y;
                this.tridir = tridir;
            }

            public Surrounding(byte up, byte dn, byte lt, byte rt, byte ne, byte se, byte sw, byte nw, int x, int y, int tridir)
            {
                this.up = up; this.dn = dn; this.lt = lt; this.rt = rt;
                this.ne = ne; this.se = se; this.sw = sw; this.nw = nw;
                this.x = x; this.y = y;
                this.tridir = tridir;
            }

            /// <summary>
            /// Called on a pattern with the observed neighbourhood as argument; every one of the
            /// eight directions must pass ContainsFlags, so one failing side rejects the entry.
            /// </summary>
            public bool Validates(Surrounding other)
            {
                return ContainsFlags(this.up, other.up) && ContainsFlags(this.dn, other.dn) && ContainsFlags(this.lt, other.lt) && ContainsFlags(this.rt, other.rt)
                    && ContainsFlags(this.ne, other.ne) && ContainsFlags(this.se, other.se) && ContainsFlags(this.sw, other.sw) && ContainsFlags(this.nw, other.nw);
            }

            /// <summary>
            /// True when every bit set in against is also set in check. Example: against 2, check
            /// 18 gives ~2 = 0xFD, OR 0x12 = 0xFF, true; against 1, check 18 gives 0xFE | 0x12 =
            /// 0xFE, false.
            /// </summary>
            public static bool ContainsFlags(byte against, byte check)
            {
                // The casts to byte keep the complement to eight bits; against 0 gives 0xFF and so
                // passes for any check.
                return (byte)((byte)~against | check) == 0xFF;
            }
        }

        /// <summary>
        /// Makes a grid of size.X by size.Y empty tiles with its origin at world tile (0,0); edge
        /// solidity and auto-resize stay off.
        /// </summary>
        public TileGroup(Vector2 size, int TileSizeX, int TileSizeY, Tileset defaultset)
        {
            bounds = new Rectangle(0, 0, (int)size.X, (int)size.Y);
            // The readonly tile sizes can only be assigned here, in a constructor, replacing the
            // 64 set by the field initializers.
            this.TileSizeX = TileSizeX;
            this.TileSizeY = TileSizeY;
            this.defaultset = defaultset;
            Initialize();
        }

        /// <summary>
        /// Takes only tile sizes and the default tileset from pseudocopy; no tiles, position or
        /// edge and resize flags are copied.
        /// </summary>
        public TileGroup(Vector2 size, TileGroup pseudocopy)
        {
            bounds = new Rectangle(0, 0, (int)size.X, (int)size.Y);
            this.TileSizeX = pseudocopy.TileSizeX;
            this.TileSizeY = pseudocopy.TileSizeY;
            this.defaultset = pseudocopy.defaultset;
            Initialize();
        }

        /// <summary>
        /// Changes how GetSurroundingType treats cells outside the grid; tiles already placed keep
        /// their sprites until they are updated again.
        /// </summary>
        public void SetEdgeSolid(bool solid) { edgeIsSolid = solid; }
        private bool edgeIsSolid = false;
        /// <summary>
        /// When true, SetTile grows the grid to include out-of-bounds coordinates instead of
        /// ignoring the write.
        /// </summary>
        private bool autoResize = false;
        private Tileset defaultset;

        /// <summary>
        /// Full constructor; it sets both flags before Initialize, although Initialize itself does
        /// not read them.
        /// </summary>
        public TileGroup(Vector2 size, bool edgeIsSolid, bool autoResize, int TileSizeX, int TileSizeY, Tileset defaultset)
        {
            this.edgeIsSolid = edgeIsSolid;
            this.autoResize = autoResize;
            bounds = new Rectangle(0, 0, (int)size.X, (int)size.Y);
            this.TileSizeX = TileSizeX;
            this.TileSizeY = TileSizeY;
            this.defaultset = defaultset;
            Initialize();
        }

        /// <summary>
        /// Resizes this grid to the source's size and then stores the source's Tile objects, so
        /// both groups hold the same instances. Each store also refreshes sprites within two cells.
        /// </summary>
        public void CopyFrom(TileGroup from)
        {
            ChangeSize(new Vector2(from.Width, from.Height));
            for (int x = 0; x < from.Width; x++)
            {
                for (int y = 0; y < from.Height; y++)
                {
                    // Reading local coordinates makes the copy independent of the source's origin;
                    // the target keeps its own bounds.X and bounds.Y because ChangeSize keeps
                    // them.
                    SetTileLocal(x, y, from.GetTileLocal(x, y));
                }
            }
        }

        /// <summary>
        /// Same as the TileGroup overload, but reads a rectangular array indexed [x, y]; width and
        /// height must not exceed the array's dimensions.
        /// </summary>
        public void CopyFrom(Tile[,] tiles, int width, int height)
        {
            ChangeSize(new Vector2(width, height));
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    SetTileLocal(x, y, tiles[x, y]);
                }
            }
        }

        /// <summary>
        /// Resolves each tile's stored tilesetIndex to a tileset object; this is needed after the
        /// stream constructor, which reads indices only.
        /// </summary>
        public void LoadTilesetsFromIndex()
        {
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    if (GetTileLocal(x, y) != null)
                        GetTileLocal(x, y).tileset = TilesetManager.GetTileset(GetTileLocal(x, y).tilesetIndex);
                }
            }
        }

        /// <summary>
        /// Allocates the grid for the current bounds, with every cell a new Tile with a null
        /// tileset, so the loops elsewhere that read .tileset find no null cells.
        /// </summary>
        private void Initialize()
        {
            tiles = new Tile[Width][];
            for (int x = 0; x < tiles.Length; x++)
            {
                tiles[x] = new Tile[Height];
                for (int y = 0; y < tiles[x].Length; y++)
                {
                    // A distinct Tile per cell, so changing one cell's fields never affects
                    // another.
                    tiles[x][y] = new Tile(null, 0);
                }
            }
        }

        /// <summary>
        /// Moves the world tile origin only; the pixel position is left as it is.
        /// </summary>
        public void SetPosition(Vector2 position)
        {
            bounds.X = (int)position.X;
            bounds.Y = (int)position.Y;
        }

        /// <summary>
        /// Resizes in place with the origin kept, so existing tiles stay at the same local
        /// coordinates and Crop drops or pads the far edges.
        /// </summary>
        public void ChangeSize(Vector2 newBounds)
        {
            Crop(new Rectangle(bounds.X, bounds.Y, (int)newBounds.X, (int)newBounds.Y));
        }

        /// <summary>
        /// Shrinks the grid to the smallest rectangle around every cell that has a tileset.
        /// Example: tiles at (2,3) and (4,1) give a local crop of x 2, y 1, width 3, height 3.
        /// </summary>
        public void CropToContent()
        {
            // The min values start at the far edge and the max values at 0, so the first found
            // tile sets all four.
            int xmax = 0;
            int xmin = Width - 1;
            int ymax = 0;
            int ymin = Height - 1;
            int tileCount = 0;
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    if (tiles[x][y].tileset != null)
                    {
                        tileCount++;
                        xmin = Math.Min(xmin, x);
                        xmax = Math.Max(xmax, x);
                        ymin = Math.Min(ymin, y);
                        ymax = Math.Max(ymax, y);
                    }
                }
            }
            // A grid with no tiles becomes a single cell holding a tile of the default tileset, so
            // it never drops to zero width or height.
            if (tileCount == 0)
            {
                CropLocal(new Rectangle(0, 0, 1, 1));
                SetTileLocal(0, 0, new Tile(defaultset));
            }
            else
                CropLocal(new Rectangle(xmin, ymin, xmax - xmin + 1, ymax - ymin + 1));
        }

        /// <summary>
        /// Turns a rectangle in local cells into world tile coordinates by adding the current
        /// origin, then crops.
        /// </summary>
        public void CropLocal(Rectangle newBounds)
        {
            Crop(new Rectangle(newBounds.X + bounds.X, newBounds.Y + bounds.Y, newBounds.Width, newBounds.Height));
        }

        /// <summary>
        /// Rebuilds the grid to newBounds, given in world tile coordinates. It moves every old tile
        /// that falls inside to its new local cell, and fills every other cell with a fresh empty
        /// Tile.
        /// </summary>
        public void Crop(Rectangle newBounds)
        {
            // Holds the old column arrays so they stay reachable after tiles is replaced.
            Tile[][] oldTiles = new Tile[bounds.Width][];
            for (int x = 0; x < bounds.Width; x++)
            {
                oldTiles[x] = tiles[x];
            }

            // Cells the old grid does not cover stay as these blank tiles.
            tiles = new Tile[newBounds.Width][];
            for (int x = 0; x < newBounds.Width; x++)
            {
                tiles[x] = new Tile[newBounds.Height];
                for (int y = 0; y < tiles[x].Length; y++)
                {
                    tiles[x][y] = new Tile(null);
                }
            }

            // How far the origin moves in tiles. Example: old X 5, new X 3 gives changeX -2, so
            // old column 0 lands in new column 2.
            int changeX = newBounds.X - bounds.X;
            int changeY = newBounds.Y - bounds.Y;
            // Starting at max(0, change) skips old columns and rows that fall before the new
            // origin.
            for (int x = Math.Max(0, changeX); x < oldTiles.Length; x++)
            {
                for (int y = Math.Max(0, changeY); y < oldTiles[x].Length; y++)
                {
                    // Drops old tiles past the new right or bottom edge.
                    if (x - changeX < tiles.Length && y - changeY < tiles[x - changeX].Length)
                        tiles[x - changeX][y - changeY] = oldTiles[x][y];
                }
            }

            // bounds is updated last because changeX and changeY must be measured from the old
            // origin. The pixel position moves with the origin, so the tiles stay where they were.
            bounds = newBounds;
            position += new Vector2(changeX * TileSizeX, changeY * TileSizeY);
        }

        /// <summary>
        /// Sets every cell to null, unlike Initialize and Crop, which use empty Tile objects.
        /// </summary>
        public void Clear()
        {
            for (int x = 0; x < tiles.Length; x++)
                for (int y = 0; y < tiles[x].Length; y++)
                    tiles[x][y] = null;
        }

        /// <summary>
        /// Draws at the group's own pixel position with no offset, scale 1, a white tint and no
        /// flash.
        /// </summary>
        public void Draw(SpriteBatch batch)
        {
            Draw(batch, position, Vector2.Zero, 1, Color.White, false);
        }

        /// <summary>
        /// Uses each tile's own Draw rather than the tileset methods, and draws any non-null cell;
        /// the target position is cell size times cell index plus the given position.
        /// </summary>
        public void Draw(SpriteBatch batch, Vector2 position, float scale)
        {
            for (int x = 0; x < tiles.Length; x++)
            {
                for (int y = 0; y < tiles[x].Length; y++)
                {
                    if (tiles[x][y] != null) tiles[x][y].Draw(batch, new Vector2(x * TileSizeX, y * TileSizeY) + position, scale, Color.White);
                }
            }
        }

        /// <summary>
        /// Skips null cells and cells without a tileset. Background tiles are always tinted
        /// DimGray, whatever color is passed.
        /// </summary>
        public void Draw(SpriteBatch batch, Vector2 position, Vector2 offset, float scale, Color color, bool flashed)
        {
            for (int x = 0; x < tiles.Length; x++)
            {
                for (int y = 0; y < tiles[x].Length; y++)
                {
                    if (tiles[x][y] != null && tiles[x][y].tileset != null)
                    {
                        // The flashed path calls DrawFlashedTile with the same arguments as the
                        // normal path.
                        if (flashed)
                            tiles[x][y].tileset.DrawFlashedTile(batch, tiles[x][y].tile,
                                new Vector2(x * TileSizeX, y * TileSizeY) + position + offset, scale, tiles[x][y].background ? Color.DimGray : color);
                        else
                            tiles[x][y].tileset.DrawTile(batch, tiles[x][y].tile,
                                new Vector2(x * TileSizeX, y * TileSizeY) + position + offset, scale, tiles[x][y].background ? Color.DimGray : color);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the world tile origin, so the outline is drawn at origin times tile size, not at
        /// the pixel position field.
        /// </summary>
        public void DrawOutline(SpriteBatch batch, Color color)
        {
            DrawOutline(batch, color, new Vector2(bounds.X, bounds.Y));
        }

        /// <summary>
        /// Fills one tile-sized rectangle for each cell with a tileset; position is in tile units
        /// and is multiplied by the tile size.
        /// </summary>
        public void DrawOutline(SpriteBatch batch, Color color, Vector2 position)
        {
            // Created on first use because it needs the batch's graphics device; later calls reuse
            // it.
            if (white == null)
            {
                white = new Texture2D(batch.GraphicsDevice, 1, 1);
                white.SetData(new[] { Color.White });
            }
            for (int xx = 0; xx < tiles.Length; xx++)
            {
                for (int yy = 0; yy < tiles[xx].Length; yy++)
                {
                    // Example: with 64-pixel tiles, cell (1,0) and position (2,0) draw at x = 64 +
                    // 128 = 192.
                    if (tiles[xx][yy].tileset != null)
                        batch.Draw(white, new Rectangle(xx * TileSizeX + (int)position.X * TileSizeX, yy * TileSizeY + (int)position.Y * TileSizeY, TileSizeX, TileSizeY), color);
                }
            }
        }

        /// <summary>
        /// Tests a local cell index, not a pixel or world coordinate; cells outside the grid or
        /// without a tileset give false.
        /// </summary>
        public bool Contains(Point point)
        {
            return (point.X >= 0 && point.X < Width && point.Y >= 0 && point.Y < Height &&
                tiles[point.X][point.Y].tileset != null);
        }

        /// <summary>
        /// Pixel hit test: each cell with a tileset becomes a TileSizeX by TileSizeY box offset
        /// from position, and the first overlap returns true.
        /// </summary>
        public bool Intersects(Rectangle box)
        {
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    if (tiles[x][y].tileset != null)
                    {
                        // The position is truncated to integers before the cell offset is added.
                        Rectangle hitbox = new Rectangle((int)position.X + x * TileSizeX, (int)position.Y + y * TileSizeY, TileSizeX, TileSizeY);
                        if (hitbox.Intersects(box)) return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a [Width, Height] map that is true where a cell has a tileset whose solid flag is
        /// set; null cells and empty cells count as not solid.
        /// </summary>
        public bool[,] GetSolidArray()
        {
            bool[,] solid = new bool[Width, Height];
            for (int x = 0; x < Width; x++)
                for (int y = 0; y < Height; y++)
                    solid[x, y] = (tiles[x][y] != null && tiles[x][y].tileset != null && tiles[x][y].tileset.solid);
            return solid;
        }

        /// <summary>
        /// Builds pixel boxes for non-triangle tiles at position plus offset. Each box is sized and
        /// spaced by that tile's own tileset size, not the group's, so mixed sizes give different
        /// spacing.
        /// </summary>
        public List<Rectangle> Rectangles(Vector2 offset)
        {
            // The same list instance is returned every time; callers who keep it see it change on
            // the next call.
            m_Rectangles.Clear();
            for (int x = 0; x < bounds.Width; x++)
            {
                for (int y = 0; y < bounds.Height; y++)
                {
                    // Triangle tilesets are left out, so their cells produce no box here.
                    if (tiles[x][y] != null && tiles[x][y].tileset != null && !tiles[x][y].tileset.isTriangle)
                        m_Rectangles.Add(new Rectangle(x * tiles[x][y].tileset.TileSizeX + (int)(position.X + offset.X), y * tiles[x][y].tileset.TileSizeY + (int)(position.Y + offset.Y),
                            tiles[x][y].tileset.TileSizeX, tiles[x][y].tileset.TileSizeY));
                }
            }
            return m_Rectangles;
        }

        /// <summary>
        /// Returns a new group of the same size and position in which only the cells covered by box
        /// hold copies of this group's tiles; all other cells stay empty.
        /// </summary>
        public TileGroup Intersection(Rectangle box)
        {
            // The group's full area in pixels, starting at its pixel position.
            Rectangle group = new Rectangle((int)position.X, (int)position.Y, bounds.Width * TileSizeX, bounds.Height * TileSizeY);
            Rectangle intersection = Rectangle.Intersect(box, group);
            // The section origin is local to this group because position is subtracted first.
            // Example: position.X=128, intersection.X=200, tile width 64 gives column 1.
            Rectangle section = new Rectangle((int)((intersection.X - position.X) / TileSizeX), (int)((intersection.Y - position.Y) / TileSizeY),
                intersection.Width / TileSizeX, intersection.Height / TileSizeY);
            // The pseudocopy constructor gives matching tile sizes and default tileset, and a grid
            // of blank tiles.
            TileGroup newgroup = new TileGroup(new Vector2(this.bounds.Width, this.bounds.Height), this);
            newgroup.position = this.position;
            // Cells are copied at the same local index, so the result lines up with this group
            // when drawn at the same position.
            for (int x = section.Left; x < section.Right; x++)
            {
                for (int y = section.Top; y < section.Bottom; y++)
                {
                    // A new Tile per cell, so editing the result does not change this group; the
                    // flooded flag is not carried over.
                    newgroup.tiles[x][y] = new Tile(this.tiles[x][y].tileset, this.tiles[x][y].tile, this.tiles[x][y].auto, this.tiles[x][y].background);
                }
            }
            return newgroup;
        }

        /// <summary>
        /// Replaces the connected region around (inX, inY) with copies of tile. It then resets
        /// every flooded flag so that later fills start clean.
        /// </summary>
        public void FloodFill(Tile tile, int inX, int inY)
        {
            FloodFillWrapped(tile, inX, inY);
            // The reset must follow the whole recursive fill; a flag left set would stop a later
            // fill at that cell.
            for (int x = 0; x < tiles.Length; x++)
            {
                for (int y = 0; y < tiles[x].Length; y++)
                {
                    tiles[x][y].flooded = false;
                }
            }
        }

        /// <summary>
        /// Reads the cell's old tileset before overwriting it, marks the cell, spreads to the four
        /// side neighbours, then updates this cell's sprite once those neighbours are final.
        /// </summary>
        private void FloodFillWrapped(Tile tile, int inX, int inY)
        {
            // Captured first, because the next line replaces the Tile and its tileset.
            Tileset checkset = GetTileLocal(inX, inY).tileset;
            // Each filled cell gets its own Tile built from tile's tileset, auto and background
            // values, so the fill never shares one instance.
            tiles[inX][inY] = new Tile(tile.tileset, tile.auto, tile.background);
            tiles[inX][inY].flooded = true;
            DoFlood(inX + 1, inY, checkset, tile);
            DoFlood(inX - 1, inY, checkset, tile);
            DoFlood(inX, inY + 1, checkset, tile);
            DoFlood(inX, inY - 1, checkset, tile);
            // Runs after the recursive calls return, so the neighbourhood it reads already holds
            // the new tiles.
            UpdateTile(inX, inY);
        }

        /// <summary>
        /// Fills a neighbour if it is empty and the region was empty, or if both tilesets share a
        /// mergeType. Otherwise it only refreshes the neighbour, so border tiles adjust to the new
        /// fill.
        /// </summary>
        private void DoFlood(int inX, int inY, Tileset checkset, Tile dotile)
        {
            // GetTileLocal returns null outside the grid, which stops the fill at the edges; the
            // flooded check stops it from revisiting a cell.
            if (GetTileLocal(inX, inY) != null && !GetTileLocal(inX, inY).flooded)
            {
                // An empty cell never joins a filled region, and a filled cell never joins an
                // empty one.
                if (GetTileLocal(inX, inY).tileset == null && checkset == null)
                    FloodFillWrapped(dotile, inX, inY);
                else if (checkset != null && GetTileLocal(inX, inY).tileset != null && GetTileLocal(inX, inY).tileset.mergeType == checkset.mergeType)
                    FloodFillWrapped(dotile, inX, inY);
                else
                    UpdateTile(inX, inY);
            }
        }

        /// <summary>
        /// Recomputes every sprite in column order; each UpdateTile reads only neighbour states,
        /// not neighbour sprites, so the order does not change the result.
        /// </summary>
        public void UpdateGroup()
        {
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    UpdateTile(x, y);
                }
            }
        }

        /// <summary>
        /// Chooses the sprite for one local cell: it builds the observed eight-neighbour state,
        /// picks a pattern table by tileset kind and size, and takes the first entry that
        /// validates.
        /// </summary>
        public void UpdateTile(int x, int y)
        {
            // Out-of-range coordinates and empty cells are ignored; SetTile and SetTileLocal rely
            // on this when they update a 5 by 5 block near the edge.
            if (GetTileLocal(x, y) == null || GetTileLocal(x, y).tileset == null)
                return;
            Tileset tset = tiles[x][y].tileset;

            // Offsets are (column, row) with negative rows upward, so ne is (+1, -1) and sw is
            // (-1, +1).
            byte up = GetSurroundingType(x, y, 0, -1);
            byte dn = GetSurroundingType(x, y, 0, 1);
            byte lt = GetSurroundingType(x, y, -1, 0);
            byte rt = GetSurroundingType(x, y, 1, 0);
            byte ne = GetSurroundingType(x, y, 1, -1);
            byte se = GetSurroundingType(x, y, 1, 1);
            byte sw = GetSurroundingType(x, y, -1, 1);
            byte nw = GetSurroundingType(x, y, -1, -1);

            // Stays 0, the first sprite, if no entry matches.
            int tileIndex = 0;


            // This local hides the static field of the same name; the static is reached as
            // TileGroup.tilemap.
            List<Surrounding> tilemap = TileGroup.tilemap;
            if (tset.isTriangle)
            {
                tilemap = TileGroup.triangleTilemap;
            }
            else if (tset.image != null && tset.TileCount > 63)
                tilemap = tilemapExtended;
            else if (tset.image != null && tset.TileCount > 16)
                tilemap = tilemapLarge;
            // The observed state's own sprite column and row are unused, so 0, 0 is passed.
            foreach (TileGroup.Surrounding t in tilemap)
            {
                if (t.Validates(new Surrounding(up, dn, lt, rt, ne, se, sw, nw, 0, 0)))
                {
                    // For triangle tilesets an entry only counts when its tridir equals the tile's
                    // auto value; a skipped entry lets the search go on to the catch-alls.
                    if (tset.isTriangle && t.tridir != tiles[x][y].auto)
                        continue;
                    // Turns the sprite column and row into a linear index. Example: column 2, row
                    // 1 in a tileset 4 tiles across gives 2 + 1 * 4 = 6.
                    tileIndex = t.x + t.y * tset.TilesAcross;
                    break;
                }
            }
            // Sets the computed index on the Tile.
            tiles[x][y].SetTile(tileIndex);
        }

        /// <summary>
        /// Classifies the neighbour at the given offset as a flag byte for pattern matching; the
        /// checks run in order and the first one that applies decides.
        /// </summary>
        private byte GetSurroundingType(int x, int y, int xoff, int yoff)
        {
            int newX = x + xoff;
            int newY = y + yoff;
            // Outside the grid, edgeIsSolid decides between EMPTY and SOLID_NONTRIANGLE; the
            // latter also satisfies SOLID_ANY, since 18 contains bit 2.
            if (newY < 0 || newY >= Height || newX < 0 || newX >= Width)
            {
                if (!edgeIsSolid)
                    return Surrounding.EMPTY;
                return Surrounding.SOLID_NONTRIANGLE;
            }

            // An empty neighbour, a background neighbour of a foreground tile, or a tileset of
            // another mergeType all count as EMPTY. A foreground neighbour of a background tile
            // counts as solid.
            if (GetTileLocal(newX, newY) == null || GetTileLocal(newX, newY).tileset == null)
                return Surrounding.EMPTY;
            else if (!GetTileLocal(x, y).background && GetTileLocal(newX, newY).background)
                return Surrounding.EMPTY;
            else if (GetTileLocal(x, y).background && !GetTileLocal(newX, newY).background)
                return Surrounding.SOLID_ANY;
            else if (GetTileLocal(newX, newY).tileset.mergeType != GetTileLocal(x, y).tileset.mergeType)
                return Surrounding.EMPTY;
            // Only neighbours in the same layer and merge group report their own type, which can
            // include the triangle bits.
            return GetTileLocal(newX, newY).GetSurroundingType();
        }

        /// <summary>
        /// Takes world tile coordinates and converts them with the origin; anything outside bounds
        /// returns null.
        /// </summary>
        public Tile GetTile(int x, int y)
        {
            if (x < bounds.X || y < bounds.Y || x >= bounds.X + bounds.Width || y >= bounds.Y + bounds.Height)
                return null;
            return tiles[x - bounds.X][y - bounds.Y];
        }

        /// <summary>
        /// Takes zero-based local coordinates; anything outside the grid returns null, which many
        /// callers treat as an empty edge.
        /// </summary>
        public Tile GetTileLocal(int x, int y)
        {
            if (x < 0 || y < 0 || x >= bounds.Width || y >= bounds.Height)
                return null;
            return tiles[x][y];
        }

        /// <summary>
        /// Writes a tile at world tile coordinates. If the point is outside bounds, the write is
        /// dropped unless autoResize is set, in which case the grid grows just enough to include
        /// it.
        /// </summary>
        public void SetTile(int x, int y, Tile tile)
        {
            if (!bounds.Contains(new Point(x, y)))
            {
                if (autoResize)
                {
                    // Example: bounds X 0, width 5. For x = -2, newX = -2 and newWidth = 5 + 0 + 2
                    // = 7. For x = 7, newWidth = 7 - 0 + 1 = 8.
                    int newX = bounds.X;
                    int newWidth = bounds.Width;
                    if (x < bounds.X)
                    {
                        newX = x;
                        newWidth = bounds.Width + bounds.X - newX;
                    }
                    else if (x >= bounds.X + bounds.Width)
                        newWidth = x - bounds.X + 1;

                    int newY = bounds.Y;
                    int newHeight = bounds.Height;
                    if (y < bounds.Y)
                    {
                        newY = y;
                        newHeight = bounds.Height + bounds.Y - newY;
                    }
                    else if (y >= bounds.Y + bounds.Height) newHeight = y - bounds.Y + 1;

                    Crop(new Rectangle(newX, newY, newWidth, newHeight));
                }
                else
                    return;
            }
            // bounds here may already be the grown bounds from Crop, so the local index is
            // computed after the resize.
            tiles[x - bounds.X][y - bounds.Y] = tile;
            // Refreshes every cell within two columns and rows of the write; cells that fall
            // outside the grid are skipped by UpdateTile.
            for (int xo = -2; xo <= 2; xo++)
            {
                for (int yo = -2; yo <= 2; yo++)
                {
                    int checkX = (x - bounds.X) + xo;
                    int checkY = (y - bounds.Y) + yo;
                    UpdateTile(checkX, checkY);
                }
            }
        }

        /// <summary>
        /// Local counterpart of SetTile with no bounds check or resize, so x and y must already be
        /// inside the grid; it refreshes the same 5 by 5 block afterwards.
        /// </summary>
        public void SetTileLocal(int x, int y, Tile tile)
        {
            tiles[x][y] = tile;
            for (int xo = -2; xo <= 2; xo++)
            {
                for (int yo = -2; yo <= 2; yo++)
                {
                    int checkX = x + xo;
                    int checkY = y + yo;
                    UpdateTile(checkX, checkY);
                }
            }
        }

        /// <summary>
        /// Stream layout: four int32 bounds values (X, Y, Width, Height), then for each cell,
        /// column by column, an int32 sprite index, an int32 tileset index and a bool background
        /// flag.
        /// </summary>
        public void Write(BinaryWriter write)
        {
            write.Write(bounds.X);
            write.Write(bounds.Y);
            write.Write(bounds.Width);
            write.Write(bounds.Height);
            // Every cell must be a Tile here, because tile, tileset and background are read from
            // each one.
            for (int x = 0; x < bounds.Width; x++)
            {
                for (int y = 0; y < bounds.Height; y++)
                {
                    write.Write(tiles[x][y].tile);
                    // A tile with no resolved tileset writes its stored index instead, so one read
                    // from a stream and not yet resolved keeps its value.
                    if (tiles[x][y].tileset != null)
                        write.Write(TilesetManager.GetTilesetIndex(tiles[x][y].tileset));
                    else
                        write.Write(tiles[x][y].tilesetIndex);
                    write.Write(tiles[x][y].background);
                }
            }
        }

        /// <summary>
        /// Reads the layout Write produces. Tilesets stay null until LoadTilesetsFromIndex runs;
        /// the group has autoResize on and no default tileset.
        /// </summary>
        public TileGroup(BinaryReader read, int version)
        {
            this.autoResize = true;
            this.edgeIsSolid = false;
            // The four reads run left to right in C#, matching the X, Y, Width, Height order Write
            // uses.
            bounds = new Rectangle(read.ReadInt32(), read.ReadInt32(), read.ReadInt32(), read.ReadInt32());
            tiles = new Tile[bounds.Width][];
            for (int x = 0; x < tiles.Length; x++)
            {
                tiles[x] = new Tile[bounds.Height];
                for (int y = 0; y < tiles[x].Length; y++)
                {
                    tiles[x][y] = new Tile(null);
                }
            }
            for (int x = 0; x < bounds.Width; x++)
            {
                for (int y = 0; y < bounds.Height; y++)
                {
                    tiles[x][y].tile = read.ReadInt32();
                    tiles[x][y].tilesetIndex = read.ReadInt32();
                    // Streams with a version below 16 have no background flag, so those tiles keep
                    // the value that new Tile(null) gives them.
                    if (version >= 16)
                        tiles[x][y].background = read.ReadBoolean();
                }
            }
            // TileSizeX and TileSizeY are 64 here because this constructor does not assign them,
            // so the pixel position is the origin times 64.
            position = new Vector2(bounds.X * TileSizeX, bounds.Y * TileSizeY);
        }
    }
}
