/*
 * Plays every shipped level by steering the overworld menu as a player would. For each level it
 * checks the map width and that holding Right for 180 frames leaves no recorded errors. PlayTests
 * also uses PlayFromOverworld to reach a level.
 */
using System.Linq;
using DorreLio;
using DorreLio.GameScreens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GameTests
{
    [Collection("game")]
    public class LevelTests
    {
        /// <summary>From the main menu: PLAY, walk to the zone, open it, pick a row (0 plays the whole zone).</summary>
        internal static void PlayFromOverworld(int zone, int row)
        {
            GameHost.MainMenu(0);
            // Waits until the overworld has finished its transition and the menu background has
            // stopped sliding before any key is sent.
            GameHost.Until(() => GameHost.Top is Overworld && GameHost.Top.TransitionPosition == 0 && !Global.gameState.menubg.SlideActive());
            // Tab leaves the custom levels' list if an earlier visit left it open.
            GameHost.Until(() =>
            {
                if (Global.gameState.menubg.SlideActive()) return false;
                if (Overworld.mode == 0) return true;
                GameHost.Press(Keys.Tab);
                return false;
            }, 300);
            // Moves one zone per press toward the target: Up while the player's location is below
            // zone and Down while it is above. Nothing is pressed while the player is still
            // walking, so presses are not stacked on top of each other.
            GameHost.Until(() =>
            {
                if (Global.gameState.menubg.PlayerMoving) return false;
                if (MenuBackground.playerLocation == zone) return true;
                GameHost.Press(MenuBackground.playerLocation < zone ? Keys.Up : Keys.Down);
                return false;
            }, 600);
            GameHost.Press(Keys.Enter);
            GameHost.Frames(60);
            // The row is counted from the top after three Up presses, so row 2 is two Down presses
            // below the first entry.
            for (int i = 0; i < 3; i++) GameHost.Press(Keys.Up);
            for (int i = 0; i < row; i++) GameHost.Press(Keys.Down);
            GameHost.Press(Keys.Enter);
            GameHost.Until(() => GameHost.Top is Engine);
        }

        [Fact]
        public void EachShippedLevelLoadsAndPlays()
        {
            GameHost.ToMainMenu();
            // The loop and the width table below both assume exactly three official levels.
            Assert.Equal(3, ZoneManager.officialCount);
            for (int n = 0; n < ZoneManager.officialCount; n++)
            {
                // Each level is unlocked before it is picked, and forceMenuUpdate is set so the
                // overworld shows the change.
                ZoneManager.progression[n].loadUnlock();
                ZoneManager.forceMenuUpdate = true;
                // Finds the zone whose index range holds n, and the next call turns n into a
                // 1-based row within that zone: with a zone starting at index 0, level 1 is row 2.
                int zone = ZoneManager.map.FindIndex(z => z.startIndex <= n && n <= z.endIndex);
                PlayFromOverworld(zone, n - ZoneManager.map[zone].startIndex + 1);
                // Map widths of 40, 48 and 24 identify the three shipped levels.
                Assert.Equal(new[] { 40, 48, 24 }[n], Global.gameState.level.currentMap.width);
                GameHost.Hold(Keys.Right);
                GameHost.Frames(180);
                GameHost.Release(Keys.Right);
                // An empty error string means nothing was reported while the level ran.
                Assert.Equal("", GameHost.Errors);
                GameHost.ToMainMenu();
            }
        }
    }
}
