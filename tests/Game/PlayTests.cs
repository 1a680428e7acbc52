/*
 * Plays shipped levels through the real game loop and checks movement, camera, flashes, switches,
 * enemies, photos, the companion, level exits, the pause menu, a custom level and the final
 * credits. Play reaches a level through LevelTests.PlayFromOverworld, then waits for loading and
 * the screen fade to finish. Place drops the player onto a map cell, so a test can reach a trigger
 * without playing the level out. DeleteSave and LoadSave bracket the tests that check saving: the
 * first removes the Steam remote file, and the second rebuilds the album, level locks and profile
 * from it. Every test calls GameHost.ToMainMenu before finishing, so the next one starts from the
 * menu.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using DorreLio;
using DorreLio.GameScreens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GameTests
{
    /// <summary>Each test plays a shipped level from the overworld, as a player starts it.</summary>
    [Collection("game")]
    public class PlayTests
    {
        /// <summary>
        /// Both are read from the globals on each access, so they follow whatever player and level
        /// the game has loaded.
        /// </summary>
        static Joan Player { get { return Global.gameState.player; } }
        static Level Level { get { return Global.gameState.level; } }

        /// <summary>Plays official level n (0-based) alone and waits until the player can move.</summary>
        internal static void Play(int n)
        {
            GameHost.ToMainMenu();
            // loadUnlock and forceMenuUpdate make level n selectable on the overworld whatever the
            // saved progress is.
            ZoneManager.progression[n].loadUnlock();
            ZoneManager.forceMenuUpdate = true;
            int zone = ZoneManager.map.FindIndex(z => z.startIndex <= n && n <= z.endIndex);
            LevelTests.PlayFromOverworld(zone, n - ZoneManager.map[zone].startIndex + 1);
            // Waits until game_wait and level_loading are both cleared and the fader is done, so
            // the tests below start with the level in play.
            GameHost.Until(() => !Global.gameState.game_wait && !Global.gameState.level_loading && Global.gameState.screenFader.done());
            GameHost.Frames(30);
        }

        /// <summary>Deletes the saved profile, so that only a save made after this is read back.</summary>
        static void DeleteSave()
        {
            // This is the same file name that GameStartTests finds in remote storage after
            // saveProfile.
            File.Delete(Path.Combine(Steamworks.SteamRemoteStorage.Folder, SteamSavegameReadStream.FileName));
        }

        static void Lock(ZoneLevel level)
        {
            // unlocked is written through reflection, so the value changes without going through
            // the game's unlock calls.
            typeof(ZoneLevel).GetProperty("unlocked").SetValue(level, false);
        }

        /// <summary>Reads the save back as the game does at start: a new album, locked levels, then the profile.</summary>
        static void LoadSave()
        {
            Global.gameProperties.photoAlbum = new PhotoAlbum();
            // Every level is locked first, so any level that is unlocked after the load must have
            // come from the saved file.
            ZoneManager.progression.ForEach(Lock);
            new Profile();
        }

        /// <summary>Puts the player's feet on the floor of a map cell.</summary>
        internal static void Place(int x, int y)
        {
            // Cells are 64 pixels. Cell (8, 11) puts the left edge at x 512, and taking Height off
            // y 768, the top of the row below, puts the feet on that line. Zeroing the velocity
            // stops a fall or run from carrying over.
            Player.position = new Vector2(x * 64, (y + 1) * 64 - Player.Height);
            Player.velocity = Vector2.Zero;
        }

        [Fact]
        public void MoveJumpAndLook()
        {
            Play(0);
            Place(24, 11);
            GameHost.Frames(30);
            Vector2 start = Player.position;
            GameHost.Hold(Keys.Right);
            GameHost.Frames(20);
            GameHost.Release(Keys.Right);
            // Twenty frames of Right must cover more than half of a 64-pixel cell.
            Assert.True(Player.position.X > start.X + 32, "moved " + (Player.position - start));

            float floor = Player.position.Y;
            GameHost.Hold(Keys.Z);
            GameHost.Frames(12);
            GameHost.Release(Keys.Z);
            // Twelve frames of Z must lift the player more than half a cell, and the wait below
            // then allows 240 frames to land within 2 pixels of the starting floor.
            Assert.True(Player.position.Y < floor - 32, "jumped to " + Player.position.Y + " from " + floor);
            GameHost.Until(() => System.Math.Abs(Player.position.Y - floor) < 2, 240, () => "player at " + Player.position.Y + ", floor " + floor);

            int top = Global.gameState.camera.Bounds.Top;
            GameHost.Hold(Keys.W);
            GameHost.Frames(60);
            GameHost.Release(Keys.W);
            // Holding W for 60 frames must move the camera's top edge upward.
            Assert.True(Global.gameState.camera.Bounds.Top < top, "camera top " + Global.gameState.camera.Bounds.Top + " from " + top);

            // Zoomed in, the view's edges are one zoomed screen apart.
            Camera camera = Global.gameState.camera;
            camera.setZoom(2);
            // currentZoom is also written through reflection, so the very next frame already uses
            // zoom 2 and the edge check does not depend on how setZoom moves toward it.
            typeof(Camera).GetField("currentZoom", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(camera, 2f);
            GameHost.Frames(1);
            Assert.Equal((float)camera.Width, camera.Right - camera.Left, 0);
            Assert.Equal((float)camera.Height, camera.Bottom - camera.Top, 0);
            // Back to zoom 1, so later tests see an unzoomed camera.
            camera.setZoom(1);
            GameHost.ToMainMenu();
        }

        [Fact]
        public void FlashMakesPlatformsUntilDismissed()
        {
            Play(0);
            GameHost.Frames(30);
            GameHost.Press(Keys.X, 6);
            // Holding X makes exactly one flash, and flashedTiles must then hold at least one tile
            // with a tileset. Pressing C afterwards must leave none.
            Assert.Equal(1, Level.flashesUsed);
            Assert.Contains(Level.currentMap.flashedTiles.tiles.SelectMany(c => c), t => t != null && t.tileset != null);

            GameHost.Press(Keys.C);
            Assert.DoesNotContain(Level.currentMap.flashedTiles.tiles.SelectMany(c => c), t => t != null && t.tileset != null);
            GameHost.ToMainMenu();
        }

        [Fact]
        public void ToggleSwitchMovesThePlatform()
        {
            Play(0);
            // Single also checks that level 0 has exactly one moving platform.
            MovingPlatform platform = Level.currentMap.movingPlatforms.Single();
            Vector2 start = platform.position;
            GameHost.Frames(30);
            Assert.Equal(start, platform.position);

            Place(20, 11);
            GameHost.Frames(90);
            // The platform stays put on its own for 30 frames, and it must have moved only after
            // the player stands on cell 20, 11 for 90 frames.
            Assert.NotEqual(start, platform.position);
            GameHost.ToMainMenu();
        }

        [Fact]
        public void EnemyKillsThePlayerWhoRespawnsAtTheCheckpoint()
        {
            Play(0);
            Place(18, 11);
            GameHost.Frames(10);
            // Single also checks that level 0 has exactly one enemy.
            Enemy walker = Global.gameState.enemies.enemies.Single();
            // On the ground it walks; it does not play its falling animations.
            var sprite = (Sprites.Sprite)typeof(Enemy).GetField("sprite", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(walker);
            Assert.DoesNotContain("falling", sprite.animation);

            // Running right into a wall, a walker stops beside it, not inside it.
            FieldInfo velocity = typeof(Enemy).GetField("velocity", BindingFlags.NonPublic | BindingFlags.Instance);
            object was = velocity.GetValue(walker);
            Vector2 at = walker.position;
            velocity.SetValue(walker, new Vector2(100, 0));
            // The wall starts 4 pixels inside the walker's right edge. With the walker at x 1150
            // and 40 wide, the wall begins at 1186, and the check wants the right edge pushed back
            // to between 1184 and 1186, beside the wall instead of 4 pixels into it.
            var wall = new Rectangle((int)at.X + walker.width - 4, (int)at.Y - 64, 64, 256);
            Collision.walkerCollision(walker, wall);
            Assert.InRange(walker.position.X + walker.width, wall.Left - 2, wall.Left);
            // Velocity and position are put back, so the enemy walks its usual path for the rest
            // of the test.
            velocity.SetValue(walker, was);
            walker.position = at;

            // A gib without a sprite sheet ends at once.
            var gib = new EnemyGib(null, Vector2.Zero, at, false, null);
            // With a null sheet and null arguments, one 0.1 s update and one draw must end with
            // delete set.
            gib.update(new MyGameTime(System.TimeSpan.FromSeconds(0.1)));
            gib.draw(null);
            Assert.True(gib.delete);

            // Sets the player's bottom level with the walker's bottom at the same x, so the two
            // overlap.
            Player.position = walker.position - new Vector2(0, Player.Height - walker.height);
            GameHost.Until(() => Global.gameState.gib != null, 60);
            // A gib appearing marks the death, and the gib clearing with alpha above 0 marks the
            // respawn. The respawn must land between cells 17 and 20, that is x 1088 to 1280.
            GameHost.Until(() => Global.gameState.gib == null && Player.alpha > 0, 600);
            Assert.InRange(Player.position.X, 17 * 64, 20 * 64);
            GameHost.ToMainMenu();
        }

        [Fact]
        public void PhotoPopupGoesIntoTheAlbumAndIsSaved()
        {
            Play(0);
            // DeleteSave runs after Play, so any save made while reaching the level is removed as
            // well.
            DeleteSave();
            Place(8, 11);
            GameHost.Until(() => GameHost.Top is Popup, 60);
            LoadSave();
            Assert.True(Global.gameProperties.photoAlbum.HasPhoto(0));
            GameHost.ToMainMenu();
        }

        [Fact]
        public void SpawnerLightsAndCompanionInTheSecondLevel()
        {
            Play(1);
            // Level 1 has a companion, so ai must be set once it has loaded.
            Assert.NotNull(Global.gameState.ai);
            Vector2 companion = Global.gameState.ai.position;
            int enemies = Global.gameState.enemies.enemies.Count;

            Place(10, 11);
            GameHost.Frames(240);
            // Cell 10, 11 holds the button, and 240 frames must be enough for the enemy count to
            // rise.
            Assert.True(Global.gameState.enemies.enemies.Count > enemies, "the single-press button starts the spawner");

            // The companion waits on its first waypoint until the player comes near, then runs.
            Player.position.X = companion.X - 100;
            GameHost.Until(() =>
            {
                if (Cutscene.CutsceneActive) GameHost.Press(Keys.Enter);
                return Global.gameState.ai.position.X > companion.X + 64;
            }, 1800, () => "companion at " + Global.gameState.ai.position);
            GameHost.ToMainMenu();
        }

        [Fact]
        public void ReachingTheExitUnlocksTheNextLevelAndSaves()
        {
            Play(0);
            DeleteSave();
            // Level 1 is locked, so reaching the exit has to unlock it and the save checked later
            // has to hold that unlock.
            Lock(ZoneManager.progression[1]);
            Place(36, 11);
            // Standing on 36, 11 and then centring the player on playerEnd's x puts them at the
            // exit, and game_win must then be set within 60 frames.
            Player.position.X = Level.currentMap.playerEnd.X - Player.Width / 2;
            GameHost.Until(() => Global.gameState.game_win, 60, () => Player.getBounds() + " exit " + Level.currentMap.playerEnd);
            // Back to the overworld, or on to the next level when it was still locked.
            GameHost.Until(() => GameHost.Top is Overworld || Level.currentLevel == 1, 900);
            Assert.True(ZoneManager.progression[0].completed);
            Assert.True(ZoneManager.progression[1].unlocked);
            Assert.NotEqual(ZoneLevel.MedalType.NONE, ZoneManager.progression[0].flashMedal);
            GameHost.ToMainMenu();
            // Level 1 is still unlocked after the reload only if the save kept it, because
            // LoadSave locks every level first.
            LoadSave();
            Assert.True(ZoneManager.progression[1].unlocked);
        }

        [Fact]
        public void PauseMenuResumesResetsAndOpensOptionsAndAchievements()
        {
            Play(0);
            Vector2 start = Player.position;
            // Place moves the player away from the start, so a reset can be recognised by the x
            // position.
            Place(24, 11);
            GameHost.Press(Keys.Escape);
            GameHost.Until(() => GameHost.Top is Pause && GameHost.Top.TransitionPosition == 0);
            // Enter on the first pause entry resumes the game. Down and then Enter picks the
            // second entry, which must reset the player to the starting x.
            GameHost.Press(Keys.Enter);
            GameHost.Until(() => GameHost.Top is Engine);

            GameHost.Press(Keys.Escape);
            GameHost.Until(() => GameHost.Top is Pause && GameHost.Top.TransitionPosition == 0);
            GameHost.Press(Keys.Down);
            GameHost.Press(Keys.Enter);
            GameHost.Until(() => GameHost.Top is Engine);
            Assert.Equal(start.X, Player.position.X);

            // Each pair holds a pause entry's index and the screen it must open: 2 for options and
            // 3 for achievements.
            foreach (var screen in new[] { (2, typeof(Options)), (3, typeof(AchievementScreen)) })
            {
                // Escape is sent from whatever screen is on top, but only once its transition has
                // finished, until Pause is back and settled.
                GameHost.Until(() =>
                {
                    if (GameHost.Top is Pause) return GameHost.Top.TransitionPosition == 0;
                    if (GameHost.Top.TransitionPosition == 0) GameHost.Press(Keys.Escape);
                    return false;
                });
                // Four Up presses reach the top entry before the Down presses count out the index.
                for (int i = 0; i < 4; i++) GameHost.Press(Keys.Up);
                for (int i = 0; i < screen.Item1; i++) GameHost.Press(Keys.Down);
                GameHost.Press(Keys.Enter);
                GameHost.Until(() => GameHost.Top.GetType() == screen.Item2, 120);
            }
            GameHost.ToMainMenu();
        }

        [Fact]
        public void CustomLevelIsListedAndPlays()
        {
            GameHost.MainMenu(0);
            GameHost.Until(() => GameHost.Top is Overworld && GameHost.Top.TransitionPosition == 0 && !Global.gameState.menubg.SlideActive());
            // Kept so the test can check that the count rises by exactly one.
            int completed = ZoneManager.customLevelsCompleted;
            // Tab switches the overworld to the custom list, which is mode 1.
            GameHost.Press(Keys.Tab);
            GameHost.Until(() => Overworld.mode == 1 && !Global.gameState.menubg.SlideActive());
            GameHost.Press(Keys.Enter);
            GameHost.Frames(60);
            GameHost.Press(Keys.Down);
            GameHost.Press(Keys.Enter);
            GameHost.Until(() => GameHost.Top is Engine);
            Assert.True(Level.isCustomLevel);
            Assert.Equal(24, Level.currentMap.width);

            GameHost.Until(() => !Global.gameState.level_loading && Global.gameState.screenFader.done());
            // With the player centred on playerEnd and the feet on its y, the player is at the
            // exit at once, and finishing must return to the overworld.
            Player.position.X = Level.currentMap.playerEnd.X - Player.Width / 2;
            Player.position.Y = Level.currentMap.playerEnd.Y - Player.Height;
            GameHost.Until(() => GameHost.Top is Overworld, 900);
            Assert.Equal(completed + 1, ZoneManager.customLevelsCompleted);
            GameHost.ToMainMenu();
        }

        [Fact]
        public void FinishingTheLastLevelRollsTheCredits()
        {
            Play(2);
            // The same exit placement in the last official level must lead to the credits.
            Player.position.X = Level.currentMap.playerEnd.X - Player.Width / 2;
            Player.position.Y = Level.currentMap.playerEnd.Y - Player.Height;
            GameHost.Until(() => GameHost.Top is NewCredits, 900);
            GameHost.ToMainMenu();
        }
    }
}
