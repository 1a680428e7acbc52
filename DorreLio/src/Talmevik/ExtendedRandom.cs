using System;
using Microsoft.Xna.Framework;

namespace Talmevik
{
    /// <summary>
    /// Extension of the pseudo-random number generator Random
    /// </summary>
    public class ExtendedRandom : Random
    {
        /// <summary>
        /// Returns an angle in degrees
        /// </summary>
        /// <returns></returns>
        public double NextAngleDegrees()
        {
            return this.NextDouble() * 360;
        }

        /// <summary>
        /// Returns an angle in radians
        /// </summary>
        /// <returns></returns>
        public double NextAngleRadians()
        {
            return this.NextDouble() * Math.PI * 2;
        }

        /// <summary>
        /// Returns a random sign
        /// </summary>
        /// <returns></returns>
        public float NextSign()
        {
            // Next(2) returns 0 or 1, which maps to -1 or +1.
            return this.Next(2) * 2 - 1;
        }

        /// <summary>
        /// Returns a random number from -range up to, but not including, range.
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public int NextRange(int range)
        {
            // For a range of 3, Next(6) returns 0..5, giving -3..2. A negative range makes Next
            // throw.
            return this.Next(range * 2) - range;
        }

        /// <summary>
        /// Returns a random number from -range to range
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public float NextRange(float range)
        {
            // NextDouble is below 1, so the result lies in [-range, range) with the upper end
            // excluded.
            return (float)NextDouble() * (range * 2) - range;
        }

        /// <summary>
        /// Returns a double from -range to range
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public double NextRange(double range)
        {
            return NextDouble() * (range * 2) - range;
        }

        /// <summary>
        /// Returns a normal vector
        /// </summary>
        /// <returns></returns>
        public Vector2 NextNormal()
        {
            // The vector has unit length, pointing at a uniformly random angle.
            double angle = NextAngleRadians();
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }
    }
}
