using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorreLio
{
    /// <summary>
    /// A layer of the screen stack (menu, level, popup). Screens transition on when added and off
    /// when exited; the ScreenManager removes a screen once its exit transition ends.
    /// </summary>
    public abstract class GameScreen
    {
        public bool IsPopup { get; protected set; }
        public TimeSpan TransitionOnTime { get; protected set; } = TimeSpan.Zero;
        public TimeSpan TransitionOffTime { get; protected set; } = TimeSpan.Zero;

        /// <summary>
        /// 1 fully off, 0 fully on.
        /// </summary>
        public float TransitionPosition { get; protected set; } = 1;
        public float TransitionAlpha { get { return 1f - TransitionPosition; } }

        public ScreenState ScreenState { get; set; } = ScreenState.TransitionOn;
        public bool IsExiting { get; set; }
        public ScreenManager ScreenManager { get; set; }
        public PlayerIndex? ControllingPlayer { get; set; }

        public virtual void LoadContent() { }
        public virtual void UnloadContent() { }

        public virtual void Update(MyGameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (IsExiting)
            {
                ScreenState = ScreenState.TransitionOff;
                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                    removeScreen();
            }
            else if (coveredByOtherScreen)
            {
                ScreenState = UpdateTransition(gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                ScreenState = UpdateTransition(gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
            }
        }

        /// <summary>
        /// Moves TransitionPosition towards its end; false once the end is reached.
        /// </summary>
        bool UpdateTransition(MyGameTime gameTime, TimeSpan time, int direction)
        {
            float delta = time == TimeSpan.Zero ? 1 : (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
            TransitionPosition += delta * direction;
            if ((direction < 0 && TransitionPosition <= 0) || (direction > 0 && TransitionPosition >= 1))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);
                return false;
            }
            return true;
        }

        public virtual void HandleInput(InputState input) { }

        public virtual void Draw(SpriteBatch spriteBatch, SpriteBatch cameraBatch, MyGameTime gameTime) { }
        public virtual void DrawColor(SpriteBatch spriteBatch, MyGameTime gameTime) { }
        public virtual void DrawNormal(SpriteBatch spriteBatch, MyGameTime gameTime) { }

        /// <summary>
        /// With no off transition the screen goes at once, else it transitions off first.
        /// </summary>
        public virtual void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
                removeScreen();
            else
                IsExiting = true;
        }

        /// <summary>
        /// Called when the screen becomes the top of the stack again.
        /// </summary>
        public virtual void OnTransitionedTo() { }

        /// <summary>
        /// Runs after the screen has left the stack, e.g. to add the next screen.
        /// </summary>
        public virtual void cleanUp() { }

        public void removeScreen()
        {
            ScreenManager.RemoveScreen(this);
            cleanUp();
        }
    }
}
