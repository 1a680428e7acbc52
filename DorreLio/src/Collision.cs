/*
 * Resolves overlaps between moving bodies (the player and several enemy kinds) and static
 * rectangles or triangles, using MonoGame/XNA rectangles where Y grows downward. Each method
 * builds a box from the body's position and size, tests it against the static shape, picks one
 * contact side and returns it as a vector whose X or Y is -1 or 1. Most branches also move the
 * body out of the shape, and the player and rectangle methods sometimes change Y velocity. Which
 * side wins depends on the overlap's shape: wide, flat overlaps test top and bottom first, and
 * narrow ones test the sides first. Enemy rectangle results are applied through a shared helper
 * that can kill instead of moving, and stepUpThreshold is shared by the enemy rectangle methods.
 */
namespace DorreLio
{
    using Microsoft.Xna.Framework;

    class Collision
    {
        /// <summary>
        /// Vertical margin in pixels used by the walker, pacer and climber rectangle tests: a block
        /// only counts as a side wall when the enemy's bottom is more than this many pixels below
        /// the block's top, so lower ledges are left to the top check. It is public and mutable, so
        /// a change affects all enemy rectangle tests at once.
        /// </summary>
        public static int stepUpThreshold = 10;

        /**
         * Given player and static rectangle
         * Return:
         *   Y is 0 means no collision vertically
         *   Y is 1 means player is under staticR; X is 0
         *   Y is -1 means player is on top of staticR; X is 0
         *   
         *   X is 0 means no collision horizontally
         *   X is -1 means player is to the left of staticR; Y is 0
         *   X is 1 means player is to the right of staticR; Y is 0
         *   X and Y can not both be nonzero
         */
        public static Vector2 playerCollision(Player player, Rectangle staticR, int x, int y)
        {
            // Collision box for the player: inset one pixel on each side and one pixel taller, so
            // a player standing flush on a block still overlaps it.
            Rectangle dynamicR = new Rectangle((int)player.position.X + 1, (int)player.position.Y, player.Width - 2, player.Height + 1);
            // Probe box, five pixels taller than the player, used only for the first overlap test.
            // Example: a player whose feet are at y=100 has a probe bottom at 105, and XNA's
            // Intersects checks staticR.Top < 105, so a block top at 104 still enters the checks
            // below.
            Rectangle dynamicR_bottom = new Rectangle((int)player.position.X + 1, (int)player.position.Y, player.Width - 2, player.Height + 5);
            Vector2 ret = Vector2.Zero;

            int MIN_COLLIDE_HEIGHT = 15;

            // The probe can overlap when dynamicR does not; in that case Rectangle.Intersect gives
            // an empty rectangle, and its zero width fails the 15-pixel landing test.
            if (dynamicR_bottom.Intersects(staticR))
            {
                Rectangle intersection = Rectangle.Intersect(dynamicR, staticR);

                bool ignore = false;
                // Marks a wide, flat overlap (or feet at or above the block's top) so the vertical
                // tests run before the side tests. Example: an overlap 30 wide and 10 tall gives
                // 23 > 15, so it is ignored for the side-first order; 12 by 10 gives 5 > 15, which
                // is false.
                if (intersection.Width - 7 > (intersection.Height * 1.5) || player.position.Y + player.Height <= staticR.Top) {
                    ignore = true;
                } else if (player.stuckToTriangle && intersection.Width > (intersection.Height * 1.5)) {
                    ignore = true;
                }

                // Side-first order for tall, narrow overlaps: a wall hit is checked before landing
                // or a head hit.
                if (!ignore)
                {
                    // if player is left of staticR and not falling
                    if (dynamicR.Right + 1 >= staticR.Left && dynamicR.Left < staticR.Left - 10 && dynamicR.Bottom - 10 > staticR.Top)
                    {
                        ret.X = -1;
                        // dynamicR.Width is Width - 2, so position.X becomes staticR.Left - Width
                        // + 2 and the sprite's right edge ends 2 pixels inside the block.
                        player.setXPosition(staticR.Left - dynamicR.Width);
                    }
                    // if player is right of staticR and not falling
                    else if (dynamicR.Left - 2 <= staticR.Right && dynamicR.Right > staticR.Right && dynamicR.Bottom - 10 > staticR.Top)
                    {
                        ret.X = 1;
                        // Puts the player's left edge 2 pixels inside the block's right edge,
                        // matching the inset used on the left side.
                        player.setXPosition(staticR.Right - 2);
                    }
                    // if player is on top of rectangle
                    else if (dynamicR.Bottom >= staticR.Top && dynamicR.Bottom <= staticR.Top + staticR.Height && dynamicR.Right - 1 > staticR.Left && dynamicR.Left + 1 < staticR.Right)
                    {
                        // Landing needs more than 15 pixels of horizontal overlap, unless the
                        // player is stuck to a triangle, so clipping a corner does not lift the
                        // player onto the block.
                        if (intersection.Width > MIN_COLLIDE_HEIGHT || player.stuckToTriangle){ 
                            ret.Y = -1;
                            // Snaps only when falling or still (velocity.Y >= 0) and the box is at
                            // least 4 or 5 pixels in from both block edges; otherwise the contact
                            // is reported but the position is left alone.
                            if (player.velocity.Y >= 0 && dynamicR.Right - 4 > staticR.Left && dynamicR.Left + 5 < staticR.Right) {
                                player.velocity.Y = 0;
                                // Feet placed exactly on the block's top, with vertical speed
                                // cleared.
                                player.setYPosition(staticR.Top - player.Height);
                            }
                        }
                    }
                    // if player is under rectangle
                    else if (dynamicR.Top <= staticR.Bottom && dynamicR.Bottom > staticR.Bottom && dynamicR.Right >= staticR.Left && dynamicR.Left <= staticR.Right)
                    {
                        // Head hit: vertical speed is set to a small positive (downward) value so
                        // the player starts falling.
                        ret.Y = 1;
                        player.velocity.Y = 1;
                        // A player stuck to a rectangle keeps its position; any other player is
                        // moved to one pixel below the block.
                        if (!player.stuckToRectangle) {
                            player.setYPosition(staticR.Bottom + 1);
                        }
                    }
                }
                else 
                {
                    // This code is the same, but for standing (triangle doesn't support that)
                    if (dynamicR.Bottom + 4 >= staticR.Top && dynamicR.Bottom <= staticR.Top + staticR.Height && dynamicR.Right - 1 > staticR.Left && dynamicR.Left + 1 < staticR.Right)
                    {
                        if (intersection.Width > MIN_COLLIDE_HEIGHT || player.stuckToTriangle) { 
                            ret.Y = -1;
                            if (player.velocity.Y >= 0 && dynamicR.Right - 4 > staticR.Left && dynamicR.Left + 5 < staticR.Right) {
                                player.velocity.Y = 0;
                                player.setYPosition(staticR.Top - player.Height);
                            }
                        }
                    }
                    // if player is under rectangle
                    else if (dynamicR.Top <= staticR.Bottom && dynamicR.Bottom > staticR.Bottom && dynamicR.Right >= staticR.Left && dynamicR.Left <= staticR.Right)
                    {
                        ret.Y = 1;
                        // Unlike the side-first branch, a player stuck to a triangle is not pushed
                        // below the block either.
                        if (!player.stuckToRectangle && !player.stuckToTriangle) {
                            player.setYPosition(staticR.Bottom + 1);
                        }
                        player.velocity.Y = 1;
                    }
                    // if player is left of staticR and not falling
                    else if (dynamicR.Right + 1 >= staticR.Left && dynamicR.Left < staticR.Left - 10 && dynamicR.Bottom - 1 > staticR.Top)
                    {
                        ret.X = -1;
                        player.setXPosition(staticR.Left - dynamicR.Width);
                    }
                    // if player is right of staticR and not falling
                    else if (dynamicR.Left - 2 <= staticR.Right && dynamicR.Right > staticR.Right && dynamicR.Bottom - 1 > staticR.Top)
                    {
                        ret.X = 1;
                        player.setXPosition(staticR.Right - 2);
                    }
                }
                return ret;
            }
            // No overlap with the probe means no contact.
            return Vector2.Zero;
        }

