/*
 * Each test drives the editor window that EditorHost opens once, working on the single shared
 * Global map, and shares the "editor" collection so that xUnit runs these tests one at a time.
 * xUnit builds a new instance for every test, so the constructor resets that map to an empty 20 by
 * 12 before each one. The tests act as a user would: they send mouse events in view coordinates,
 * add objects by their menu names, and answer modal dialogs from a timer that scans the open
 * forms. They then check the result through the saved .cmb file as MapLoader reads it, through the
 * editor's own objects, through files that a separate photoproc process writes, or through the
 * registry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Editor;
using MapLoader;
using Microsoft.Xna.Framework;
using Tilesets;
using Xunit;
using ButtonObject = Editor.ButtonObject;
using DoorObject = Editor.DoorObject;
using MapObject = Editor.MapObject;
using MovingPlatformObject = Editor.MovingPlatformObject;
using MovingPlatformWaypoint = Editor.MovingPlatformWaypoint;
using PopupTrigger = Editor.PopupTrigger;

namespace EditorTests
{
    /// <summary>
    /// This collection is defined with DisableParallelization in EditorHost.cs, so these tests
    /// never run at the same time as MapTests or as each other. That matters because every test
    /// mutates the same map and the same globals.
    /// </summary>
    [Collection("editor")]
    public class EditorJobTests
    {
        /// <summary>
        /// This is the same Map object in every test, not a copy, so anything a test leaves on it
        /// is reset only by the New call below.
        /// </summary>
        Map map;

        public EditorJobTests()
        {
            // Only the first call creates and shows the form; every later call returns the
            // existing one.
            EditorHost.Start();
            map = Global.gameProperties.map;
            // The 20 by 12 size is what the first test expects back from the saved file (width
            // 20). New also clears the objects, the theme and the file name, as
            // NewMapIsEmptyWithTheDefaultTheme checks.
            map.New(new Vector2(20, 12));
        }

        /// <summary>A mouse event over the middle of a map cell, as the view reports it.</summary>
        static MouseEventArgs At(int x, int y, MouseButtons button = MouseButtons.Left)
        {
            // Cells are 64 pixels square, so the middle of cell (4, 10) is map point (4*64+32,
            // 10*64+32) = (288, 672). ConvertToScreen then turns that point into the coordinates
            // the view's mouse handlers receive.
            Vector2 screen = Map.ConvertToScreen(new Vector2(x * 64 + 32, y * 64 + 32));
            // This is a single click with no wheel delta. Right clicks are made by passing
            // MouseButtons.Right.
            return new MouseEventArgs(button, 1, (int)screen.X, (int)screen.Y, 0);
        }

        static T Add<T>(string name, int x, int y) where T : MapObject
        {
            // The cast throws InvalidCastException if the name gives an object of another type, so
            // a wrong name fails the test at this line rather than later.
            return (T)Global.gameProperties.map.AddObjectAt(MapObject.GetObject(name), new Vector2(x, y));
        }

        static string TempPath(string name)
        {
            // Each call puts the file in its own new folder named from a 32-hex-digit GUID, so
            // runs and tests never share files. The folder is not created here.
            return Path.Combine(Path.GetTempPath(), "editortest" + Guid.NewGuid().ToString("N"), name);
        }

        /// <summary>Saves the file and opens it in the editor, answering No to the dialog that question picks out once it is up.</summary>
        void OpenAnsweringNo(CameraObscuraMap file, Func<Form, bool> question)
        {
            string path = TempPath("opened.cmb");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Disposing the writer flushes the file before LoadMap opens it.
            using (var writer = new BinaryWriter(File.Create(path))) file.Save(writer);
            // A WinForms timer ticks only while this thread pumps messages, which the modal dialog
            // shown during LoadMap does. Setting DialogResult on that dialog then closes it just
            // as clicking No would.
            var answer = new Timer { Interval = 100 };
            answer.Tick += (s, e) =>
            {
                // The open forms are copied into an array first, so a dialog that closes during
                // the loop does not change the collection being enumerated.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    if (question(form)) form.DialogResult = DialogResult.No;
            };
            answer.Start();
            // The timer is disposed even if LoadMap throws, so it cannot go on to answer a dialog
            // in a later test.
            try { map.LoadMap(path); }
            finally { answer.Dispose(); }
        }

        [Fact]
        public void PaintedTilesAndLinkedObjectsSaveAndReadBack()
        {
            // Painting uses the current tileset. "stone" is tileset 1 (MapTests checks this),
            // which is why the saved tiles are expected to have tilesetIndex 1.
            ThemeManager.currentTileset = TilesetManager.GetTileset("stone");
            // Left clicks paint every cell of row 10, from x = 0 to 19, across the whole 20-wide
            // map.
            for (int x = 0; x < 20; x++) map.ClickHeld(At(x, 10));
            // A right click erases, so cell (4, 10) must be saved as null.
            map.ClickHeld(At(4, 10, MouseButtons.Right));
            // While the Background box is ticked, the click paints a background tile. The box is
            // unticked right afterwards, so the rest of the run paints normal tiles again.
            MainForm.instance.backgroundCheckBox.Checked = true;
            map.ClickHeld(At(6, 9));
            MainForm.instance.backgroundCheckBox.Checked = false;

            // Five objects are added in all: two doors, the button, the platform and the waypoint.
            // That is the count checked after reloading.
            Add<DoorObject>("start door", 1, 8);
            Add<DoorObject>("end door", 17, 8);
            var button = Add<ButtonObject>("button", 3, 9);
            var platform = Add<MovingPlatformObject>("moving platform", 8, 6);
            var waypoint = Add<MovingPlatformWaypoint>("moving platform waypoint", 12, 6);
            // Set Target, then a click on the platform; Set First Waypoint, then a click on the waypoint.
            Global.settingTarget = button;
            // With settingTarget set, a click on an object links it to the object held in
            // settingTarget instead of selecting it. The button gains the platform as its target,
            // and the platform gains the waypoint as its first waypoint.
            map.ClickObject(At(8, 6));
            Global.settingTarget = platform;
            map.ClickObject(At(12, 6));
            Assert.Same(platform, button.targets.Single());
            Assert.Same(waypoint, platform.first);

            string file = TempPath("level.cmb");
            map.SaveMapNative(file);
            // A successful native save clears the unsaved-changes flag.
            Assert.False(map.unsavedChanges);

            CameraObscuraMap saved;
            // The file is read back through MapLoader's reader rather than the editor's, so the
            // assertions check the format the loading code sees.
            using (var reader = new BinaryReader(File.OpenRead(file))) saved = new CameraObscuraMap(reader);
            // "common interior" is the theme that New gave the map, since this test never changes
            // it.
            Assert.Equal(("common interior", 20, 12), (saved.theme, saved.width, saved.height));
            // The tile grid is indexed [x][y], matching the painted cells (0, 10), (4, 10) and (6,
            // 9).
            Assert.Equal(1, saved.tiles.tiles[0][10].tilesetIndex);
            Assert.Null(saved.tiles.tiles[4][10]);
            Assert.True(saved.tiles.tiles[6][9].background);
            var savedPlatform = saved.objects.OfType<MapLoader.MovingPlatformObject>().Single();
            // In the file, links are stored as object numbers: the button's target list must hold
            // exactly the platform's thisN, and the platform's firstN must equal the waypoint's
            // thisN.
            Assert.Equal(new[] { savedPlatform.thisN }, saved.objects.OfType<MapLoader.ButtonObject>().Single().targetNumbers);
            Assert.Equal(saved.objects.OfType<MapLoader.MovingPlatformWaypoint>().Single().thisN, savedPlatform.firstN);

            // The map is first replaced with a 5 by 5 one, so a width of 20 afterwards can only
            // come from the loaded file.
            map.New(new Vector2(5, 5));
            map.LoadMapNative(file);
            Assert.Equal((20, 5), (map.Width, map.GetObjectsOfType<MapObject>().Count));
            var loadedButton = map.GetObjectsOfType<MapObject>().OfType<ButtonObject>().Single();
            // After loading, the numbers must have been turned back into references to the loaded
            // platform object itself.
            Assert.Same(map.GetObjectsOfType<MapObject>().OfType<MovingPlatformObject>().Single(), loadedButton.targets.Single());
        }

        [Fact]
        public void NewMapIsEmptyWithTheDefaultTheme()
        {
            // The theme is changed and a door added first, so the assertion below shows that New
            // resets both of them.
            map.theme = "default";
            Add<DoorObject>("start door", 1, 1);
            map.New(new Vector2(30, 20));
            Assert.Equal(("common interior", 30, 20, 0, null), (map.theme, map.Width, map.Height, map.GetObjectsOfType<MapObject>().Count, map.filename));
        }

        [Fact]
        public void OpeningShapesWithoutTilesOffersToRebuildThem()
        {
            // The checkpoint's shape gets one tile, at (0, 0), made as Tile(-1, 0). After
            // answering No to the EmptyObjectsDialog, the map must have no objects left.
            var file = new CameraObscuraMap { theme = "default", width = 4, height = 4, objects = new List<MapLoader.MapObject>(),
                background = new List<BackgroundImporter.StripInstance> { new BackgroundImporter.StripInstance("main", -1) } };
            // The tile group is 4 by 4 cells of 64 pixels with the last argument null, and it is
            // left without any painted tiles.
            file.tiles = new TileGroup(new Vector2(4, 4), 64, 64, null);
            var zone = new MapLoader.CheckpointObject(Vector2.Zero);
            zone.shape.tiles[0][0] = new Tile(-1, 0);
            file.objects.Add(zone);

            // The user answers No (remove them) once the dialog is up.
            OpenAnsweringNo(file, form => form is EmptyObjectsDialog);
            Assert.Empty(map.GetObjectsOfType<MapObject>());
        }

        [Fact]
        public void OpeningAMapWithoutLayersKeepsThemWhenAnsweredNoAndDraws()
        {
            // This file has no background list, so the map keeps null as its background once the
            // Warning question is answered No.
            var file = new CameraObscuraMap { theme = "default", width = 4, height = 4, objects = new List<MapLoader.MapObject>() };
            file.tiles = new TileGroup(new Vector2(4, 4), 64, 64, null);

            // The user answers No (keep the map's own layers) once the question is up.
            OpenAnsweringNo(file, form => form.Text == "Warning");
            Assert.Null(map.background);
            // There is no assertion here: the test fails only if drawing a map with no background
            // throws.
            map.Draw(new Microsoft.Xna.Framework.Graphics.SpriteBatch(null));
        }

        [Fact]
        public void ResizeCropsTilesAndShiftsObjects()
        {
            ThemeManager.currentTileset = TilesetManager.GetTileset("stone");
            map.ClickHeld(At(5, 5));
            var door = Add<DoorObject>("start door", 6, 6);

            // The rectangle is in cells of the old map, and its corner (2, 3) becomes the new
            // origin. The tile painted at (5, 5) moves to (5-2, 5-3) = (3, 2). The door at (6, 6)
            // moves to (4, 3).
            map.ChangeSize(new Rectangle(2, 3, 10, 8));

            Assert.Equal((10, 8), (map.Width, map.Height));
            // A non-null tileset shows that the painted tile survived the crop at its shifted
            // position.
            Assert.NotNull(map.tiles.GetTileLocal(3, 2).tileset);
            Assert.Equal(new Point(4, 3), new Point(door.Position.X, door.Position.Y));
        }

        [Fact]
        public void RemoveOrphansDropsLinksToDeletedObjects()
        {
            var button = Add<ButtonObject>("button", 3, 3);
            var platform = Add<MovingPlatformObject>("moving platform", 8, 6);
            // The platform is deleted while the button still targets it, which leaves a link to an
            // object that is no longer on the map.
            button.addButtonTarget(platform);
            map.selectedObject = platform;
            map.DeleteObject();

            // Exactly one dangling link is expected, and removing it leaves the button with no
            // targets.
            Assert.Equal(1, map.RemoveOrphans());
            Assert.Empty(button.targets);

            // Links gone before a save are not written back with their old numbers.
            var waypoint = Add<MovingPlatformWaypoint>("moving platform waypoint", 5, 5);
            // These stale numbers 2 must not survive ExtractReferences: afterwards the button
            // holds -1 and the waypoint holds 0.
            button.attachedToN = 2;
            waypoint.nextN = 2;
            button.ExtractReferences();
            waypoint.ExtractReferences();
            Assert.Equal((-1, 0), (button.attachedToN, waypoint.nextN));
        }

        [Fact]
        public void WaypointLinksStayInsideTheMap()
        {
            var platform = Add<MovingPlatformObject>("moving platform", 8, 6);
            var first = Add<MovingPlatformWaypoint>("moving platform waypoint", 12, 6);
            // The second waypoint is placed on the same tile as the first, so the chain drawn
            // below has two points at one position.
            var second = Add<MovingPlatformWaypoint>("moving platform waypoint", 12, 6);
            platform.first = first;
            first.next = second;
            // A chain with two waypoints on one tile is drawn when the platform is selected.
            platform.DrawSelected(new Microsoft.Xna.Framework.Graphics.SpriteBatch(null));

            // Link mode: a click outside the map adds no waypoint.
            Global.settingTarget = second;
            try { map.ClickObject(At(-3, -3)); }
            finally { Global.settingTarget = null; }
            Assert.Null(second.next);
            // The count is still the platform and its two waypoints, which shows that no new
            // waypoint was created by the click.
            Assert.Equal(3, map.GetObjectsOfType<MapObject>().Count);
        }

        [Fact]
        public void MapViewGrowsItsBackBufferAndFilesAreAssociated()
        {
            // The service is created with no window handle and a 10 by 10 back buffer. The reset
            // must grow it to the requested 5000 by 4000, and Release balances the AddRef.
            var service = GraphicsDeviceService.AddRef(IntPtr.Zero, 10, 10);
            service.ResetDevice(5000, 4000);
            Assert.Equal(5000, service.GraphicsDevice.PresentationParameters.BackBufferWidth);
            service.Release(false);

            // The key is deleted first, with false meaning no exception if it is missing, so the
            // check below can only pass if AssociateFiles wrote the key in this run.
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree("Software\\Classes\\.cmb", false);
            // The user confirms the closing message once it is up.
            var answer = new Timer { Interval = 100 };
            answer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    if (form.Text == "File Association Complete") form.Close();
            };
            answer.Start();
            // AssociateFiles is private, so it is called through reflection with the arguments a
            // menu click handler receives. An exception it throws reaches the test wrapped in
            // TargetInvocationException.
            try { typeof(MainForm).GetMethod("AssociateFiles", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(MainForm.instance, new object[] { null, EventArgs.Empty }); }
            finally { answer.Dispose(); }
            // "%1" is where the Windows shell puts the path of the file being opened, so the
            // command passes the .cmb file to the editor.
            using (var command = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Classes\\.cmb\\shell\\open\\command"))
                Assert.Contains("%1", (string)command.GetValue(""));
        }

        [Fact]
        public void ThemeAndBackgroundDialogsChangeTheMap()
        {
            var themer = new MapTheme();
            themer.Show();
            // Find takes the first ComboBox in the form, and clicking the AcceptButton applies the
            // chosen theme to the map.
            Find<ComboBox>(themer).SelectedItem = "the graveyard";
            ((Button)themer.AcceptButton).PerformClick();
            themer.Close();
            Assert.Equal("the graveyard", map.theme);

            // Edit > Background: Cancel keeps the map's own layers and offset, OK takes the edited ones.
            List<BackgroundImporter.StripInstance> layers = map.background;
            Vector2 offset = map.backgroundOffset;
            // The flag is cleared first, so the Cancel case can show that cancelling does not mark
            // the map as changed.
            map.unsavedChanges = false;
            EditBackground("Cancel");
            // After Cancel, the map and ThemeManager must still hold the very same list instance,
            // not an equal copy.
            Assert.Same(layers, map.background);
            Assert.Same(layers, ThemeManager.background.layers);
            Assert.Equal(offset, map.backgroundOffset);
            Assert.Equal(offset, ThemeManager.background.offset);
            Assert.False(map.unsavedChanges);

            EditBackground("OK");
            // 128 is the value EditBackground typed into the offset box, and the Add click left
            // exactly one more layer than before.
            Assert.Equal(new Vector2(128, 0), map.backgroundOffset);
            Assert.Equal(layers.Count + 1, map.background.Count);
            Assert.Same(map.background, ThemeManager.background.layers);
            Assert.True(map.unsavedChanges);
        }

        /// <summary>Opens the background window from the Edit menu, changes it, and closes it with the button.</summary>
        static void EditBackground(string button)
        {
            // The menu item is a private field of MainForm, read through reflection so the window
            // can be opened exactly as the menu opens it.
            var menu = (ToolStripMenuItem)typeof(MainForm).GetField("backgroundToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MainForm.instance);
            menu.PerformClick();
            BackgroundEditor editor = MainForm.instance.bgform;
            // Find returns the first NumericUpDown it reaches, in the order described on Find.
            Find<NumericUpDown>(editor).Value = 128;
            Find<Button>(editor, "Add").PerformClick();
            Find<Button>(editor, button).PerformClick();
            // Whichever button closes the window, it must be disposed and MainForm must drop its
            // reference to it.
            Assert.True(editor.IsDisposed);
            Assert.Null(MainForm.instance.bgform);
        }

        /// <summary>
        /// The search is depth-first: each child is tested before its own children, and siblings
        /// come after that whole subtree. A null text matches any control of type T, and null is
        /// returned when nothing matches.
        /// </summary>
        static T Find<T>(Control parent, string text = null) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T && (text == null || child.Text == text)) return (T)child;
                T found = Find<T>(child, text);
                if (found != null) return found;
            }
            return null;
        }

        [Fact]
        public void PhotoprocNumbersPhotosAndWritesCaptions()
        {
            string levels = TempPath("Levels");
            Directory.CreateDirectory(levels);
            // progression.txt lists b.cmb ahead of a.cmb. The expected photo order therefore
            // starts with b's "first" and then gives a's popups by x position, early (x = 2)
            // before late (x = 9).
            File.WriteAllText(Path.Combine(levels, "progression.txt"), "// zones\n#0,1\n300\n420\n&b.cmb,2\na.cmb\n");
            WriteMap(Path.Combine(levels, "a.cmb"), ("late", 9, MapLoader.PopupType.Normal), ("early", 2, MapLoader.PopupType.Normal));
            WriteMap(Path.Combine(levels, "b.cmb"), ("message", 1, MapLoader.PopupType.Instructions), ("first", 5, MapLoader.PopupType.Normal));

            // The editor assembly is run under mono as a separate process with the photoproc
            // command and the Levels folder. Its working folder is the parent of Levels, which is
            // where Photos is expected to appear.
            var run = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(Map).Assembly.Location + "\" photoproc \"" + levels + "\"")
                { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(levels) });
            // This waits with no time limit, so a photoproc run that never ends blocks the test.
            run.WaitForExit();
            Assert.Equal(0, run.ExitCode);

            string photos = Path.Combine(Path.GetDirectoryName(levels), "Photos");
            string[] index = File.ReadAllLines(Path.Combine(photos, "index.txt"));
            // The first index line is the count, 3. b's popup of type Instructions is not counted.
            Assert.Equal("3", index[0]);
            // The field before the first ';' of each index line names a caption file under
            // Photos/English, and that file must hold the popup's text.
            Assert.Equal(new[] { "first", "early", "late" }, index.Skip(1).Select(l => File.ReadAllText(Path.Combine(photos, "English", l.Split(';')[0])).Trim()));
            Assert.Equal(new[] { "0", "1", "1" }, index.Skip(1).Select(l => l.Split(';')[1]));
            using (var reader = new BinaryReader(File.OpenRead(Path.Combine(levels, "a.cmb"))))
                Assert.Equal(new[] { 2, 1 }, new CameraObscuraMap(reader).objects.OfType<MapLoader.PopupTrigger>().Select(p => p.albumIndex));
        }

        static void WriteMap(string path, params (string text, int x, MapLoader.PopupType type)[] popups)
        {
            // Each map is 12 by 4 and holds only the given popups, each placed at (x, 1).
            var file = new CameraObscuraMap { theme = "default", width = 12, height = 4, objects = new List<MapLoader.MapObject>() };
            file.tiles = new TileGroup(new Vector2(12, 4), 64, 64, null);
            foreach (var popup in popups)
            {
                var trigger = new MapLoader.PopupTrigger(Vector2.Zero) { text = popup.text, popupType = popup.type };
                trigger.shape.SetPosition(new Vector2(popup.x, 1));
                file.objects.Add(trigger);
            }
            using (var writer = new BinaryWriter(File.Create(path))) file.Save(writer);
        }

        [Fact]
        public void SharingWritesTheManifestTheGameReads()
        {
            string pack = TempPath("pack");
            Directory.CreateDirectory(pack);
            // The existing manifest carries an old display name, a steamid and a type, in that
            // order.
            File.WriteAllText(Path.Combine(pack, "manifest.dat"), "display:Old\nsteamid:42\ntype:LEVEL_PACK\n");

            new SteamSubmit(SteamSubmit.Type.LOCALIZATION).Submit(pack, "My Language");

            // The submit rewrites the display name and the type, keeps steamid 42, and keeps the
            // order of the lines.
            Assert.Equal(new[] { "display:My Language", "steamid:42", "type:LOCALIZATION" }, File.ReadAllLines(Path.Combine(pack, "manifest.dat")));
        }
    }
}
