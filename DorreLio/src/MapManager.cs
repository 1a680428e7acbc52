using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using DorreLio.GameScreens;
using System.Collections.Generic;
using System.IO;

// this class is the container for everything related to maps
namespace DorreLio {
    // a class that holds a decal image and mettadata relating to the
    // size/placement of the decal
    class Decal {
        public Texture2D image;
        public Rectangle bounds;

        public Vector2 position {
            get {
                return new Vector2(bounds.X, bounds.Y);
            }
        }

        public Decal(Texture2D image, Rectangle bounds) {
            this.image = image;
            this.bounds = bounds;
        }

        // draw the decal using the mapmanager draw to allow for lighting effects
        public void Draw(SpriteBatch batch) {
            MapManager.DrawMapElement(batch, image, new Vector2(position.X * MapManager.tileSizeX, position.Y * MapManager.tileSizeY));
        }
    }

    // storage class that acts as a wrapper for the decal image texture and its name
    class BaseDecal {
        public Texture2D image;
        public string name;
        public BaseDecal(Texture2D image, string name) {
            this.image = image;
            this.name = name;
        }
    }

    // The MapManager class takes care of sorting maps,
    // loading maps, and building the current world state.
    // This class is a dumping ground for all things
    // map-related outside of seperating out the tiles
    static class MapManager {
        // the size of tiles in pixels
        public const int tileSizeX = 64;
        public const int standardTileSize = tileSizeX;
        public const int tileSizeY = 64;

        private static ContentManager themeContentManager;

        public static Foreground foreground;

        public static Texture2D door_start;
        public static Texture2D door_end;

        public static Texture2D track_end;
        public static Texture2D track_mid;

        // the decal list is stored to facilitate having more than one per map
        public static List<BaseDecal> decal;

        // current background being used
        public static BackgroundImporter.Background background;

        public static string thismusic;
        public static string lastmusic;

        public static List<Song> music;
        public static Song chase;

        // current theme string, or the last theme string if the world is unloaded
        public static string currentTheme;
        public static string lastTheme;

        public static string defaultTheme = "default";

        // name of the theme
        public static string themeName;

        // color that the level displays as when it loads
        public static Color themeColor;

        // bool showing that the theme is new, important for map transitions
        public static bool themechanged;

        // the "daylight" color on the current map
        public static Color TileAmbientColor {
            get { return new Color(background.TileAmbientColor.R, background.TileAmbientColor.G, background.TileAmbientColor.B, (byte)255); }
        }

        //
        // Member Methods
        //
        static MapManager() {
            // only needed to intialize the map manager before the game begins to be played - only called from game1.cs on initial load
            currentTheme = "";

            themeContentManager = new ContentManager(Global.gameProperties.game.Services);
            themeContentManager.RootDirectory = "Content";
        }

        // resume the chase music when returning from the pause menu
        public static void Reset() {
            if (Talmevik.MusicManager.CurrentSongIs(chase)) {
                Talmevik.MusicManager.PlayMusic(music);
            }
        }

        // lord unload content
        public static void UnloadContent() {
            Tilesets.TilesetManager.Clear();

            // unload the "theme" content
            themeContentManager.Unload();

            lastTheme = currentTheme;
            currentTheme = "";
        }

