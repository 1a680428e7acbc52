using System;
using Microsoft.Xna.Framework.Input;

namespace DorreLio {
    /// <summary>
    /// Makes the controller rumble
    /// </summary>
    static class RumbleManager {
        /// <summary>
        /// Upper bound on SetVibration retries, so a controller that keeps refusing cannot hang the
        /// caller.
        /// </summary>
        private const int maxTries = 2000;
        private static TimeSpan rumbleTime;

        /// <summary>
        /// Causes the controller to rumble with the passed in intensity for the given time
        /// </summary>
        /// <param name="time"></param>
        /// <param name="intensity"></param>
        public static void DoRumble(TimeSpan time, float intensity) {
            if (!Global.XBoxController) return;
            if (!Profile.RumbleEnabled) return;
            rumbleTime = time;

            int i = 0;
            // SetVibration returns false while the call is not accepted; keep retrying up to
            // maxTries, then give up silently.
            while (!GamePad.SetVibration(Global.controllingPlayer, 0, intensity)) {
                i++;
                if (i > maxTries) return; // Just to make sure its not in a endless loop
            }
        }
        
        public static void Update(MyGameTime gameTime) {
            // If rumbletime has completed
            if (rumbleTime <= TimeSpan.Zero) {
                // Runs every frame once the time has run out, so the motors keep getting a zero
                // command rather than being stopped once.
                GamePad.SetVibration(Global.controllingPlayer, 0, 0);
            } else rumbleTime -= gameTime.ElapsedGameTime;
        }
    }
}