        /// <summary>
        /// Checks the player against a sloped triangle. Position changes go into the copy pos,
        /// which is written back only when tri reports contact, while velocity is changed directly
        /// on the player. The rectangle compared against is whatever tri.getRectangle returns for
        /// this player.
        /// </summary>
        public static Vector2 playerTriangleCollision(Player player, Triangle tri) 
        {
            Vector2 pos = player.position;
            Vector2 ret = Vector2.Zero;

            //Use full size triangle for tops
            Rectangle dynamicR;
            // The box is 7 pixels taller instead of 1 unless the sign of horizontal motion matches
            // the slope: moving right on a positive slope, or not moving right on the other kind.
            // This gives the body more reach downward to find the surface.
            if ((player.velocity.X > 0f) == tri.positiveSlope)
            {
                dynamicR = new Rectangle((int)player.position.X + 1, (int)player.position.Y, player.Width - 2, player.Height + 1);
            }
            else
            {
                dynamicR = new Rectangle((int)player.position.X + 1, (int)player.position.Y, player.Width - 2, player.Height + 7);
            }
            Rectangle staticR = tri.getRectangle(player);

            if (tri.isTouching(player))
            {

                // Collisions with vertical face
                if (tri.positiveSlope)
                {
                    // if player is right of staticR and not falling
                    if (tri.height == staticR.Height && dynamicR.Top + player.Height - 8 > staticR.Top && dynamicR.Left < staticR.Right && dynamicR.Left > staticR.Right - 20)
                    {
                        ret.X = 1;
                        // Pushed out only while moving left, into the face; moving away leaves the
                        // position alone.
                        if (player.velocity.X < 0) {
                            pos.X = staticR.Right - 2;
                        }
                    }
                    // if player is on top of rectangle
                    else if (dynamicR.Bottom >= staticR.Top && dynamicR.Bottom - 10 <= staticR.Bottom && dynamicR.Right > staticR.Left && dynamicR.Left < staticR.Right)
                    {
                        ret.Y = -1;
                        // Landing snaps only when vertical speed is at least half of
                        // standardJumpVelocity. A faster upward motion is still reported as a top
                        // contact but passes through.
                        if (player.velocity.Y >= player.standardJumpVelocity/2){ 
                            player.velocity.Y = 0;
                            // `<` binds tighter than `!=`, so this is positiveSlope != (velocity.X
                            // < 0). The other case sets the player 5 pixels lower, into the
                            // surface.
                            if (tri.positiveSlope != player.velocity.X < 0) {
                                pos.Y = staticR.Top - player.Height;
                            }
                            else 
                            {
                                pos.Y = staticR.Top - player.Height + 5;
                            }
                        }
                    }
                    // if player is under rectangle
                    else if (dynamicR.Top < staticR.Bottom && dynamicR.Top > staticR.Bottom - 15 && dynamicR.Right - 7 > staticR.Left)
                    {
                        ret.Y = 1;
                        pos.Y = staticR.Bottom + 1;
                    }
                    // if player is left of staticR
                    else if (dynamicR.Right + 1 >= staticR.Left && dynamicR.Top + player.Height > staticR.Bottom && dynamicR.Top < staticR.Bottom)
                    {
                        ret.X = -1;
                        if (player.velocity.X > 0) {
                            // Player's right edge ends 2 pixels inside the rectangle's left edge,
                            // and only while moving right.
                            pos.X = staticR.Left - player.Width + 2;
                        }
                    }
                }
                else 
                {
                    // if player is left of staticR and not falling
                    if (tri.height == staticR.Height && dynamicR.Top + player.Height - 8 > staticR.Top && dynamicR.Right > staticR.Left && dynamicR.Right < staticR.Left + 10)
                    {
                        ret.X = -1;
                        if (player.velocity.X > 0) {
                            pos.X = staticR.Left - player.Width + 2;
                        }
                    }
                    // if player is on top of rectangle
                    else if (dynamicR.Bottom >= staticR.Top && dynamicR.Bottom - 10 <= staticR.Bottom && dynamicR.Right > staticR.Left && dynamicR.Left < staticR.Right)
                    {
                        ret.Y = -1;
                        if (player.velocity.Y >= player.standardJumpVelocity / 2) {
                            player.velocity.Y = 0;
                            if (tri.positiveSlope != player.velocity.X < 0)
                            {
                                pos.Y = staticR.Top - player.Height;
                            }
                            else
                            {
                                pos.Y = staticR.Top - player.Height + 5;
                            }
                        }
                    }
                    // if player is under rectangle
                    else if (dynamicR.Top < staticR.Bottom && dynamicR.Top > staticR.Bottom - 15 && dynamicR.Left + 7 < staticR.Right)
                    {
                        ret.Y = 1;
                        pos.Y = staticR.Bottom + 1;
                    }
                    // if player is right of staticR and not falling
                    else if (dynamicR.Left < staticR.Right && dynamicR.Top + player.Height - 2 > staticR.Bottom && dynamicR.Top < staticR.Bottom)
                    {
                        ret.X = 1;
                        if (player.velocity.X < 0) {
                            pos.X = staticR.Right - 2;
                        }
                    }
                }
                // The only place this method writes position, so both X and Y corrections take
                // effect together.
                player.position = pos;
                return ret;
            }
            return Vector2.Zero;
        }

