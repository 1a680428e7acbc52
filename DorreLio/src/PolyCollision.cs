/*
 * Collision shapes tagged with flags for what they come from and whom they affect.
 * CollisionRectangle is a struct, so copies are independent.
 */
using Microsoft.Xna.Framework;

namespace DorreLio
{
    struct CollisionRectangle
    {
        public Rectangle rectangle;
        public bool isFlash;
        public bool isEnemy;
        public bool isFlyer; // specifically for anti-air
        public bool playerEnabled;
        public bool enemyEnabled;

        public CollisionRectangle(Rectangle rectangle)
            : this(rectangle, false)
        {
        }

        /// <summary>
        /// These constructors enable both player and enemy collision, but
        /// default(CollisionRectangle) or a parameterless new leaves every flag false,
        /// playerEnabled and enemyEnabled included.
        /// </summary>
        public CollisionRectangle(Rectangle rectangle, bool isFlash)
        {
            this.rectangle = rectangle;
            this.isFlash = isFlash;
            this.isEnemy = false;
            this.isFlyer = false;
            playerEnabled = true;
            enemyEnabled = true;
        }

        // Explicit conversion to base type.
        public static explicit operator Rectangle(CollisionRectangle r)
        {
            // Returns the wrapped rectangle alone; the flags are dropped.
            return r.rectangle;
        }
    }

    class CollisionTriangle
    {
        public Triangle triangle;
        public bool isFlash;

        /// <summary>
        /// isFlash stays at its default of false.
        /// </summary>
        public CollisionTriangle(Triangle triangle)
        {
            this.triangle = triangle;
        }

        public CollisionTriangle(Triangle triangle, bool isFlash)
        {
            this.triangle = triangle;
            this.isFlash = isFlash;
        }
    }
}
