/*
 * Models a right-triangle slope inside an axis-aligned box and turns it into rectangles that
 * rectangle-based collision can use. For a player or enemy, getRectangle returns the part of the
 * box under the slope surface at that body's leading edge, aligned to the box bottom. The slope
 * therefore acts as a floor whose height follows horizontal position. isTouching gates that work
 * with a plain box test, setOffset moves the triangle relative to where it was built, and
 * adjustVelocity scales speed along the incline.
 */
using System;
using Microsoft.Xna.Framework;
using Talmevik;
using Microsoft.Xna.Framework.Graphics;

namespace DorreLio
{
    class Triangle
    {
        /// <summary>
        /// Length of the sloped side, computed once at construction from width and height.
        /// </summary>
        double hypotenuse;

        public Vector2 position { get; private set; }
        public Vector2 originalPosition { get; private set; }
        public int width { get; private set; }
        public int height { get; private set; }
        public bool positiveSlope { get; private set; }

        //1 = /, 0 = \
        public Triangle(int xVal, int yVal, int w, int h, bool positiveSlope)
        {
            position = new Vector2(xVal, yVal);
            originalPosition = position;
            width = w;
            height = h;
            this.positiveSlope = positiveSlope;

            hypotenuse = Math.Sqrt(width * width + height * height);
        }
        /// <summary>
        /// Builds from the current position, so the copy's originalPosition is the offset position
        /// and later offsets start from there.
        /// </summary>
        public Triangle deepCopy()
        {
            return new Triangle((int)position.X, (int)position.Y, width, height, this.positiveSlope);
        }

        /// <summary>
        /// Offsets are measured from originalPosition, not accumulated: two calls with (5,0) leave
        /// the triangle 5 px from its start, not 10.
        /// </summary>
        public void setOffset(Vector2 off)
        {
            position = originalPosition + off;
        }

        //returns the adjustedVelocity that fits the triangle
        public float adjustVelocity(float velocity)
        {
            // Multiplies by width/hypotenuse, the cosine of the incline: for width 3 and height 4
            // the hypotenuse is 5, so 10 becomes 6.
            return velocity * (float)(width / hypotenuse);
        }

        public Rectangle getRectangle(Player player)
        {

            if (positiveSlope == true)
            {
                // A rising slope uses the body's right edge. For a triangle at (100,200) sized
                // 64×32 and a player at x 110 with width 16: yValue is 26, yHeight is 26×32/64 =
                // 13 by integer division, and the rectangle has y 219 and height 13.
                int yValue = (int)player.position.X + player.Width - (int)position.X;
                int yHeight = (yValue * height) / width;

                if (yHeight >= height)
                    return fullRectangle();

                return new Rectangle((int)position.X, (int)position.Y + (height - (yHeight)), width, yHeight);
            }
            else
            {
                // A falling slope uses the left edge, so height drops as the body moves right. For
                // the same triangle and a player at x 110: yValue is 10, yHeight is 32 − 5 = 27,
                // and the rectangle has y 205. A left edge left of the triangle gives more than 32
                // and returns the full box.
                int yValue = ((int)player.position.X - (int)position.X);
                int yHeight = height - ((yValue) * height) / width;

                if (yHeight >= height)
                    return fullRectangle();

                return new Rectangle((int)position.X, (int)position.Y + (height - (yHeight)), width, yHeight);
            }
        }

        public Rectangle getRectangle(Enemy enemy)
        {
            if (positiveSlope == true)
            {
                // Same calculation as the Player overload, using the enemy's width.
                int yValue = (int)enemy.position.X + enemy.width - (int)position.X;
                int yHeight = (yValue * height) / width;

                if (yHeight >= height)
                    return fullRectangle();

                return new Rectangle((int)position.X, (int)position.Y + (height - (yHeight)), width, yHeight);
            }
            else
            {
                int yValue = ((int)enemy.position.X - (int)position.X);
                int yHeight = height - ((yValue) * height) / width;

                if (yHeight >= height)
                    return fullRectangle();

                return new Rectangle((int)position.X, (int)position.Y + (height - (yHeight)), width, yHeight);
            }
        }

        public Rectangle fullRectangle()
        {
            return new Rectangle((int)position.X, (int)position.Y, width, height);
        }

        public bool isTouching(Player player)
        {
            // Narrowing by 1 px on each side keeps a body flush against the box's side from
            // counting. The extra 1 px of height lets a body standing exactly on the top edge
            // count, since Intersects treats edges that only meet as apart.
            Rectangle playerRectangle = new Rectangle((int)player.position.X + 1, (int)player.position.Y, player.Width - 2, player.Height + 1); //to fix the wall issue
            Rectangle triangleRectangle = this.fullRectangle();

            if (playerRectangle.Intersects(triangleRectangle) == true)
                return true;

            return false;
        }

        public bool isTouching(Enemy enemy)
        {
            Rectangle playerRectangle = new Rectangle((int)enemy.position.X + 1, (int)enemy.position.Y, enemy.width - 2, enemy.height + 1); //to fix the wall issue
            Rectangle triangleRectangle = this.fullRectangle();

            if (playerRectangle.Intersects(triangleRectangle) == true)
                return true;

            return false;
        }

        public double slope()
        {
            double temp = (double)height / width;
            // The magnitude is height over width; a falling slope returns it negated.
            return (positiveSlope ? temp : 0 - temp);
        }

        public double angle()
        {
            // Always the positive incline angle, whichever way the slope runs.
            return Math.Atan2(height, width);
        }
    }
}