        /// <summary>
        /// Walker, and also Flyer, against a rectangle. The box is 15 pixels narrower than the
        /// enemy and is shifted 15 pixels right when moving right, so it covers the leading side
        /// when moving right and the left part otherwise. The result goes into nextPosition and is
        /// applied through killInsteadOfClip.
        /// </summary>
        public static Vector2 walkerCollision(Enemy enemy, Rectangle staticR)
        {
            int MIN_COLLIDE_LENGTH = 15;
            int hurtBoxPadding = 15;

            Vector2 nextPosition = enemy.position;
            Rectangle dynamicR;
            // A Flyer starts from getBounds, then gets the same narrowed width and its X from
            // position.
            if (enemy is Flyer) { //Only player and flier need a tiny win collider.
                dynamicR = enemy.getBounds();
                dynamicR.Width = enemy.width - hurtBoxPadding;
                dynamicR.X = (int)enemy.position.X;
            } else {
                dynamicR = new Rectangle((int)enemy.position.X, (int)enemy.position.Y, enemy.width - hurtBoxPadding, enemy.height + 1);
            }

            if (enemy.getVelocity().X > 0)
            {
                dynamicR.X += hurtBoxPadding;
            }

            Vector2 ret = Vector2.Zero;

            if (dynamicR.Intersects(staticR))
            {
                Rectangle intersection = Rectangle.Intersect(dynamicR, staticR);

                bool ignore = false;
                // Any overlap wider than tall goes the vertical-first way; this is a stricter
                // ratio than the player's 1.5.
                if (intersection.Width > intersection.Height)
                {
                    ignore = true;
                }

                if (!ignore)
                {
                    // if enemy is left of staticR and not falling
                    if (dynamicR.Right >= staticR.Left && dynamicR.Left < staticR.Left && dynamicR.Bottom > staticR.Top + Collision.stepUpThreshold)
                    {
                        ret.X = -1;
                        // While falling, the snap is applied only if it would not move the enemy
                        // right. A falling enemy is not dragged sideways onto the block's near
                        // face.
                        if (!enemy.isFalling() || !((staticR.Left - dynamicR.Width - 1) > enemy.position.X))
                        {
                            nextPosition.X = staticR.Left - dynamicR.Width - 1;
                            // Undoes the forward shift of the box, so the enemy's body ends just
                            // left of the block.
                            if (enemy.getVelocity().X > 0)
                                nextPosition.X = nextPosition.X - hurtBoxPadding;
                        }
                    }
                    // if enemey is right of staticR and not falling
                    else if (dynamicR.Left <= staticR.Right && dynamicR.Right > staticR.Right && dynamicR.Bottom > staticR.Top + Collision.stepUpThreshold)
                    {
                        ret.X = 1;
                        // With the box shifted 15 pixels right when moving right, subtracting 15
                        // puts the box's left edge at staticR.Right + 1. Example: Right = 200
                        // gives X = 186 and box left = 201.
                        nextPosition.X = staticR.Right + 1;
                        if (enemy.getVelocity().X > 0)
                        {
                            nextPosition.X = nextPosition.X - hurtBoxPadding;
                        }
                    }
                    // if enemy is on top of rectangle
                    else if (dynamicR.Bottom >= staticR.Top && dynamicR.Bottom <= staticR.Bottom && dynamicR.Right > staticR.Left && dynamicR.Left < staticR.Right)
                    {
                        // Same 15-pixel minimum as the player, so a corner overlap does not lift
                        // the walker.
                        if (intersection.Width > MIN_COLLIDE_LENGTH || enemy.stuckToTriangle)
                        {
                            ret.Y = -1;
                            nextPosition.Y = staticR.Top - enemy.height;
                        }
                    }
                    // if enemy is under rectangle
                    else if (dynamicR.Top <= staticR.Bottom && dynamicR.Right >= staticR.Left && dynamicR.Left <= staticR.Right)
                    {
                        ret.Y = 1;
                        if (!enemy.stuckToRectangle)
                        {
                            nextPosition.Y = staticR.Bottom + 1;
                        }
                    }
                }
                else
                {
                    // This code is the same, but for standing (triangle doesn't support that)
                    if (dynamicR.Bottom >= staticR.Top && dynamicR.Bottom <= staticR.Bottom && dynamicR.Right > staticR.Left && dynamicR.Left < staticR.Right)
                    {
                        if (intersection.Width > MIN_COLLIDE_LENGTH || enemy.stuckToTriangle)
                        {
                            ret.Y = -1;
                            nextPosition.Y = staticR.Top - enemy.height;
                        }
                    }
                    // if player is under rectangle
                    else if (dynamicR.Top <= staticR.Bottom && dynamicR.Bottom > staticR.Bottom && dynamicR.Right >= staticR.Left && dynamicR.Left <= staticR.Right)
                    {
                        ret.Y = 1;
                        if (!enemy.stuckToRectangle)
                        {
                            nextPosition.Y = staticR.Bottom + 1;
                        }
                    }
                    // if enemy is left of staticR and not falling
                    else if (dynamicR.Right >= staticR.Left && dynamicR.Left < staticR.Left && dynamicR.Bottom > staticR.Top + Collision.stepUpThreshold)
                    {
                        ret.X = -1;
                        if (!enemy.isFalling() || !((staticR.Left - dynamicR.Width - 1) > enemy.position.X))
                        {
                            nextPosition.X = staticR.Left - dynamicR.Width - 1;
                            // Undoes the forward shift of the box, so the enemy's body ends just
                            // left of the block.
                            if (enemy.getVelocity().X > 0)
                                nextPosition.X = nextPosition.X - hurtBoxPadding;
                        }
                    }
                    // if enemy is right of staticR and not falling
                    else if (dynamicR.Left <= staticR.Right && dynamicR.Right > staticR.Right && dynamicR.Bottom > staticR.Top + Collision.stepUpThreshold)
                    {
                        ret.X = 1;
                        nextPosition.X = staticR.Right + 1;
                        if (enemy.getVelocity().X > 0)
                        {
                            nextPosition.X = nextPosition.X - hurtBoxPadding;
                        }
                    }
                }

                //Deal with clipping
                killInsteadOfClip(enemy, nextPosition);
                
                return ret;
            }
            return Vector2.Zero;
        }

