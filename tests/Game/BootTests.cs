/*
 * Boots the shared Game1, checks its screen stack after the first frame, bottom to top, then walks
 * back to the main menu and requires that log.txt, if present, never mentions "Exception".
 */
using System.IO;
using System.Linq;
using DorreLio;
using DorreLio.GameScreens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GameTests
{
    [Collection("game")]
    public class BootTests
    {
        [Fact]
        public void BootsThroughSplashesToMainMenu()
        {
            GameHost.Boot();
            Assert.Equal(new[] { "NewMainMenu", "InputSelection", "SplashGame", "Splash" }, GameHost.BootScreens);

            GameHost.ToMainMenu();
            Assert.False(File.Exists("log.txt") && File.ReadAllText("log.txt").Contains("Exception"));
        }
    }
}
