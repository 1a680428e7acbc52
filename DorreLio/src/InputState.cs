using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DorreLio
{
    /// <summary>
    /// Reads the gamepads once a frame for the screens; keys and buttons go through Controls.
    /// </summary>
    public class InputState
    {
        public const int MaxInputs = 4;

        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];

        public void Update(MyGameTime gameTime, bool paused)
        {
            for (int i = 0; i < MaxInputs; i++)
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
        }

        /// <summary>
        /// The raw thumbstick of a player's pad, Y up.
        /// </summary>
        public Vector2 GetStick(PlayerIndex player, Stick stick)
        {
            GamePadThumbSticks sticks = CurrentGamePadStates[(int)player].ThumbSticks;
            return stick == Stick.LEFT ? sticks.Left : sticks.Right;
        }
    }
}