        /// <summary>
        /// Pacer against a rectangle: the box has the full width and no direction shift, and wide
        /// overlaps are those more than 1.4 times as wide as tall. Landing has no minimum overlap
        /// width, and side snaps have no falling guard.
        /// </summary>
        public static Vector2 pacerCollision(Enemy enemy, Rectangle staticR)
        {
            Vector2 nextPosition = enemy.position;
            Rectangle dynamicR = new Rectangle((int)enemy.position.X, (int)enemy.position.Y, enemy.width, enemy.height + 1);
            Vector2 ret = Vector2.Zero;

            if (dynamicR.Intersects(staticR))
            {
                Rectangle intersection = Rectangle.Intersect(dynamicR, staticR);

                bool ignore = false;
                if (intersection.Width > (intersection.Height * 1.4))
                {
                    ignore = true;
                }

                if (!ignore)
                {
                    // if enemy is left of staticR and not falling
                    if (dynamicR.Right >= staticR.Left && dynamicR.Left < staticR.Left && dynamicR.Bottom > staticR.Top + Collision.stepUpThreshold)
                    {
                        ret.X = -1;
                        // Puts the enemy's right edge one pixel left of the block.
                        nextPosition.X = staticR.Left - dynamicR.Width - 1;
                    }
                    // if enemey is right of staticR and not falling
                    else if (dynamicR.Left <= staticR.Right && dynamicR.Right > staticR.Right && dynamicR.Bottom > staticR.Top + Collision.stepUpThreshold)
                    {
                        ret.X = 1;
                        nextPosition.X = staticR.Right + 1;
                    }
                    // if enemy is on top of rectangle
                    else if (dynamicR.Bottom >= staticR.Top && dynamicR.Bottom < staticR.Top + staticR.Height && dynamicR.Right > staticR.Left && dynamicR.Left < staticR.Right)
                    {
                        ret.Y = -1;
                        nextPosition.Y = staticR.Top - enemy.height;
                    }
                    // if enemy is under rectangle
                    else if (dynamicR.Top <= staticR.Bottom && dynamicR.Right >= staticR.Left && dynamicR.Left <= staticR.Right)
                    {
                        ret.Y = 1;
                        if (!enemy.stuckToRectangle)
                        {
                            nextPosition.Y = staticR.Bottom + 1;
                        }
                    }
                }
                else
                {
                    // This code is the same, but for standing (triangle doesn't support that)
                    if (dynamicR.Bottom >= staticR.Top && dynamicR.Bottom < staticR.Top + staticR.Height && dynamicR.Right > staticR.Left && dynamicR.Left < staticR.Right)
                    {
                        ret.Y = -1;
                        nextPosition.Y = staticR.Top - enemy.height;
                    }
                    // if player is under rectangle
                    else if (dynamicR.Top <= staticR.Bottom && dynamicR.Right >= staticR.Left && dynamicR.Left <= staticR.Right)
                    {
                        ret.Y = 1;
                        if (!enemy.stuckToRectangle)
                        {
                            nextPosition.Y = staticR.Bottom + 1;
                        }
                    }
                    // if enemy is left of staticR and not falling
                    else if (dynamicR.Right >= staticR.Left && dynamicR.Left < staticR.Left && dynamicR.Bottom > staticR.Top + Collision.stepUpThreshold)
                    {
                        ret.X = -1;
                        nextPosition.X = staticR.Left - dynamicR.Width - 1;
                    }
                    // if enemy is right of staticR and not falling
                    else if (dynamicR.Left <= staticR.Right && dynamicR.Right > staticR.Right && dynamicR.Bottom > staticR.Top + Collision.stepUpThreshold)
                    {
                        ret.X = 1;
                        nextPosition.X = staticR.Right + 1;
                    }
                }

                killInsteadOfClip(enemy, nextPosition);

                return ret;
            }
            return Vector2.Zero;
        }

