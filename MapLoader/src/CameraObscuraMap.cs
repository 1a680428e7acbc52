/*
 * Loads and saves a tile map in a versioned binary layout: a version int, the theme string, a
 * background offset and strip list, a width-by-height tile grid, and then map objects, each
 * prefixed by a one-byte tag, until the stream ends. The reading constructor checks the stored
 * version before each optional field, so files without newer fields still load with defaults. Save
 * always stamps currentVersion and writes every field, so a loaded file is written back in the
 * newest layout. The tag numbers in the reader's switch and in Save's type checks must stay
 * paired, because each tag picks which object Read method parses the payload. GetObjectsOfType
 * filters the loaded objects by their runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tilesets;
using System.IO;
using Microsoft.Xna.Framework;
using BackgroundImporter;

namespace MapLoader
{
    /// <summary>
    /// This class represents maps, and contains everything you need to properly save and load maps
    /// from serialized map file formats, and default sizes for things.
    /// </summary>
    public class CameraObscuraMap
    {
        /// <summary>
        /// Pixel size of one tile; it sizes the map's tile grid and the default one-tile shape of
        /// every ShapeObject.
        /// </summary>
        public const int TileSizeX = 64;
        public const int TileSizeY = 64;
        /// <summary>
        /// Save writes this number into every file, and each reader compares the stored version
        /// against thresholds, so a new field needs both a Save write and a matching version check.
        /// </summary>
        public const int currentVersion = 22;
        /// <summary>
        /// Used for files older than version 7, which store no theme, and by Save when the theme is
        /// null or empty.
        /// </summary>
        public const string defaultTheme = "default";
        /// <summary>
        /// The version of the save file
        /// </summary>
        public int version = currentVersion;

        /// <summary>
        /// The map theme, eg a past, present, future or myst setting. Semi-independent visual style from the map.
        /// </summary>
        public string theme;
        /// <summary>
        /// What graphic is drawn behind the map
        /// </summary>
        public Vector2 backgroundOffset = new Vector2(0, 0);
        /// <summary>
        /// Stays null when a file is older than version 14 or stores a strip count of zero; Save
        /// writes a count of 0 in that case.
        /// </summary>
        public List<StripInstance> background;
        /// <summary>
        /// How many squares wide the tilemap is
        /// </summary>
        public int width;
        /// <summary>
        /// How many squares tall the tilemap is.
        /// </summary>
        public int height;
        /// <summary>
        /// The tilemap, which is like a multidimensional array. tiles[x][y]
        /// </summary>
        public TileGroup tiles;
        /// <summary>
        /// All the futzy objects on the map
        /// </summary>
        public List<MapObject> objects;

        /// <summary>
        /// This method returns all the objects that are attached to the map, and
        /// return true when entered into a cast. Eg, all enemyObjects.
        /// </summary>
        public List<MapObject> GetObjectsOfType<T>()
        {
            List<MapObject> r = new List<MapObject>();
            foreach (MapObject obj in this.objects)
            {
                // The is test also matches subclasses and interfaces, so
                // GetObjectsOfType<ShapeObject>() returns every LightZone, PopupTrigger,
                // CheckpointObject and other shape object.
                if (obj is T)
                {
                    r.Add(obj);
                }
            }
            return r;
        }

        public CameraObscuraMap()
        {
            version = CameraObscuraMap.currentVersion;
        }
        /// <summary>
        /// Loads a map from a stream
        /// </summary>
        /// <param name="stream"></param>
        public CameraObscuraMap(BinaryReader stream)
        {
            this.version = stream.ReadInt32();

            if (this.version >= 7)
            {
                this.theme = stream.ReadString();
            }
            else
            {
                this.theme = CameraObscuraMap.defaultTheme;
            }
            // Versions 13 to 18 store a single int that becomes the Y offset; from 19 on, two
            // floats are stored; older files keep (0, 0).
            if (this.version >= 13)
            {
                if (this.version >= 19)
                {
                    this.backgroundOffset = new Vector2(stream.ReadSingle(), stream.ReadSingle());
                }
                else
                {
                    this.backgroundOffset = new Vector2(0, stream.ReadInt32());
                }
            }
            if (this.version >= 14)
            {
                // Each strip is a string followed by an int, in the same order that Save writes
                // them.
                int baseCount = stream.ReadInt32();
                if (baseCount > 0)
                {
                    this.background = new List<StripInstance>();
                    for (int cnt = 0; cnt < baseCount; cnt++)
                    {
                        this.background.Add(new StripInstance(stream.ReadString(), stream.ReadInt32()));
                    }
                }
            }

            this.width = stream.ReadInt32();
            this.height = stream.ReadInt32();
            //build the tiles.
            tiles = new TileGroup(new Vector2(width, height), TileSizeX, TileSizeY, null);


            // The grid is column-major: with a width of 2 and a height of 3, cells are read in the
            // order (0,0), (0,1), (0,2), (1,0), and so on, matching Save.
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    int value = stream.ReadInt32();

                    // From version 19 on, a negative first int marks an empty cell and no other
                    // fields follow it; in older files a negative value is kept as an ordinary
                    // tile value.
                    if (this.version >= 19 && value < 0)
                    {
                        tiles.tiles[x][y] = null;
                        continue;
                    }

                    // Files before version 6 have no auto field, so it defaults to 0.
                    int auto = 0;

                    if (this.version >= 6)
                    {
                        auto = stream.ReadInt32();
                    }
                    var newtile = new Tile(value, auto);
                    newtile.tile = stream.ReadInt32();

                    if (version >= 16) { newtile.background = stream.ReadBoolean(); }

                    tiles.tiles[x][y] = newtile;
                }
            }


            objects = new List<MapObject>();
            try
            {
                // No object count is stored; the loop ends only when a read throws
                // EndOfStreamException at the end of the data, which the catch below absorbs.
                while (true)
                {

                    int objtype = stream.ReadByte();

                    // A tag outside 0 to 11 adds nothing and reads no payload.
                    switch (objtype)
                    {
                        case 0:
                            objects.Add(DoorObject.Read(stream, version));
                            break;
                        case 1:
                            objects.Add(EnemyObject.Read(stream, version));
                            break;
                        case 2:
                            objects.Add(PopupTrigger.Read(stream, version));
                            break;
                        case 3:
                            objects.Add(ButtonObject.Read(stream, version));
                            break;
                        case 4:
                            objects.Add(MovingPlatformObject.Read(stream, version));
                            break;
                        case 5:
                            objects.Add(MovingPlatformWaypoint.Read(stream, version));
                            break;
                        case 6:
                            objects.Add(LightZone.Read(stream, version));
                            break;
                        case 7:
                            objects.Add(SpawnerObject.Read(stream, version));
                            break;
                        case 8:
                            objects.Add(CheckpointObject.Read(stream, version));
                            break;
                        case 9:
                            objects.Add(DoorZoneObject.Read(stream, version));
                            break;
                        case 10:
                            objects.Add(AIWaypointObject.Read(stream, version));
                            break;
                        case 11:
                            objects.Add(ImageObject.Read(stream, version));
                            break;
                    }
                }
            }
            catch (EndOfStreamException)
            { }

        }

        /// <summary>
        /// Reads only the version and the theme, so the theme can be known without parsing tiles or
        /// objects; disposing the reader also closes the file.
        /// </summary>
        public static string GetMapTheme(string filename)
        {
            using (BinaryReader b = new BinaryReader(new FileStream(filename, FileMode.Open)))
            {
                int mapVersion = b.ReadInt32();
                if (mapVersion >= 7)
                {
                    return b.ReadString();
                }
                else
                {
                    return CameraObscuraMap.defaultTheme;
                }
            }
        }

        public void Save(BinaryWriter stream)
        {
            // Overwrites the in-memory version so it matches the layout actually written.
            version = CameraObscuraMap.currentVersion;
            stream.Write(version);

            if (this.theme != null && this.theme != "")
            {
                stream.Write(this.theme);
            }
            else
            {
                stream.Write(CameraObscuraMap.defaultTheme);
            }

            // Always writes the version 19+ offset as two floats, followed by the strip count,
            // even when no strips exist.
            stream.Write(backgroundOffset.X);
            stream.Write(backgroundOffset.Y);
            stream.Write(this.background == null ? 0 : this.background.Count);
            if (this.background != null)
            {
                foreach (var inst in this.background)
                {
                    stream.Write(inst.baseStrip);
                    stream.Write(inst.repeaty);
                }
            }


            stream.Write(width);
            stream.Write(height);
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    var tile = this.tiles.GetTileLocal(x, y);
                    // A missing tile, or one with no tileset and a negative index, becomes a
                    // single -1, which the reader turns back into a null cell.
                    if (tile == null || (tile.tileset == null && tile.tilesetIndex < 0))
                    {
                        stream.Write(-1);
                    }
                    else
                    {

                        // Written in the order the reader expects: tileset index, then auto, then
                        // tile, then the background flag.
                        stream.Write(tile.tilesetIndex);
                        stream.Write(tile.auto);
                        stream.Write(tile.tile);
                        stream.Write(tile.background);
                    }
                }
            }

            // These tags mirror the reader's switch cases; adding an object type means adding it
            // in both places with the same number.
            byte objecttype;
            foreach (var obj in this.objects)
            {

                // The checks run in sequence and a later match overwrites an earlier one; an
                // object that matches none of them keeps tag 0.
                objecttype = 0;
                if (obj is DoorObject) objecttype = 0;
                if (obj is EnemyObject) objecttype = 1;
                if (obj is PopupTrigger) objecttype = 2;
                if (obj is ButtonObject) objecttype = 3;
                if (obj is MovingPlatformObject) objecttype = 4;
                if (obj is MovingPlatformWaypoint) objecttype = 5;
                if (obj is LightZone) objecttype = 6;
                if (obj is SpawnerObject) objecttype = 7;
                if (obj is CheckpointObject) objecttype = 8;
                if (obj is DoorZoneObject) objecttype = 9;
                if (obj is AIWaypointObject) objecttype = 10;
                if (obj is ImageObject) objecttype = 11;

                stream.Write(objecttype);
                // The object's own Write produces the payload, which must match what its static
                // Read consumes at currentVersion.
                obj.Write(stream);


            }
        }
    }
}