        public static void SetTheme(string theme) {
            // defaults and exceptions
            if (theme == null) {
                theme = defaultTheme;
            }

            themechanged = true;
            // A null currentTheme would throw here, so this relies on the static constructor and
            // UnloadContent always leaving it as "" rather than null.
            if (currentTheme != "" && currentTheme.Equals(theme)) {
                themechanged = false;
                return;
            }

            // The graveyard borrows every summit exterior asset except its background, which is
            // loaded under its own name further down.
            bool graveyard = false;
            if (theme.Equals("the graveyard")) {
                theme = "summit exterior";
                graveyard = true;
            }

            // get rid of the old background, if there is one
            UnloadContent();

            // select the base theme color - this is the base color that maps start off as
            SetThemeColor(theme);

            //
            // create the tileset manager
            // this always happen regardless of theme because tilesets are "abstracted" and don't change between themes
            // unless they are intentionally abnormal, like the reflective tiles

            Tilesets.TilesetManager.Clear();

            // select the type of tilebase to use,
            // based on the type of theme being generated
            string tileBase = "stone";
            // Themes whose names end in "exterior", plus "the approach", use the exterior stone
            // set. The length check keeps Substring from throwing on names shorter than eight
            // characters.
            if ((theme.Length >= 8 && theme.Substring(theme.Length - 8).Equals("exterior")) || theme.Equals("the approach")) {
                tileBase = "stone_exterior";
            }

            // The passability values passed below must stay distinct per tileset, since each one
            // picks out a single tile type. Note that "light unlit" uses 9, out of sequence with
            // the others.
            Tilesets.TilesetManager.AddTileset("empty", null);

            Tilesets.TilesetManager.AddTileset("stone", new Tilesets.Tileset(
                    TryLoadResource<Texture2D>(theme, tileBase), // texture
                    TryLoadResource<Texture2D>(theme, "flashed"), // texture_underlit
                    null, // texture_lit
                    TryLoadResource<Texture2D>(theme, tileBase + "_bg"), // texture_bg
                    false,  // triangle
                    1,      // layer 
                    0,      // passability
                    true,   // occludes from light (ie, casts shadows from lighting effects)
                    true,   // occludes from view (ie, isn't fogged over)
                    false,   // is a light
                    tileSizeX, // tpl
                    tileSizeY) // tpp
                                           );

            Tilesets.TilesetManager.AddTileset("stone triangle", new Tilesets.Tileset(
                    TryLoadResource<Texture2D>(theme, tileBase), // texture
                    TryLoadResource<Texture2D>(theme, "flashed"), // texture_underlit
                    null, // texture_lit
                    TryLoadResource<Texture2D>(theme, tileBase + "_bg"), // texture_bg
                    true,  // triangle
                    1,      // layer 
                    2,      // passability
                    true,   // occludes from light (ie, casts shadows from lighting effects)
                    true,   // occludes from view (ie, isn't fogged over)
                    false,   // is a light
                    tileSizeX, // tpl
                    tileSizeY) // tpp
                                           );

            // reflective tiles LOOK like stone tiles, they are the 'interacting' tiles in the levels
            // they are abstracted because it is easier to handle interactions between them and others
            // if their state can be easier determined by a single constant
            Tilesets.TilesetManager.AddTileset("reflective", new Tilesets.Tileset(
                    TryLoadResource<Texture2D>(theme, "reflective"), // texture
                    null, // texture_underlit
                    null, // texture_lit
                    null, // texture_bg
                    false,  // triangle
                    2,      // layer 
                    3,      // passability
                    true,   // occludes from light (ie, casts shadows from lighting effects)
                    false,   // occludes from view (ie, isn't fogged over)
                    false,   // is a light
                    tileSizeX, // tpl
                    tileSizeY) // tpp
                                           );

            Tilesets.TilesetManager.AddTileset("moving platform", new Tilesets.Tileset(
                    TryLoadResource<Texture2D>(theme, "platform"), // texture
                    TryLoadResource<Texture2D>(theme, "flashed"), // texture_underlit
                    null, // texture_lit
                    null, // texture_bg
                    false,  // triangle
                    3,      // layer 
                    4,      // passability
                    true,   // occludes from light (ie, casts shadows from lighting effects)
                    true,   // occludes from view (ie, isn't fogged over)
                    false,   // is a light
                    tileSizeX, // tpl
                    tileSizeY) // tpp
                                           );


            Tilesets.TilesetManager.AddTileset("light", new Tilesets.Tileset(
                    TryLoadResource<Texture2D>(theme, "light_lit"), // texture
                    TryLoadResource<Texture2D>(theme, "sub_flashed"), // texture_underlit
                    null, // texture_lit
                    null, // texture_bg
                    false,  // triangle
                    4,      // layer 
                    5,      // passability
                    true,   // occludes from light (ie, casts shadows from lighting effects)
                    true,   // occludes from view (ie, isn't fogged over)
                    true,   // is a light
                    tileSizeX, // tpl
                    tileSizeY) // tpp
                                           );


            Tilesets.TilesetManager.AddTileset("zone", new Tilesets.Tileset(
                    TryLoadResource<Texture2D>(theme, "special"), // texture
                    null, // texture_underlit
                    null, // texture_lit
                    null, // texture_bg
                    false,  // triangle
                    5,      // layer 
                    6,      // passability
                    false,   // occludes from light (ie, casts shadows from lighting effects)
                    false,   // occludes from view (ie, isn't fogged over)
                    false,   // is a light
                    tileSizeX, // tpl
                    tileSizeY) // tpp
                                           );

            Tilesets.TilesetManager.AddTileset("invisible", new Tilesets.Tileset(
                    TryLoadResource<Texture2D>(theme, "invisible"), // texture
                    TryLoadResource<Texture2D>(theme, "sub_flashed"), // texture_underlit
                    null, // texture_lit
                    null, // texture_bg
                    false,  // triangle
                    1,      // layer 
                    7,      // passability
                    true,   // occludes from light (ie, casts shadows from lighting effects)
                    true,   // occludes from view (ie, isn't fogged over)
                    false,   // is a light
                    tileSizeX, // tpl
                    tileSizeY) // tpp
                                           );

            Tilesets.TilesetManager.AddTileset("zone point", new Tilesets.Tileset(
                    TryLoadResource<Texture2D>(theme, "special2"), // texture
                    null, // texture_underlit
                    null, // texture_lit
                    null, // texture_bg
                    false,  // triangle
                    7,      // layer 
                    8,      // passability
                    false,   // occludes from light (ie, casts shadows from lighting effects)
                    false,   // occludes from view (ie, isn't fogged over)
                    false,   // is a light
                    tileSizeX, // tpl
                    tileSizeY) // tpp
                                           );

            Tilesets.TilesetManager.AddTileset("black", new Tilesets.Tileset(
                    TryLoadResource<Texture2D>(theme, "black"), // texture
                    null, // texture_underlit
                    null, // texture_lit
                    null, // texture_bg
                    false,  // triangle
                    8,      // layer 
                    10,      // passability
                    false,   // occludes from light (ie, casts shadows from lighting effects)
                    false,   // occludes from view (ie, isn't fogged over)
                    false,   // is a light
                    tileSizeX, // tpl
                    tileSizeY) // tpp
                                           );


            Tilesets.TilesetManager.AddTileset("genstone1", new Tilesets.Tileset(
                    TryLoadResource<Texture2D>(theme, "genstone1"), // texture
                    TryLoadResource<Texture2D>(theme, "sub_flashed"), // texture_underlit
                    null, // texture_lit
                    null, // texture_bg
                    false,  // triangle
                    1,      // layer 
                    11,      // passability
                    true,   // occludes from light (ie, casts shadows from lighting effects)
                    true,   // occludes from view (ie, isn't fogged over)
                    false,   // is a light
                    tileSizeX, // tpl
                    tileSizeY) // tpp
                                           );

                Tilesets.TilesetManager.AddTileset("genstone2", new Tilesets.Tileset(
                    TryLoadResource<Texture2D>(theme, "genstone2"), // texture
                    TryLoadResource<Texture2D>(theme, "sub_flashed"), // texture_underlit
                    null, // texture_lit
                    null, // texture_bg
                    false,  // triangle
                    1,      // layer 
                    12,      // passability
                    true,   // occludes from light (ie, casts shadows from lighting effects)
                    true,   // occludes from view (ie, isn't fogged over)
                    false,   // is a light
                    tileSizeX, // tpl
                    tileSizeY) // tpp
                                           );

                Tilesets.TilesetManager.AddTileset("reflective triangle", new Tilesets.Tileset(
                    TryLoadResource<Texture2D>(theme, "reflective"), // texture
                    null, // texture_underlit
                    null, // texture_lit
                    null, // texture_bg
                    true,  // triangle
                    2,      // layer 
                    13,      // passability
                    true,   // occludes from light (ie, casts shadows from lighting effects)
                    false,   // occludes from view (ie, isn't fogged over)
                    false,   // is a light
                    tileSizeX, // tpl
                    tileSizeY) // tpp
                                           );

                Tilesets.TilesetManager.AddTileset("light unlit", new Tilesets.Tileset(
                    TryLoadResource<Texture2D>(theme, "light_unlit"), // texture
                    TryLoadResource<Texture2D>(theme, "sub_flashed"), // texture_underlit
                    null, // texture_lit
                    null, // texture_bg
                    false,  // triangle
                    4,      // layer 
                    9,      // passability
                    true,   // occludes from light (ie, casts shadows from lighting effects)
                    true,   // occludes from view (ie, isn't fogged over)
                    false,   // is a light
                    tileSizeX, // tpl
                    tileSizeY) // tpp
                                           );

            //
            // create the decal texture
            //

            // get all of the decal ids
            decal = new List<BaseDecal>();
            // Pass 0 scans the theme's own folder and pass 1 scans the default folder, so default
            // decals are always appended after the theme's decals. A name present in both folders
            // is added twice.
            if (theme != null) {
                for (int a = 0; a <= 1; a++) {
                    string test;
                    if (a == 0) {
                        test = Game1.basedir + Global.gameProperties.content.RootDirectory + "/theme/" + theme;
                    }
                    else {
                        test = Game1.basedir + Global.gameProperties.content.RootDirectory + "/theme/default";
                    }

                    if (Directory.Exists(test)) {
                        string[] files = Directory.GetFiles(test, "decal_*.xnb");
                        foreach (string s in files) {
                            // This rebuilds the path without its extension. The Substring below
                            // strips the base directory and content root plus one separator,
                            // giving a name relative to the content root that the content manager
                            // can load.
                            string test2 = Path.GetDirectoryName(s) + "/" + Path.GetFileNameWithoutExtension(s);
                            decal.Add(new BaseDecal(themeContentManager.Load<Texture2D>(test2.Substring(Game1.basedir.Length + Global.gameProperties.content.RootDirectory.Length + 1)), Path.GetFileNameWithoutExtension(s)));
                        }
                    }
                }
            }

            //
            // create the doors and track textures
            // these are NOT abstracted, because they vary so much between themes it makes no sense to abstract them
            // this goes for the end doors (door_end), start doors (door_start), the end of the track (track_end), and the rest of the track (track_mid)
            //

            door_start = TryLoadResource<Texture2D>(theme, "door_start");
            door_end = TryLoadResource<Texture2D>(theme, "door_end");

            track_end = TryLoadResource<Texture2D>(theme, "track_end");
            track_mid = TryLoadResource<Texture2D>(theme, "track_mid");


            //
            // load the background!
            //

            background = TryLoadResource<BackgroundImporter.Background>(graveyard ? "the graveyard" : theme, "background");
            // The background has to come from the graveyard folder, not the substituted summit
            // theme, which is why the graveyard flag is checked here.
            background.LoadContent(themeContentManager, Global.gameProperties.debugPixel);

            // When the new theme has no music, thismusic keeps the previous song's name, so after
            // this lastmusic and thismusic are equal.
            lastmusic = thismusic;

            Song music;
            Song musicStart;
            getThemeMusic(theme, out music, out musicStart);
            if (music != null) {
                thismusic = music.Name;
            }

            MapManager.music = new List<Song>();
            // The intro track goes in first so it plays ahead of the looping bg track. Either one
            // may be missing, which leaves the list with 1 or 0 entries.
            if (musicStart != null) {
                MapManager.music.Add(musicStart);
            }
            if (music != null) {
                MapManager.music.Add(music);
            }

            // currentTheme is set to the substituted theme first so that lastTheme records "summit
            // exterior". Only afterwards is it restored to "the graveyard".
            currentTheme = theme;
            lastTheme = currentTheme;
            themeName = Profile.GetLevelString(ZoneManager.map[MenuBackground.playerLocation].nameId);

            if (graveyard) {
                currentTheme = "the graveyard";
            }
        }