        /// <summary>
        /// Climber against a rectangle: side snaps overlap the block by one pixel instead of
        /// stopping outside it, and head hits put the top one pixel inside the block's bottom.
        /// Position is applied directly while the enemy is alive, without the 32-pixel fall check.
        /// </summary>
        public static Vector2 climberCollision(Enemy enemy, Rectangle staticR)
        {
            Vector2 nextPosition = enemy.position;
            Rectangle dynamicR = new Rectangle((int)enemy.position.X, (int)enemy.position.Y, enemy.width, enemy.height + 1);
            Vector2 ret = Vector2.Zero;

            if (dynamicR.Intersects(staticR))
            {
                Rectangle intersection = Rectangle.Intersect(dynamicR, staticR);

                bool ignore = false;
                if (intersection.Width > (intersection.Height * 1.5))
                {
                    ignore = true;
                }

                // Don't cause this to kick in while on top of a ledge.
                if (!ignore && ((enemy.getCollision().Y != 1 && enemy.stuckToRectangle) || !enemy.stuckToRectangle))
                {
                    // if enemy is left of staticR and not falling
                    if (dynamicR.Right >= staticR.Left && dynamicR.Left < staticR.Left)
                    {
                        // A stuck climber is pushed sideways only when its feet are more than
                        // stepUpThreshold below the block's top; an unstuck one is pushed
                        // regardless.
                        if (dynamicR.Bottom - Collision.stepUpThreshold > staticR.Top || !enemy.stuckToRectangle)
                        {
                            ret.X = -1;
                            // Leaves the box's right edge one pixel past the block's left edge,
                            // keeping it in contact.
                            nextPosition.X = staticR.Left - dynamicR.Width + 1;
                        }
                    }
                    // if enemy is right of staticR and not falling
                    else if (dynamicR.Left <= staticR.Right && dynamicR.Right > staticR.Right)
                    {
                        if (dynamicR.Bottom - Collision.stepUpThreshold > staticR.Top || !enemy.stuckToRectangle)
                        {
                            ret.X = 1;
                            nextPosition.X = staticR.Right - 1;
                        }
                    }
                    // if enemy is on top of rectangle
                    else if (dynamicR.Bottom >= staticR.Top && dynamicR.Bottom <= staticR.Top + staticR.Height && dynamicR.Right > staticR.Left && dynamicR.Left < staticR.Right)
                    {
                        ret.Y = -1;
                        nextPosition.Y = staticR.Top - enemy.height;
                    }
                    // if enemy is under rectangle
                    else if (dynamicR.Top <= staticR.Bottom && dynamicR.Right >= staticR.Left && dynamicR.Left <= staticR.Right)
                    {
                        ret.Y = 1;
                        nextPosition.Y = staticR.Bottom - 1;
                    }
                }
                else
                {
                    // if enemy is on top of rectangle
                    if (dynamicR.Bottom >= staticR.Top && dynamicR.Bottom <= staticR.Top + staticR.Height && dynamicR.Right > staticR.Left && dynamicR.Left < staticR.Right
                        && (enemy.getVelocity().Y >= 0 && enemy.stuckToRectangle || !enemy.stuckToRectangle))
                    {
                        ret.Y = -1;
                        // The contact is always reported, but the snap needs more than 15 pixels
                        // of overlap.
                        if (intersection.Width > 15)
                        {
                            nextPosition.Y = staticR.Top - enemy.height;
                        }
                    }
                    // if enemy is under rectangle
                    else if (dynamicR.Top <= staticR.Bottom && dynamicR.Right >= staticR.Left && dynamicR.Left <= staticR.Right && dynamicR.Bottom > staticR.Bottom
                        && (enemy.getVelocity().X != 0 && enemy.stuckToRectangle || !enemy.stuckToRectangle))
                    {
                        ret.Y = 1;
                        nextPosition.Y = staticR.Bottom - 1;
                    }
                    // if enemy is left of staticR and not falling
                    else if (dynamicR.Right >= staticR.Left && dynamicR.Left < staticR.Left)
                    {
                        // In this branch side contacts are only reported; X is left unchanged.
                        ret.X = -1;
                    }
                    // if enemy is right of staticR and not falling
                    else if (dynamicR.Left <= staticR.Right && dynamicR.Right > staticR.Right)
                    {
                        ret.X = 1;
                    }
                }

                //Deal with position
                if (enemy.isAlive())
                {
                    enemy.position = nextPosition;
                }

                return ret;
            }
            return Vector2.Zero;
        }

