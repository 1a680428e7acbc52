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

            GameHost.Press(Keys.Enter);
            GameHost.Until(() => GameHost.Top is SplashGame);
            GameHost.Press(Keys.Enter);
            GameHost.Until(() => GameHost.Top is InputSelection && GameHost.Top.TransitionPosition == 0);
            GameHost.Press(Keys.Enter);
            GameHost.Until(() => GameHost.Top is NewMainMenu);
            Assert.False(Global.XBoxController);
            Assert.False(File.Exists("log.txt") && File.ReadAllText("log.txt").Contains("Exception"));
        }
    }
}
