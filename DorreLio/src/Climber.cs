/*
 * Drives a crawling enemy that walks along floors, walls and ceilings, turns around outer edges
 * and inner corners, rides moving platforms, and falls when it touches nothing. Each update reads
 * a contact vector from the level's collision fix, moves the body on both axes with any platform
 * carry, and applies gravity or landing. Only when it is not falling and not mid-turn does it look
 * for a corner to take. Inner corners are confirmed by a run of wall contacts, and outer edges are
 * found by testing a private inactive probe Climber, placed ahead of the body, against the level.
 * A turn stops the body and plays a climb animation; when that animation ends, postAnimation swaps
 * the box between 64x32 and 32x64, nudges the position and sets a speed of 100 along the new
 * surface.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorreLio
{
    /// <summary>
    /// Enemy subtype whose fields below add the climbing state: quarter-turn rotation indices,
    /// wall-contact run counters and a flag for a running climb animation.
    /// </summary>
    class Climber : Enemy
    {
        /// <summary>
        /// Counts successive frames of wall contact while walking with collision.Y at -1 or 0; the
        /// turn fires on the third, and the count returns to zero when contact breaks.
        /// </summary>
        int turnUpCounter;
        /// <summary>
        /// Same run count for the collision.Y == 1 case, feeding addTurnDown.
        /// </summary>
        int turnDownCounter;

        /// <summary>
        /// Quarter-turn index 0 to 3 the body takes when the current climb animation ends; rotation
        /// becomes nextRotation * π/2, so 3 gives 270°. It also selects the attack drawing offset.
        /// </summary>
        int nextRotation;
        /// <summary>
        /// Index of the quarter turn last completed, copied from nextRotation in postAnimation and
        /// saved with checkpoints.
        /// </summary>
        int thisRotation;
        /// <summary>
        /// True while a climb animation runs; update skips the corner checks while it is set, and
        /// the frame on which it clears applies the turn.
        /// </summary>
        bool isPlaying;

        public Climber(int x, int y, Vector2 v) : base(EnemyType.CLIMBER)
        {
            initialize(x, y, v);
        }

        /// <summary>
        /// Builds the look-ahead probe. Because alive is false, its own update returns at once; it
        /// is moved with setLookAhead and passed to the level collision test.
        /// </summary>
        Climber(int x, int y, int w, int h) : base()
        {
            this.position = new Vector2(x, y);
            this.start = this.position;
            this.width = w;
            this.height = h;
            this.initVelocity(Vector2.Zero);
            this.alive = false;
            this.falling = false;
        }

        /// <summary>
        /// Returns the crawler to the unrotated 64x32 walking shape after the base reset, clearing
        /// both rotation indices.
        /// </summary>
        public override void reset()
        {
            base.reset();
            this.rotation = 0;
            this.thisRotation = 0;
            this.nextRotation = 0;
            this.width = 64;
            this.height = 32;
        }

        /// <summary>
        /// Stores the rotation state and the current box size, since width and height differ
        /// between wall and floor orientation; loadAdditionalData must read back the same fields.
        /// </summary>
        protected override void saveAdditionalData(Enemy_CheckpointData enemyData)
        {
            enemyData.rotation = this.rotation;
            enemyData.thisRotation = this.thisRotation;
            enemyData.nextRotation = this.nextRotation;
            enemyData.width = this.width;
            enemyData.height = this.height;
        }

        protected override void loadAdditionalData(Enemy_CheckpointData enemyData)
        {
            this.rotation = enemyData.rotation;
            this.thisRotation = enemyData.thisRotation;
            this.nextRotation = enemyData.nextRotation;
            this.width = enemyData.width;
            this.height = enemyData.height;
        }

        /// <summary>
        /// Sets up a spawned crawler in the long 64x32 shape. The sprite must already exist because
        /// rotationalCenter is taken from its size, and the base initialize runs last.
        /// </summary>
        void initialize(int x, int y, Vector2 v)
        {
            this.deathSound = "Crawler Death";
            this.position = new Vector2(x, y);
            this.start = this.position;
            this.width = 64;
            this.height = 32;
            this.initVelocity(v);
            this.rotation = 0;
            // One probe per crawler, reused by every edge check.
            this.lookAheadEnemy = new Climber(0, 0, 0, 0);
            this.rotationalCenter = new Vector2(this.sprite.Width / 2, this.sprite.Height / 2);
            this.initialize();
        }

        /// <summary>
        /// startVelocity is kept so restartMovement can take the walking direction from its sign.
        /// </summary>
        void initVelocity(Vector2 initVel)
        {
            this.velocity = initVel;
            this.startVelocity = initVel;
        }

        public override void update(MyGameTime gameTime)
        {
            if (!this.alive)
                return;

            // Reset to the box centre every frame so the attack shifts added by postAnimation
            // never build up.
            this.drawingOffset = new Vector2(width / 2, height / 2);
            // Runs first so that a finished climb animation resizes and moves the body before
            // collision is tested this frame.
            postAnimation();
            this.previousPosition = this.position;
            // Contact vector whose components the code below reads as -1, 0 or 1 per axis; it is
            // taken before this frame's movement.
            this.collision = Global.gameState.level.fixEnemyCollision(this);
            disembark();

            // While the attack animation plays the crawler does not move on its own, though the
            // adjust steps still run.
            if(this.sprite.animation != "attack")
            this.updateYPosition(gameTime);
            this.adjustYPosition(gameTime);
            // Must run before updateXPosition so that the platform's horizontal carry applies in
            // this frame.
            this.setExternalVelocity();

            if (this.sprite.animation != "attack")
                this.updateXPosition(gameTime);

            this.adjustXPosition(gameTime);

            // fall may set falling in this same frame, which then skips the corner checks below.
            this.fall(gameTime);
            // Corner checks run only on ground and outside a climb animation; checkUnderSelf looks
            // for outer edges before climb looks for inner walls.
            if (!this.falling && !isPlaying )
            {
                this.checkUnderSelf();
                this.climb();
            }
        }

        void disembark()
        {
            // Releases the platform once its top lies more than 20 pixels below the crawler's
            // bottom while collision.Y is -1; for example, a bottom at 100 and a platform top at
            // 125 give a gap of 25 and unstick it.
            if (stuckToRectangle && mp != null && collision.Y == -1)
            {
                if (mp.getBox().Y - (position.Y + height) > 20)
                {
                    stuckToRectangle = false;
                }
            }
        }

        // attempt to avoid clipping into wall when on platform
        void adjustXPosition(MyGameTime gameTime)
        {
            // Acts only when riding a platform. A body fully past the left edge while moving
            // vertically is pulled back so its right side overlaps the edge by 3 pixels; Left 200
            // and width 32 give X 171.
            if (this.stuckToRectangle && mp != null)
            {
                if (this.position.X + width < mp.getBox().Left + 3)
                {
                    if (this.velocity.Y != 0)
                    {
                        this.position.X = mp.getBox().Left - width + 3;
                    }
                }
                else if (this.position.X > mp.getBox().Right - 3)
                {
                    // Past the right edge the body is pulled back only when moving up or in the
                    // climbdown animation, leaving its left side 3 pixels inside the platform.
                    if (this.velocity.Y < 0 || this.sprite.animation == "climbdown")
                    {
                        this.position.X = mp.getBox().Right - 3;

                    }
                }
            }
        }

        protected override void updateYPosition(MyGameTime gameTime)
        {
            if (!this.stuckToRectangle)
            {
                // The velocity is truncated to a whole number before scaling by elapsed seconds,
                // so a Y speed of 99.7 moves as 99 per second.
                this.position.Y += (int)(this.velocity.Y) * (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            else
            {
                // Combined own-plus-platform motion is used when the platform moves down with
                // collision.Y at -1, moves up with collision.Y at 1, or there is no vertical
                // contact.
                if (
                    mp != null &&
                    ((mp.velocity.Y > 0 && (collision.Y == -1)) ||
                    (mp.velocity.Y < 0 && (collision.Y == 1)) ||
                    collision.Y == 0)
                    )
                {
                    this.position.Y += ((int)(this.velocity.Y) + mp.velocity.Y) * (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                else
                {
                    // In the remaining collision.Y == 1 cases only the platform's motion applies,
                    // and a body that passes the platform's bottom is set one pixel above it.
                    if (mp != null && (collision.Y == 1))
                    {
                        this.position.Y += (mp.velocity.Y) * (float)gameTime.ElapsedGameTime.TotalSeconds;
                        if (position.Y > mp.getBox().Bottom)
                        {
                            position.Y = mp.getBox().Bottom - 1;
                        }
                    }
                }
            }

            // Applied after the platform branch, so a falling crawler that is stuck to a platform
            // also moves by its own velocity.
            if (this.falling && this.stuckToRectangle)
            {
                this.position.Y += (int)(this.velocity.Y) * (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
        }

        protected override void adjustYPosition(MyGameTime gameTime)
        {
            // With no contact and no platform the crawler is marked falling unless it rests on a
            // triangle; either way nothing is snapped.
            if (this.collision.Equals(Vector2.Zero) && !this.stuckToRectangle)
            {
                if (!stuckToTriangle)
                {
                    falling = true;
                    return;
                }
                else if (stuckToTriangle)
                {
                    return;
                }
            }
            else if (this.stuckToRectangle && mp != null)
            {
                // The platform's vertical speed is recorded as external velocity before the snaps
                // below.
                this.externalVelocity.Y = mp.velocity.Y;

                // A body whose bottom is above the platform top + 5, with no side contact and
                // either collision.Y at -1 or walking, is snapped so its bottom sinks 5 pixels
                // into the top; Top 300 and height 32 give Y 273.
                if (this.position.Y + this.height < mp.getBox().Top + 5 && this.collision.X == 0)
                {
                    if (this.collision.Y == -1 || this.velocity.X != 0)
                    {
                        this.position.Y = mp.getBox().Top - this.height + 5;
                        return;
                    }
                }
                // Likewise, a body whose top is below the platform bottom - 5 is held with its top
                // 5 pixels inside the underside; the return above keeps both snaps from happening
                // in one call.
                if (this.position.Y > mp.getBox().Bottom - 5 && this.collision.X == 0)
                {
                    if (this.collision.Y == 1 || this.velocity.X != 0)
                    {
                        this.position.Y = mp.getBox().Bottom - 5;
                    }
                }
            }
        }

        void setExternalVelocity()
        {
            if (mp != null)
            {
                // Leaving the platform box by more than 10 pixels on any side ends the ride; mp
                // itself is not cleared here.
                if (this.position.X + this.width < mp.getBox().Left - 10 ||
                    this.position.X > mp.getBox().Right + 10 ||
                    this.position.Y > mp.getBox().Bottom + 10 ||
                    this.position.Y + this.height < mp.getBox().Top - 10)
                {
                    stuckToRectangle = false;
                }
            }
            // Only a riding crawler inherits the platform's horizontal speed; otherwise the carry
            // is zeroed so a stale value cannot move it.
            if (this.stuckToRectangle && mp != null)
            {
                this.externalVelocity.X = mp.velocity.X;
            }
            else
            {
                this.externalVelocity.X = 0;
            }
        }

        void climb()
        {
            // Inner-corner detection. Walking crawlers test for a wall ahead; vertically moving
            // ones with side contact test for vertical contact too; a vertical mover with no side
            // contact counts toward a restart.
            if (this.velocity.X != 0)
            {
                if (this.collision.Y == -1 || this.collision.Y == 0)
                {
                    this.checkUpWall();
                    return;
                }
                else if (this.collision.Y == 1)
                {
                    this.checkDownWall();
                    return;
                }
            }
            else if (this.velocity.Y != 0)
            {
                if (this.collision.X == 1)
                {
                    this.checkRightSurface();
                    return;
                }
                else if (this.collision.X == -1)
                {
                    this.checkLeftSurface();
                    return;
                }
                else if (this.collision.X == 0)
                {
                    this.addToRestartMovement();
                }
            }
        }

        void checkUpWall()
        {
            // Counts a wall hit only when the contact is on the side the crawler walks toward
            // (collision.X -1 with positive X speed, or 1 with negative); any other frame clears
            // the run.
            if (collision.X == -1 && velocity.X > 0)
            {
                addTurnUp();
                return;
            }
            else if (this.collision.X == 1 && velocity.X < 0)
            {
                addTurnUp();
                return;
            }
            turnUpCounter = 0;
        }
        void checkDownWall()
        {
            // Same test as checkUpWall for the collision.Y == 1 case, feeding addTurnDown instead.
            if (collision.X == -1 && velocity.X > 0)
            {
                addTurnDown();
                return;
            }
            else if (this.collision.X == 1 && velocity.X < 0)
            {
                addTurnDown();
                return;
            }
            turnDownCounter = 0;
        }

        protected override void fall(MyGameTime gameTime)
        {
            // Free fall starts only with no contact and no triangle or platform attachment; the
            // body is forced back to the unrotated 64x32 shape.
            if (this.collision.Equals(Vector2.Zero) && !this.stuckToTriangle && 
                !this.stuckToRectangle)
            {
                falling = true;
                this.rotation = 0;
                this.width = 64;
                this.height = 32;
                // Gravity is added to the whole velocity vector, then the Y speed is capped at 20
                // times the gravity's Y component.
                this.velocity += Global.gameState.gravity * (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (this.velocity.Y > 20 * Global.gameState.gravity.Y)
                {
                    this.velocity.Y = 20 * Global.gameState.gravity.Y;
                }
                // The falling animations chain: falling_start from walking, then a looping
                // falling_loop once it ends.
                if (this.sprite.animation == "moving")
                {
                    this.sprite.PlayAnimation("falling_start");
                }
                else if (!this.sprite.isPlaying)
                {
                    this.sprite.PlayAnimation("falling_loop");
                    this.sprite.Loop();
                }
            }
            else
            {
                if (falling)
                {
                    // The landing frame only clears falling and the vertical speed and returns, so
                    // falling_end starts on the next grounded frame.
                    falling = false;
                    this.velocity.Y = 0;
                    return;
                }

                // On ground the chain runs falling_end, then a looping moving animation; a crawler
                // that stands still while moving plays is started again.
                if (this.sprite.animation == "falling_loop" || this.sprite.animation == "falling_start")
                {
                    this.sprite.PlayAnimation("falling_end");
                }
                else if (!this.sprite.isPlaying)
                {
                    this.sprite.PlayAnimation("moving");
                    this.sprite.Loop();
                }
                else if (this.sprite.animation == "moving" && this.notMoving())
                {
                    restartMovement();
                }
            }
        }

        void addToRestartMovement()
        {
            // restartMovementCounter is not cleared here, so the restart comes on the sixth call
            // since the last restart, counted across frames.
            this.restartMovementCounter++;
            if (this.restartMovementCounter > 5)
            {
                restartMovement();
            }
        }
        void restartMovement()
        {
            // Sends the crawler off flat in its starting direction at 100, with a start X speed of
            // zero counting as rightward; clearing collision makes the checks that remain this
            // frame see no contact.
            this.restartMovementCounter = 0;
            if (this.startVelocity.X >= 0)
            {
                this.velocity.X = 100;
                this.velocity.Y = 0;
                this.flipped = false;
            }
            else
            {
                this.velocity.X = -100;
                this.velocity.Y = 0;
                this.flipped = true;
            }
            this.rotation = 0;
            this.nextRotation = 0;
            this.makeLong();
            this.collision = Vector2.Zero;
        }

        bool notMoving()
        {
            return (this.velocity.X == 0 &&
                     this.velocity.Y == 0);
        }

        void addTurnUp()
        {
            // Acts on the third successive wall frame: the crawler stops, leaves the platform,
            // plays climbup and aims for 90° when flipped or 270° otherwise, applied when the
            // animation ends.
            this.turnUpCounter++;
            if (this.turnUpCounter > 2)
            {
                this.sprite.PlayAnimation("climbup");
                this.disableMovement();
                if (flipped)
                {
                    this.nextRotation = 1;
                }
                else
                {
                    this.nextRotation = 3;
                }
                this.turnUpCounter = 0;

            }


        }

        void addTurnDown()
        {
            // Mirror of addTurnUp for contact with collision.Y at 1: the target is 270° when
            // flipped and 90° otherwise, and the animation is still climbup.
            this.turnDownCounter++;
            if (this.turnDownCounter > 2)
            {
                this.sprite.PlayAnimation("climbup");
                this.disableMovement();
                if (flipped)
                {
                    this.nextRotation = 3;
                }
                else
                {
                    this.nextRotation = 1;
                }
                this.turnDownCounter = 0;
            }
        }

        void checkRightSurface()
        {
            // Counts frames with collision.X at 1 that also have vertical contact of either sign;
            // addTurnRight acts on the third.
            if (collision.Y == -1)
            {
                addTurnRight();
                return;
            }
            else if (this.collision.Y == 1)
            {
                addTurnRight();
                return;
            }
            // A broken run of right-surface contacts starts its count again.
            turnRightCounter = 0;
        }

        void checkLeftSurface()
        {
            // Mirror for collision.X at -1, feeding addTurnLeft.
            if (collision.Y == -1)
            {
                addTurnLeft();
                return;
            }
            else if (this.collision.Y == 1)
            {
                addTurnLeft();
                return;
            }
            turnLeftCounter = 0;
        }

        void addTurnRight()
        {
            // Unlike the floor turns, this only zeroes velocity, leaving externalVelocity and the
            // platform attachment as they were; the target is 180° when flipped and 0 otherwise.
            this.turnRightCounter++;
            if (this.turnRightCounter > 2)
            {
                this.sprite.PlayAnimation("climbup");
                this.velocity = Vector2.Zero;
                if (flipped)
                {
                    this.nextRotation = 2;
                }
                else
                {
                    this.nextRotation = 0;
                }
                this.turnRightCounter = 0;
            }
        }

        void addTurnLeft()
        {
            // Mirror of addTurnRight with the targets swapped: 0 when flipped, 180° otherwise.
            this.turnLeftCounter++;
            if (this.turnLeftCounter > 2)
            {
                this.sprite.PlayAnimation("climbup");
                if (flipped)
                {
                    this.nextRotation = 0;
                }
                else
                {
                    this.nextRotation = 2;
                }
                this.velocity = Vector2.Zero;
                this.turnLeftCounter = 0;
            }
        }

        void checkUnderSelf()
        {
            // Outer-edge detection picks one of eight checks from the travel direction and the
            // side in contact; horizontal speed takes priority, so a vertical case is tested only
            // when the X speed is zero.
            if (this.velocity.X > 0)
            {
                if (this.collision.Y == -1)
                {
                    checkRightDown();
                    return;
                }
                else if (this.collision.Y == 1)
                {
                    checkRightUp();
                    return;
                }
            }
            else if (this.velocity.X < 0)
            {
                if (this.collision.Y == -1)
                {
                    checkLeftDown();
                    return;
                }
                else if (this.collision.Y == 1)
                {
                    checkLeftUp();
                    return;
                }
            }
            else if (this.velocity.Y > 0)
            {
                if (this.collision.X == -1)
                {
                    checkDownRight();
                    return;
                }
                else if (this.collision.X == 1)
                {
                    checkDownLeft();
                    return;
                }
            }
            else if (this.velocity.Y < 0)
            {
                if (this.collision.X == -1)
                {
                    checkUpRight();
                    return;
                }
                else if (this.collision.X == 1)
                {
                    checkUpLeft();
                    return;
                }
            }
        }

        void checkRightDown()
        {
            // Each of these checks first sets rotation and flipped to match the surface being
            // walked, then places the probe next to the body. A probe that touches nothing means
            // the surface ends, so the crawler stops and plays climbdown toward the given quarter
            // turn. Here the probe is 32x30, just under the body and 23 pixels in from its left
            // side.
            this.rotation = 0;
            this.flipped = false;
            this.lookAheadEnemy.setLookAhead((int)this.position.X + 23, (int)this.position.Y + height, 32, 30);
            if (Global.gameState.level.fixEnemyCollision(lookAheadEnemy).Equals(Vector2.Zero))
            {
                this.sprite.PlayAnimation("climbdown");
                this.nextRotation = 1;
                this.disableMovement();
            }
        }

        void checkLeftDown()
        {
            this.rotation = 0;
            this.flipped = true;
            // The 42x57 probe starts at the body's own corner, so with a height of 32 it reaches
            // 25 pixels below the bottom.
            lookAheadEnemy.setLookAhead((int)this.position.X, (int)this.position.Y, 42, 57);
            if (Global.gameState.level.fixEnemyCollision(lookAheadEnemy).Equals(Vector2.Zero))
            {
                this.sprite.PlayAnimation("climbdown");
                this.nextRotation = 3;
                this.disableMovement();
            }
        }

        void checkRightUp()
        {
            // 180 degrees converted to radians, i.e. π, for a body walking upside down.
            this.rotation = 180.0f * (float)Math.PI / 180.0f;
            this.flipped = true;
            // The probe is a 32x32 square directly above the body, starting 22 pixels in.
            lookAheadEnemy.setLookAhead((int)this.position.X + 22, (int)this.position.Y - 32, 32, 32);
            if (Global.gameState.level.fixEnemyCollision(lookAheadEnemy).Equals(Vector2.Zero))
            {
                this.sprite.PlayAnimation("climbdown");
                this.nextRotation = 1;
                this.disableMovement();
            }
        }

        void checkLeftUp()
        {
            this.rotation = 180.0f * (float)Math.PI / 180.0f;
            this.flipped = false;
            // A 10-pixel strip just above the body's leftmost 42 pixels.
            lookAheadEnemy.setLookAhead((int)this.position.X, (int)this.position.Y - 10, 42, 10);
            if (Global.gameState.level.fixEnemyCollision(lookAheadEnemy).Equals(Vector2.Zero))
            {
                this.sprite.PlayAnimation("climbdown");
                this.nextRotation = 3;
                this.disableMovement();
            }
        }

        void checkDownRight()
        {
            // 270° in radians; the probe is a 10-pixel strip starting 22 pixels below the body's
            // top.
            this.rotation = 270.0f * (float)Math.PI / 180.0f;
            this.flipped = true;
            this.lookAheadEnemy.setLookAhead((int)this.position.X, (int)this.position.Y + 22, 42, 10);
            if (Global.gameState.level.fixEnemyCollision(lookAheadEnemy).Equals(Vector2.Zero))
            {
                this.sprite.PlayAnimation("climbdown");
                this.nextRotation = 2;
                this.disableMovement();
            }
        }

        void checkDownLeft()
        {
            this.rotation = 90.0f * (float)Math.PI / 180.0f;
            this.flipped = false;
            // The probe is a 10x32 strip just left of the body, starting 23 pixels down.
            this.lookAheadEnemy.setLookAhead((int)this.position.X - 10, (int)this.position.Y + 23, 10, 32);
            if (Global.gameState.level.fixEnemyCollision(lookAheadEnemy).Equals(Vector2.Zero))
            {
                this.sprite.PlayAnimation("climbdown");
                this.nextRotation = 2;
                this.disableMovement();
            }
        }

        void checkUpRight()
        {
            this.rotation = 270.0f * (float)Math.PI / 180.0f;
            this.flipped = false;
            // A 42x42 square at the body's own corner.
            lookAheadEnemy.setLookAhead((int)this.position.X, (int)this.position.Y, 42, 42);
            if (Global.gameState.level.fixEnemyCollision(lookAheadEnemy).Equals(Vector2.Zero))
            {
                this.sprite.PlayAnimation("climbdown");
                this.nextRotation = 0;
                this.disableMovement();
            }
        }

        void checkUpLeft()
        {
            this.rotation = 90.0f * (float)Math.PI / 180.0f;
            this.flipped = true;
            // A 10x42 strip just left of the body.
            this.lookAheadEnemy.setLookAhead((int)this.position.X - 10, (int)this.position.Y, 10, 42);
            if (Global.gameState.level.fixEnemyCollision(lookAheadEnemy).Equals(Vector2.Zero))
            {
                this.sprite.PlayAnimation("climbdown");
                this.nextRotation = 0;
                this.disableMovement();
            }
        }


        void postAnimation()
        {
            // When flipped, the attack sprite is drawn shifted by about 55 pixels in a direction
            // chosen by nextRotation; case 0, for example, moves the offset 55 to the left.
            if (this.sprite.animation == "attack")
            {
                if (this.flipped)
                {
                    switch (this.nextRotation)
                    {
                        case 0:
                            this.drawingOffset.X -= 55;
                            this.drawingOffset.Y += 00;
                            break;
                        case 1:
                            this.drawingOffset.X += 00;
                            this.drawingOffset.Y -= 56;
                            break;
                        case 2:
                            this.drawingOffset.X += 56;
                            this.drawingOffset.Y += 00;
                            break;
                        case 3:
                            this.drawingOffset.X += 00;
                            this.drawingOffset.Y += 55;
                            break;
                    }
                }
            }

            // While a climb animation plays, the flag stays set and nothing else happens here;
            // update then also skips the corner checks.
            if (this.sprite.animation == "climbup" || this.sprite.animation == "climbdown")
            {
                if (this.sprite.isPlaying)
                {
                    this.isPlaying = true;
                    return;
                }
            }

            // Runs once, on the first frame after the climb animation ends: the box is resized,
            // nudged onto the new surface and given speed 100 along it.
            if (this.isPlaying)
            {
                this.isPlaying = false;
                // Odd quarter turns stand the body on a wall as 32x64; even ones lay it flat as
                // 64x32.
                if (this.nextRotation == 1 || this.nextRotation == 3)
                {
                    this.makeTall();
                }
                else
                {
                    this.makeLong();
                }
                // Each table entry shifts the box onto the new surface and sets one velocity
                // component, the other already being zero from the turn. For example, an unflipped
                // crawler that went over a floor edge with climbdown and nextRotation 1 moves 21
                // right and 21 down, then travels down at 100.
                if (this.flipped)
                {
                    if (this.sprite.animation == "climbdown")
                    {
                        switch (this.nextRotation)
                        {
                            case 0:
                                this.position.Y += 12;
                                this.position.X -= 46;
                                this.velocity.X = -100;
                                break;
                            case 1:
                                this.position.X += 20;
                                this.position.Y -= 50;
                                this.velocity.Y = -100;
                                break;
                            case 2:
                                this.position.X += 21;
                                this.position.Y += 20;
                                this.velocity.X = 100;
                                break;
                            case 3:
                                this.position.X += 12;
                                this.position.Y += 21;
                                this.velocity.Y = 100;
                                break;
                        }
                    }
                    else if (this.sprite.animation == "climbup")
                    {
                        switch (this.nextRotation)
                        {
                            case 0:
                                this.position.X -= 50;
                                this.position.Y += 32;
                                this.velocity.X = -100;
                                break;
                            case 1:
                                this.position.Y -= 50;
                                this.velocity.Y = -100;

                                break;
                            case 2:
                                this.position.X += 21;
                                this.velocity.X = 100;


                                break;
                            case 3:
                                this.position.X += 32;
                                this.position.Y += 21;
                                this.velocity.Y = 100;

                                break;
                        }
                    }
                }
                else
                {
                    if (this.sprite.animation == "climbdown")
                    {
                        switch (this.nextRotation)
                        {
                            case 0:
                                this.position.Y += 12;
                                this.position.X += 21;
                                this.velocity.X = 100;
                                break;
                            case 1:
                                this.position.X += 21;
                                this.position.Y += 21;
                                this.velocity.Y = 100;
                                break;
                            case 2:
                                this.position.X -= 50;
                                this.position.Y += 21;
                                this.velocity.X = -100;
                                break;
                            case 3:
                                this.position.X += 12;
                                this.position.Y -= 50;
                                this.velocity.Y = -100;
                                break;
                        }
                    }
                    else if (this.sprite.animation == "climbup")
                    {
                        switch (this.nextRotation)
                        {
                            case 0:
                                this.position.X += 12;
                                this.position.Y += 32;
                                this.velocity.X = 100;

                                break;
                            case 1:
                                this.position.Y += 12;
                                this.velocity.Y = 100;

                                break;
                            case 2:
                                this.position.X -= 50;
                                this.velocity.X = -100;
                                break;
                            case 3:
                                this.position.X += 32;
                                this.position.Y -= 50;
                                this.velocity.Y = -100;
                                break;
                        }
                    }
                }

                // The angle is the quarter-turn index times π/2, so 3 gives 3π/2.
                this.rotation = this.nextRotation * (float)(Math.PI) / 2;
                this.thisRotation = this.nextRotation;
            }
        }

        void disableMovement()
        {
            // Stops all motion and drops the platform so the body is not carried while the
            // animation plays.
            this.velocity = Vector2.Zero;
            this.externalVelocity = Vector2.Zero;
            this.stuckToRectangle = false;
        }

        void makeLong()
        {
            this.width = 64;
            this.height = 32;
        }

        void makeTall()
        {
            this.height = 64;
            this.width = 32;
        }

        void selfRepair()
        {
            // When no climb animation is running and the crawler is stationary with no contact, it
            // gets its starting velocity back.
            if (!this.isPlaying)
            {
                if (this.velocity.Equals(Vector2.Zero) &&
                    this.collision.Equals(Vector2.Zero))
                {
                    this.velocity = startVelocity;
                }
            }
        }

        public float getRotation()
        {
            // Angle in radians, a multiple of π/2 once a turn completes.
            return rotation;
        }

        public override Rectangle getBounds()
        {
            // Uses the current width and height, so the box swaps between 64x32 and 32x64 with the
            // orientation; the position is truncated to whole pixels.
            return new Rectangle((int)position.X, (int)position.Y, width, height);
        }
    }
}