        /// <summary>
        /// Enemy against a triangle. Only Y is ever corrected here; side contacts are just
        /// reported. Afterwards, climber and pacer special cases may replace the result, and a
        /// walker or climber may have Y set again after the write-back.
        /// </summary>
        public static Vector2 enemyTriangleCollision(Enemy enemy, Triangle tri) {
            Vector2 nextPosition = enemy.position;
            Vector2 ret = Vector2.Zero;

            Rectangle dynamicR;
            if ((enemy.getVelocity().X > 0f) == tri.positiveSlope)
            {
                dynamicR = new Rectangle((int)enemy.position.X, (int)enemy.position.Y, enemy.width, enemy.height + 1);
            }
            else
            {
                dynamicR = new Rectangle((int)enemy.position.X, (int)enemy.position.Y, enemy.width, enemy.height + 7);
            }
            Rectangle staticR = tri.getRectangle(enemy);

            if (tri.isTouching(enemy)) {

                // Collisions with vertical face
                if (tri.positiveSlope)
                {
                    // if enemy is right of staticR
                    if (tri.height == staticR.Height && dynamicR.Top + enemy.height - 5 > staticR.Top && dynamicR.Top < staticR.Bottom - 5 && dynamicR.Left < staticR.Right && dynamicR.Left > staticR.Right - 20)
                    {
                        ret.X = 1;
                    }
                    // if enemy is on top of rectangle
                    else if (dynamicR.Bottom >= staticR.Top && dynamicR.Bottom - 2 <= staticR.Bottom && dynamicR.Right > staticR.Left && dynamicR.Left < staticR.Right)
                    {
                        ret.Y = -1;
                        // Evaluates as ((vX > 0) == positiveSlope) == (target < position.Y).
                        // Example: moving right on a positive slope makes the first part true, so
                        // the snap happens only if it raises the enemy; moving left makes it
                        // false, so only a lowering or equal snap is applied.
                        if (enemy.getVelocity().Y >= 0 && (enemy.getVelocity().X > 0f) == tri.positiveSlope == staticR.Top - enemy.height < enemy.position.Y)
                        {                            
                            nextPosition.Y = staticR.Top - enemy.height;
                        }
                    }
                    // if enemy is under rectangle
                    else if (dynamicR.Top < staticR.Bottom && dynamicR.Top > staticR.Bottom - 15)
                    {
                        ret.Y = 1;
                        nextPosition.Y = staticR.Bottom - 1;
                    }
                    // if enemy is left of staticR
                    else if (dynamicR.Right + 5 >= staticR.Left && dynamicR.Top + enemy.height > staticR.Bottom - 5 && dynamicR.Top < staticR.Bottom)
                    {
                        ret.X = -1;
                    }
                }
                else 
                {
                    // Moving left adds 6 pixels of downward reach to the top-contact test on this
                    // slope direction.
                    int padding = enemy.getVelocity().X < 0f ? 6 : 0;
                    // if enemy is left of staticR and not falling
                    if (tri.height == staticR.Height && dynamicR.Top + enemy.height - 5 > staticR.Top && dynamicR.Top < staticR.Bottom - 5 && dynamicR.Right > staticR.Left && dynamicR.Right < staticR.Left + 10)
                    {
                        ret.X = -1;
                    }
                    // if enemy is on top of rectangle
                    else if (dynamicR.Bottom + padding >= staticR.Top && dynamicR.Bottom - 2 <= staticR.Bottom && dynamicR.Right > staticR.Left && dynamicR.Left < staticR.Right)
                    {
                        ret.Y = -1;
                        if (enemy.getVelocity().Y >= 0 && (enemy.getVelocity().X > 0f) == tri.positiveSlope == staticR.Top - enemy.height < enemy.position.Y) 
                        {                            
                            nextPosition.Y = staticR.Top - enemy.height;
                        }
                    }
                    // if enemy is under rectangle
                    else if (dynamicR.Top < staticR.Bottom && dynamicR.Top > staticR.Bottom - 15)
                    {
                        ret.Y = 1;
                        nextPosition.Y = staticR.Bottom - 1;
                    }
                    // if enemy is right of staticR and not falling
                    else if (dynamicR.Left < staticR.Right && dynamicR.Top + enemy.height - 2 > staticR.Bottom && dynamicR.Top < staticR.Bottom)
                    {
                        ret.X = 1;
                    }
                }

                //Deal with special cases for climbers
                ret = specialCaseLookAheadClimber(enemy, dynamicR, staticR, ret);

                //Deal with position
                if (enemy.isAlive())
                {
                    enemy.position = nextPosition;
                }

                // Runs after the write-back, so its Y correction is the last one applied.
                specialCaseTriangleWalker(enemy, tri, staticR);

                return ret;
            }
            return Vector2.Zero;
        }

