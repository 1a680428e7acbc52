using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DorreLio;
using Microsoft.Xna.Framework.Input;
using DorreLio.GameScreens;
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
            // A custom level, as a player drops one (or the editor saves one) into Levels/Custom.
            Directory.CreateDirectory(Path.Combine("Levels", "Custom"));
            File.Copy(Path.Combine("Levels", "level3.cmb"), Path.Combine("Levels", "Custom", "mine.cmb"), true);
            Game = new Game1();
            Game.RunOneFrame();
            BootScreens = Global.gameProperties.screenManager.GetScreens().Select(s => s.GetType().Name).ToArray();
            keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        /// <summary>
        /// Boots if needed and goes back to the main menu the way a player would: Enter through
        /// the splashes, Quit from the pause menu, back (Escape) from every other screen.
        /// </summary>
        public static void ToMainMenu()
        {
            Boot();
            Until(() =>
            {
                GameScreen top = Top;
                if (top is NewMainMenu) return top.TransitionPosition == 0;
                if (top.TransitionPosition > 0 || top.IsExiting) return false;
                if (top is Splash || top is SplashGame || top is InputSelection || top is NewCredits)
                    Press(Keys.Enter);
                else if (top is Pause)
                {
                    for (int i = 0; i < 4; i++) Press(Keys.Down);
                    Press(Keys.Enter);
                }
                else if (top is Overworld && Global.gameState.menubg.SlideActive())
                    return false;
                else
                    Press(Keys.Escape);
                return false;
            }, 3000);
        }

        /// <summary>From the main menu, picks an entry: 0 Play, 1 Options, 2 Album, 3 Achievements, 4 Credits.</summary>
        public static void MainMenu(int option)
        {
            ToMainMenu();
            for (int i = 0; i < 5; i++) Press(Keys.Up);
            for (int i = 0; i < option; i++) Press(Keys.Down);
            Press(Keys.Enter);
        }

        /// <summary>The log's exceptions since the game started.</summary>
        public static string Errors
        {
            get { return File.Exists("log.txt") ? string.Join("\n", File.ReadAllLines("log.txt").Where(l => l.Contains("Exception"))) : ""; }
        }

        static long frame;

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) { Game.RunOneFrame(); frame++; }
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

        /// <summary>
        /// Runs frames until the condition holds (it may press keys itself), failing after the
        /// given number of frames.
        /// </summary>
        public static void Until(Func<bool> condition, int maxFrames = 1200, Func<string> state = null)
        {
            long end = frame + maxFrames;
            while (frame < end)
            {
                if (condition()) return;
                Frames(1);
            }
            Assert.True(condition(), (state == null ? "" : state() + "; ") + "condition not reached; screens: " + string.Join(", ", Global.gameProperties.screenManager.GetScreens().Select(s => s.GetType().Name)));
        }
    }

    [CollectionDefinition("game", DisableParallelization = true)]
    public class GameCollection { }
}
