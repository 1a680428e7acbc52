using System;

namespace DorreLio
{
    /// <summary>
    /// The time passed since the last frame; Game1 builds one from MonoGame's GameTime each frame.
    /// </summary>
    public class MyGameTime
    {
        public TimeSpan ElapsedGameTime;

        public MyGameTime(TimeSpan elapsedGameTime)
        {
            ElapsedGameTime = elapsedGameTime;
        }
    }
}