        // do some initializiation that is dependent upon the map existing first 
        // loaded up by Engine.cs when the map is created / loaded
        public static void InitializeTheme(Map ret) {
            // load "chase" music if necessary
            if (ret.aiWaypoints.Count > 0) {
                // Chase music is optional. A load failure is swallowed and leaves chase at
                // whatever it was before.
                try {
                    chase = Global.gameProperties.content.Load<Song>("audio/music/chase");
                }
                catch (InvalidOperationException) {
                }
            }

            // draw the background onto the render target
            // this will stay the same until the map changes somehow - why re-draw it every loop?
            background.Draw(null /* null means only render to rendertarget */, Rectangle.Empty, new Rectangle(0, 0, ret.width * MapManager.tileSizeX, ret.height * MapManager.tileSizeY), false /* dont update elements */, BackgroundImporter.Pass.COLOR);

            if (currentTheme != null && !Engine.fromAlbum) {
                // Themes with fewer than two words leave foreground and the particle effect
                // unchanged from the previous map.
                if (currentTheme.Split(' ').Length >= 2) {
                    if (currentTheme.Equals("base interior") || currentTheme.Equals("common interior")) {
                        foreground = new DustForeground();
                        Particles.SetEffect(Particles.ParticleStepEffectType.DUST);
                    }
                    else if (currentTheme == "the approach" || currentTheme == "base exterior") {
                        foreground = new GrassForeground();
                        Particles.SetEffect(Particles.ParticleStepEffectType.NONE);
                    }
                    else {
                        foreground = null;
                        Particles.SetEffect(Particles.ParticleStepEffectType.NONE);
                    }
                }
            }
        }

