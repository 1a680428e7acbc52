/*
 * Declares shared enumerations for eight compass directions, four enemy kinds, screen transition
 * states, the two sticks and five mouse buttons, plus an interface for objects that can be reset,
 * switched on or off, and bounced.
 */
using BackgroundImporter;

namespace DorreLio
{
    #region geometry

    public enum Direction { N, NE, E, SE, S, SW, W, NW };

    #endregion

    #region menu

    internal enum EnemyType { WALKER, PACER, FLYER, CLIMBER };

    /// <summary>
    /// State of a screen
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }

    /// <summary>
    /// Joystick
    /// </summary>
    public enum Stick
    {
        LEFT, RIGHT
    }

    /// <summary>
    /// Mouse button
    /// </summary>
    public enum MouseButton
    {
        LEFT, MIDDLE, RIGHT, X1, X2
    }

    internal interface Target
    {
        void reset();
        void setOn();
        void setOff();
        void bounce();
    }
    #endregion
}