        /// <summary>
        /// For a dead Climber with no contact, stuck to a triangle and whose box spans past both
        /// the rectangle's top and bottom, reports (1, 0). For any dead Pacer it returns X = 100, a
        /// value outside the -1/0/1 range the other checks produce.
        /// </summary>
        private static Vector2 specialCaseLookAheadClimber(Enemy enemy, Rectangle dynamicR, Rectangle staticR, Vector2 ret)
        {
            if (!enemy.isAlive() && enemy is Climber && ret.Equals(Vector2.Zero)) //Dead climber looking at triangle.
            {
                if (enemy.stuckToTriangle)
                {
                    if (dynamicR.Top < staticR.Top && dynamicR.Bottom > staticR.Bottom)
                    {
                        return new Vector2(1, 0); //Hide behind Triangle
                    }
                }
            } else if (enemy is Pacer && !enemy.isAlive()) //Dead pacer ignore triangles.
            {
                return new Vector2(100, 0);
            }

            return ret;
        }

        private static void specialCaseTriangleWalker(Enemy enemy, Triangle tri, Rectangle staticR)
        {
            if (enemy is Walker) //Fixes the walker clip bug
            {
                // Parsed as (vX < 0) == positiveSlope. When the rectangle returned for the enemy
                // is under 5 pixels tall, the walker's feet are set to its bottom edge.
                if (enemy.getVelocity().X < 0f == tri.positiveSlope && staticR.Height < 5)
                {
                    enemy.position.Y = staticR.Bottom - enemy.height;
                }
            }
            else if (enemy is Climber && enemy.getVelocity().X < 0f == tri.positiveSlope && ((Climber)enemy).getRotation() == 0f && staticR.Height < 5)//Fixes horizontal climber clip bug
            {
                enemy.position.Y = staticR.Bottom - enemy.height;
            }
        }