        // this function loads from the content manager, but if the theme doesn't exist in the content manager, then we
        // load the loaded content from the default theme
        public static T TryLoadResource<T>(string theme, string name) {
            try {
                // Any ContentLoadException from the theme path falls back to the default theme. If
                // the default asset is missing too, the exception propagates to the caller.
                return themeContentManager.Load<T>("theme/" + theme + "/" + name);
            }
            catch (ContentLoadException) {
                return themeContentManager.Load<T>("theme/" + defaultTheme + "/" + name);
            }
        }

        public static void getThemeMusic(string theme, out Song music, out Song musicStart) {
            music = null;
            musicStart = null;
            try {
                // check whether there's music within the theme first
                try {
                    music = themeContentManager.Load<Song>("theme/" + theme + "/bg");

                    try {
                        musicStart = themeContentManager.Load<Song>("theme/" + theme + "/bgstart");
                    }
                    catch (ContentLoadException) {
                    }
                }
                catch (ContentLoadException) {
                    // check whether the fallback music exists 
                    string fallback = defaultTheme;
                    if (theme == "the approach") {
                        fallback = "base interior";
                    }

                    // load the fallback music
                    try {
                        music = themeContentManager.Load<Song>("theme/" + fallback + "/bg");
                    }
                    catch (ContentLoadException) {
                    }

                    try {
                        musicStart = themeContentManager.Load<Song>("theme/" + fallback + "/bgstart");
                    }
                    catch (ContentLoadException) {
                    }
                }
            }
            catch (InvalidOperationException) { // don't crash in map design mode
            }
        }

