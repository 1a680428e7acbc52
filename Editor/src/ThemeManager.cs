/*
 * Holds the editor's current theme: the tilesets registered with TilesetManager, the textures that
 * draw map objects, and the background. The static constructor runs on first use of any member. It
 * calls SetTheme for the default theme and then loads theme-independent textures through
 * Global.gameProperties.content, so that content manager must exist before anything here is
 * touched. SetTheme rebuilds the tileset registry and reloads theme textures, each of which falls
 * back to the default theme through TryLoadResource. useList and displayList choose which tileset
 * ids the editor offers for the selected object, and GetImage maps a map object to the texture
 * that draws it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using MapLoader;
using Tilesets;
using BackgroundImporter;

namespace Editor {
    /// <summary>
    /// Manages the theme, which includes the different tilesets available.
    /// </summary>
    static class ThemeManager {
        /// <summary>
        /// A new instance is created on every SetTheme call and registered under 'empty', and it is
        /// built with no textures.
        /// </summary>
        public static Tileset emptyTileset {get; private set;}
        /// <summary>
        /// These arrays hold tileset ids that are later passed to TilesetManager.GetTileset, and
        /// useList picks among them by the selected object.
        /// </summary>
        private static int[] drawTilesets;
        private static int[] zoneTilesets;
        private static int[] platformTilesets;
        private static int[] lightTilesets;
        public static Tileset currentTileset;

        public static Texture2D door_start;
        public static Texture2D door_end;
        public static Texture2D waypoint_image;
        public static Texture2D button_image;
        public static Texture2D nodoor_image;
        public static Texture2D spawner_image;
        public static Background background;
        public static Dictionary<string, Texture2D> imageObjects;
        public static Texture2D[] enemies;
        /// <summary>
        /// This is declared before currentTheme, so its value is already set when currentTheme is
        /// initialised. It is also the fallback folder used by TryLoadResource.
        /// </summary>
        private static string defaultTheme = "default";
        private static string currentTheme = defaultTheme;

        //provides the proper list given the current selected object
        public static int[] useList {
            get {
                // PopupTrigger, CheckpointObject and DoorZoneObject share the zone list. Anything
                // else, including no selection at all, falls through to drawTilesets.
                if (Global.gameProperties.map.selectedObject is PopupTrigger || Global.gameProperties.map.selectedObject is CheckpointObject || Global.gameProperties.map.selectedObject is DoorZoneObject){
                    return zoneTilesets;
                }else if(Global.gameProperties.map.selectedObject is LightZone){
                    return lightTilesets;
                }else if(Global.gameProperties.map.selectedObject is MovingPlatformObject){
                    return platformTilesets;
                }else{
                    return drawTilesets;
                }
            }
        }

        public static Tileset[] displayList {
            get {
                // A fresh array is built on each read by resolving every id through
                // TilesetManager, so the result follows whatever SetTheme last registered.
                Tileset[] ret = new Tileset[useList.Length];
                int i = 0;
                foreach (int d in useList) {
                    ret[i] = TilesetManager.GetTileset(d);
                    i++;
                }
                return ret;
            }
        }

        static ThemeManager() {
            // This call must come before the GetTileset(0) call at the end, because SetTheme
            // clears and refills TilesetManager.
            SetTheme("default");

            // GetImage indexes these slots with the enemy type cast to int, so the slot numbers
            // matter and the order of the loads does not.
            enemies = new Texture2D[4];
            enemies[0] = Global.gameProperties.content.Load<Texture2D>("enemies/climber_single");
            enemies[1] = Global.gameProperties.content.Load<Texture2D>("enemies/walker_single");
            enemies[3] = Global.gameProperties.content.Load<Texture2D>("enemies/flyer_single");
            enemies[2] = Global.gameProperties.content.Load<Texture2D>("enemies/pacer_single");

            waypoint_image = Global.gameProperties.content.Load<Texture2D>("waypoint");
            button_image = Global.gameProperties.content.Load<Texture2D>("buttons/switch-off");
            nodoor_image = Global.gameProperties.content.Load<Texture2D>("door_invis");
            spawner_image = Global.gameProperties.content.Load<Texture2D>("spawner");

            imageObjects = new Dictionary<string, Texture2D>();
            // Each file under Content/imageobj becomes an entry keyed by its name without
            // extension. Two files that differ only in extension would make Add throw.
            string[] files = System.IO.Directory.GetFiles(Path.Combine("Content", "imageobj"));
            foreach (string file in files) {
                imageObjects.Add(Path.GetFileNameWithoutExtension(file), Global.gameProperties.content.Load<Texture2D>("imageobj/" + Path.GetFileNameWithoutExtension(file)));
            }

            drawTilesets = new int[] { 0, 1, 2, 3, 4, 5, 7, 9, 10, 11, 12 };

            platformTilesets = new int[] { 0, 1, 3, 4, 5, 10, 11 };

            zoneTilesets = new int[] { 0, 6, 8 };
            lightTilesets = new int[] { 0, 5 };
            currentTileset = TilesetManager.GetTileset(0);
        }

        /// <summary>
        /// TilesetManager is cleared first, so every tileset is registered again from scratch.
        /// currentTileset is not reassigned here.
        /// </summary>
        public static void SetTheme(String theme, bool content = true) {
            currentTheme = theme;
            TilesetManager.Clear();
            string tileset = "stone";
            // Themes longer than eight characters that end in 'exterior', and the theme 'the
            // approach', use the exterior stone sheet. For example, 'castle exterior' selects
            // 'stone_exterior', while a theme named just 'exterior' keeps 'stone'.
            if ((theme.Length > 8 && theme.Substring(theme.Length - 8).Equals("exterior")) || theme.Equals("the approach")) tileset = "stone_exterior";
            emptyTileset = new Tileset(null, null, null, null, false, 0, 0, false, false, false, Global.TILESIZEX, Global.TILESIZEY);
            TilesetManager.AddTileset("empty", emptyTileset);
            // The stone and stone triangle entries load the same two sheets: the base name and the
            // base name with '_bg' appended.
            TilesetManager.AddTileset("stone", new Tileset(TryLoadResource<Texture2D>(theme, tileset), null, null, TryLoadResource<Texture2D>(theme, tileset + "_bg"), false, 1, 1, true, true, false, Global.TILESIZEX, Global.TILESIZEY));
            TilesetManager.AddTileset("stone triangle", new Tileset(TryLoadResource<Texture2D>(theme, tileset), null, null, TryLoadResource<Texture2D>(theme, tileset + "_bg"), true, 1, 2, true, true, false, Global.TILESIZEX, Global.TILESIZEY));
            TilesetManager.AddTileset("reflective", new Tileset(TryLoadResource<Texture2D>(theme, "reflective"), null, null, null, false, 2, 3, true, false, false, Global.TILESIZEX, Global.TILESIZEY));
            TilesetManager.AddTileset("moving platform", new Tileset(TryLoadResource<Texture2D>(theme, "platform"), null, null, null, false, 3, 4, true, true, false, Global.TILESIZEX, Global.TILESIZEY));
            TilesetManager.AddTileset("light", new Tileset(TryLoadResource<Texture2D>(theme, "light_lit"), null, null, null, false, 4, 5, true, true, true, Global.TILESIZEX, Global.TILESIZEY));
            TilesetManager.AddTileset("zone", new Tileset(TryLoadResource<Texture2D>(theme, "special"), null, null, null, false, 5, 6, false, false, false, Global.TILESIZEX, Global.TILESIZEY));
            TilesetManager.AddTileset("invisible", new Tileset(TryLoadResource<Texture2D>(theme, "invisible_draw"), null, null, null, false, 1, 7, true, true, false, Global.TILESIZEX, Global.TILESIZEY));
            TilesetManager.AddTileset("zone point", new Tileset(TryLoadResource<Texture2D>(theme, "special2"), null, null, null, false, 7, 8, false, false, false, Global.TILESIZEX, Global.TILESIZEY));
            TilesetManager.AddTileset("black", new Tileset(TryLoadResource<Texture2D>(theme, "black"), null, null, null, false, 8, 10, false, false, false, Global.TILESIZEX, Global.TILESIZEY));
            TilesetManager.AddTileset("generic stone 1", new Tileset(TryLoadResource<Texture2D>(theme, "genstone1"), null, null, null, false, 1, 11, true, true, false, Global.TILESIZEX, Global.TILESIZEY));
            TilesetManager.AddTileset("generic stone 2", new Tileset(TryLoadResource<Texture2D>(theme, "genstone2"), null, null, null, false, 1, 12, true, true, false, Global.TILESIZEX, Global.TILESIZEY));
            TilesetManager.AddTileset("reflective triangle", new Tileset(TryLoadResource<Texture2D>(theme, "reflective"), null, null, null, true, 2, 13, true, false, false, Global.TILESIZEX, Global.TILESIZEY));

            // With content false, the door textures keep the images they already had, and the
            // background is loaded but LoadContent is not called on it. Tileset textures are
            // loaded either way.
            if (content)
            {
                door_start = TryLoadResource<Texture2D>(theme, "door_start");
                door_end = TryLoadResource<Texture2D>(theme, "door_end");
            }
            ReloadBackground(content);
        }

        public static void ReloadBackground(bool content) {
            // This reads currentTheme rather than taking a parameter, so it only reflects a new
            // theme after SetTheme has stored it.
            background = TryLoadResource<Background>(currentTheme, "background");
            if (content)
                background.LoadContent(Global.gameProperties.content, Global.gameProperties.white);
        }

        /// <summary>
        /// Loads 'theme/&lt;theme&gt;/&lt;name&gt;' and, on a ContentLoadException, retries the
        /// same name under the default theme. If that also fails, the exception reaches the caller.
        /// For theme 'forest' and name 'black', it tries theme/forest/black and then
        /// theme/default/black.
        /// </summary>
        public static T TryLoadResource<T>(String theme, String name) {
            try {
                return Global.gameProperties.content.Load<T>("theme/" + theme + "/" + name);
            } catch (Microsoft.Xna.Framework.Content.ContentLoadException) {
                return Global.gameProperties.content.Load<T>("theme/" + defaultTheme + "/" + name);
            }
        }

        public static Texture2D GetImage(MapObject obj){
            if(obj is DoorObject){
                // An invisible door draws the no-door image whatever its type; only visible doors
                // are split into end and start images.
                if(!((DoorObject)obj).isVisible){
                    return nodoor_image;
                }else if(((DoorObject)obj).type == DoorType.END){
                    return door_end; 
                }else{
                    return door_start;
                }
            }else if(obj is EnemyObject){
                // The enemy's type, cast to int, is used directly as an index into the four-slot
                // array.
                return enemies[(int)((EnemyObject)obj).type];
            }else if(obj is ButtonObject){
                return button_image;
            }else if(obj is MovingPlatformWaypoint){
                return waypoint_image;
            }else if(obj is SpawnerObject){
                return spawner_image;
            }else if(obj is AIWaypointObject){
                return waypoint_image;
            }else if(obj is ImageObject) {
                // An empty textureKey falls back to 'royal_statue_1'. Any other key that matches
                // no loaded file makes the dictionary lookup throw KeyNotFoundException.
                if (((ImageObject)obj).textureKey.Equals(""))
                    return imageObjects["royal_statue_1"];
                return imageObjects[((ImageObject)obj).textureKey];
            }else{
                // Object types without a case here have no image and return null.
                return null;
            }
        }
    }
}
