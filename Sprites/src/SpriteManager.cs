using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Sprites {
    /// <summary>
    /// Manages all sprites to update them automatically.
    /// </summary>
    public static class SpriteManager {
        /// <summary>
        /// All sprites to be updated
        /// </summary>
        static System.Collections.Generic.List<Sprite> sprites;
        /// <summary>
        /// Called when sprite manager not initialised.
        /// </summary>
        static SpriteManager() {
            // The list is created once per process; sprites from every sheet share it.
            sprites = new System.Collections.Generic.List<Sprite>();
        }
        
        /// <summary>
        /// Adds a sprite to be managed.
        /// </summary>
        /// <param name="sprite">the specified sprite</param>
        internal static void AddSprite(Sprite sprite) {
            sprites.Add(sprite);
        }
        /// <summary>
        /// Removes a sprite from management.
        /// </summary>
        /// <param name="sprite">the specified sprite</param>
        internal static void RemoveSprite(Sprite sprite) {
            sprites.Remove(sprite);
        }
        /// <summary>
        /// Updates all sprites being managed.
        /// </summary>
        public static void Update(TimeSpan gameTime) {
            // A sprite must not be added or removed while this loop runs, or the enumerator
            // throws.
            foreach(Sprite sprite in sprites) {
                // Each sprite gets the same elapsed time, so one call should be made per game
                // step.
                sprite.Update(gameTime);
            }
        }
    }
}
