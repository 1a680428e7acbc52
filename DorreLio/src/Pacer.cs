/*
 * An enemy that walks back and forth, turning at walls and at ledges. Each update gathers
 * collisions, may turn while standing on ground if its lookahead probe touched nothing on the
 * previous frame, moves vertically and rides platforms, moves horizontally unless mid-turn, then
 * applies gravity and wall bouncing. Last, it places the probe one body width ahead and stores the
 * probe's collision result in fakeReturn for the next frame. The probe is a second Pacer built
 * without a sprite and left dead.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorreLio
{
    class Pacer : Enemy
    {
        
        /// <summary>
        /// The lookahead probe's collision result from the previous update; zero means the probe
        /// hit nothing, which chooseTurn treats as a ledge.
        /// </summary>
        private Vector2 fakeReturn;

        /// <summary>
        /// Default horizontal speed is 100, heading right.
        /// </summary>
        public Pacer(int x, int y) : this(x,y, 100) { }

        /// <summary>
        /// Used for specifying a velocity upon initialization:<br/>
        /// Generally used for setting a preexisting Pacer's velocity to the desired type.
        /// </summary>
        public Pacer(int x, int y, int vX) : base(EnemyType.PACER)
        {
            initialize(x, y, vX);
        }
        private void initialize(int x, int y, int vX)
        {
            deathSound = "Pacer Death";

            start = new Vector2(x, y);
            width = sprite.Width * 2;
            height = sprite.Height * 2;
            velocity = new Vector2(vX, 0);

            // The private constructor gives the probe no sprite and keeps it dead, so it never
            // updates itself.
            lookAheadEnemy = new Pacer(0, 0, 0, 0);
            initialize();
        }
        private Pacer(int x, int y, int width, int height) : base(null)
        {
            this.position = new Vector2(x, y);
            // The halved width is replaced on the first setLookAhead call, which passes the
            // owner's full width.
            this.width = width / 2;
            this.height = height;
            velocity = Vector2.Zero;
            alive = false;
            xCrushCounter = 0;
            yCrushCounter = 0;
        }

        public override Rectangle getBounds()
        {
            // Trims the collision box from the sprite box: e.g. width 64 and height 48 give a 36
            // by 40 box, shifted 12 px right when flipped and 16 px otherwise.
            return new Rectangle((int)position.X + (flipped ? 12 : 16), (int)position.Y + 8, width - 28, height - 8);
        }

        public override void update(MyGameTime gameTime)
        {
            if (!alive)
                return;
            collision = Global.gameState.level.fixEnemyCollision(this);

            // Ledge turning and wall bouncing are only checked during "moving", so they cannot
            // retrigger while the turning animation plays.
            if(sprite.animation == "moving")
                chooseTurn();
            updateYPosition(gameTime);
            adjustYPosition(gameTime);
            updateExternalVelocity();

            if (!sprite.isPlaying)
            {
                sprite.PlayAnimation("moving");
                sprite.Loop();
            }

            // Horizontal motion pauses during "turning"; when it ends, the !isPlaying check above
            // brings back the looping "moving" animation.
            if (sprite.animation != "turning")
                updateXPosition(gameTime);

            fall(gameTime);

            if (sprite.animation == "moving")
                bounceOffWall();

            chooseFlip();
            lookAhead();
        }

        /// <summary>
        /// Turns on the fourth call, since the counter must exceed 3.
        /// </summary>
        private void addTurnLeftCorner()
        {
            turnLeftCornerCounter++;
            if (turnLeftCornerCounter > 3)
            {
                turnLeft();
                turnLeftCornerCounter = 0;
            }
        }

        private void addTurnRightCorner()
        {
            turnRightCornerCounter++;
            if (turnRightCornerCounter > 3)
            {
                turnRight();
                turnRightCornerCounter = 0;
            }
        }

        private void chooseTurn()
        {
                // Turns back only when standing on ground, not falling, and the probe ahead found
                // nothing; a speed of zero never turns.
                if (collision.Y == -1 && fakeReturn.Equals(Vector2.Zero) && !falling)
                {
                    if (velocity.X < 0)
                        turnRight();
                    else if (velocity.X > 0)
                        turnLeft();
                }
        }

        /// <summary>
        /// Unlike the base version, losing ground does not start a fall at once: each non-falling
        /// update without ground calls addFalling, which starts the fall on the 11th, and standing
        /// on ground resets that count.
        /// </summary>
        protected override void fall(MyGameTime gameTime)
        {
            if (collision.Y != -1 && falling)
            {
                velocity.Y += (float)(Global.gameState.gravity.Y * gameTime.ElapsedGameTime.TotalSeconds);

                if (velocity.Y > terminalVelocityGs * Global.gameState.gravity.Y)
                {
                    velocity.Y = terminalVelocityGs * Global.gameState.gravity.Y;
                }
            }
            else
            {
                falling = false;
                velocity.Y = 0;
                if (collision.Y != -1) {
                    addFalling();
                }
                else
                    fallingCounter = 0;
            }
        }

        private void lookAhead()
        {
            int height = this.height;
            int width = this.width;
            // When moving against the triangle's slope direction, the probe is three times as tall
            // and only half a body width ahead, so it still reaches ground that drops away; e.g.
            // width 64 and height 48 give a probe 144 tall placed 32 px ahead.
            if (stuckToTriangle && tri != null && ((velocity.X > 0) != tri.positiveSlope) )
            {
                height *= 3;
                width /= 2;
            }
            if (velocity.X > 0)
            {
                lookAheadEnemy.setLookAhead((int)position.X + width, (int)position.Y, this.width, height);
            }
            else
            {
                lookAheadEnemy.setLookAhead((int)position.X - width, (int)position.Y, this.width, height);
            }
            fakeReturn = Global.gameState.level.fixEnemyCollision(lookAheadEnemy);
        }
    }
}
