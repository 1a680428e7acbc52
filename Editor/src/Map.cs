/*
 * Holds the level being edited: its tile grid, placed objects, theme and background layers. Mouse
 * handlers turn screen points into map pixels through the inverse camera, divide by 64 to get tile
 * cells, and then edit tiles or select, drag and link objects. Edits set unsavedChanges, whose
 * setter refreshes the main window title. Loading parses a .cmb file into a CameraObscuraMap,
 * converts each loader object to an editor object, indexes waypoints and button targets in
 * LoadAide, and then settles references. Saving numbers them in SaveAide, has each object extract
 * its references, and writes the loader map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BackgroundImporter;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Steamworks;
using MapLoader;
using Tilesets;

namespace Editor
{
    public class Map
    {
        private Vector2 mbackgroundoffset;

        /// <summary>
        /// Once the background form is constructed, the getter returns that form's live offset, so
        /// edits there take effect without being copied back. Otherwise it returns the last value
        /// assigned. The setter always writes the stored field, and the getter ignores that field
        /// while the form is up.
        /// </summary>
        public Vector2 backgroundOffset
        {
            get
            {
                if (MainForm.instance.bgform != null && MainForm.instance.bgform.Constructed)
                    return new Vector2((float)MainForm.instance.bgform.OffsetX, (float)MainForm.instance.bgform.OffsetY);
                else
                    return mbackgroundoffset;
            }
            set
            {
                mbackgroundoffset = value;
            }
        }

        private List<StripInstance> mbackground;

        /// <summary>
        /// While the background form is constructed, this reads that form's layers; otherwise it
        /// reads the stored list. SaveMapNative therefore saves whatever the form currently shows.
        /// </summary>
        public List<StripInstance> background
        {
            get
            {
                if (MainForm.instance.bgform != null && MainForm.instance.bgform.Constructed)
                    return MainForm.instance.bgform.Layers;
                else
                    return mbackground;
            }
            // Also pushes the layers to the theme background, so assigning here changes what is
            // drawn, not just the stored list; as in the game, no layers show the theme's defaults.
            set
            {
                mbackground = value;
                if (value != null)
                    ThemeManager.background.SetLayers(value);
                else
                    ThemeManager.background.SetDefaultLayers();
            }
        }

        public TileGroup tiles;
        public string filename;
        private string mtheme = "default";
        /// <summary>
        /// Assigning a theme switches ThemeManager at once. LoadMapNative relies on this when it
        /// checks the loaded layers against the new theme's strips.
        /// </summary>
        public string theme
        {
            get { return mtheme; }
            set { mtheme = value; ThemeManager.SetTheme(value, true); }
        }
        private bool mUnsavedChanges;
        /// <summary>
        /// The setter also passes filename to the window title. Code that sets filename should do
        /// so before setting this flag, or the title will show the old name.
        /// </summary>
        public bool unsavedChanges
        {
            get { return mUnsavedChanges;; }
            set
            {
                mUnsavedChanges = value;
                MainForm.instance.UpdateWindowTitle(filename, value);
            }
        }
        public int Width { get { return tiles.Width; } }
        public int Height { get { return tiles.Height; } }
        /// <summary>
        /// Bounds is measured in tile cells, not pixels. Object positions are tile coordinates too,
        /// so AddObjectAt can test them against it directly.
        /// </summary>
        public Rectangle Bounds { get { return new Rectangle(0, 0, this.Width, this.Height); } }

        private List<MapObject> objects;
        /// <summary>
        /// grabbedObject is the object being dragged between ClickObject and ClickReleaseObject.
        /// grabbedPosition is the cell offset of the click inside that object; keeping it stops the
        /// object from jumping so that its origin sits under the cursor.
        /// </summary>
        private MapObject grabbedObject;
        private Point grabbedPosition;
        public MapObject selectedObject;

        /// <summary>
        /// The background setter runs here as well, pushing the theme's default layers to the
        /// renderer.
        /// </summary>
        public Map(Vector2 size)
        {
            tiles = new TileGroup(size, Global.TILESIZEX, Global.TILESIZEY, null);
            objects = new List<MapObject>();
            background = ThemeManager.background.defaultlayers;
        }

        /// <summary>
        /// Matches by runtime type with is, so subclasses of t match too. The result is a new list,
        /// so callers can change it without touching the map's own list.
        /// </summary>
        public List<MapObject> GetObjectsOfType<t>()
        {
            List<MapObject> output = new List<MapObject>();
            foreach(MapObject obj in objects)
            {
                if (obj is t)
                    output.Add(obj);
            }
            return output;
        }

        /// <summary>
        /// Draw order sets the layering: background, then tiles, then objects. The selection
        /// highlight is drawn last, even when objects are hidden. The background covers Width*64 by
        /// Height*64 pixels; a 20x10 map, for example, covers 1280x640.
        /// </summary>
        public void Draw(SpriteBatch batch)
        {
            ThemeManager.background.SetOffset(this.backgroundOffset);
            if (MainForm.instance.ShowBackground)
                ThemeManager.background.Draw(batch, new Rectangle(0, 0, Width * 64, Height * 64), new Rectangle(0, 0, Width * 64, Height * 64), false, Pass.COLOR);
            if (MainForm.instance.ShowTiles)
                tiles.Draw(batch);
            if (MainForm.instance.ShowObjects)
            {
                foreach (MapObject obj in objects)
                {
                    obj.Draw(batch);
                }
            }
            if (selectedObject != null)
                selectedObject.DrawSelected(batch);
        }

        /// <summary>
        /// adjust is in tiles. Crop resizes the grid to it, the bounds are rebased to 0,0, and
        /// every object shifts by -adjust.X, -adjust.Y so it stays over the same tiles. For
        /// example, adjust at (2,1) moves an object at (5,5) to (3,4).
        /// </summary>
        public void ChangeSize(Rectangle adjust)
        {
            tiles.Crop(adjust);
            tiles.bounds.X = 0;
            tiles.bounds.Y = 0;
            foreach (MapObject obj in objects)
            {
                obj.Move(new Vector2(obj.Position.X - adjust.X, obj.Position.Y - adjust.Y));
            }
            unsavedChanges = true;
        }

        /// <summary>
        /// Runs on every mouse-held event and paints or erases one cell. It writes into the
        /// selected shape object's own tile group if a shape is selected, and into the map grid
        /// otherwise.
        /// </summary>
        public bool ClickHeld(MouseEventArgs e)
        {
            bool changed = false;
            TileGroup target = null;
            Vector2 offset = Vector2.Zero;
            if (selectedObject is ShapeObject)
            {
                target = ((ShapeObject)selectedObject).shape;
            }
            else
                target = tiles;

            // Screen to map pixels through the inverse camera, then divided by 64 to get a tile
            // cell, rounded down so clicks left of or above the map stay outside it.
            int localx = (int)Math.Floor(ConvertToMap(new Vector2(e.X, e.Y)).X / 64.0f);
            int localy = (int)Math.Floor(ConvertToMap(new Vector2(e.X, e.Y)).Y / 64.0f);
            // Only cells inside the map grid are edited. For example, map pixel (130, -5) gives
            // cell (2, -1) because of the floor, so that click is ignored.
            if (localx >= 0 && localy >= 0 && localx < Width && localy < Height)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // The left button paints with the current tileset, Global.triangleDir, and the
                    // state of the background checkbox.
                    target.SetTile(localx, localy, new Tile(e.Button == MouseButtons.Left ? ThemeManager.currentTileset : ThemeManager.emptyTileset, Global.triangleDir, MainForm.instance.backgroundCheckBox.Checked));
                    changed = true;
                }
                else if (e.Button == MouseButtons.Right)
                {
                    // The right button clears the cell by setting a tile built from null.
                    target.SetTile(localx, localy, new Tile(null));
                    changed = true;
                }

                if (changed)
                {
                    // After each edit a shape's group is cropped to its painted content; the map
                    // grid keeps its size.
                    if (target != tiles)
                        target.CropToContent();
                    // Refreshes the 5x5 block around the edited cell so that neighbours up to two
                    // cells away can update their look. For an edit at (5,5) this covers cells 3
                    // to 7 on each axis; near the edges these indices fall outside the grid.
                    for (int x = -2; x <= 2; x++)
                    {
                        for (int y = -2; y <= 2; y++)
                        {
                            target.UpdateTile(localx + x, localy + y);
                        }
                    }
                }
            }
            // This only ever raises the dirty flag, never clears it. The setter still runs, so the
            // title is refreshed even when nothing changed.
            unsavedChanges = unsavedChanges ? true : changed;
            return changed;
        }

        /// <summary>
        /// Flood fills from a cell with the current tileset, in the selected shape if there is one
        /// and in the map grid otherwise. inputX and inputY go to FloodFill unconverted, and the
        /// map is marked dirty whether or not any cell changed.
        /// </summary>
        public void Flood(int inputX, int inputY)
        {
            TileGroup target = null;
            Vector2 offset = Vector2.Zero;
            if (selectedObject is ShapeObject)
            {
                offset = new Vector2(selectedObject.Position.X * 64, selectedObject.Position.Y * 64);
                target = ((ShapeObject)selectedObject).shape;
            }
            else
                target = tiles;
            target.FloodFill(new Tile(ThemeManager.currentTileset, Global.triangleDir, MainForm.instance.backgroundCheckBox.Checked), inputX, inputY);
            unsavedChanges = true;
        }

        /// <summary>
        /// Places the object at the tile under the view's top-left corner. viewoffset is negated
        /// and divided by 64, so a view offset of (-640, -128) puts the object at (10, 2).
        /// </summary>
        public MapObject AddObject(MapObject obj)
        {
            if (obj == null)
                return null;
            unsavedChanges = true;
            return AddObjectAt(obj, new Vector2(-Game1.viewoffset.X / 64.0f, -Game1.viewoffset.Y / 64.0f));
        }

        /// <summary>
        /// Moves the object first, then keeps it only if its position lies inside the tile bounds;
        /// otherwise it returns null. The dirty flag is already set either way. ClickObject checks
        /// this null result when it creates waypoints.
        /// </summary>
        public MapObject AddObjectAt(MapObject obj, Vector2 pos)
        {
            if (obj == null)
                return null;
            unsavedChanges = true;
            obj.Move(pos);
            if (Bounds.Contains(obj.Position))
            {
                objects.Add(obj);
                return obj;
            }
            return null;
        }

        /// <summary>
        /// Drags the grabbed object so the clicked cell stays under the cursor: the new origin is
        /// the cursor cell minus grabbedPosition. For example, grabbed at offset (1,0) with the
        /// cursor on (7,3), the object moves to (6,3). The move is skipped when the origin is
        /// unchanged, so changed reports only real moves.
        /// </summary>
        public bool ClickHeldObject(MouseEventArgs e)
        {
            bool changed = false;
            int x = (int)(ConvertToMap(new Vector2(e.X, e.Y)).X / 64.0f);
            int y = (int)(ConvertToMap(new Vector2(e.X, e.Y)).Y / 64.0f);
            if (grabbedObject != null)
            {
                Vector2 old = new Vector2(grabbedObject.Position.X, grabbedObject.Position.Y);
                Vector2 newVec = new Vector2(x - grabbedPosition.X, y - grabbedPosition.Y);
                if (old != newVec)
                {
                    grabbedObject.Move(newVec);
                    changed = true;
                }
            }
            unsavedChanges = unsavedChanges ? true : changed;
            return changed;
        }

        /// <summary>
        /// Ends a drag. An object whose position is outside the tile grid when released is removed
        /// from the map, so dragging an object off the grid deletes it.
        /// </summary>
        public bool ClickReleaseObject(MouseEventArgs e)
        {
            bool changed = false;
            if (grabbedObject != null && !tiles.bounds.Contains(grabbedObject.Position))
            {
                objects.Remove(grabbedObject);
                changed = true;
            }
            grabbedObject = null;
            unsavedChanges = unsavedChanges ? true : changed;
            return changed;
        }

        /// <summary>
        /// Hit-tests every object at the clicked cell. When objects overlap, the last one in the
        /// list wins, because the loop keeps overwriting its choice. If a link mode is pending in
        /// Global, the object hit becomes the end of the link instead of the selection, the
        /// previous selection is restored, and the mode is cleared.
        /// </summary>
        public bool ClickObject(MouseEventArgs e)
        {
            MapObject oldObject = this.selectedObject;
            bool changed = false;
            int x = (int)(ConvertToMap(new Vector2(e.X, e.Y)).X / 64.0f);
            int y = (int)(ConvertToMap(new Vector2(e.X, e.Y)).Y / 64.0f);
            grabbedObject = null;
            selectedObject = null;
            foreach (MapObject obj in objects)
            {
                if (obj.Contains(new Point(x, y)))
                {
                    grabbedObject = obj;
                    grabbedPosition = new Point(x - obj.Position.X, y - obj.Position.Y);
                    selectedObject = obj;
                }
            }
            // settingTarget links a platform to its first waypoint, a waypoint to its next one, or
            // a button to a target. settingTarget2 attaches a button to a moving platform; both
            // can be handled on the same click.
            if (Global.settingTarget != null || Global.settingTarget2 != null)
            {
                MapObject newobj = selectedObject;
                selectedObject = oldObject;
                if (Global.settingTarget is MovingPlatformObject)
                {
                    if (newobj != null && newobj is MovingPlatformWaypoint)
                    {
                        ((MovingPlatformObject)Global.settingTarget).first = (MovingPlatformWaypoint)newobj;
                        changed = true;
                    }
                    else if (((MovingPlatformObject)Global.settingTarget).first == null)
                    {
                        // If the click does not hit a waypoint and the platform has no first
                        // waypoint yet, a new waypoint is created at the clicked cell and
                        // selected. Off the map AddObjectAt returns null, so first stays null.
                        selectedObject = AddObjectAt(new MovingPlatformWaypoint(Vector2.Zero), new Vector2(x, y));
                        ((MovingPlatformObject)Global.settingTarget).first = (MovingPlatformWaypoint)selectedObject;
                        changed = true;
                    }
                }
                else if (Global.settingTarget is MovingPlatformWaypoint)
                {
                    if (newobj != null && newobj is MovingPlatformWaypoint)
                    {
                        ((MovingPlatformWaypoint)Global.settingTarget).next = (MovingPlatformWaypoint)newobj;
                        changed = true;
                    }
                    else if (((MovingPlatformWaypoint)Global.settingTarget).next == null)
                    {
                        // The new waypoint copies the current waypoint's velocity, so a chain
                        // keeps its speed until it is edited.
                        int velocity = ((MovingPlatformWaypoint)Global.settingTarget).velocity;
                        selectedObject = AddObjectAt(new MovingPlatformWaypoint(Vector2.Zero), new Vector2(x, y));
                        // Outside the map nothing is added.
                        if (selectedObject != null)
                            ((MovingPlatformWaypoint)selectedObject).velocity = velocity;
                        ((MovingPlatformWaypoint)Global.settingTarget).next = (MovingPlatformWaypoint)selectedObject;
                        changed = true;
                    }
                }
                else if (Global.settingTarget is ButtonObject)
                {
                    // A button gains a target only when an existing ButtonTarget is clicked;
                    // clicking empty space adds nothing.
                    if (newobj != null && newobj is ButtonTarget)
                    {
                        ((ButtonObject)Global.settingTarget).addButtonTarget((ButtonTarget)newobj);
                        changed = true;
                    }
                }
                if (Global.settingTarget2 is ButtonObject)
                {
                    if (newobj != null && newobj is MovingPlatformObject)
                    {
                        ((ButtonObject)Global.settingTarget2).attachedTo = (MovingPlatformObject)(newobj);
                        changed = true;
                    }
                }
                // Both link modes end after one click whether or not a link was made, and that
                // click always counts as a change.
                Global.settingTarget = null;
                Global.settingTarget2 = null;
                changed = true;
            }
            // Remove mode unlinks the clicked target from the pending button. Like link mode, it
            // restores the earlier selection and ends after one click.
            if (Global.removingTarget != null)
            {
                MapObject newobj = selectedObject;
                selectedObject = oldObject;
                if (newobj != null)
                {
                    if (Global.removingTarget is ButtonObject)
                    {
                        if (newobj is ButtonTarget)
                        {
                            ((ButtonObject)Global.removingTarget).removeButtonTarget((ButtonTarget)newobj);
                            changed = true;
                        }
                    }
                }
                Global.removingTarget = null;
            }
            unsavedChanges = unsavedChanges ? true : changed;
            return changed;
        }

        /// <summary>
        /// Removes the selected object, clears the grab and the selection, and tells the form that
        /// nothing is selected. Links that other objects hold to it are not changed here.
        /// </summary>
        public bool DeleteObject()
        {
            if (selectedObject != null)
            {
                unsavedChanges = true;
                objects.Remove(selectedObject);
                selectedObject = null;
                grabbedObject = null;
                MainForm.instance.ObjectSelected(null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets to an empty map of the given size: it clears the selection and pending link
        /// modes, forgets the filename, and switches to the common interior theme with its default
        /// background. unsavedChanges is set both before and after filename is nulled, so the last
        /// title refresh sees no file.
        /// </summary>
        public void New(Vector2 size)
        {
            unsavedChanges = false;
            selectedObject = null;
            Global.settingTarget = null;
            Global.settingTarget2 = null;
            Global.removingTarget = null;
            MainForm.instance.ObjectSelected(null);
            filename = null;
            unsavedChanges = false;
            this.backgroundOffset = Vector2.Zero;
            theme = "common interior";
            ThemeManager.background.SetDefaultLayers();
            background = ThemeManager.background.defaultlayers;
            this.tiles = new TileGroup(size, Global.TILESIZEX, Global.TILESIZEY, null);
            this.objects = new List<MapObject>();
        }

        /// <summary>
        /// Clears the selection and pending link targets first, then returns the total count that
        /// each object's RemoveOrphans reports.
        /// </summary>
        public int RemoveOrphans()
        {
            selectedObject = null;
            Global.settingTarget = null;
            Global.settingTarget2 = null;
            int count = 0;
            foreach (MapObject obj in objects)
            {
                count += obj.RemoveOrphans();
            }
            return count;
        }

        /// <summary>
        /// An object counts as an orphan when it is not in this map's list. Null is never an
        /// orphan, so an unset link is not counted.
        /// </summary>
        public bool IsOrphan(MapObject obj)
        { 
            if(obj!=null)
                return !objects.Contains(obj);
            return false;
        }

        /// <summary>
        /// Only .cmb files are loaded, matched case-insensitively on the text after the last dot; a
        /// name with no dot is compared whole. Any other ending shows an error and leaves the
        /// current tiles and objects in place.
        /// </summary>
        public void LoadMap(string map)
        {
            unsavedChanges = false;
            selectedObject = null;
            Global.settingTarget = null;
            Global.settingTarget2 = null;
            Global.removingTarget = null;
            MainForm.instance.ObjectSelected(null);
            string[] splits = map.ToLower().Split('.');
            string ending = splits[splits.Length - 1];

            if (ending == "cmb")
            {
                LoadMapNative(map);
            } 
            else
            {
                MessageBox.Show("Urecognized file type.", "Error", MessageBoxButtons.OK);
            }
            // After loading, the user is asked about shape objects that have no tiles. Yes crops
            // each to its content, No removes them from the map, and any other answer leaves them
            // as they are.
            List<ShapeObject> deletelist = new List<ShapeObject>();
            foreach (MapObject obj in objects)
            {
                if (obj is ShapeObject && !((ShapeObject)obj).HasTiles())
                    deletelist.Add((ShapeObject)obj);
            }
            if (deletelist.Count > 0)
            {
                EmptyObjectsDialog dialog = new EmptyObjectsDialog();
                DialogResult result = dialog.ShowDialog();
                dialog.Dispose();
                switch (result)
                {
                    case DialogResult.Yes:
                        foreach (ShapeObject obj in deletelist)
                        {
                            obj.CropToContent();
                        }
                        break;
                    case DialogResult.No:
                        foreach (MapObject obj in deletelist)
                        {
                            objects.Remove(obj);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The order of steps matters. The theme is set before the background layers are checked,
        /// so strip names are compared against the new theme. Waypoints and targets are indexed in
        /// LoadAide before SettleReferences runs on each object.
        /// </summary>
        public void LoadMapNative(string filename)
        {
            Global.Log("start LoadMapNative - param'" + filename + "'");
            this.filename = filename;
            unsavedChanges = false;
            LoadAide.Clear();
            tiles.Clear();
            objects.Clear();

            CameraObscuraMap map;
            // The reader is disposed as soon as the map is parsed. If the file is missing or
            // unreadable, the exception leaves this method after the tiles and objects have
            // already been cleared.
            using (BinaryReader reader = new BinaryReader(new FileStream(filename, FileMode.Open)))
                map = new CameraObscuraMap(reader);

            theme = map.theme;
            backgroundOffset = map.backgroundOffset;
            
            // Starts true, so a map without background layers (null) also prompts the user. It
            // becomes false only when every saved layer names a strip of the current theme.
            bool resetBackgroundFlag = true;
            background = map.background;
            if (background != null)
            {
                resetBackgroundFlag = false;
                foreach (StripInstance inst in background)
                {
                    bool found = false;
                    foreach (Strip strip in ThemeManager.background.strips)
                    {
                        if (strip.name == inst.baseStrip)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        resetBackgroundFlag = true;
                        break;
                    }
                }
            }
            if (resetBackgroundFlag)
            {
                // Yes replaces the layers with new instances of the theme defaults, built from
                // each default's base strip and repeaty. No keeps the loaded layers.
                if (MessageBox.Show("The map has background layers that were not found in its theme. Use default background layers instead?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    background = new System.Collections.Generic.List<BackgroundImporter.StripInstance>();
                    foreach (StripInstance layer in ThemeManager.background.defaultlayers)
                    {
                        background.Add(new StripInstance(layer.baseStrip, layer.repeaty));
                    }
                }
            }
            // Copies the tiles, then turns each tile's saved tileset index back into a tileset;
            // SaveMapNative does the reverse.
            tiles.CopyFrom(map.tiles);
            tiles.LoadTilesetsFromIndex();
            
            // Each loader object becomes its editor counterpart through this chain of is checks. A
            // loader type that is not listed here is not added.
            foreach (MapLoader.MapObject obj in map.objects)
            {
                if (obj is MapLoader.DoorObject)
                    objects.Add(new DoorObject(obj));
                else if (obj is MapLoader.EnemyObject)
                    objects.Add(new EnemyObject(obj));
                else if (obj is MapLoader.PopupTrigger)
                    objects.Add(new PopupTrigger(obj));
                else if (obj is MapLoader.ButtonObject)
                    objects.Add(new ButtonObject(obj));
                else if (obj is MapLoader.MovingPlatformObject)
                    objects.Add(new MovingPlatformObject(obj));
                else if (obj is MapLoader.MovingPlatformWaypoint)
                    objects.Add(new MovingPlatformWaypoint(obj));
                else if (obj is MapLoader.LightZone)
                    objects.Add(new LightZone(obj));
                else if (obj is MapLoader.SpawnerObject)
                    objects.Add(new SpawnerObject(obj));
                else if (obj is MapLoader.CheckpointObject)
                    objects.Add(new CheckpointObject(obj));
                else if (obj is MapLoader.DoorZoneObject)
                    objects.Add(new DoorZoneObject(obj));
                else if (obj is MapLoader.AIWaypointObject)
                    objects.Add(new AIWaypointObject(obj));
                else if (obj is MapLoader.ImageObject)
                    objects.Add(new ImageObject(obj));
            }
            // Waypoints are added with Dictionary.Add, which throws on a duplicate number.
            // Duplicate button-target numbers below only warn once and keep the first target with
            // that number.
            foreach (MapObject obj in objects)
            {
                if (obj is MovingPlatformWaypoint)
                    LoadAide.waypoints.Add(((MovingPlatformWaypoint)obj).thisN, (MovingPlatformWaypoint)obj);
            }
            bool warnedDuplicate = false;
            foreach (MapObject obj in objects)
            {
                if (obj is ButtonTarget)
                {
                    if (LoadAide.targets.ContainsKey(((ButtonTarget)obj).GetThisN()))
                    {
                        if (!warnedDuplicate)
                        {
                            warnedDuplicate = true;
                            MessageBox.Show("Multiple button targets with the same key were loaded. Verify that all button connections loaded correctly", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    else
                    {
                        LoadAide.targets.Add(((ButtonTarget)obj).GetThisN(), (ButtonTarget)obj);
                    }
                }
            }
            foreach (MapObject obj in objects)
            {
                obj.SettleReferences();
            }
            Global.Log("end LoadMapNative - param'" + filename + "'");
        }

        /// <summary>
        /// Numbers the tiles and cross-references, then writes the file. Each tile records its
        /// tileset's index. Waypoints and button targets are numbered from 1 in list order in
        /// SaveAide, so three waypoints A, B and C get 1, 2 and 3, and GetIndex's 0 is left for no
        /// link. Each object extracts its references before it is converted.
        /// </summary>
        public void SaveMapNative(string filename)
        {
            MapLoader.CameraObscuraMap map = new MapLoader.CameraObscuraMap();

            SaveAide.Clear();
            // Writes the index into the live tiles returned by GetTileLocal, so the map being
            // edited carries the indices as well.
            for (int i = 0; i < Width; i++)
            {
                for (int j = 0; j < Height; j++)
                {
                    if (tiles.GetTileLocal(i, j) != null)
                        tiles.GetTileLocal(i, j).tilesetIndex = TilesetManager.GetTilesetIndex(tiles.GetTileLocal(i, j).tileset);
                }
            }

            map.theme = this.theme;
            map.backgroundOffset = this.backgroundOffset;
            map.background = this.background;
            map.width = this.tiles.Width;
            map.height = this.tiles.Height;
            map.tiles = this.tiles;
            int number = 0;
            foreach (MapObject obj in objects)
            {
                if (obj is MovingPlatformWaypoint)
                {
                    number++;
                    SaveAide.waypoints.Add((MovingPlatformWaypoint)obj, number);
                }
            }
            number = 0;
            foreach (MapObject obj in objects)
            {
                if (obj is ButtonTarget)
                {
                    number++;
                    SaveAide.targets.Add((ButtonTarget)obj, number);
                }
            }

            map.objects = new System.Collections.Generic.List<MapLoader.MapObject>();
            foreach (MapObject obj in objects)
            {
                obj.ExtractReferences();
                map.objects.Add(obj.GetLoaderObject());
            }
            // Creates a missing parent folder. A bare file name has an empty directory part and is
            // written to the working directory.
            string directory = Path.GetDirectoryName(filename);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                Directory.CreateDirectory(directory);
            BinaryWriter writer = new BinaryWriter(new FileStream(filename, FileMode.Create));
            // The filename is set before writing, so the title shows the file even if writing then
            // fails; unsaved changes are cleared only once the map is written.
            this.filename = filename; //tentatively set the map's filename
            try
            {
                map.Save(writer);
            }
            finally
            {
                writer.Close();
            }
            unsavedChanges = false;
            
            // Reached only if Save did not throw; each such save sets the custom-level achievement
            // through Steam user stats and stores it.
            Steamworks.SteamUserStats.SetAchievement("CREATE_CUSTOM_LEVEL");
            Steamworks.SteamUserStats.StoreStats();
        }

        /// <summary>
        /// Maps map pixels to screen pixels through the camera matrix. ConvertToMap applies the
        /// inverse of the same matrix, so the two convert back and forth.
        /// </summary>
        public static Vector2 ConvertToScreen(Vector2 map)
        {
            return Vector2.Transform(map, Game1.cameraMatrix);
        }

        public static Vector2 ConvertToMap(Vector2 screen)
        {
            return Vector2.Transform(screen, Matrix.Invert(Game1.cameraMatrix));
        }
    }
}