        /// <summary>
        /// Applies a candidate position to a living enemy. A downward move of more than 32 pixels
        /// kills it instead; a dead enemy stays where it is.
        /// </summary>
        private static void killInsteadOfClip(Enemy enemy, Vector2 nextPosition)
        {
            if (enemy.isAlive()) //Deal with position
            {
                // Y grows downward, so a positive difference is a drop. Example: position.Y = 100
                // and nextPosition.Y = 140 gives 40 > 32, so the enemy is killed rather than
                // moved.
                if ((nextPosition.Y - enemy.position.Y) > 32) //we fell too far!
                {
                    enemy.kill(true, null);
                }
                else 
                {
                    enemy.position = nextPosition;
                }
            }
        }

        /// <summary>
        /// Returns nextPosition unless it is more than 50 pixels above the player. In that case Y
        /// stays at the current value and X moves to the full triangle's left edge for a positive
        /// slope, or its right edge otherwise.
        /// </summary>
        private static Vector2 avoidSteepClip(Player player, Triangle tri, Vector2 nextPosition)
        {
            Vector2 ret = new Vector2(nextPosition.X, nextPosition.Y);
            if (player.position.Y - nextPosition.Y > 50)
            {
                ret.Y = player.position.Y;
                if (tri.positiveSlope)
                {
                    Rectangle full = tri.fullRectangle();
                    ret.X = full.Left;
                }
                else
                {
                    ret.X = tri.fullRectangle().Right;
                }
            }
            return ret;
        }
    }
}
