/*
 * Static hub for compile-time debug switches, runtime cheat flags, the shared GameState and
 * GameProperties, and small helpers. The cheat properties combine a constant switch with a runtime
 * flag. Helpers draw hollow boxes with the debug pixel and append lines to a log file, which is
 * deleted when the type is first initialised.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Talmevik;
using Microsoft.Xna.Framework.Audio;

namespace DorreLio
{
    static class Global
    {
        //cheats and debug
        public const bool showAchievementPopups = false;
        public const bool isDemo = false;

        public const bool debug_text = false;
        public const bool debug_collision = false;
        public const bool debug_cheat = false;
        public const bool debug_cheat2 = false;
        public const bool debug_camera = false;
        public const bool debug_screens = false;
        public const bool debug_profiler = false;
        public const bool debug_unlocklevels = false;

        public static bool noClipEnabled = false;
        public static bool godModeEnabled = false;

        public static Package CurrentCustomPackage = null;


        public static PlayerIndex controllingPlayer = PlayerIndex.One;


        public const float defaultSlowmoFactor = 0.9f;

        public static string version
        {
            get
            {
                string result = "Version 1.04";
                result += " Release";
                result += " Steam";
                return result;
            }
        }

        /// <summary>
        /// True only when the debug_cheat constant and the runtime flag are both set; while
        /// debug_cheat is false it is always false.
        /// </summary>
        public static bool doNoclip
        {
            get
            {
                return Global.debug_cheat && noClipEnabled;
            }
        }

        /// <summary>
        /// Same gating as doNoclip, using the god-mode flag.
        /// </summary>
        public static bool doGodmode
        {
            get
            {
                return Global.debug_cheat && godModeEnabled;
            }
        }

        /// <summary>
        /// Shrinks the scene to 0.2 scale and then shifts it by 0.4 of the virtual size, (409.6,
        /// 307.2) at 1024x768.
        /// </summary>
        public static Matrix debugcamMatrix
        {
            get
            {
                return Matrix.CreateScale(0.2f) * Matrix.CreateTranslation(new Vector3(gameProperties.VIRTUALWIDTH, gameProperties.VIRTUALHEIGHT, 0) * 0.4f);
            }
        }

        public static float slowmo_factor = defaultSlowmoFactor;

        static bool m_XBoxController = false;
        public static bool XBoxController
        {
            get { return m_XBoxController; }
            set { m_XBoxController = value; }
        }

        /// <summary>
        /// Both shared instances are created when Global is first initialised and are never
        /// replaced.
        /// </summary>
        private static GameState mGameState = new GameState();
        public static GameState gameState { get { return mGameState; } }
        private static GameProperties mGameProperties = new GameProperties();
        public static GameProperties gameProperties { get { return mGameProperties; } }

        static System.IO.TextWriter log;

        /// <summary>
        /// Deletes any old log when Global is first used, so Log only appends lines from the
        /// current run.
        /// </summary>
        static Global()
        {
            if (System.IO.File.Exists("log.txt"))
                System.IO.File.Delete("log.txt");
        }

        /// <summary>
        /// Four strips of the given width; the right and bottom strips begin at X + Width and Y +
        /// Height, so they lie just outside the rectangle.
        /// </summary>
        public static void DrawHollowBox(Microsoft.Xna.Framework.Graphics.SpriteBatch batch, int width, Rectangle rectangle, Color color)
        {
            batch.Draw(gameProperties.debugPixel, new Rectangle(rectangle.X, rectangle.Y, width, rectangle.Height), color);
            batch.Draw(gameProperties.debugPixel, new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, width), color);
            batch.Draw(gameProperties.debugPixel, new Rectangle(rectangle.X + rectangle.Width, rectangle.Y, width, rectangle.Height), color);
            batch.Draw(gameProperties.debugPixel, new Rectangle(rectangle.X, rectangle.Y + rectangle.Height, rectangle.Width, width), color);
        }

        /// <summary>
        /// Opens the file in append mode, writes and closes on every call, so each line is on disk
        /// once the call returns.
        /// </summary>
        public static void Log(string str)
        {
            log = new System.IO.StreamWriter(new System.IO.FileStream("log.txt", System.IO.FileMode.Append));
            log.WriteLine(str);
            log.Close();
        }
    }
}
