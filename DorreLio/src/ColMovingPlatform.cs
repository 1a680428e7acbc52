/*
 * Collision wrappers that give a moving platform's tile rectangle in world space and the velocity
 * to carry riders with. ColMovingPlatform offsets a stored rectangle by its owning platform's
 * current position on each getBox call and passes on that platform's velocity. ColFlashAsPlatform
 * overrides both to return a fixed rectangle and the level's flash velocity times 100.
 */
using Microsoft.Xna.Framework;

namespace DorreLio
{
    class ColMovingPlatform
    {
        MovingPlatform realPlatform;
        Rectangle tile;

        public virtual Vector2 velocity
        {
            get
            {
                return realPlatform.velocity;
            }
        }
        public ColMovingPlatform(Rectangle tile, MovingPlatform realPlatform)
        {
            this.tile = tile;
            this.realPlatform = realPlatform;
        }

        /// <summary>
        /// Leaves both fields unset; the subclass below uses it and overrides both members, so
        /// neither base member reads realPlatform there.
        /// </summary>
        public ColMovingPlatform()
        {
        }

        public virtual Rectangle getBox()
        {
            // The tile rectangle is relative to the platform, e.g. a tile at (64, 0) on a platform
            // at (300.7, 200) gives a box at (364, 200), since the sum is truncated to int.
            return new Rectangle((int)(tile.X + realPlatform.position.X),
                (int)(tile.Y + realPlatform.position.Y), tile.Width, tile.Height);
        }
    }

    /// <summary>
    /// Wraps the rectangle of a flashed-out moving platform is used when adding it to the collision submanager.
    /// </summary>
    class ColFlashAsPlatform : ColMovingPlatform
    {
        Rectangle rect;
        public override Vector2 velocity
        {
            get
            {
                return Global.gameState.level.flashVelocity * 100;
            }
        }
        public ColFlashAsPlatform(Rectangle rect)
        {
            this.rect = rect;
        }

        public override Rectangle getBox()
        {
            return rect;
        }
    }
}
