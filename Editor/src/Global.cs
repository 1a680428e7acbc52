/*
 * Holds editor-wide state shared between the map and its forms: the map to load, game properties,
 * tile size, and the pending link modes (settingTarget, settingTarget2, removingTarget) that
 * Map.ClickObject acts on and then clears. The static constructor deletes log.txt once per run.
 * Log appends one line, opening and closing the file on each call.
 */
using System.Linq;
using MapLoader;

namespace Editor
{
    static class Global
    {
        public const bool finalize = true;

        public static string loadMap;
        private static GameProperties mGameProperties = new GameProperties();
        public static GameProperties gameProperties { get { return mGameProperties; } }

        public const int TILESIZEX = 64;
        public const int TILESIZEY = 64;

        public static Editor.MapObject settingTarget = null;
        public static Editor.MapObject removingTarget = null;
        public static Editor.MapObject settingTarget2 = null;
        public static int triangleDir;

        private static System.IO.TextWriter log;

        static Global()
        {
            if (System.IO.File.Exists("log.txt"))
            {
                System.IO.File.Delete("log.txt");
            }
        }
        
        public static void Log(string str)
        {
            log = new System.IO.StreamWriter(new System.IO.FileStream("log.txt", System.IO.FileMode.Append));
            log.WriteLine(str);
            log.Close();
        }

    }
}
