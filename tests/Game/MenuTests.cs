/*
 * Drives the main menu's screens with key presses and checks their effects on global state. It
 * covers options and a remapped jump key surviving a profile reload, the achievement unlocked by
 * picking up a level's photo, the album's captions and page changes, and the credits. Main menu
 * entries are reached by index: 1 for options, 2 for the album, 3 for achievements and 4 for
 * credits. Private fields of the screens are read and written through reflection wherever the test
 * must watch or steer their internal state.
 */
using System;
using System.Linq;
using System.Reflection;
using DorreLio;
using DorreLio.GameScreens;
using Microsoft.Xna.Framework.Input;
using Talmevik;
using Xunit;

namespace GameTests
{
    [Collection("game")]
    public class MenuTests
    {
        [Fact]
        public void OptionsAndControlsAreKeptInTheProfile()
        {
            Controls controls = Global.gameState.controlManager;
            GameHost.MainMenu(1);
            GameHost.Until(() => GameHost.Top is Options && GameHost.Top.TransitionPosition == 0);
            for (int i = 0; i < 3; i++) GameHost.Press(Keys.Left);
            // Three Left presses must land on 0.7. That holds when the volume starts at 1, which
            // is the value the other tests put back when they end.
            Assert.Equal(0.7f, MusicManager.SoundVolume, 2);
            GameHost.Press(Keys.Down);
            GameHost.Press(Keys.Down);
            // Two rows down is the rumble entry, and Enter toggles it off.
            GameHost.Press(Keys.Enter);
            Assert.False(Profile.RumbleEnabled);

            // Controls: pick Jump, then press the new key.
            for (int i = 0; i < 4; i++) GameHost.Press(Keys.Down);
            GameHost.Press(Keys.Enter);
            GameHost.Until(() => GameHost.Top is ControlRemapper && GameHost.Top.TransitionPosition == 0);
            GameHost.Press(Keys.Enter);
            GameHost.Frames(5);
            GameHost.Press(Keys.J);
            string jump = controls.controlsPC["jump"].descriptor();
            // A descriptor that begins with 1 followed by the J code means J replaced the old keys
            // rather than being added to them.
            Assert.StartsWith("1;" + (int)Keys.J + ";", jump);
            GameHost.ToMainMenu();

            // The next start reads them back.
            MusicManager.SoundVolume = 1;
            Profile.RumbleEnabled = true;
            // Everything is reset to defaults in memory first, so the Profile constructor below is
            // the only way the saved values can come back.
            controls.setDefaultControls();
            new Profile();
            Assert.Equal(0.7f, MusicManager.SoundVolume, 2);
            Assert.False(Profile.RumbleEnabled);
            Assert.Equal(jump, controls.controlsPC["jump"].descriptor());

            controls.setDefaultControls();
            MusicManager.SoundVolume = 1;
            Profile.RumbleEnabled = true;
            // Saves the defaults, so a later profile load does not bring back this test's volume,
            // rumble setting or key.
            Global.gameProperties.currentProfile.saveProfile();
        }

        [Fact]
        public void AchievementsShowTheirNames()
        {
            // The level's photo is one of two: finding it in a new album unlocks "Scrapbooker" (25%).
            AchievementManager.Achievement polaroid = AchievementManager.achievements[(int)AchievementManager.AchievementId.POLAROID_25];
            // Relocking the achievement and starting an empty album means an unlock can only come
            // from this run.
            polaroid.unlocked = false;
            Global.gameProperties.photoAlbum = new PhotoAlbum();
            PlayTests.Play(0);
            // Standing on cell 8, 11 of level 0 brings up the photo Popup that is waited for next.
            PlayTests.Place(8, 11);
            GameHost.Until(() => GameHost.Top is Popup, 60);

            GameHost.MainMenu(3);
            GameHost.Until(() => GameHost.Top is AchievementScreen && GameHost.Top.TransitionPosition == 0);
            for (int i = 0; i < 4; i++) GameHost.Press(Keys.Right);
            // pagenum is private, so it is read through reflection, and the page it names after
            // four Right presses must list the achievement.
            int page = (int)typeof(AchievementScreen).GetField("pagenum", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameHost.Top);
            Assert.Contains(AchievementManager.AchievementId.POLAROID_25, AchievementManager.pages[page]);
            Assert.True(polaroid.unlocked);
            Assert.Equal("Scrapbooker", polaroid.name);
            GameHost.ToMainMenu();
        }

        [Fact]
        public void AlbumShowsFoundPhotosAndTheirCaptions()
        {
            GameHost.ToMainMenu();
            // Finds photo 1 directly instead of playing for it, then checks its caption text.
            Global.gameProperties.photoAlbum.findPhoto(1);
            Assert.Contains("see you at the summit", Global.gameProperties.photoAlbum.getText(1));
            GameHost.MainMenu(2);
            GameHost.Until(() => GameHost.Top is NewAlbum && GameHost.Top.TransitionPosition == 0);
            GameHost.Press(Keys.Right);
            GameHost.Frames(30);
            Assert.Equal("", GameHost.Errors);

            // Paging back before the screen is black fades back to the photo shown.
            FieldInfo transitionTime = typeof(NewAlbum).GetField("transitionTime", BindingFlags.NonPublic | BindingFlags.Instance);
            // transitionTime reaching 0 is taken as the album having settled between page turns.
            GameHost.Until(() => (float)transitionTime.GetValue(GameHost.Top) == 0, 300);
            GameHost.Press(Keys.Left, 1);
            GameHost.Press(Keys.Right, 1);
            GameHost.Until(() => (float)transitionTime.GetValue(GameHost.Top) == 0, 300);

            // A page turned while the next photo waits to be shown: each photo still gets its own
            // level (photo 0 is in the 40-wide level 0, photo 1 in level 1).
            FieldInfo wantsDisplay = typeof(NewAlbum).GetField("wantsDisplay", BindingFlags.NonPublic | BindingFlags.Instance);
            // currentPhoto is not public, so it is set through reflection at the frame where
            // wantsDisplay reads 0.
            PropertyInfo currentPhoto = typeof(NewAlbum).GetProperty("currentPhoto", BindingFlags.NonPublic | BindingFlags.Instance);
            GameHost.Press(Keys.Left, 1);
            GameHost.Until(() => (int)wantsDisplay.GetValue(GameHost.Top) == 0, 120);
            currentPhoto.SetValue(GameHost.Top, 1);
            // A settled album is one with no transition running and a negative wantsDisplay.
            GameHost.Until(() => (float)transitionTime.GetValue(GameHost.Top) == 0 && (int)wantsDisplay.GetValue(GameHost.Top) < 0, 300);
            Assert.Equal(48, Global.gameState.level.currentMap.width);
            GameHost.Press(Keys.Left, 1);
            GameHost.Until(() => (float)transitionTime.GetValue(GameHost.Top) == 0 && (int)wantsDisplay.GetValue(GameHost.Top) < 0, 300);
            Assert.Equal(40, Global.gameState.level.currentMap.width);
            GameHost.ToMainMenu();
        }

        [Fact]
        public void CreditsRunBackToTheMainMenu()
        {
            GameHost.MainMenu(4);
            // Only the arrival of the credits screen is checked, and ToMainMenu then leaves it.
            GameHost.Until(() => GameHost.Top is NewCredits);
            GameHost.ToMainMenu();
        }
    }
}
