/*
 * Holds one level's tile grid and the objects placed on it, and turns a saved map file into
 * collision, drawing and link data. Load reads the file, splits tiles into foreground and
 * background, builds collision triangles and merged rectangles, creates game objects, then links
 * waypoints, buttons and targets by number before placing decals. Each collision list starts with
 * a fixed part built at load time, and its count is recorded. Flash and BuildRectangles append
 * entries past that count, and ClearFlash, BuildRectangles and Reset trim them back, so the fixed
 * part survives every flash and restart.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tilesets;
using System.IO;

namespace DorreLio
{
    /// <summary>
    /// Positions and sizes are handled in two scales: tile coordinates and pixels, with a fixed 64
    /// pixels per tile. File positions come in tiles and are multiplied by 64 as each object is
    /// read.
    /// </summary>
    class Map
    {
        /// <summary>
        /// Collision boxes cut from each moving platform's solid tiles, each paired with its
        /// platform so the box can follow it.
        /// </summary>
        public List<ColMovingPlatform> colMovingPlatforms;
        /// <summary>
        /// Count of colMovingPlatforms entries built by Load. BuildRectangles trims anything past
        /// this index before using the list.
        /// </summary>
        int colMovingPlatformBaseCutoff;

        /// <summary>
        /// Static collision rectangles come first, up to rectangleBaseCutoff. Per-frame boxes for
        /// moving platforms and flashed tiles are appended after them.
        /// </summary>
        public List<CollisionRectangle> rectangles;
        /// <summary>
        /// Index where per-frame rectangles begin. BuildRectangles and Reset remove everything from
        /// here to the end, so this must stay equal to the number of rectangles Load built.
        /// </summary>
        int rectangleBaseCutoff;

        /// <summary>
        /// Sloped collision shapes. Load's triangles come first, and copies made by Flash are
        /// appended after triangleBaseCutoff.
        /// </summary>
        public List<CollisionTriangle> triangles;
        /// <summary>
        /// Number of triangles from Load. UpdateFlash offsets only indices at or past this value,
        /// and ClearFlash removes them.
        /// </summary>
        int triangleBaseCutoff;

        /// <summary>
        /// Pieces of moving platforms caught in the last flash, each kept with the platform's
        /// position at that moment. Flash replaces the list and ClearFlash empties it.
        /// </summary>
        public List<FlashedPlatform> flashedPlatforms;
        /// <summary>
        /// Copies of flashable foreground tiles from the last flashed range. Its size is fixed to
        /// Level.FLASH_SIZE in the constructor.
        /// </summary>
        public TileGroup flashedTiles;

        public List<MovingPlatform> movingPlatforms;
        public List<Spawner> spawners;

        /// <summary>
        /// Built by Load after the static rectangles exist. BuildRectangles uses it to filter the
        /// flashed tiles and platforms when it reports tiles switched on.
        /// </summary>
        public IlluminatedTiles illuminatedTiles;

        public List<PopupTrigger> popupTriggers;
        public List<Button> buttons;

        /// <summary>
        /// Load puts a START waypoint at index 0 and appends END waypoints, so the first entry is
        /// the start whenever the file contains one.
        /// </summary>
        public List<Vector2> aiWaypoints;

        public List<Decal> decals;

        /// <summary>
        /// Images drawn by DrawBackground. imageForeground holds the ones drawn by Draw after the
        /// tiles.
        /// </summary>
        public List<ImageObject> imageBackground;
        public List<ImageObject> imageForeground;


        /// <summary>
        /// Pixel point at the bottom middle of the start door: the door's tile position times 64,
        /// plus (64,128).
        /// </summary>
        public Vector2 playerStart;
        /// <summary>
        /// Pixel point at the bottom middle of the exit door. GetPlayerInExit tests a thin
        /// 128-pixel-tall strip that ends at this point, unless playerEndShape is set.
        /// </summary>
        public Vector2 playerEnd;
        public bool startDoorVisible=true;
        public bool endDoorVisible=true; //do we see the grating around the door?
        /// <summary>
        /// When a door zone is loaded, this shape replaces the playerEnd strip for the exit test
        /// and hides the end door.
        /// </summary>
        public TileGroup playerEndShape;
        public bool exitsRight = true; 

        public Vector2 backgroundOffset = Vector2.Zero;

        /// <summary>
        /// Foreground grid indexed [x, y] in tiles. A null cell is empty, and GetTile returns null
        /// outside width by height.
        /// </summary>
        public Tile[,] tiles;
        public TileGroup backgroundTiles;
        public int width;
        public int height;

        public string theme;

        /// <summary>
        /// Every list starts empty, so a Map that is never loaded still iterates safely. width and
        /// height default to one screen of 64-pixel tiles until Load replaces them with the file's
        /// size.
        /// </summary>
        public Map()
        {
            movingPlatforms = new List<MovingPlatform>();
            flashedPlatforms = new List<FlashedPlatform>();
            colMovingPlatforms = new List<ColMovingPlatform>();
            spawners = new List<Spawner>();
            popupTriggers = new List<PopupTrigger>();
            buttons = new List<Button>();
            aiWaypoints = new List<Vector2>();
            rectangles = new List<CollisionRectangle>();
            triangles = new List<CollisionTriangle>();
            decals = new List<Decal>();
            imageBackground = new List<ImageObject>();
            imageForeground = new List<ImageObject>();


            // Example: a virtual width of 1280 gives 20 columns.
            width = Global.gameProperties.VIRTUALWIDTH / 64;
            height = Global.gameProperties.VIRTUALHEIGHT / 64;

            flashedTiles = new TileGroup(Level.FLASH_SIZE, MapManager.tileSizeX, MapManager.tileSizeY, null);
        }

        /// <summary>
        /// Bounds-checked read of the foreground grid. A cell outside the map and an empty cell
        /// both come back as null, so callers need only one null test.
        /// </summary>
        public Tile GetTile(int x, int y)
        {
            if (x < 0 || y < 0 || x >= width || y >= height)
                return null;
            return tiles[x, y];
        }

        /// <summary>
        /// Reads only the file's header to learn its theme, without loading the rest. The file
        /// begins with an int version number, and only versions 7 and above store a theme string
        /// next. Older files fall back to MapManager.defaultTheme.
        /// </summary>
        public static string GetTheme(string filename)
        {
            string theme=MapManager.defaultTheme;
            // The using block closes the stream as soon as the header is read, even if a read
            // throws.
            using (BinaryReader input = new BinaryReader(new FileStream(filename, FileMode.Open)))
            {
                int version = input.ReadInt32();
                if (version>=7)
                    theme = input.ReadString();
            }
            return theme;
        }

        //loads a map into memory
        public static Map Load(string filename, bool showAllPopups)
        {
            // Lights and the LoadAide tables are cleared first, because this load refills both.
            // LoadAide holds the waypoints and targets keyed by their file numbers, and these are
            // resolved only after every object has been read. Because of that, a button or
            // platform may name an object that comes later in the file.
            Map map = new Map();
            LightManager.ClearLights();

            LoadAide.Clear();

            MapLoader.CameraObscuraMap cmo;
            // The whole file is parsed into cmo before any game object is built, and the file is
            // closed before anything else happens.
            using (BinaryReader input = new BinaryReader(new FileStream(filename, FileMode.Open)))
                cmo = new MapLoader.CameraObscuraMap(input);

            map.theme = cmo.theme;

            // The theme is applied before tiles and decals are set up, because the theme's decal
            // list is used at the end of Load.
            MapManager.SetTheme(cmo.theme);

            map.width = cmo.width;
            map.height = cmo.height;
            map.backgroundOffset = cmo.backgroundOffset;

            // A map with no background layers of its own gets the default layers.
            if (cmo.background != null)
                MapManager.background.SetLayers(cmo.background);
            else
                MapManager.background.SetDefaultLayers();


            // Tile tilesets are resolved from their indices, and edges are marked solid, before
            // the tiles are copied out of the loaded group.
            cmo.tiles.LoadTilesetsFromIndex();
            cmo.tiles.SetEdgeSolid(true);
            cmo.tiles.UpdateGroup();

            map.tiles = new Tile[map.width, map.height];

            // Background cells start empty. They are filled from background-flagged tiles, and
            // ExpandBg later fills in the gaps behind foreground tiles.
            map.backgroundTiles = new TileGroup(new Vector2(map.width, map.height),MapManager.tileSizeX,MapManager.tileSizeY,TilesetManager.GetTileset("stone"));

            //the triangle shape tiles are a lot bigger than the things they're trying hit.
            //the math of the following converts those oversized triangle shape tiles to appropriate sized shapes.
            for (int x = 0; x < cmo.width; x++)
            {
                for (int y = 0; y < cmo.height; y++)
                {
                    // Each tile goes either into the background group or into the foreground grid,
                    // never into both.
                    Tile t = cmo.tiles.GetTileLocal(x, y);
                    if (t != null)
                    {

                        // The tileset is looked up again from the stored index, so each grid cell
                        // refers to the loaded Tileset object.
                        t.tileset=TilesetManager.GetTileset(t.tilesetIndex);

                        if (t.background)
                            map.backgroundTiles.tiles[x][y] = t;
                        else
                            map.tiles[x, y] = t;
                    }
                }
            }

            // The list is replaced here, so triangles from any earlier state do not carry over.
            map.triangles = new List<CollisionTriangle>();

            for (int x = 0; x < map.width; x++)
            {
                for (int y = 0; y < map.height; y++)
                {
                    // Only foreground tiles from a triangle tileset produce collision triangles.
                    // They are also left out of the solid grid built later, so a slope never
                    // becomes a full box.
                    if (map.tiles[x, y] != null && map.tiles[x, y].tileset != null && 
                        map.tiles[x, y].tileset.isTriangle && !map.tiles[x,y].background)
                    {
                        // nx and ny are the triangle's width and height in tiles, and right gives
                        // its facing. Both stay 0 for a tile number not listed below, and then no
                        // triangle is made.
                        int nx = 0;
                        int ny = 0;
                        bool right = false;

                        //This gross switch statement has a case for each type of triangular tile across either of the triangular tilesets.
                        //It determines how long each triangle should be relative to a 64x64 tile.
                        if (map.tiles[x, y].tileset.TilesAcross == 8)
                            switch (map.tiles[x, y].tile)
                            {
                                // Tilesets 8 tiles across use this table. Each group of four tile
                                // numbers maps to one shape: 1x1, 1x2 or 2x1 in either facing.
                                case 32:
                                case 56:
                                case 72:
                                case 76:
                                    right = true;
                                    nx = 1; ny = 1;
                                    break;
                                case 35:
                                case 59:
                                case 75:
                                case 79:
                                    right = true;
                                    nx = 1; ny = 2;
                                    break;
                                case 41:
                                case 65:
                                case 81:
                                case 85:
                                    right = false;
                                    nx = 1; ny = 2;
                                    break;
                                case 33:
                                case 57:
                                case 73:
                                case 77:
                                    right = true;
                                    nx = 2; ny = 1;
                                    break;
                                case 42:
                                case 66:
                                case 82:
                                case 86:
                                    right = false;
                                    nx = 2; ny = 1;
                                    break;
                                case 48:
                                case 50:
                                case 68:
                                case 70:
                                    right = false;
                                    nx = 1; ny = 1;
                                    break;
                                    
                            }
                        else
                            switch (map.tiles[x, y].tile)
                            {
                                // Any other tileset width uses this table, with two tile numbers
                                // per shape.
                                case 28: //small normal
                                case 49:
                                    right = true;
                                    nx = 1; ny = 1;
                                    break;
                                case 31: //tall normal
                                case 52:
                                    right = true;
                                    nx = 1; ny = 2;
                                    break;
                                case 36: //tall reversed
                                case 57:
                                    right = false;
                                    nx = 1; ny = 2;
                                    break;
                                case 29: //wide normal
                                case 50:
                                    right = true;
                                    nx = 2; ny = 1;
                                    break;
                                case 37: //wide reversed
                                case 58:
                                    right = false;
                                    nx = 2; ny = 1;
                                    break;
                                case 42:
                                case 61:
                                    right = false;
                                    nx = 1; ny = 1;
                                    break;

                            }

                        // Example: a 2x1 tile at grid (3,5) gives Triangle(192, 320, 128, 64,
                        // right), which is a slope two tiles wide starting at that tile's top-left
                        // pixel.
                        if (nx > 0 && ny > 0)
                        {
                            map.triangles.Add(new CollisionTriangle(new Triangle(x * 64, y * 64, nx * 64, ny * 64, right)));
                        }
                    }
                }
            }

            // Everything added to triangles after this point comes from a flash.
            map.triangleBaseCutoff = map.triangles.Count;

            ///////////
            ///Map Object Loading
            //////////

            foreach (MapLoader.MapObject mo in cmo.objects)
            {
                if (mo is MapLoader.DoorObject)
                {
                    MapLoader.DoorObject d = (MapLoader.DoorObject)mo;
                    // Door positions arrive in tiles and are changed to pixels in place on the
                    // loaded object.
                    d.position *= new Vector2(64, 64);

                    switch (d.type)
                    {
                        case MapLoader.DoorType.END:
                            // Example: an end door at tile (4,7) becomes pixel (256,448), so
                            // playerEnd is (320,576). Door types other than START and END are
                            // ignored.
                            map.playerEnd = (d.position + new Vector2(64, 128));
                            map.endDoorVisible = d.isVisible;
                            break;
                        case MapLoader.DoorType.START:
                            map.playerStart = (d.position + new Vector2(64, 128));
                            map.startDoorVisible =d.isVisible;
                            break;
                    }
                }
                else if (mo is MapLoader.DoorZoneObject)
                {
                    MapLoader.DoorZoneObject d = (MapLoader.DoorZoneObject)mo;
                    // A door zone replaces the single exit point with a tile shape. It also hides
                    // the end door, even if an END door read earlier set it visible.
                    d.shape.LoadTilesetsFromIndex();
                    d.shape.UpdateGroup();
                    map.playerEndShape = d.shape;
                    map.exitsRight = d.exitsRight;
                    map.endDoorVisible = false;
                }
                else if (mo is MapLoader.EnemyObject)
                {
                    MapLoader.EnemyObject e = (MapLoader.EnemyObject)mo;
                    e.position *= new Vector2(64, 64);

                    // ea stays null for an enemy type not handled below, and then nothing is
                    // added.
                    Enemy ea=null;

                    switch(e.type)
                    {
                        case MapLoader.EnemyType.Climber:
                            // A true startsRight gives a speed of -100, otherwise +100. Climbers
                            // take this as an x velocity vector, and the other types take it as a
                            // single number.
                            ea = new Climber((int)e.position.X, (int)e.position.Y, new Vector2(e.startsRight ? -100 : 100, 0));
                            break;
                        case MapLoader.EnemyType.Flyer:
                            ea = new Flyer((int)e.position.X, (int)e.position.Y, e.startsRight ? -100 : 100);
                            break;
                        case MapLoader.EnemyType.Pacer:
                            ea = new Pacer((int)e.position.X, (int)e.position.Y, e.startsRight ? -100 : 100);
                            break;
                        case MapLoader.EnemyType.Walker:
                            ea = new Walker((int)e.position.X, (int)e.position.Y, e.startsRight ? -100 : 100);
                            break;
                    }

                    if (ea != null)
                    {
                        // Moves the enemy down so its feet rest on the bottom of its tile.
                        // Example: an enemy 48 pixels tall at y 320 starts at y 336.
                        ea.setStartAtY((int)ea.position.Y + (64 - ea.height));
                        Global.gameState.enemies.addEnemy(ea);
                    }

                }
                else if (mo is MapLoader.PopupTrigger)
                {
                    MapLoader.PopupTrigger p = (MapLoader.PopupTrigger)mo;
                    p.shape.LoadTilesetsFromIndex();
                    p.shape.UpdateGroup();
                    PopupTrigger pt=new PopupTrigger();
                    pt.text = p.text;
                    pt.index = p.albumIndex;
                    pt.shape = p.shape;
                    pt.popupType = p.popupType;
                    // When the album already holds this popup's photo, the trigger starts
                    // inactive, unless showAllPopups forces every trigger on.
                    if (Global.gameProperties.photoAlbum.HasPhoto(p.albumIndex) && !showAllPopups)
                        pt.active=false;
                    else
                        pt.active = true;
                    map.popupTriggers.Add(pt);

                }
                else if(mo is MapLoader.ButtonObject)
                {
                    MapLoader.ButtonObject b = (MapLoader.ButtonObject)mo;
                    b.position *= new Vector2(64, 64);
                    // The button is made through Global.gameState.buttons and also kept in
                    // map.buttons, so the target linking below can find it. Its target numbers are
                    // only stored here and are resolved after all objects are read.
                    Button nb = Global.gameState.buttons.makeButton(b.position,b.startState,b.type);
                    nb.setRotation(b.rotation);
                    nb.targetNumbers = b.targetNumbers;
                    nb.attachedToN = b.attachedToN;
                    map.buttons.Add(nb);
                }
                else if (mo is MapLoader.MovingPlatformObject)
                {
                    MapLoader.MovingPlatformObject mp = (MapLoader.MovingPlatformObject)mo;

                    mp.shape.LoadTilesetsFromIndex();
                    mp.shape.UpdateGroup();
                    // firstN names the platform's first waypoint. It is attached after all
                    // waypoints are loaded, because a waypoint may appear later in the file.
                    MovingPlatform nmp = new MovingPlatform(mp.shape,mp.firstN);
                    nmp.thisN = mp.GetThisN();         
                    nmp.doDrawPath = mp.drawTrack;
                    nmp.SetCounterweight(mp.counterweight);
                    map.movingPlatforms.Add(nmp);
                    // Registered under its own number, so buttons can name this platform as a
                    // target or as the platform they ride on.
                    LoadAide.targets.Add(nmp.thisN, nmp);
                }
                else if (mo is MapLoader.MovingPlatformWaypoint)
                {
                    MapLoader.MovingPlatformWaypoint wp = (MapLoader.MovingPlatformWaypoint)mo;
                    // Waypoints are stored loose by their own number. next and previous are filled
                    // in by the linking pass after the object loop.
                    wp.position *= new Vector2(64, 64);

                    PlatformWaypoint nwp = new PlatformWaypoint(wp.position, wp.nextN, wp.velocity);

                    LoadAide.waypoints.Add(wp.thisN, nwp);
                }
                else if (mo is MapLoader.LightZone)
                {
                    // Unlike the other objects, z.position is divided by 64 below, so it is
                    // already in pixels.
                    MapLoader.LightZone z = (MapLoader.LightZone)mo;

                    z.shape.LoadTilesetsFromIndex();
                    z.shape.UpdateGroup();

                    //we need to inhabit multiple shapes since the boundaries of the shape aren't necessarily in the middle of tiles.
                    for (int x = 0; x < z.shape.Width; x++)
                        for (int y = 0; y < z.shape.Height; y++)
                            if (z.shape.GetTileLocal(x,y).tilesetIndex == 5 || 
                                z.shape.GetTileLocal(x, y).tilesetIndex == 13)
                            map.tiles[x + (int)(z.position.X/64), y+ (int)(z.position.Y/64)] = z.shape.GetTileLocal(x, y);

                    // Tiles of the zone whose tileset index is 5 or 13 are copied into the
                    // foreground grid at the zone's tile offset, replacing what was there. The
                    // whole shape is then registered as a target that buttons can toggle.
                    LoadAide.targets.Add(z.GetThisN(), new IlluminatedTarget(z.shape));
                }
                else if (mo is MapLoader.SpawnerObject)
                {
                    MapLoader.SpawnerObject so = (MapLoader.SpawnerObject)mo;
                    so.position *= new Vector2(64, 64);

                    Spawner nsp=new Spawner(so.position,so.type,so.interval,so.maxChildren,so.startsLeft);
                    map.spawners.Add(nsp);
                    // Spawners are both kept on the map and registered as targets, so a button can
                    // control them.
                    LoadAide.targets.Add(so.GetThisN(), nsp);
                }
                else if (mo is MapLoader.CheckpointObject)
                {
                    MapLoader.CheckpointObject co = (MapLoader.CheckpointObject)mo;
                    co.shape.LoadTilesetsFromIndex();
                    co.shape.UpdateGroup();

                    // Checkpoints go straight into the game state, not into the map.
                    Global.gameState.checkpoints.addCheckpoint(new Checkpoint(co.shape));
                }
                else if (mo is MapLoader.AIWaypointObject)
                {
                    MapLoader.AIWaypointObject co = (MapLoader.AIWaypointObject)mo;
                    // The y value is moved up one tile and turned into pixels. Example: (10,8)
                    // becomes (640,448). Other waypoint types are ignored.
                    if (co.waypointType == MapLoader.AIWaypointType.START)
                        map.aiWaypoints.Insert(0,new Vector2(co.position.X*64, (co.position.Y-1)*64));
                    else if (co.waypointType == MapLoader.AIWaypointType.END)
                        map.aiWaypoints.Add(new Vector2(co.position.X * 64, (co.position.Y - 1) * 64));
                    
                }
                else if (mo is MapLoader.ImageObject)
                {
                    MapLoader.ImageObject i = (MapLoader.ImageObject)mo;
                    // Image positions are turned from tiles to pixels here, and the foreground
                    // flag picks which draw pass shows the image.
                    ImageObject im = new ImageObject(i.position * new Vector2(64, 64), i.textureKey, i.flipx, i.flipy);
                    if (i.foreground)
                        map.imageForeground.Add(im);
                    else
                        map.imageBackground.Add(im);
                }
            }

            /////////////
            ///Assign default deco stuff
            /////////////
            map.ExpandBg();

            ///////////////////
            //Handle collision info.
            //this is the stuff that takes all the tiles and turns them into rectangles representing the solid objects in the scene.
            //assorted miscellaneous rectangles for map boundaries as well.
            //all these rectangles are what the engine looks at when testing collisions.

            bool[,] collision=new bool[map.width,map.height]; //store whether a tile is a solid for simplification.

            // Runs after ExpandBg has filled in background cells, and after light zones have
            // written their tiles into the grid. A cell counts as solid only if it is a foreground
            // tile whose tileset is solid and not triangular. The merged rectangles cover only
            // these cells.
            for(int x=0;x<map.width;x++)
                for (int y = 0; y < map.height; y++)
                    collision[x, y] = map.tiles[x, y] != null && map.tiles[x, y].tileset != null && map.tiles[x, y].tileset.solid 
                        && !map.tiles[x,y].tileset.isTriangle && !map.tiles[x,y].background;


            map.rectangles=new List<CollisionRectangle>();


            // MapManager.Simplify turns the grid of solid cells into rectangles in tile units.
            // Those rectangles become the fixed collision set.
            foreach (Rectangle r in MapManager.Simplify(collision))
                //add these to rectangles
                map.rectangles.Add(new CollisionRectangle(r));

            //make some void boundaries on the sides of the map and above the map
            CollisionRectangle mrect = new CollisionRectangle(new Rectangle(-64, -512, 64, map.height * 64 + 512));
            // Side walls are one tile wide, just outside the left and right edges. They reach from
            // 512 pixels above the map to its bottom. Example: for a 20-by-12 map the right wall
            // is (1280, -512, 64, 1280). enemyEnabled is false, so only non-enemy bodies collide
            // with them.
            mrect.enemyEnabled = false;
            map.rectangles.Add(mrect);
            mrect = new CollisionRectangle(new Rectangle(map.width * 64, -512, 64, map.height * 64 + 512));
            mrect.enemyEnabled = false;
            map.rectangles.Add(mrect);

            //make is so players/crates don't fall off the top of the map
            for (int x = 0; x < map.width; x++)
            {
                // A top-row solid cell gets a 512-pixel cap above it only if it starts or ends a
                // run of solid cells, or touches a map edge. Example: with solid cells at x 2 to
                // 5, caps go at x 2 and 5 only. The short-circuit stops the x+1 read at the last
                // column.
                if (collision[x, 0])
                    if (x == 0 || !collision[x - 1, 0] || x == map.width - 1 || !collision[x + 1, 0])
                    {
                        mrect = new CollisionRectangle(new Rectangle(x * 64, -512, 64, 512));
                        map.rectangles.Add(mrect);
                    }
            }

            // Every rectangle made so far is static. Later ones are per-frame, and this count lets
            // them be removed.
            map.rectangleBaseCutoff = map.rectangles.Count;

            // Built after the static rectangles and the light-zone tiles are in place.
            map.illuminatedTiles = new IlluminatedTiles(ref map);


            ///////////////////////
            ///Now create connections between linked stuff. the maps have been loaded by this point, we connect them now so
            /// we can be sure everything is tied together just right.


            //waypoint-to-waypoint. all waypoints at this point are free floating.
            //note, this is setting it so waypoints point TO their next waypoint instead of from.
            //this is so it aligns with target behavior - targets typically point FROM a point on their path TO the next
            //get this = get next.
            foreach (KeyValuePair<int, PlatformWaypoint> kp in LoadAide.waypoints)
                if (kp.Value.nextN > 0)
                {
                    // A nextN of 0 or less means the waypoint has no successor. Otherwise links
                    // run both ways, so a path can be walked forward or back.
                    kp.Value.next = LoadAide.waypoints[kp.Value.nextN];
                    LoadAide.waypoints[kp.Value.nextN].previous = kp.Value;
                }

            //attach waypoints to the moving platforms
            foreach (MovingPlatform mp in map.movingPlatforms)
                if (mp.firstN > 0)
                    mp.SetFirst(LoadAide.waypoints[mp.firstN]);

            ////////////////
            //create simplified rects for moving platforms
            ////////////////
            map.colMovingPlatforms = new List<ColMovingPlatform>();
            // Each platform's solid tiles are merged by the same Simplify used for the static
            // grid. Every resulting box keeps a reference to its platform.
            foreach (MovingPlatform mp in map.movingPlatforms)
            {
                List<Rectangle> rects = MapManager.Simplify(mp.shape.GetSolidArray());
                foreach (Rectangle rect in rects)
                    map.colMovingPlatforms.Add(new ColMovingPlatform(rect, mp));

            }

            // The count is recorded after all platform boxes are added. BuildRectangles keeps
            // exactly these.
            map.colMovingPlatformBaseCutoff = map.colMovingPlatforms.Count;

            //target-to-button.
            //mostly just looking up button targets in the target dictionary.
            foreach (Button bt in map.buttons)
            {
                // Each target number is looked up in the table filled during the object loop.
                // attachedToN is a second, separate link that ties the button to a moving
                // platform.
                foreach (int tn in bt.targetNumbers)
                    bt.addTarget(LoadAide.targets[tn]);
                if (bt.attachedToN > 0)
                    bt.setTiedTo((MovingPlatform)LoadAide.targets[bt.attachedToN]);
            }

            //any targets not attached to a button need to start "on"
            foreach (Target t in LoadAide.targets.Values)
            {
                // Checks every button's target list for this target. A target no button controls
                // gets no switch: a moving platform is forced to move, and a spawner is set to run
                // by default. Other target types are left unchanged.
                bool targetOnButton = false;
                foreach (Button bt in map.buttons)
                    foreach (Target bt2 in bt.targetList)
                        if (bt2 == t)
                            targetOnButton = true;
                if (!targetOnButton)
                    if (t is MovingPlatform)
                        ((MovingPlatform)t).SetForceMovement(true);
                    else if (t is Spawner)
                        ((Spawner)t).defaultToggle = true;
            }
            //////////////
            ///Add decal graphics as defined by the theme
            ////////////////

            MapManager.InitializeTheme(map);
            // Each decal gets its own starting offset, seed times 2, so different decals do not
            // line up on the same candidate slots.
            int seed = 0;
            foreach (BaseDecal bd in MapManager.decal)
            {
                // The part of the decal name after the first underscore names the tileset the
                // decal must sit on. The image size is rounded up to whole tiles, so a
                // 100-pixel-wide image needs 2 columns.
                List<Rectangle> available=map.FindDecalSpaces((int)Math.Ceiling(bd.image.Width / 64.0), (int)Math.Ceiling(bd.image.Height / 64.0), bd.name.Split('_')[1]);
                int lastSlot = 0;
                int slotSeed = seed * 2;
                // Minimum number of candidate slots skipped between two placements of this decal.
                // Example: 2 tiles wide with 3 theme decals gives 4*2*3 = 24.
                int slotWait = (int)(4 * Math.Ceiling(bd.image.Width / 64.0) * MapManager.decal.Count);

                for (int i = 0; i < available.Count; i++)
                {
                    slotSeed++;
                    // slotSeed rises by one for each candidate slot. A placement is tried only
                    // once it is at least slotWait past lastSlot. Example: with slotWait 24 and a
                    // decal placed when slotSeed is 30 at tile row 13, lastSlot becomes 33, and
                    // the next try comes at 57 or later.
                    if (slotSeed >= lastSlot + slotWait)
                    {
                        bool used=false;
                        // A slot overlapping any decal already placed, from this decal or an
                        // earlier one, is skipped and does not reset the spacing.
                        foreach (Decal d in map.decals)
                            if (d.bounds.Intersects(available[i]))
                                used=true;
                        if (!used)
                        {
                            lastSlot = slotSeed + available[i].Y % 10;
                            map.decals.Add(new Decal(bd.image, available[i]));
                        }
                    }
                }

                seed++;
            }

            return map;


        }

        /// <summary>
        /// Fills empty background cells behind foreground tiles, so no gap shows behind a tile that
        /// has no background of its own. Cells are scanned column by column, top to bottom, and
        /// each filled cell is marked flooded. Most checks skip flooded neighbours, so a fill
        /// spreads only from cells that were not themselves generated.
        /// </summary>
        void ExpandBg()
        {
            for (int x = 0; x < backgroundTiles.Width; x++)
                for (int y = 0; y < backgroundTiles.Height; y++)
                    if (backgroundTiles.GetTileLocal(x, y) == null || backgroundTiles.GetTileLocal(x,y).tileset==null)
                        if (tiles[x, y] != null && tiles[x, y].tileset != null)
                        {
                            // bgType records the last neighbour that qualifies, checking below,
                            // above, right, then left. goesIn counts how many neighbours qualify.
                            Tile bgType = null;
                            int goesIn=0;
                            Tile t = backgroundTiles.GetTileLocal(x, y + 1);
                            if (t != null && t.tileset!=null && !t.flooded && !t.tileset.isTriangle)
                            {
                                bgType = t;
                                goesIn++;
                            }
                            // The cell above still counts when it is flooded, if both the current
                            // tile and the foreground tile above it are triangles. A non-triangle
                            // background above counts twice for a triangle tile.
                            t = backgroundTiles.GetTileLocal(x, y - 1);
                            if (t != null && t.tileset != null)
                                if (!t.flooded || (tiles[x, y].tileset.isTriangle && tiles[x, y - 1].tileset.isTriangle))
                                {
                                    if (!t.tileset.isTriangle)
                                    {
                                        {
                                            bgType = t;
                                            goesIn++;
                                            if (tiles[x, y].tileset.isTriangle)
                                                goesIn++;
                                        }
                                    }
                                }
                            t = backgroundTiles.GetTileLocal(x+1, y);
                            if (t != null && t.tileset != null && !t.flooded && !t.tileset.isTriangle)
                            {
                                bgType = t;
                                goesIn++;
                            }
                            t = backgroundTiles.GetTileLocal(x-1, y);
                            if (t != null && t.tileset != null && !t.flooded && !t.tileset.isTriangle)
                            {
                                bgType = t;
                                goesIn++;
                            }


                            // A plain tile needs one qualifying neighbour, and a triangle tile
                            // needs two. Example: a triangle tile with only an unflooded stone
                            // background above gets 2 and is filled.
                            if (bgType != null && (tiles[x, y].tileset.isTriangle ? goesIn >= 2 : goesIn >= 1) &&
                                tiles[x, y] != null && tiles[x, y].tileset != null)
                            {
                                Tileset ts = bgType.tileset;
                                if (ts.isTriangle)
                                    ts = TilesetManager.GetTileset("stone");

                                // The new cell uses the neighbour's tileset with tile index 3,
                                // keeps its auto and background flags, and is marked flooded. This
                                // stops plain-neighbour checks later in the scan from spreading
                                // fills from it.
                                backgroundTiles.tiles[x][y] = new Tile(bgType.tileset, 3,
                                    bgType.auto, bgType.background);
                                backgroundTiles.tiles[x][y].flooded=true;
                            }
                        }
        }

        /// <summary>
        /// Returns every width-by-height block in tile units whose cells are all foreground tiles
        /// with tile index 3 from the named tileset. Blocks may overlap. Results go out column by
        /// column, top to bottom, which is the order Load walks when spacing decals.
        /// </summary>
        public List<Rectangle> FindDecalSpaces(int width, int height, string tilename)
        {
            Tileset match = TilesetManager.GetTileset(tilename);

            List<Rectangle> spaces = new List<Rectangle>();

            // Only top-left corners with x below this.width - width, and y below this.height -
            // height, are tried.
            for (int x = 0; x < this.width - width; x++)
            {
                for (int y = 0; y < this.height - height; y++)
                {
                    // Set when any cell of the block fails. The two break checks then leave both
                    // inner loops early.
                    bool stupid = false;
                    for (int i = 0; i < width; i++)
                    {
                        for (int j = 0; j < height; j++)
                        {
                            int ax = x + i;
                            int ay = y + j;
                            if (tiles[ax, ay] == null || tiles[ax, ay].tileset==null || tiles[ax, ay].tile != 3 || tiles[ax,ay].tileset!=match || tiles[ax,ay].background)
                                stupid = true;
                            if (stupid)
                                break;
                        }
                        if (stupid)
                            break;
                    }

                    if (!stupid)
                        spaces.Add(new Rectangle(x, y, width, height));
                }
            }
            return spaces;
        }
        //draws a map from left to right, top to bottom.
        public void Draw(SpriteBatch batch, Rectangle range, Vector2 position,bool clip)
        {
            //determine edge of screen so we can clip
            int left, right, top, bottom;
            // With clip on, the visible tile range comes from the camera's pixel edges divided by
            // 64. Example: a left edge of 130 gives tile 2, and the loop starts one tile earlier,
            // at 1, to cover partial tiles. With clip off, the whole grid is drawn.
            if(clip)
            {
            left=(int)Math.Floor(Global.gameState.camera.Left / 64.0);
            right=(int)Math.Ceiling(Global.gameState.camera.Right / 64.0);
            top=(int)Math.Floor(Global.gameState.camera.Top/64.0);
            bottom = (int)Math.Ceiling(Global.gameState.camera.Bottom / 64.0);
            }
            else
            {
                left = 0;
                right = width-1;
                top = 0;
                bottom = height - 1;
            }

            // Both ends are clamped to the grid, so a camera past the map edge never reads outside
            // the tiles array.
            for (int x = Math.Max(0,left-1); x <=Math.Min(width-1,right); x++)
                for (int y = Math.Max(0,top-1); y <=Math.Min(height-1,bottom); y++)
                    if (tiles[x, y] != null)
                        tiles[x, y].Draw(batch, position + new Vector2(64 * x, 64 * y), 1.0f, MapManager.background.TileAmbientColor);

            // Decals and foreground images are drawn after the tiles, so they appear over them.
            foreach (Decal d in decals)
                d.Draw(batch);

            foreach (ImageObject i in imageForeground)
                i.Draw(batch);
        }


        /// <summary>
        /// Uses the same camera clipping as Draw, always on, but reads the background group. It
        /// then draws decals and background images.
        /// </summary>
        public void DrawBackground(SpriteBatch batch, Rectangle range, Vector2 position)
        {
            //determine edge of screen so we can clip
            int left = (int)Math.Floor(Global.gameState.camera.Left / 64.0);
            int right = (int)Math.Ceiling(Global.gameState.camera.Right / 64.0);
            int top = (int)Math.Floor(Global.gameState.camera.Top / 64.0);
            int bottom = (int)Math.Ceiling(Global.gameState.camera.Bottom / 64.0);

            // Starts one tile before the camera's first tile and clamps both ends to the map, the
            // same as Draw.
            for (int x = Math.Max(0, left - 1); x <= Math.Min(width - 1, right); x++)
                for (int y = Math.Max(0, top - 1); y <= Math.Min(height - 1, bottom); y++)
                    if (backgroundTiles.GetTileLocal(x,y)!=null)
                        backgroundTiles.GetTileLocal(x,y).Draw(batch, position + new Vector2(64 * x, 64 * y), 1.0f, MapManager.background.TileAmbientColor);

            foreach (Decal d in decals)
                d.Draw(batch);

            foreach (ImageObject i in imageBackground)
                i.Draw(batch);
        }


        /// <summary>
        /// Draws each visible foreground tile through its tileset's DrawTileNormal, using the same
        /// camera clip. Empty cells and tiles with no tileset are skipped.
        /// </summary>
        public void DrawNormal(SpriteBatch batch, Rectangle range, Vector2 position)
        {
            int left = (int)Math.Floor(Global.gameState.camera.Left / 64.0);
            int right = (int)Math.Ceiling(Global.gameState.camera.Right / 64.0);
            int top = (int)Math.Floor(Global.gameState.camera.Top / 64.0);
            int bottom = (int)Math.Ceiling(Global.gameState.camera.Bottom / 64.0);

            for (int x = Math.Max(0, left - 1); x <= Math.Min(width - 1, right); x++)
                for (int y = Math.Max(0, top - 1); y <= Math.Min(height - 1, bottom); y++)
                    if(tiles[x,y]!=null && tiles[x,y].tileset!=null)
                    tiles[x, y].tileset.DrawTileNormal(batch, tiles[x, y].tile, position + new Vector2(64 * x, 64 * y), 1.0f);
        }

        public void DrawFlash(SpriteBatch batch, Rectangle range, Vector2 offset, Color color)
        {
            // The flashed copy is drawn at the range's pixel origin plus offset, so the same flash
            // can be shown shifted from where it was taken.
            flashedTiles.Draw(batch, new Vector2(range.X * 64, range.Y * 64) + offset,Vector2.Zero, 1.0f,color,true);
        }

        /// <summary>
        /// Captures everything solid within a tile range, so the copy can later be moved by
        /// UpdateFlash. Any earlier flash is cleared first. flashed_range is in tiles, and
        /// flashrect is the same area in pixels. Example: range (2,3,4,2) becomes
        /// (128,192,256,128).
        /// </summary>
        public void Flash(Vector2 FLASH_SIZE, Rectangle flashed_range)
        {
            ClearFlash();
            Rectangle flashrect = new Rectangle(flashed_range.X * 64, flashed_range.Y * 64, flashed_range.Width * 64, flashed_range.Height * 64);
            //convert "moving platforms" in the flash region to platforms you can stand on
            flashedPlatforms = new List<FlashedPlatform>();

            foreach (MovingPlatform m in movingPlatforms)
            {
                // Only platforms whose box touches the flash are copied. The copy is cut to the
                // flashed area, and non-flashable or background tiles are blanked out of it.
                Rectangle box = m.getBox();
                if (box.Intersects(flashrect))
                {
                    TileGroup g = m.shape.Intersection(flashrect);
                    //group should now be a tilegroup in the shape of m, but only as big as the flashed region
                    //now remove all the unflashable tiles in it.
                    for (int x = 0; x < g.Width; x++)
                        for (int y = 0; y < g.Height; y++)
                            if (g.GetTileLocal(x, y).tileset != null)
                                if (!g.GetTileLocal(x,y).tileset.flashable || g.GetTileLocal(x,y).background)
                                    g.SetTileLocal(x, y, new Tile(null));
                    g.UpdateGroup();


                    // The platform's position is stored with the copied shape, so the piece keeps
                    // its place in the world.
                    flashedPlatforms.Add(new FlashedPlatform(g, m.position));
                }
            }

            //make triangles in the flash area from existing solid triangles in the flash area.
            List<Triangle> triangles_new = new List<Triangle>();
            // Each static triangle that overlaps the flash is deep-copied, so moving the copy
            // leaves the original in place. Copies are made for the flashed triangles already in
            // the list too, since the loop reads the whole list.
            foreach (CollisionTriangle c in triangles)
                if (c.triangle.fullRectangle().Intersects(flashrect))
                {
                    Rectangle isect = Rectangle.Intersect(c.triangle.fullRectangle(), flashrect);

                    bool add = true;

                    // A slope that rounds to 2 is copied only if at least half its height is
                    // inside the flash. Example: a 64x128 triangle with 50 pixels flashed is
                    // skipped. A shallow slope, below 0.6, needs half its width inside instead.
                    // Other slopes are always copied.
                    if (Math.Abs((float)Math.Round(c.triangle.slope())) == 2)//can't stand on a triangle with slope == 2, it's too slippery
                    {
                        if (isect.Height < c.triangle.fullRectangle().Height / 2)//can only stand on it for flashed height or above
                            add = false;
                    }
                    else if (Math.Abs(c.triangle.slope()) < .6)
                    {
                        if (isect.Width < c.triangle.fullRectangle().Width / 2)
                        {
                            add = false;
                        }
                    }

                    if (add)
                        triangles_new.Add(c.triangle.deepCopy());
                }

            // Added after the full scan, because the list being scanned cannot change during the
            // loop. Each copy is marked as flashed.
            foreach (Triangle t in triangles_new)
                triangles.Add(new CollisionTriangle(t, true));

            //make flashed tiles from the flashable tiles within the flashed range
            flashedTiles.Clear();
            // The group's position is stored in tiles. UpdateFlash turns it into pixels plus the
            // offset.
            flashedTiles.SetPosition(new Vector2(flashed_range.X, flashed_range.Y));
            // The range is clamped to the map. Each flashable foreground tile gets a fresh Tile
            // with the same tileset and auto flag, placed at its map coordinates.
            for (int x = Math.Max(0,flashed_range.Left); x < Math.Min(width,flashed_range.Right); x++)
                for (int y = Math.Max(0,flashed_range.Top); y < Math.Min(height,flashed_range.Bottom); y++)
                    if (tiles[x,y]!=null && tiles[x,y].tileset!=null && tiles[x,y].tileset.flashable && !tiles[x,y].background)
                    {
                        Tile newTile = new Tile(tiles[x, y].tileset);
                        newTile.auto = tiles[x, y].auto;
                            flashedTiles.SetTile(x, y, newTile);
                    }
        }

        /// <summary>
        /// Moves every part of the current flash by the same pixel offset: the flashed triangles
        /// past triangleBaseCutoff, each flashed platform piece, and the drawn tile group. This
        /// lets collision and drawing follow the flash together.
        /// </summary>
        public void UpdateFlash(Vector2 flash_offset)
        {
            //this is how we handle flash movement - create a list of triangles that are created during flash, and continuously update their
            //offset.
             for (int i = triangleBaseCutoff; i < triangles.Count; i++)
                triangles[i].triangle.setOffset(flash_offset);

            //same for flashed platforms
            for (int i = 0; i < flashedPlatforms.Count; i++)
                flashedPlatforms[i].offset = flash_offset;

            //and the same for the flash renderables
            flashedTiles.position = new Vector2(flashedTiles.bounds.X * 64, flashedTiles.bounds.Y * 64) + flash_offset;
        }

        /// <summary>
        /// Undoes a flash by emptying the flashed tiles and platform pieces and cutting triangles
        /// back to those from Load. It is safe to call when no flash exists.
        /// </summary>
        public void ClearFlash()
        {
            flashedTiles.Clear();
            flashedPlatforms.Clear();
            triangles.RemoveRange(triangleBaseCutoff, triangles.Count - triangleBaseCutoff);
        }

        public bool GetPlayerInExit()
        {
            // Without a door zone, the exit is a strip 2 pixels wide and 128 tall, standing on
            // playerEnd. The player's bounds must cross it.
            if (playerEndShape == null)
                return new Rectangle((int)playerEnd.X, (int)playerEnd.Y - 128, 2, 128).Intersects(Global.gameState.player.getBounds());
            else
                return playerEndShape.Intersects(Global.gameState.player.getBounds());
        }

        /// <summary>
        /// Rebuilds the per-frame collision rectangles from scratch. It trims back to the static
        /// set, then adds a box for each moving-platform piece at its current position, then adds
        /// the flashed geometry. Call it whenever platforms or the flash have moved.
        /// </summary>
        public void BuildRectangles(Vector2 flash_playerStart, Rectangle flashed_range, Vector2 flash_offset)
        {
            rectangles.RemoveRange(rectangleBaseCutoff, rectangles.Count - rectangleBaseCutoff);

            // Platform pieces past the load-time count are trimmed first, so only the original
            // pieces get boxes.
            colMovingPlatforms.RemoveRange(colMovingPlatformBaseCutoff,colMovingPlatforms.Count-colMovingPlatformBaseCutoff);
            foreach (ColMovingPlatform c in colMovingPlatforms)
                    rectangles.Add(new CollisionRectangle(c.getBox()));


            // A zero flash_playerStart skips all flashed collision, so only the static and
            // platform boxes remain.
            if (flash_playerStart != Vector2.Zero)
            {
                // When illuminated tiles are on, they first filter the flashed tiles and remove
                // flashed platforms, before any boxes are made from them.
                if (illuminatedTiles != null && illuminatedTiles.hasTilesOn())
                {
                    illuminatedTiles.checkForShadowCollision(ref flashedTiles);
                    illuminatedTiles.removeFlashedPlatforms(flashedPlatforms);
                }

                // Flashed tiles are already positioned in pixels by UpdateFlash, so they use a
                // zero offset. Each platform piece is offset by its own stored offset.
                CollisionRectangles(flashedTiles.Rectangles(Vector2.Zero), true, rectangles);
                foreach (FlashedPlatform fp in flashedPlatforms)
                    CollisionRectangles(fp.group.Rectangles(fp.offset), true, rectangles);
            }

        }
        void CollisionRectangles(List<Rectangle> list, bool flashed, List<CollisionRectangle> output)
        {
            // Adds the rectangles in reverse order, each tagged with the flashed flag.
            for (int i = list.Count - 1; i >= 0; i--)
                output.Add(new CollisionRectangle(list[i], flashed));
        }
        /// <summary>
        /// Wraps each rectangle, in reverse order, as a ColFlashAsPlatform in the given output
        /// list.
        /// </summary>
        void CollisionFlashes(List<Rectangle> list, List<ColFlashAsPlatform> output)
        {
            for (int i = list.Count - 1; i >= 0; i--)
                output.Add(new ColFlashAsPlatform(list[i]));
        }


        /// <summary>
        /// Returns the map to its loaded state. Per-frame rectangles and flash copies are removed,
        /// and every moving platform is reset. The static collision data is left untouched.
        /// </summary>
        public void Reset()
        {
            rectangles.RemoveRange(rectangleBaseCutoff, rectangles.Count - rectangleBaseCutoff);

            ClearFlash();
            foreach (MovingPlatform m in movingPlatforms)
                m.reset();
        }

        /// <summary>
        /// Only moving platforms store state in a checkpoint here, so they are the only map objects
        /// restored from one.
        /// </summary>
        public void saveCheckpoint(Checkpoint checkpoint)
        {
            for (int i = 0; i < movingPlatforms.Count; i++)
                movingPlatforms[i].saveCheckpoint(checkpoint);
        }

        public void loadCheckpoint(Checkpoint checkpoint)
        {
            // Resets first, so flash copies and per-frame boxes are gone before the platforms take
            // their saved state.
            Reset();
            for (int i = 0; i < movingPlatforms.Count; i++)
                movingPlatforms[i].loadCheckpoint(checkpoint);
        }
    }
}
