using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DorreLio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// One real Game1 for the whole run (MonoGame keeps one window a process), driven frame by
    /// frame; keys are held through MonoGame's own keyboard list, as SDL fills it when a player
    /// presses them. Needs a display: the README runs the tests under xvfb-run.
    /// </summary>
    static class GameHost
    {
        public static Game1 Game;
        static List<Keys> keys;
        /// <summary>The screen stack after the first frame, bottom to top.</summary>
        public static string[] BootScreens;

        public static void Boot()
        {
            if (Game != null) return;
            string cloud = Steamworks.SteamRemoteStorage.Folder;
            if (Directory.Exists(cloud)) Directory.Delete(cloud, true);
            Game = new Game1();
            Game.RunOneFrame();
            BootScreens = Global.gameProperties.screenManager.GetScreens().Select(s => s.GetType().Name).ToArray();
            keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        /// <summary>Boots if needed and presses Enter through the splashes to the main menu.</summary>
        public static void ToMainMenu()
        {
            Boot();
            Until(() =>
            {
                if (Top is DorreLio.GameScreens.NewMainMenu) return Top.TransitionPosition == 0;
                if (Top.TransitionPosition == 0 && !Top.IsExiting) Press(Keys.Enter);
                return false;
            });
        }

        /// <summary>The log's exceptions since the game started.</summary>
        public static string Errors
        {
            get { return File.Exists("log.txt") ? string.Join("\n", File.ReadAllLines("log.txt").Where(l => l.Contains("Exception"))) : ""; }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Game.RunOneFrame();
        }

        public static void Press(Keys key, int holdFrames = 2)
        {
            keys.Add(key);
            Frames(holdFrames);
            keys.Remove(key);
            // Menu cursors ignore presses while they travel (0.1 s).
            Frames(8);
        }

        public static void Hold(Keys key) { keys.Add(key); }
        public static void Release(Keys key) { keys.Remove(key); }

        public static GameScreen Top
        {
            get { return Global.gameProperties.screenManager.Peek(); }
        }

        /// <summary>Runs frames until the condition holds, failing after the given count.</summary>
        public static void Until(Func<bool> condition, int maxFrames = 1200)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return;
                Game.RunOneFrame();
            }
            Assert.True(condition(), "condition not reached; screens: " + string.Join(", ", Global.gameProperties.screenManager.GetScreens().Select(s => s.GetType().Name)));
        }
    }

    [CollectionDefinition("game", DisableParallelization = true)]
    public class GameCollection { }
}
