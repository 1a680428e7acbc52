using System;
using DorreLio;
using Microsoft.Xna.Framework.Input;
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
            level.setTargets("x.cmb,2,4,6,20,40,60");
            Assert.Equal(ZoneLevel.MedalType.NONE, level.flashMedal);

            Assert.True(level.solvedFlashes(5));
            Assert.Equal(ZoneLevel.MedalType.BRONZE, level.flashMedal);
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
            Assert.Equal("2;" + (int)Keys.J + ";" + (int)Keys.Space + ";1;" + (int)Buttons.A + ";0;0;0", descriptor);

            var restored = new ControlAction();
            restored.addKeyPress(Keys.K);
            restored.undescriptor(descriptor);
            Assert.Equal(descriptor, restored.descriptor());
        }
    }
}
