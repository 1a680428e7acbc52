/*
 * Checks single game classes, most of them built directly and driven by hand: medal thresholds,
 * control descriptors, screen fades, spawner timing, caption layout, sound cues, light ordering
 * and zone locks. Tests that need loaded content call GameHost.Boot first, and the rest only
 * construct the class and call it.
 */
using System;
using DorreLio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Talmevik;
using Xunit;

namespace GameTests
{
    [Collection("game")]
    public class RuleTests
    {
        [Fact]
        public void MedalsFollowTheBestRunAgainstTheTargets()
        {
            GameHost.Boot();
            var level = new ZoneLevel("x.cmb", "2");
            // The asserts fit flash counts 2, 4 and 6 and times 20, 40 and 60 seconds acting as
            // the medal lines. So 5 flashes is bronze, 2 is gold, 30 s is silver and 61 s earns
            // nothing.
            level.setTargets("x.cmb,2,4,6,20,40,60");
            Assert.Equal(ZoneLevel.MedalType.NONE, level.flashMedal);

            Assert.True(level.solvedFlashes(5));
            Assert.Equal(ZoneLevel.MedalType.BRONZE, level.flashMedal);
            // A worse count of 7 returns false and keeps the bronze medal.
            Assert.False(level.solvedFlashes(7));
            Assert.Equal(ZoneLevel.MedalType.BRONZE, level.flashMedal);
            level.solvedFlashes(2);
            Assert.Equal(ZoneLevel.MedalType.GOLD, level.flashMedal);

            level.solvedTime(TimeSpan.FromSeconds(61));
            Assert.Equal(ZoneLevel.MedalType.NONE, level.timeMedal);
            level.solvedTime(TimeSpan.FromSeconds(30));
            Assert.Equal(ZoneLevel.MedalType.SILVER, level.timeMedal);
        }

        [Fact]
        public void ControlMappingsRoundTripThroughTheirDescriptor()
        {
            var action = new ControlAction();
            action.addKeyPress(Keys.J);
            action.addKeyPress(Keys.Space);
            action.addPadButton(Buttons.A);
            string descriptor = action.descriptor();
            // The descriptor lists the key count and the keys, then the pad button count and the
            // buttons, then three zeros.
            Assert.Equal("2;" + (int)Keys.J + ";" + (int)Keys.Space + ";1;" + (int)Buttons.A + ";0;0;0", descriptor);

            var restored = new ControlAction();
            // K is bound first, so matching descriptors show that undescriptor replaces bindings
            // rather than adding to them.
            restored.addKeyPress(Keys.K);
            restored.undescriptor(descriptor);
            Assert.Equal(descriptor, restored.descriptor());

            // A stick at rest does not hide the buttons bound after it.
            var sticks = new ControlAction();
            sticks.addPadButton(Buttons.LeftThumbstickLeft);
            sticks.addPadButton(Buttons.RightThumbstickUp);
            sticks.addPadButton(Buttons.A);
            Assert.True(sticks.result(new KeyboardState(), new MouseState(), new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.A)));
        }

        [Fact]
        public void FadeOutThenInPeaksHalfway()
        {
            var fader = new ScreenFader();
            // Over one second, OUTTHENIN reaches full opacity at the midpoint: alpha is about 127
            // after 250 ms, 255 after 500 ms, and about 127 again after 750 ms.
            fader.setFade(TimeSpan.FromSeconds(1), ScreenFader.FadeMode.OUTTHENIN);
            var quarter = new MyGameTime(TimeSpan.FromMilliseconds(250));
            fader.update(quarter);
            Assert.InRange(fader.getFadeColor().A, 126, 128);
            fader.update(quarter);
            Assert.Equal(255, fader.getFadeColor().A);
            fader.update(quarter);
            Assert.InRange(fader.getFadeColor().A, 126, 128);
        }

        [Fact]
        public void SpawnerMeantToStartOffStaysOff()
        {
            var spawner = new Spawner(Vector2.Zero, MapLoader.EnemyType.Walker, 1, 3, false);
            // With defaultToggle false, a half-second update leaves toNext at one second instead
            // of counting it down.
            spawner.defaultToggle = false;
            spawner.Update(new MyGameTime(TimeSpan.FromSeconds(0.5)));
            Assert.Equal(TimeSpan.FromSeconds(1), spawner.toNext);
        }

        [Fact]
        public void CaptionKeepsItsLastLineAndUnknownCuesWarn()
        {
            GameHost.Boot();
            var dialog = new PopUpDialog();
            // Text ending in a newline, laid out at width 400, must still show its last word on
            // the first page.
            dialog.reformatText("one two\n", Global.gameProperties.popupfont, 400);
            Assert.Contains("two", dialog.GetPage(0));

            // An unknown cue makes PlaySound return null.
            Assert.Null(MusicManager.PlaySound("no such cue", Vector2.Zero));
        }

        [Fact]
        public void LightsSortByEfficacy()
        {
            GameHost.Boot();
            var dead = new Light(new Vector3(0, 0, 50), Color.White, 10);
            var near = new Light(new Vector3(0, 0, 0), Color.White, 10);
            var nearer = new Light(new Vector3(0.5f, 0, 0), Color.White, 10);
            // Lights at z 50 and z 60 with the same colour and last argument compare equal, and
            // the light at the origin ranks above the one at z 50. A 0.5 shift in x is still
            // enough to break a tie.
            Assert.Equal(0, dead.CompareTo(new Light(new Vector3(0, 0, 60), Color.White, 10)));
            Assert.True(near.CompareTo(dead) > 0);
            Assert.NotEqual(0, near.CompareTo(nearer));
        }

        [Fact]
        public void ZoneWithAnUnlockedLevelIsOpen()
        {
            GameHost.Boot();
            Zone zone = ZoneManager.map[0];
            ZoneLevel last = ZoneManager.progression[zone.endIndex];
            // The last level's state is kept and put back afterwards, and updateLocks is run again
            // so the zone returns to its earlier lock.
            bool wasUnlocked = last.unlocked;
            ZoneManager.progression[zone.startIndex].loadUnlock();
            typeof(ZoneLevel).GetProperty("unlocked").SetValue(last, false);
            // With the zone's first level unlocked and its last one locked, updateLocks must leave
            // the zone open.
            zone.updateLocks();
            Assert.False(zone.locked);
            typeof(ZoneLevel).GetProperty("unlocked").SetValue(last, wasUnlocked);
            zone.updateLocks();
        }
    }
}
