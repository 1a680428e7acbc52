/*
 * Keeps a process-wide registry of tilesets in two parallel lists, where the name at each position
 * belongs to the tileset at the same position. Adding and clearing touch both lists so positions
 * stay aligned, and lookups return null rather than throwing.
 */
using System;
using System.Collections.Generic;

namespace Tilesets
{
    public static class TilesetManager
    {
        static List<Tileset> tilesets;
        static List<String> names;

        static TilesetManager()
        {
            tilesets = new List<Tileset>();
            names = new List<string>();
        }

        public static void AddTileset(String name, Tileset t)
        {
            names.Add(name);
            tilesets.Add(t);
        }

        public static void Clear()
        {
            tilesets.Clear();
            names.Clear();
        }

        public static Tileset GetTileset(String name)
        {
            if (name == null || name.Equals("") || tilesets.Count == 0)
            {
                return null;
            }
            // With duplicate names, IndexOf finds the first, so the earliest added tileset wins.
            int index = names.IndexOf(name);
            if (index < 0)
            {
                return null;
            }
            return tilesets[index];
        }

        public static Tileset GetTileset(int index)
        {
            if (index >= tilesets.Count || index < 0)
            {
                return null;
            }
            return tilesets[index];
        }

        public static int GetTilesetIndex(Tileset t)
        {
            // Gives -1 when t was never added.
            return tilesets.IndexOf(t);
        }

        public static String GetTilesetName(Tileset t)
        {
            // Uses the tileset's position to read the name stored at the same position.
            return names[tilesets.IndexOf(t)];
        }
    }
}
