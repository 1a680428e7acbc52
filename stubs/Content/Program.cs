// Stand-in for the missing art: writes blank placeholder content (one entry for each asset the
// game and the editor load) into the Content folder given as the first argument. Fonts are built
// by MonoGame's content builder (Fonts.mgcb) and copied from beside this program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace PlaceholderContent
{
    static class Program
    {
        static string root;

        static readonly string[] Textures = {
            "UI/polaroid_menu", "Buttons/switch-on", "Buttons/switch-off", "Buttons/switch-on-red", "Buttons/switch-off-red",
            "Buttons/switch-on-yellow", "Buttons/switch-off-yellow", "buttons/switch-off", "Buttons/polaroid64", "bottomless",
            "particle/dust", "particle/grass1", "particle/grass2", "UI/emptymenu_film", "UI/fancyarrow", "ui/fancyarrow",
            "Particle/pebble", "Particle/dust1", "Particle/dust2", "loverhat", "achieve/popup", "achieve/larrow", "achieve/rarrow",
            "overworld/peg_act", "overworld/peg_inact", "overworld/peg_line", "UI/Options/knob", "UI/Options/slider",
            "UI/emptymenu_filmonly", "ui/mainmenu/title", "ui/mainmenu/overworld_arrow", "ui/albumpage", "ui/polaroidfound",
            "ui/ibgleft", "ui/ibgtop", "ui/ibgtopleft", "ui/ibgtopright", "sprite_gamepad", "flash", "indicator",
            "arrows", "door_invis", "spawner", "waypoint", "enemies/climber_single", "enemies/flyer_single",
            "enemies/pacer_single", "enemies/walker_single",
        };

        static readonly Dictionary<string, int[]> Sized = new Dictionary<string, int[]> {
            { "UI/anteater", new[] { 256, 256 } }, { "ui/splash/ctitle", new[] { 512, 256 } },
            { "ui/splash/ctitle_norm", new[] { 512, 256 } }, { "ui/splash/ctitle_specular", new[] { 512, 256 } },
            { "ui/slides/slide1", new[] { 512, 384 } }, { "ui/slides/death", new[] { 512, 384 } },
            { "ui/slides/despair", new[] { 512, 384 } }, { "ui/slides/deliverance", new[] { 512, 384 } },
            { "ui/marker", new[] { 256, 96 } },
        };

        static readonly string[] Medals = { "flash_bronze", "flash_silver", "flash_gold", "time_bronze", "time_silver", "time_gold" };

        /// <summary>Tile sheets: 8 x 11 tiles of 64 px cover every auto-tiling table.</summary>
        static readonly string[] ThemeTiles = {
            "stone", "stone_bg", "stone_exterior", "stone_exterior_bg", "flashed", "sub_flashed", "reflective", "platform",
            "light_lit", "light_unlit", "special", "special2", "invisible", "invisible_draw", "black", "genstone1", "genstone2",
        };

        static readonly string[] Themes = { "default", "the graveyard", "summit exterior", "summit interior", "the approach",
            "base exterior", "base interior", "common interior" };

        static readonly string[] Cues = {
            "Menu Back", "Menu Select", "Menu Move", "Menu Slider", "Sob", "Slime Death", "Pacer Death", "Crawler Death",
            "Pause", "Unpause", "Show Popup", "Lights Off", "Lights On", "Player Death", "Kick Rock", "Step Left", "Step Right",
            "Medal Chime", "Flash Dismiss", "Flash", "Level Win", "Moving Platform", "Jump", "Land", "Button On", "Button Off",
        };

        static readonly string[] PlayerAnimations = {
            "standing", "walking", "running", "running jump", "standing jump", "running jump peak", "standing jump peak",
            "running jump loop", "standing jump loop", "running jump land", "standing jump land", "victory idle", "victory up",
            "victory down", "victory land", "idle1", "idle2", "idle_blink", "look up", "dive", "sobbing",
        };

        static readonly string[] EnemyAnimations = { "moving", "turning", "attack", "death_start", "death_loop" };
        static readonly string[] FallAnimations = { "falling_start", "falling_loop", "falling_end" };

        static void Main(string[] args)
        {
            root = args[0];
            foreach (string font in Directory.GetFiles(AppContext.BaseDirectory, "*font*.xnb"))
                Write(Path.GetFileNameWithoutExtension(font), File.ReadAllBytes(font));

            foreach (string name in Textures) Texture(name, 64, 64);
            foreach (var sized in Sized) Texture(sized.Key, sized.Value[0], sized.Value[1]);
            for (int i = 1; i <= 5; i++) Texture("ui/mainmenu/cloud" + i, 256, 128);
            foreach (string medal in Medals)
            {
                Texture("ui/levelselect/medal_" + medal, 64, 64);
                Texture("ui/levelselect/bigmedal_" + medal, 128, 128);
            }
            Texture("ui/levelselect/bigmedal_none", 128, 128);
            foreach (string trophy in new[] { "bronze", "silver", "gold" }) Texture("ui/levelselect/trophy_" + trophy, 64, 64);
            foreach (string image in new[] { "torch_1", "ceil_lamp", "brazier", "royal_statue_1" }) Texture("imageobj/" + image, 64, 128);

            foreach (string tiles in ThemeTiles) Texture("theme/default/" + tiles, 512, 704);
            foreach (string single in new[] { "door_start", "door_end", "track_end", "track_mid" }) Texture("theme/default/" + single, 64, 128);
            Texture("theme/default/strip", 512, 512);
            Background("theme/default/background", "theme/default/strip");
            Background("theme/the graveyard/background", "theme/default/strip");
            Background("overworld/background", "ui/mainmenu/cloud1");

            var player = PlayerAnimations.Concat(Themes.Select(t => "idle " + t)).ToArray();
            Sheet("sprites_frames", 32, 54, player);
            Sheet("lover_frames", 32, 54, PlayerAnimations.Take(11).ToArray());
            Sheet("nohatlover_frames", 32, 54, PlayerAnimations.Take(11).ToArray());
            Sheet("sprites_death_frames", 32, 54, "start", "loop");
            Sheet("player_overworld_frames", 32, 54, "idle", "move", "victory");
            Sheet("enemies/walker_frames", 32, 32, EnemyAnimations.Concat(FallAnimations).ToArray());
            Sheet("enemies/pacer_frames", 32, 32, EnemyAnimations);
            Sheet("enemies/flyer_frames", 32, 32, EnemyAnimations);
            Sheet("enemies/climber_frames", 32, 32, EnemyAnimations.Concat(FallAnimations).Concat(new[] { "climbup", "climbdown" }).ToArray());
            Sheet("Particle/breath_frames", 16, 16, "play");
            Sheet("imagesub/torch_2_frames", 32, 64, "loop");

            Effect("lighting", 1, "Light", new[] { "xNormalMap" },
                new[] { "xLightPos1", "xLightPos2", "xLightPos3", "xDirectionalDir" },
                new[] { "xLightCol1", "xLightCol2", "xLightCol3", "xAmbientColor", "xDirectionalCol" },
                new[] { "xLightFalloff1", "xLightFalloff2", "xLightFalloff3", "xWidth", "xHeight" });
            Effect("ui/splash/lighting", 2, "Light", new[] { "xNormalMap", "xSpecularMap" }, new[] { "xLightPosition" },
                new[] { "xLightColor" }, new[] { "xLightFalloff", "xWidth", "xHeight" });
            Effect("saturate", 3, "Saturate", new string[0], new string[0], new string[0], new string[0]);

            foreach (string song in new[] { "audio/music/titlestart", "audio/music/title", "audio/music/ending", "audio/music/chase",
                "theme/default/bg", "theme/default/bgstart" })
                Song(song);

            Xact(Cues.Concat(Themes.Select(t => "idle " + t)).ToArray());
        }

        static void Write(string asset, byte[] data)
        {
            string path = Path.Combine(root, asset + ".xnb");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
        }

        static void Texture(string asset, int width, int height)
        {
            Write(asset, Xnb.Texture(width, height));
        }

        /// <summary>A sprite sheet of one row of 8 frames of 100 ms; each animation plays all 8.</summary>
        static void Sheet(string asset, int frameWidth, int frameHeight, params string[] animations)
        {
            string file = asset + "_sheet";
            Texture(file, frameWidth * 8, frameHeight);
            Write(asset, Xnb.File(w =>
            {
                w.Write(1);
                w.Write(file); w.Write(""); w.Write(frameWidth); w.Write(frameHeight); w.Write(0); w.Write(0);
                w.Write(animations.Length);
                foreach (string animation in animations)
                {
                    w.Write(animation);
                    w.Write(8);
                    for (int frame = 0; frame < 8; frame++) { w.Write(frame); w.Write(100); w.Write(file); }
                }
            }, "Sprites.SpriteSheetReader, Sprites"));
        }

        /// <summary>
        /// Strips "main", "middle wall" and "lower caverns", each one image; default layers: main
        /// down to the map bottom; one transition from middle wall to lower caverns.
        /// </summary>
        static void Background(string asset, string image)
        {
            Write(asset, Xnb.File(w =>
            {
                string[] strips = { "main", "middle wall", "lower caverns" };
                w.Write(strips.Length);
                foreach (string strip in strips)
                {
                    w.Write(strip);
                    w.Write(1);
                    StripImage(w, image);
                    Lights(w);
                }
                w.Write(1); w.Write("main"); w.Write(-1);
                w.Write(1); w.Write("middle wall"); w.Write("lower caverns"); w.Write(0); w.Write(0); w.Write(1);
                StripImage(w, image);
                Lights(w);
                w.Write(0);
            }, "BackgroundImporter.ParallaxBackgroundReader, BackgroundImporter"));
        }

        static void StripImage(BinaryWriter w, string texture)
        {
            w.Write(texture); w.Write("");
            w.Write(0f); w.Write(0f); w.Write(1f); w.Write(0f); w.Write(0); w.Write(0f); w.Write(false);
            w.Write(-1); w.Write(0); w.Write(0); w.Write(0f); w.Write(0f);
        }

        static void Lights(BinaryWriter w)
        {
            w.Write(false); w.Write(false); w.Write((byte)255);
        }

        /// <summary>An MGFX effect with parameters and one technique of one pass, but no shaders.</summary>
        static void Effect(string asset, int key, string technique, string[] textures, string[] vector3s, string[] vector4s, string[] floats)
        {
            var mgfx = new MemoryStream();
            var m = new BinaryWriter(mgfx);
            m.Write(Encoding.ASCII.GetBytes("MGFX")); m.Write((byte)10); m.Write((byte)0); m.Write(key);
            m.Write(0); m.Write(0);
            m.Write(textures.Length + vector3s.Length + vector4s.Length + floats.Length);
            foreach (string name in textures) Parameter(m, 3, 7, name, 0, 0);
            foreach (string name in vector3s) Parameter(m, 1, 3, name, 1, 3);
            foreach (string name in vector4s) Parameter(m, 1, 3, name, 1, 4);
            foreach (string name in floats) Parameter(m, 0, 3, name, 1, 1);
            m.Write(1); m.Write(technique); m.Write(0); m.Write(1);
            m.Write("P0"); m.Write(0); m.Write(-1); m.Write(-1); m.Write(new byte[3]);
            m.Write(Encoding.ASCII.GetBytes("MGFX"));
            byte[] data = mgfx.ToArray();
            Write(asset, Xnb.File(w => { w.Write(data.Length); w.Write(data); }, "EffectReader"));
        }

        static void Parameter(BinaryWriter m, byte parameterClass, byte type, string name, byte rows, byte columns)
        {
            m.Write(parameterClass); m.Write(type); m.Write(name); m.Write(""); m.Write(0);
            m.Write(rows); m.Write(columns); m.Write(0); m.Write(0);
            for (int i = 0; i < rows * columns; i++) m.Write(0f);
        }

        /// <summary>A song is a uniquely named copy of one silent .ogg beside its .xnb.</summary>
        static void Song(string asset)
        {
            string ogg = asset.Replace("/", "_") + ".ogg";
            string folder = Path.GetDirectoryName(Path.Combine(root, asset));
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(AppContext.BaseDirectory, "silence.ogg"), Path.Combine(folder, ogg), true);
            // MonoGame's SongReader reads the file name and then an Int32 object as the duration
            // in milliseconds. Every song here therefore reports 1000 ms, whatever the .ogg holds,
            // unlike a content-built song, whose duration comes from its audio.
            Write(asset, Xnb.File(w => { w.Write(ogg); Xnb.Write7Bit(w, 2); w.Write(1000); }, "SongReader", "Int32Reader"));
        }

        /// <summary>A silent XACT set: category "Default", cue variable "DistanceFromPlayer", no waves.</summary>
        static void Xact(string[] cues)
        {
            string folder = Path.Combine(root, "audio");
            Directory.CreateDirectory(folder);

            var xgs = new BinaryWriter(File.Create(Path.Combine(folder, "xact.xgs")));
            xgs.Write(Encoding.ASCII.GetBytes("XGSF")); xgs.Write((ushort)0); xgs.Write((ushort)42); xgs.Write((ushort)0);
            xgs.Write(0); xgs.Write(0); xgs.Write((byte)3);
            foreach (ushort count in new ushort[] { 1, 1, 0, 0, 0, 0, 0 }) xgs.Write(count);
            const int header = 77, category = header, variable = category + 10, categoryName = variable + 13;
            int variableName = categoryName + "Default".Length + 1;
            foreach (int offset in new[] { category, variable, 0, 0, 0, 0, categoryName, variableName, 0, 0, 0 }) xgs.Write(offset);
            xgs.Write((byte)0xFF); xgs.Write((ushort)0); xgs.Write((ushort)0); xgs.Write((byte)0); xgs.Write((ushort)0);
            xgs.Write((byte)0xB4); xgs.Write((byte)0x02);
            xgs.Write((byte)0x05); xgs.Write(0f); xgs.Write(0f); xgs.Write(1000f);
            xgs.Write(Encoding.ASCII.GetBytes("Default\0DistanceFromPlayer\0"));
            xgs.Close();

            var xwb = new BinaryWriter(File.Create(Path.Combine(folder, "Wave Bank.xwb")));
            xwb.Write(Encoding.ASCII.GetBytes("WBND")); xwb.Write(46); xwb.Write(44);
            foreach (int value in new[] { 52, 84, 136, 0, 0, 0, 0, 0, 136, 0 }) xwb.Write(value);
            xwb.Write(0); xwb.Write(0); xwb.Write(new byte[64]); xwb.Write(24); xwb.Write(64); xwb.Write(4);
            xwb.Close();

            var names = Encoding.ASCII.GetBytes(string.Join("\0", cues) + "\0");
            var xsb = new BinaryWriter(File.Create(Path.Combine(folder, "Sound Bank.xsb")));
            xsb.Write(Encoding.ASCII.GetBytes("SDBK")); xsb.Write((ushort)0); xsb.Write((ushort)43); xsb.Write((ushort)0);
            xsb.Write(0); xsb.Write(0); xsb.Write((byte)1);
            xsb.Write((ushort)cues.Length); xsb.Write((ushort)0); xsb.Write((ushort)0); xsb.Write((ushort)cues.Length);
            xsb.Write((byte)0); xsb.Write((ushort)1); xsb.Write((ushort)names.Length); xsb.Write((ushort)0);
            const int xsbHeader = 74, sound = xsbHeader;
            int simpleCues = sound + 10, cueNames = simpleCues + 5 * cues.Length;
            foreach (int offset in new[] { simpleCues, 0, cueNames, 0, 0, 0, 0, 0, 0, sound }) xsb.Write(offset);
            xsb.Write((byte)1); xsb.Write((ushort)0); xsb.Write((byte)0xB4); xsb.Write((short)0); xsb.Write((byte)0); xsb.Write((ushort)0); xsb.Write((byte)0);
            foreach (string cue in cues) { xsb.Write((byte)0); xsb.Write(sound); }
            xsb.Write(names);
            xsb.Close();
        }
    }
}
