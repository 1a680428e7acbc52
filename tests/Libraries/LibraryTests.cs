/*
 * Exercises the map, tile, sprite and background libraries through round trips and hand-built
 * inputs. A map is saved to memory and read back, a legacy stream is written field by field, tile
 * groups are auto-tiled, flood-filled and cropped, sprites are stepped through frame timings, and
 * a parallax background is loaded through a ContentManager from generated .xnb files. Drawing
 * checks compare what Graphics.Drawn returns, a rectangle, not pixels. Every class joins the xUnit
 * "graphics" collection, so its tests never run in parallel with the rest of that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BackgroundImporter;
using MapLoader;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Sprites;
using Tilesets;
using Xunit;
using PlaceholderContent;

namespace Tests
{
    [Collection("graphics")]
    public class MapFileTests
    {
        [Fact]
        public void SavedMapReadsBackTheSame()
        {
            // The map holds one of each object kind with non-default fields, so each field's save
            // and read path is checked.
            var map = new CameraObscuraMap { theme = "summit exterior", width = 3, height = 2,
                backgroundOffset = new Vector2(5, -7), background = new List<StripInstance> { new StripInstance("main", -1) } };
            map.tiles = new TileGroup(new Vector2(3, 2), 64, 64, null);
            map.tiles.tiles[1][0] = new Tile(2, 1) { tile = 9, background = true };
            var platform = new MovingPlatformObject(Vector2.Zero) { firstN = 4, thisN = 7, drawTrack = false, counterweight = true };
            var button = new ButtonObject(new Vector2(64, 128)) { type = ButtonType.WeightSwitch, rotation = 90, attachedToN = -5 };
            button.targetNumbers.AddRange(new[] { 7, 8 });
            map.objects = new List<MapObject> { new DoorObject(new Vector2(1, 9), DoorType.END), button, platform,
                new PopupTrigger(Vector2.Zero) { text = "hello", albumIndex = 3, popupType = PopupType.After },
                new SpawnerObject(new Vector2(2, 3), EnemyType.Flyer) { interval = 2.5f, maxChildren = 3, thisN = 8, startsLeft = true } };

            var stream = new MemoryStream();
            map.Save(new BinaryWriter(stream));
            // Position must go back to 0 after saving, or the reader would start at the end of the
            // stream.
            stream.Position = 0;
            var read = new CameraObscuraMap(new BinaryReader(stream));

            // Saving writes the current format version, 22, which the reader branches on in the
            // version-5 test below.
            Assert.Equal(22, read.version);
            Assert.Equal("summit exterior", read.theme);
            Assert.Equal(new Vector2(5, -7), read.backgroundOffset);
            Assert.Equal("main", read.background.Single().baseStrip);
            Assert.Equal(-1, read.background.Single().repeaty);
            // Only cell (1,0) of the 3x2 grid was set, so (0,0) reads back as null; tiles are
            // indexed [x][y].
            Assert.Null(read.tiles.tiles[0][0]);
            var tile = read.tiles.tiles[1][0];
            Assert.Equal((2, 1, 9, true), (tile.tilesetIndex, tile.auto, tile.tile, tile.background));
            // Order and concrete types survive, so the reader must build the right subclass for
            // each record.
            Assert.Equal(new[] { typeof(DoorObject), typeof(ButtonObject), typeof(MovingPlatformObject), typeof(PopupTrigger), typeof(SpawnerObject) },
                read.objects.Select(o => o.GetType()));
            Assert.Equal(DoorType.END, ((DoorObject)read.objects[0]).type);
            var readButton = (ButtonObject)read.objects[1];
            // The -5 given to attachedToN is expected back as -1; the rotation compares as the
            // double 90.0.
            Assert.Equal((ButtonType.WeightSwitch, 90.0, -1), (readButton.type, readButton.rotation, readButton.attachedToN));
            Assert.Equal(new[] { 7, 8 }, readButton.targetNumbers);
            var readPlatform = (MovingPlatformObject)read.objects[2];
            Assert.Equal((4, 7, false, true), (readPlatform.firstN, readPlatform.thisN, readPlatform.drawTrack, readPlatform.counterweight));
            var popup = (PopupTrigger)read.objects[3];
            Assert.Equal(("hello", 3, PopupType.After), (popup.text, popup.albumIndex, popup.popupType));
            var spawner = (SpawnerObject)read.objects[4];
            Assert.Equal((EnemyType.Flyer, 2.5f, 3, 8, true), (spawner.type, spawner.interval, spawner.maxChildren, spawner.thisN, spawner.startsLeft));
        }

        /// <summary>
        /// The stream is written by hand, so the reader's version branches alone produce the values
        /// checked here.
        /// </summary>
        [Fact]
        public void OldVersionTakesItsBranches()
        {
            // A version 5 map: no theme, offset or strips; tiles without auto or background flag;
            // a button with a toggle bool, no rotation and no attachment.
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            // After the version come width and height; the two tile records below are read into
            // [0][0] and [0][1].
            w.Write(5);
            w.Write(1); w.Write(2);
            // Each version-5 tile is a tileset index and an image, with no auto or background
            // fields.
            w.Write(-1); w.Write(0);
            w.Write(3); w.Write(6);
            // One object record follows the tiles; the fields after its position are what a
            // version-5 button holds.
            w.Write((byte)3); w.Write(10); w.Write(20); w.Write(true); w.Write(false); w.Write(1); w.Write(4);
            stream.Position = 0;

            var map = new CameraObscuraMap(new BinaryReader(stream));

            // Fields absent from version 5 fall back: defaultTheme, a null background, auto 0,
            // rotation 0 and attachedToN -1.
            Assert.Equal(CameraObscuraMap.defaultTheme, map.theme);
            Assert.Null(map.background);
            Assert.Equal((-1, 0, 0), (map.tiles.tiles[0][0].tilesetIndex, map.tiles.tiles[0][0].auto, map.tiles.tiles[0][0].tile));
            Assert.Equal((3, 6), (map.tiles.tiles[0][1].tilesetIndex, map.tiles.tiles[0][1].tile));
            var button = (ButtonObject)map.objects.Single();
            Assert.Equal((ButtonType.SinglePress, true, 0.0, -1), (button.type, button.startState, button.rotation, button.attachedToN));
            Assert.Equal(new[] { 4 }, button.targetNumbers);
        }
    }

    [Collection("graphics")]
    public class TileGroupTests
    {
        /// <summary>
        /// Static, so the constructor replaces them for each test; xUnit builds a new instance per
        /// test.
        /// </summary>
        static Tileset stone, light;

        public TileGroupTests()
        {
            // Clearing first resets the registry, so stone takes index 0 and light index 1, as the
            // lookup test expects.
            TilesetManager.Clear();
            // A 4x4 sheet of 64px tiles uses the basic 16-pattern table.
            stone = new Tileset(Graphics.Blank(256, 256), null, null, null, false, 0, 1, true, true, false, 64, 64);
            light = new Tileset(Graphics.Blank(256, 256), null, null, null, false, 1, 2, true, false, true, 64, 64);
            TilesetManager.AddTileset("stone", stone);
            TilesetManager.AddTileset("light", light);
        }

        [Fact]
        public void AutoTilingPicksImageFromNeighbours()
        {
            // A 5x3 grid leaves an empty border around row 1, so only the row's own tiles are
            // neighbours.
            var group = new TileGroup(new Vector2(5, 3), 64, 64, null);
            for (int x = 1; x <= 3; x++)
                group.SetTile(x, 1, new Tile(stone));

            // Cell 1 has only a right neighbour, cell 2 both, cell 3 only a left, giving three
            // images; SetTile reworks the neighbours as each tile lands.
            Assert.Equal(new[] { 7, 4, 9 }, new[] { 1, 2, 3 }.Select(x => group.tiles[x][1].tile));

            // A background tile counts foreground neighbours as solid; a foreground one ignores it.
            group.SetTile(2, 1, new Tile(stone, 0, true));
            // Worked: the ends ignore the background middle and look isolated (0), while the
            // middle still sees both foreground ends (4).
            Assert.Equal(new[] { 0, 4, 0 }, new[] { 1, 2, 3 }.Select(x => group.tiles[x][1].tile));

            // Tilesets of another merge type do not join.
            group.SetTile(2, 1, new Tile(light));
            // Light replaces the middle, so cell 1 has no joinable neighbour left and drops to 0.
            Assert.Equal(0, group.tiles[1][1].tile);

            // A solid edge counts as a neighbour.
            var single = new TileGroup(new Vector2(1, 1), true, false, 64, 64, null);
            single.SetTile(0, 0, new Tile(stone));
            Assert.Equal(3, single.tiles[0][0].tile);
        }

        [Fact]
        public void FloodFillStopsAtOtherTiles()
        {
            // The stone column at x=2 walls columns 0 and 1 off from column 3.
            var group = new TileGroup(new Vector2(4, 3), 64, 64, null);
            for (int y = 0; y < 3; y++)
                group.SetTile(2, y, new Tile(stone));

            group.FloodFill(new Tile(light), 0, 0);

            Assert.All(new[] { 0, 1 }, x => Assert.All(group.tiles[x], t => Assert.Equal(light, t.tileset)));
            Assert.All(group.tiles[3], t => Assert.Null(t.tileset));
            // The visit marker is expected to be cleared once the fill ends.
            Assert.False(group.tiles[0][0].flooded);

            // A filled start replaces the tiles of its merge type.
            group.FloodFill(new Tile(stone), 2, 1);
            Assert.All(group.tiles[2], t => Assert.Equal(stone, t.tileset));
            // The light tiles at x=1 are of another merge type, so the stone fill stops there.
            Assert.Equal(light, group.tiles[1][1].tileset);
        }

        [Fact]
        public void CropKeepsTilesInPlace()
        {
            var group = new TileGroup(new Vector2(3, 3), true, true, 64, 64, stone);
            group.tiles[0][0] = new Tile(stone, 5, 0);
            group.tiles[2][2] = new Tile(light, 6, 0);

            // Worked: the new rectangle starts at (-1,-1), so old cell (0,0) moves to index (1,1),
            // and old (2,2) lies past x=1 and is dropped with its light tile.
            group.Crop(new Rectangle(-1, -1, 3, 3));
            Assert.Equal(5, group.tiles[1][1].tile);
            Assert.All(group.tiles.SelectMany(c => c), t => Assert.NotEqual(light, t.tileset));

            // Growing to the left keeps the right edge.
            group.SetTile(-3, 0, new Tile(stone));
            // Worked: -3 is two left of the old left -1, so width grows from 3 to 5 and the right
            // edge stays at x=2.
            Assert.Equal(new Rectangle(-3, -1, 5, 3), group.bounds);

            group.CropToContent();
            // Bounds shrink to x -3..0 on row 0; the position is recomputed from the new left, -3
            // * 64 = -192.
            Assert.Equal(new Rectangle(-3, 0, 4, 1), group.bounds);
            // The pixel position follows the origin, so the tiles are drawn where they were.
            Assert.Equal(new Vector2(-3 * 64, 0), group.position);

            var empty = new TileGroup(new Vector2(2, 2), false, true, 64, 64, light);
            empty.CropToContent();
            // A group with no content keeps one cell rather than none, still filled with its fill
            // tileset.
            Assert.Equal((1, 1), (empty.Width, empty.Height));
            Assert.Equal(light, empty.tiles[0][0].tileset);
        }

        [Fact]
        public void TilesAreDrawnAtTheirScale()
        {
            // Scale 2 doubles the 8x8 image to 16x16, placed at (10,20).
            Assert.Equal(new Rectangle(10, 20, 16, 16), Graphics.Drawn(b => stone.DrawTile(new[] { Graphics.Blank(8, 8) }, b, 0, new Vector2(10, 20), 2, Color.White)));
        }

        [Fact]
        public void TilesetManagerLookups()
        {
            var noImage = new Tileset(null, null, null, null, false, 0, 3, false, false, false, 64, 64);
            TilesetManager.AddTileset("none", noImage);
            // Reusing the name stone leaves it bound to the first tileset, as the lookup below
            // checks.
            TilesetManager.AddTileset("stone", light);

            Assert.Same(stone, TilesetManager.GetTileset("stone"));
            Assert.Same(light, TilesetManager.GetTileset(1));
            Assert.Null(TilesetManager.GetTileset("missing"));
            Assert.Null(TilesetManager.GetTileset(""));
            Assert.Null(TilesetManager.GetTileset(4));
            // Indices past either end return null rather than throwing.
            Assert.Null(TilesetManager.GetTileset(-1));
            Assert.Equal(2, TilesetManager.GetTilesetIndex(noImage));
            Assert.Equal("light", TilesetManager.GetTilesetName(light));
            // A tile of a tileset without an image reads as empty.
            Assert.Null(new Tile(noImage).tileset);

            // A shape saved with tileset indices reads back through them.
            var shape = new TileGroup(new Vector2(1, 1), false, true, 64, 64, null);
            shape.SetTile(0, 0, new Tile(light));
            var stream = new MemoryStream();
            shape.Write(new BinaryWriter(stream));
            stream.Position = 0;
            // The reader takes the format version; tiles come back as indices, and
            // LoadTilesetsFromIndex resolves them through TilesetManager, so the same
            // registrations must be in place.
            var read = new TileGroup(new BinaryReader(stream), 22);
            read.LoadTilesetsFromIndex();
            Assert.Same(light, read.tiles[0][0].tileset);
        }
    }

    [Collection("graphics")]
    public class SpriteTests
    {
        [Fact]
        public void SpriteAdvancesFramesByTheirLengths()
        {
            var sheet = new SpriteSheet();
            sheet.AddFile(new SpriteFile("walk", "", 31, 54, 0, 0));
            var walk = new SpriteAnimation("walking");
            walk.AddFrame(new Frame(0, 100, "walk"));
            walk.AddFrame(new Frame(1, 50, "walk"));
            walk.AddFrame(new Frame(2, 50, "walk"));
            sheet.AddAnimation(walk);
            var sprite = new Sprite(sheet);
            // The root size is the frame size of the sheet's file, 31x54.
            Assert.Equal(new Vector2(31, 54), sprite.rootSize);

            sprite.PlayAnimation("walking");
            // An unknown name leaves walking playing, as the frame steps below show.
            sprite.PlayAnimation("unknown");
            // Frames last 100, 50 and 50 ms; 60 ms stays inside frame 0.
            sprite.Update(TimeSpan.FromMilliseconds(60));
            Assert.Equal(0, sprite.frame);
            sprite.Update(TimeSpan.FromMilliseconds(50));
            Assert.Equal(1, sprite.frame);
            // 10 ms overshoot carried: 40 ms left on frame 1.
            sprite.Update(TimeSpan.FromMilliseconds(39));
            Assert.Equal(1, sprite.frame);
            // Worked: 10 + 39 + 2 = 51 ms passes frame 1's 50 ms.
            sprite.Update(TimeSpan.FromMilliseconds(2));
            Assert.Equal(2, sprite.frame);
            sprite.Loop();
            // With looping, frame 2 has 1 ms, plus 60 passes its 50 ms, so playback wraps to frame
            // 0 and keeps playing.
            sprite.Update(TimeSpan.FromMilliseconds(60));
            Assert.Equal(0, sprite.frame);
            Assert.True(sprite.isPlaying);

            // Without looping the last frame stays and playback stops.
            sprite.PlayAnimation("walking");
            // 800 ms far exceeds the 200 ms of all three frames.
            for (int i = 0; i < 4; i++) sprite.Update(TimeSpan.FromMilliseconds(200));
            Assert.Equal((2, false), (sprite.frame, sprite.isPlaying));

            // A requested length is split evenly: 100 ms a frame.
            sprite.PlayAnimation("walking", TimeSpan.FromMilliseconds(300));
            sprite.Update(TimeSpan.FromMilliseconds(110));
            // Worked: 110 ms moves to frame 1 with 10 ms carried; 10 + 89 = 99 < 100 keeps frame
            // 1.
            sprite.Update(TimeSpan.FromMilliseconds(89));
            Assert.Equal(1, sprite.frame);
        }

        [Fact]
        public void SpriteIsDrawnAtItsHotspotOnce()
        {
            var sheet = new SpriteSheet();
            // A 4x4 frame with offset (3,2); the image and normal map are set directly, so nothing
            // is loaded.
            var file = new SpriteFile("still", "n", 4, 4, 3, 2) { image = Graphics.Blank(4, 4), normal = Graphics.Blank(4, 4) };
            sheet.AddFile(file);
            var still = new SpriteAnimation("still");
            still.AddFrame(new Frame(0, 100, "still"));
            sheet.AddAnimation(still);
            var sprite = new Sprite(sheet, new Vector2(100, 100), 0, 1);

            // The full-argument call with default values is the reference the shorter overloads
            // and both normal-map draws must match.
            var drawn = Graphics.Drawn(b => sprite.Draw(b, sprite.position, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None));
            Assert.Equal(drawn, Graphics.Drawn(b => sprite.Draw(b)));
            Assert.Equal(drawn, Graphics.Drawn(b => sprite.DrawNormal(b)));
            Assert.Equal(drawn, Graphics.Drawn(b => sprite.DrawNormal(b, 0, Vector2.Zero, 1)));

            // The centering offset turns with the frame: (3, 2) at a quarter turn is (-2, 3).
            var plain = new SpriteFile("still", "n", 4, 4, 0, 0) { image = file.image };
            float turn = MathHelper.PiOver2;
            // Worked: (100,100) plus the turned offset (-2,3) is (98,103), so an unoffset file
            // drawn there must cover the same area.
            var turned = Graphics.Drawn(b => plain.DrawFrame(b, new Vector2(98, 103), 0, Color.White, turn, Vector2.Zero, 1, SpriteEffects.None, 0));
            Assert.Equal(turned, Graphics.Drawn(b => file.DrawFrame(b, new Vector2(100, 100), 0, Color.White, turn, Vector2.Zero, 1, SpriteEffects.None, 0)));
            Assert.Equal(turned, Graphics.Drawn(b => file.DrawFrameNormalMap(b, new Vector2(100, 100), 0, turn, Vector2.Zero, 1, SpriteEffects.None)));
        }
    }

    [Collection("graphics")]
    public class BackgroundTests
    {
        [Fact]
        public void BackgroundReadsThroughContentAndScrolls()
        {
            // A fresh folder per run, so files from an earlier run are never read.
            string root = Path.Combine(Path.GetTempPath(), "bgtest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            // The stream's texture name sky resolves to this file through the ContentManager root.
            File.WriteAllBytes(Path.Combine(root, "sky.xnb"), Xnb.Texture(512, 64));
            File.WriteAllBytes(Path.Combine(root, "background.xnb"), Xnb.File(WriteBackground, "BackgroundImporter.ParallaxBackgroundReader, BackgroundImporter"));
            var services = new GameServiceContainer();
            // ContentManager needs an IGraphicsDeviceService to build textures; DeviceService
            // hands it the shared test device.
            services.AddService(typeof(Microsoft.Xna.Framework.Graphics.IGraphicsDeviceService), new DeviceService());
            var content = new ContentManager(services, root);

            var bg = content.Load<Background>("background");
            // LoadContent runs after Load, so the strip images named in the stream are fetched
            // before the lookups below.
            bg.LoadContent(content, Graphics.Blank(1, 1));

            Assert.Equal(new[] { "main", "lower caverns" }, bg.strips.Select(s => s.name));
            // With no override the active layers are the very same list as the defaults.
            Assert.Same(bg.defaultlayers, bg.layers);
            Assert.Equal(("main", -2), (bg.layers[0].baseStrip, bg.layers[0].repeaty));
            Assert.Equal(("main", "lower caverns", 32, 8), (bg.transitions[0].from, bg.transitions[0].to, bg.transitions[0].offset, bg.transitions[0].spacing));
            Assert.Equal(-1, bg.PositionOfStrip("missing"));
            var image = bg.GetImage("sky");
            // Width and height come from the 512x64 sky texture.
            Assert.Equal((1f, 512, 64), (image.scale, image.Width, image.Height));
            Assert.Equal(new Color(10, 20, 30), bg.strips[0].ambientLight);
            // These are the ambient color and flash alpha that WriteLights wrote for the image
            // strip.
            Assert.Equal(200, bg.strips[0].flashalpha);

            // Depth 0 follows the camera; deeper layers move less.
            Assert.Equal(300f, bg.GetParallaxOf(0, 300));
            float far = bg.GetParallaxOf(10, 300);
            Assert.InRange(far, 1, 299);
            Assert.True(bg.GetParallaxOf(20, 300) < far);

            // Scrolling wraps within one image width.
            image.velx = 1000;
            image.Update(TimeSpan.FromSeconds(0.6));
            // Worked: 1000 px/s * 0.6 s = 600 px, wrapped by the 512 width, gives 88.
            Assert.Equal(88, image.staticx);
            // Slow scrolling adds up over the frames.
            image.velx = 30;
            for (int i = 0; i < 60; i++) image.Update(TimeSpan.FromSeconds(1 / 60.0));
            // 30 px/s over one second adds 30 to 88; the range allows float error across the 60
            // small steps.
            Assert.InRange(image.staticx, 117, 118);

            // With no band in view the lights keep their values.
            var empty = new Background();
            // A null batch is passed; with no strips nothing is drawn.
            empty.Draw(null, new Rectangle(0, 0, 640, 480), new Rectangle(0, 0, 640, 480), false, Pass.COLOR);
            // Both lights keep their defaults: a zero direction and alpha 127.
            Assert.Equal((Vector3.Zero, (byte)127), (empty.DirectionalDir, empty.FlashAlpha));

            // A sheared image: rows below the horizon trail the camera, nearer rows more.
            var floor = new StripImage { texture = Graphics.Blank(4, 4), scale = 1, doShear = true, shearelevation = 1 };
            var rows = Graphics.Drawn(b => floor.Draw(b, new Rectangle(100, 0, 640, 480), new Rectangle(0, 0, 2000, 480), 0, 0, false, Pass.COLOR));
            Assert.InRange(rows.Left, 1, 99);
            // The right edge stays at the camera's left 100 plus the 4 px width, while trailing
            // rows reach left to somewhere between 1 and 99.
            Assert.Equal(104, rows.Right);
        }

        /// <summary>
        /// Writes the fields in the order the named ParallaxBackgroundReader reads them: the strip
        /// count and strips, one layer (main, repeaty -2), one transition from main to lower
        /// caverns with offset 32 and spacing 8 plus its lights, then a final zero.
        /// </summary>
        static void WriteBackground(BinaryWriter w)
        {
            w.Write(2);
            WriteStrip(w, "main", true);
            WriteStrip(w, "lower caverns", false);
            w.Write(1); w.Write("main"); w.Write(-2);
            w.Write(1); w.Write("main"); w.Write("lower caverns"); w.Write(32); w.Write(8); w.Write(0); WriteLights(w, false);
            w.Write(0);
        }

        /// <summary>
        /// Each strip is its name, an image count of 1 or 0, the image fields when present, then
        /// lights; only a strip with an image gets ambient light, so main alone carries 10,20,30.
        /// </summary>
        static void WriteStrip(BinaryWriter w, string name, bool image)
        {
            w.Write(name);
            w.Write(image ? 1 : 0);
            if (image)
            {
                // sky names the sky.xnb texture the test writes.
                w.Write("sky"); w.Write("");
                w.Write(2f); w.Write(0f); w.Write(0f); w.Write(0f); w.Write(0); w.Write(0f); w.Write(false);
                w.Write(-1); w.Write(0); w.Write(0); w.Write(0f); w.Write(0f);
            }
            WriteLights(w, image);
        }

        /// <summary>
        /// An ambient flag, its RGB bytes only when set, another false flag, then the flash alpha
        /// 200 that is checked on strips[0].
        /// </summary>
        static void WriteLights(BinaryWriter w, bool ambient)
        {
            w.Write(ambient);
            if (ambient) { w.Write((byte)10); w.Write((byte)20); w.Write((byte)30); }
            w.Write(false);
            w.Write((byte)200);
        }

        /// <summary>
        /// A minimal device service for ContentManager: it returns the shared Graphics.Device and
        /// never raises its events, which exist only to satisfy the interface.
        /// </summary>
        class DeviceService : Microsoft.Xna.Framework.Graphics.IGraphicsDeviceService
        {
            public Microsoft.Xna.Framework.Graphics.GraphicsDevice GraphicsDevice => Graphics.Device;
            public event EventHandler<EventArgs> DeviceCreated, DeviceDisposing, DeviceReset, DeviceResetting;
        }
    }
}
