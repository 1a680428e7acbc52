/*
 * An enemy that walks with a pulsing speed tied to its animation frame, turns at walls, falls with
 * a three-part falling animation and tilts to match sloped triangles. Each update first settles
 * vertical state and moves vertically, then picks the falling animation and rides platforms. It
 * sets speed by frame and moves horizontally only in plain moving states, then applies gravity and
 * wall bouncing. Finally it rebuilds drawing offsets, facing and slope angle.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorreLio
{
    class Walker : Enemy
    {
        /// <summary>
        /// Counts updates spent falling; it is cleared after landing once it has reached 3.
        /// </summary>
        private int fallingFrames = 0;

        public Walker(int x, int y) : this(x, y, 100) { }

        /// <summary>
        /// Used for specifying a velocity upon initialization: <br/>
        /// Generally used for setting a preexisting Walker's velocity to the desired type.
        /// </summary>
        public Walker(int x, int y, int vX) : base(EnemyType.WALKER)
        {
            initialize(x, y, vX);
        }

        private void initialize(int x, int y, int vX)
        {
            // The death gib gets no gravity.
            deathGravity = false;
            deathSound = "Slime Death";

            start = new Vector2(x, y);

            width = sprite.Width * 2;
            height = sprite.Height * 2;
            velocity = new Vector2(vX, 0);
            initialize();
        }

        public override void update(MyGameTime gameTime)
        {
            if (!alive)
                return;

            previousPosition = position;
            collision = Global.gameState.level.fixEnemyCollision(this);

            //adjusting y needs to happen before update
            adjustYPosition(gameTime);
            updateYPosition(gameTime);

            if (falling)
            {
                // falling_start plays once, then falling_loop repeats until landing, when
                // falling_end plays; the end of any non-looping animation brings back "moving".
                if (sprite.animation != "falling_start" && sprite.animation != "falling_loop")
                    sprite.PlayAnimation("falling_start");
                if (!sprite.isPlaying && sprite.animation == "falling_start")
                {
                    sprite.PlayAnimation("falling_loop");
                    sprite.Loop();
                }
            }
            else
            {
                if (sprite.animation == "falling_start" || sprite.animation == "falling_loop")
                    sprite.PlayAnimation("falling_end");
            }

            updateExternalVelocity();

            if (!sprite.isPlaying)
            {
                sprite.PlayAnimation("moving");
                sprite.Loop();
            }

            if (sprite.animation == "moving")
            {
                // Only the sign of velocity.X survives: e.g. -100 on frame 2 becomes -150, frame 0
                // gives -100 and any other frame -50, while a speed of zero stays zero.
                if(sprite.frame == 2)
                    velocity.X = 150 * Math.Sign(velocity.X);
                else if (sprite.frame == 0)
                    velocity.X = 100 * Math.Sign(velocity.X);
                else
                    velocity.X = 50 * Math.Sign(velocity.X);
            }

            // Horizontal motion pauses while turning, landing or attacking.
            if (sprite.animation != "turning" && sprite.animation != "falling_end" && sprite.animation != "attack")
                updateXPosition(gameTime);

            fall(gameTime);
            if (!falling && fallingFrames >= 3)
            {
                fallingFrames = 0;
            }
            if (falling)
            {
                fallingFrames++;
            }

            if (sprite.animation == "moving")
                bounceOffWall();

            //Center the drawing in the bounding box
            drawingOffset = new Vector2(width / 2, height);
            // The pivot is at the sprite's bottom centre, matching drawingOffset at the box's
            // bottom centre, so the sprite rotates around its feet.
            rotationalCenter = new Vector2(sprite.Width / 2, sprite.Height);
            slopeRotation = 0;

            chooseFlip();
            chooseAngle();
        }

        /// <summary>
        /// Sets slopeRotation only while on ground and overlapping the triangle's full rectangle by
        /// more than 10 px in width. Positive slopes give the negative angle, and only while the
        /// right edge is left of the triangle's right edge; other slopes give the plain angle.
        /// </summary>
        private void chooseAngle()
        {
            if(tri != null)
                if(collision.Y == -1 && Rectangle.Intersect(getBounds(), tri.fullRectangle()).Width > 10)
                {
                    if (tri.positiveSlope)
                    {
                        if (position.X + width < tri.fullRectangle().Right)
                        {
                            slopeRotation = (float)(tri.positiveSlope? -tri.angle() : tri.angle());
                        }
                    }
                    else if(!tri.positiveSlope)
                    {
                        slopeRotation = (float)(tri.positiveSlope? -tri.angle() : tri.angle());
                    }
                    
                }
                
        }

        protected override void chooseFlip()
        {
            base.chooseFlip();
            // During "turning" velocity has already been reversed, so the flip is inverted to keep
            // the old facing until the animation ends.
            if (sprite.animation == "turning")
                flipped = !flipped;

            if (!flipped)
            {
                if (sprite.animation == "turning")
                {
                    // drawingOffset is rebuilt each update before this runs, so the 14 px shift
                    // does not build up.
                    drawingOffset.X -= 14;
                }
            }
        }

        public override Rectangle getBounds()
        {
            // 25 px is trimmed from the left edge when facing right and from the right edge when
            // flipped; the top loses 8 px.
            return new Rectangle((int)position.X + (flipped? 0 : 25), (int)position.Y + 8, width - 25 , height - 8);
        }
    }
}