        /// <summary>
        /// This assumes currentTheme has at least two space-separated words, or indexing [1]
        /// throws. For example, "base exterior" splits into ["base", "exterior"].
        /// </summary>
        public static bool ThemeIsExterior {
            get { return currentTheme.Split(' ')[1] == "exterior" || currentTheme == "the approach"; }
        }

        public static bool ThemeIsInterior {
            get { return currentTheme.Split(' ')[1] == "interior"; }
        }

        public static void SetThemeColor(string theme) {
            // defaults and exceptions
            if (theme != null) {
                switch (theme) {
                    case "the approach":
                    case "base exterior":
                        themeColor = new Color(250, 251, 235);
                        break;
                    case "base interior":
                        themeColor = new Color(0.07f, 0.0f, 0.07f);
                        break;
                    case "menu transition":
                        themeColor = Color.Black;
                        break;
                    default:
                        themeColor = Color.Black;
                        break;
                }
            }
        }

        // play the chase music!
        public static void TriggerChaseMusic() {
            // Chase is queued ahead of the theme list, so it plays first and the regular music
            // follows it.
            Talmevik.MusicManager.AddMusic(chase);
            Talmevik.MusicManager.AddMusic(music);
            Talmevik.MusicManager.PlayMusic();
        }

        // simplify a map in order to optimize the lighting calculations for the lighting effect
        // operation such as parsing the map into distinct rectangles for lighting and other nifty tricks
        public static List<Rectangle> Simplify(bool[,] input) {
            List<Rectangle> final = new List<Rectangle>();

            Rectangle pass1 = Rectangle.Empty;

            // Pass one works row by row, merging horizontal runs of true cells. For example, cells
            // x=2..4 in row 1 become (128, 64, 192, 64).
            for (int y = 0; y <= input.GetUpperBound(1); y++) {
                for (int x = 0; x <= input.GetUpperBound(0); x++) {
                    if (input[x, y]) {
                        // Rectangle.Empty marks "no open run". A real run never equals it because
                        // its width is always at least 64.
                        if (pass1 == Rectangle.Empty) {
                            pass1 = new Rectangle(x * tileSizeX, y * tileSizeY, tileSizeX, tileSizeY);
                        }
                        else {
                            pass1.Width += tileSizeX;
                        } // if
                    }
                    else {
                        if (pass1 != Rectangle.Empty) {
                            final.Add(pass1);
                            pass1 = Rectangle.Empty;
                        } // if 
                    } // if 
                } // for

                // A run that reaches the right edge has to be closed at the end of the row, or it
                // would merge into the next row's first run.
                if (pass1 != Rectangle.Empty) {
                    final.Add(pass1);
                    pass1 = Rectangle.Empty;
                }
            }

            // combine

            for (int x = 0; x < final.Count; x++) {
                for (int y = x + 1; y < final.Count; y++) {
                    // Pass two stacks runs with the same X and width that sit directly below one
                    // another. Because final[x] grows inside the loop, a whole column of identical
                    // runs folds into a single rectangle.
                    if (final[x].X == final[y].X && final[x].Width == final[y].Width && final[y].Y == final[x].Y + final[x].Height) {
                        final[x] = new Rectangle(final[x].X, final[x].Y, final[x].Width, final[x].Height + final[y].Height);
                        final[y] = Rectangle.Empty;
                    } // if
                } // for y
            } // for x

            // Merged entries are blanked during combining and removed here, iterating backwards so
            // the indices stay valid.
            for (int x = final.Count - 1; x >= 0; x--) {
                if (final[x] == Rectangle.Empty) {
                    final.RemoveAt(x);
                } // if
            } // for

            return final;
        }

        // program the map manager to draw normally  if the drawing is not being done to a render target, because in this
        // case we're using it as a wrapper for the spritebatch
        public static void DrawMapElement(SpriteBatch batch, Texture2D texture, Vector2 position, float rotation, Vector2 offset, float scale, SpriteEffects effects, float alpha) {
            // only draw if on the screen
            if (position.X + texture.Width > Global.gameState.camera.Left
                && position.X < Global.gameState.camera.Right
                && position.Y + texture.Height > Global.gameState.camera.Top
                && position.Y < Global.gameState.camera.Bottom) {
                batch.Draw(
                        texture,
                        position,
                        null,
                        new Color(background.TileAmbientColor.R, background.TileAmbientColor.G, background.TileAmbientColor.B, (byte)(255.0f * alpha)),
                        rotation, // rotation
                        offset, // offset
                        scale, // scale
                        effects, // effects
                        1 // layer
                       );
            }
        }

        public static void DrawMapElement(SpriteBatch batch, Texture2D texture, Vector2 position) {
            DrawMapElement(batch, texture, position, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 1.0f);
        }
    }
}
