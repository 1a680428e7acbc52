/*
 * Starts the game through GameHost and checks three start-up pieces against the live shared state.
 * The first is how the screen manager changes each screen's state as screens are added and exited.
 * The second is the letterbox matrix that maps the virtual screen onto a window. The third is a
 * profile saved to Steam remote storage and read back by constructing a new Profile. Each test
 * puts back the global values it changes, because the other classes in the collection see the same
 * globals.
 */
using System;
using System.Linq;
using DorreLio;
using IndependentResolutionRendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Talmevik;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, and these tests need that because
    /// they all drive the same global game instance.
    /// </summary>
    [Collection("game")]
    public class GameStartTests
    {
        class TestScreen : GameScreen
        {
            /// <summary>
            /// Counts cleanUp calls, so the test can tell that a screen is cleaned up exactly once
            /// when it leaves the manager.
            /// </summary>
            public int cleanUps;
            public TestScreen(bool popup, int offMilliseconds)
            {
                IsPopup = popup;
                TransitionOffTime = TimeSpan.FromMilliseconds(offMilliseconds);
            }
            public override void cleanUp() { cleanUps++; }
        }

        /// <summary>
        /// xUnit builds a new instance for every test, so Boot runs before each one.
        /// </summary>
        public GameStartTests() { GameHost.Boot(); }

        [Fact]
        public void ScreensTransitionCoverAndLeave()
        {
            ScreenManager manager = Global.gameProperties.screenManager;
            var below = new TestScreen(false, 0);
            var popup = new TestScreen(true, 0);
            var top = new TestScreen(false, 100);
            manager.AddScreen(below, null);
            manager.AddScreen(popup, null);
            GameHost.Frames(3);
            // A popup leaves the screen below it active and drawn.
            Assert.Equal(ScreenState.Active, below.ScreenState);

            // A screen that is not a popup covers everything below it, so the bottom screen goes
            // Hidden while the new one is Active.
            manager.AddScreen(top, null);
            GameHost.Frames(3);
            Assert.Equal(ScreenState.Hidden, below.ScreenState);
            Assert.Equal(ScreenState.Active, top.ScreenState);

            // An exit with an off transition removes the screen once the transition ends.
            top.ExitScreen();
            // After one frame the 100 ms off transition is still running, so the screen is still
            // in the list.
            GameHost.Frames(1);
            Assert.Contains(top, manager.GetScreens());
            Assert.Equal(ScreenState.TransitionOff, top.ScreenState);
            GameHost.Until(() => !manager.GetScreens().Contains(top), 60);
            Assert.Equal(1, top.cleanUps);

            // Without one it goes at once.
            popup.ExitScreen();
            below.ExitScreen();
            // No frames run between ExitScreen and this check, so with a zero off time the removal
            // must happen inside the ExitScreen call itself.
            Assert.DoesNotContain(below, manager.GetScreens());
            Assert.Equal((1, 1), (popup.cleanUps, below.cleanUps));
        }

        [Fact]
        public void ResolutionLetterboxesTheVirtualScreen()
        {
            // The asserted corners imply a 1024x768 virtual screen scaled by the smaller of the
            // two ratios. For 1280x1024 that ratio is 1.25, which gives 960 rows of picture and
            // (1024 - 960) / 2 = 32 rows of bar above and below.
            Resolution.SetResolution(1280, 1024, false);
            Matrix transform = Resolution.getTransformationMatrix();
            Assert.Equal(new Vector2(0, 32), Vector2.Transform(Vector2.Zero, transform));
            Assert.Equal(new Vector2(1280, 992), Vector2.Transform(new Vector2(1024, 768), transform));

            // At 1024x600 the height ratio of 0.78125 is the smaller one, so the picture is 800
            // wide and each side bar is (1024 - 800) / 2 = 112 pixels, putting the far corner at
            // 912, 600.
            Resolution.SetResolution(1024, 600, false);
            transform = Resolution.getTransformationMatrix();
            Assert.Equal(new Vector2(112, 0), Vector2.Transform(Vector2.Zero, transform));
            Assert.Equal(new Vector2(912, 600), Vector2.Transform(new Vector2(1024, 768), transform));
            // Puts back the window size from the profile, so later tests draw at the usual
            // resolution.
            Resolution.SetResolution(Profile.screenWidth, Profile.screenHeight, Profile.Fullscreen);
        }

        [Fact]
        public void ProfileIsSavedAndLoadedThroughSteamCloud()
        {
            Controls controls = Global.gameState.controlManager;
            // The old binding is kept as a descriptor string so undescriptor can restore it later.
            string jump = controls.controlsPC["jump"].descriptor();
            MusicManager.SoundVolume = 0.3f;
            Profile.RumbleEnabled = false;
            controls.controlsPC["jump"].clear();
            controls.controlsPC["jump"].addKeyPress(Keys.J);
            string remapped = controls.controlsPC["jump"].descriptor();
            Global.gameProperties.currentProfile.saveProfile();
            Assert.True(Steamworks.SteamRemoteStorage.FileExists(SteamSavegameReadStream.FileName));

            MusicManager.SoundVolume = 1;
            Profile.RumbleEnabled = true;
            // The in-memory values are reset first, so the assertions below can only pass if the
            // Profile constructor read them back from the saved file.
            controls.controlsPC["jump"].undescriptor(jump);
            new Profile();

            // Compared to two decimal places, since the volume is a float.
            Assert.Equal(0.3f, MusicManager.SoundVolume, 2);
            Assert.False(Profile.RumbleEnabled);
            Assert.Equal(remapped, controls.controlsPC["jump"].descriptor());

            controls.controlsPC["jump"].undescriptor(jump);
            Profile.RumbleEnabled = true;
            MusicManager.SoundVolume = 1;
        }
    }
}
