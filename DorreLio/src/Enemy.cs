/*
 * Holds the shared state and per-frame building blocks of the game's patrolling enemies.
 * Subclasses call the level's fixEnemyCollision to fill collision, then combine the protected
 * steps here in their own update order: vertical movement and gravity, moving-platform riding,
 * wall turning and flipping. Positions advance by velocity plus externalVelocity times elapsed
 * seconds, and the falling flag links adjustYPosition, fall and the subclasses' ground checks.
 * Setting alive to false raises OnDeath, and kill, reset and the checkpoint methods change it.
 * Checkpoints copy position, velocity, alive and falling, with virtual hooks for subclass extras.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorreLio
{
    abstract class Enemy
    {
        #region TEMP consts
        /// <summary>
        /// Multiplier on the gravity's Y component that fall uses as the cap on downward speed.
        /// </summary>
        protected const float terminalVelocityGs = 20; //20Gs
        #endregion

        protected bool flipped;
        protected float rotation;
        protected float slopeRotation;
        protected Vector2 start;

        

        /// <summary>
        /// rotationalCenter is the pivot in sprite pixels and drawingOffset is added to position
        /// when drawing; both feed the 2x-scaled sprite draw.
        /// </summary>
        protected Vector2 rotationalCenter = Vector2.Zero,
            drawingOffset = Vector2.Zero; //offset of where the enemy is drawn

        public Vector2 position;
        protected Vector2 previousPosition;

        protected Vector2 startVelocity;

        protected Vector2 velocity;
        public Vector2 externalVelocity = Vector2.Zero;
        protected Vector2 collision = Vector2.Zero;

        public float cappedVelocity;
        protected float maxVelocity;
        public bool stuckToTriangle;
        public Triangle tri;
        /// <summary>
        /// Counters that make a turn wait for repeated triggers; turnAroundThreshhold is reset to 0
        /// in initialize, so a single wall hit already turns the enemy.
        /// </summary>
        protected int turnLeftCounter;
        protected int turnRightCounter;
        protected bool falling;
        protected int fallingCounter;
        protected int turnAroundThreshhold;
        protected int turnRightCornerCounter;
        protected int turnLeftCornerCounter;
        protected int restartMovementCounter;
        public bool stuckToRectangle;

        protected Sprites.Sprite sprite;

        public ColMovingPlatform mp;

        public int xCrushCounter,
            yCrushCounter;

        public int width { get; protected set; }
        public int height { get; protected set; }

        public delegate void Died(Enemy e);
        public event Died OnDeath;
        protected bool deathGravity = true;

        bool malive;
        /// <summary>
        /// Every assignment of false fires OnDeath, even if the enemy was already dead, so
        /// assignments such as the one in loadEnemyData can raise it again.
        /// </summary>
        protected bool alive
        {
            get
            {
                return malive;
            }
            set
            {
                malive = value;
                if (!value && OnDeath != null)
                {
                    OnDeath(this);
                }
            }
        }
        
        public bool delete = false; // Indicates the enemy should be removed from master list in enemyHandler next loop

        //Sound played on death
        protected string deathSound;

        //Lookahead enemy used for pacers
        protected Enemy lookAheadEnemy;

        private EnemyType thisType;

        /// <summary>
        /// With a type the enemy loads that type's sprite sheet and starts the looping "moving"
        /// animation; with null, sprite stays null, so reset and attack cannot be used on that
        /// instance.
        /// </summary>
        public Enemy(EnemyType? type = null)
        {
            if (type != null)
            {
                thisType = (EnemyType)type;
                sprite = new Sprites.Sprite(Global.gameState.enemies.GetSpriteSheet(thisType));
                sprite.PlayAnimation("moving");
                sprite.Loop();
            }
        }

        /// <summary>
        /// Subclasses must set start and velocity before calling this, because it copies start into
        /// position and records the current velocity as startVelocity for reset.
        /// </summary>
        protected void initialize()
        {
            position = start;
            startVelocity = velocity;
            turnLeftCounter = 0;
            turnRightCounter = 0;
            stuckToRectangle = false;
            xCrushCounter = 0;
            yCrushCounter = 0;
            alive = true;
            falling = false;
            turnAroundThreshhold = 0;
            turnRightCornerCounter = 0;
            turnLeftCornerCounter = 0;
        }

        /// <summary>
        /// Draws through sprite.DrawNormal with the same position, rotation, pivot, 2x scale and
        /// flip as draw, and skips dead enemies.
        /// </summary>
        public void drawNormal(SpriteBatch spriteBatch)
        {
            if (alive) {
                SpriteEffects spriteEffects = new SpriteEffects();
                if (flipped)
                    spriteEffects = SpriteEffects.FlipHorizontally;
                else
                    spriteEffects = SpriteEffects.None;

                sprite.DrawNormal(spriteBatch, position + drawingOffset, rotation, rotationalCenter, 2f, spriteEffects);
            }
        }
        public void draw(SpriteBatch spriteBatch)
        {
            if (alive)
            {
                SpriteEffects spriteEffects = new SpriteEffects();
                if (flipped)
                    spriteEffects = SpriteEffects.FlipHorizontally;
                else
                    spriteEffects = SpriteEffects.None;

                // The tint is white when the sprite reports a valid normal, otherwise the map's
                // ambient tile color; the scale of 2 matches subclasses setting width and height
                // to twice the sprite size.
                sprite.Draw(spriteBatch, position + drawingOffset, (sprite.NormalValid()? Color.White : MapManager.TileAmbientColor), rotation, rotationalCenter,2f, spriteEffects);

                // Climber and Pacer own a lookahead probe, drawn through its own draw call, so it
                // only appears while that probe's alive flag is true.
                if (this is Climber || this is Pacer)
                {
                    lookAheadEnemy.draw(spriteBatch);
                }
            }
        }
        public abstract void update(MyGameTime gameTime);

        /// <summary>
        /// Return 2d box that boundes the enemy.
        /// </summary>
        public abstract Rectangle getBounds();

        protected void turnAround()
        {
            velocity.X = -velocity.X;
        }

        /// <summary>
        /// Applies gravity only while falling and not on ground (a collision.Y of -1 is treated as
        /// standing); otherwise it clears falling and vertical speed. Example: with a gravity Y of
        /// 10 and 0.5 s elapsed, speed grows by 5 per call until it reaches 20 × 10 = 200.
        /// </summary>
        protected virtual void fall(MyGameTime gameTime)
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
            }
        }

        /// <summary>
        /// Resets the enemy back to starting position.
        /// </summary>
        public virtual void reset()
        {
            position = start;
            velocity = startVelocity;
            alive = true;
            // Starts the reset enemy falling, so the next updates drop it onto whatever is below
            // start and clear the flag on contact.
            falling = true;
            stuckToRectangle = false;
            mp = null;
            sprite.Stop();
            sprite.PlayAnimation("moving");
        }

        public void saveCheckpoint(Checkpoint checkpoint)
        {
            checkpoint.saveEnemy(createEnemyData());
        }

        /// <summary>
        /// Enemy types other than the four checked here leave the record's type unset.
        /// </summary>
        public Enemy_CheckpointData createEnemyData()
        {
            Enemy_CheckpointData enemyData = new Enemy_CheckpointData();
            if (this is Climber)
                enemyData.type = MapLoader.EnemyType.Climber;
            else if (this is Walker)
                enemyData.type = MapLoader.EnemyType.Walker;
            else if (this is Pacer)
                enemyData.type = MapLoader.EnemyType.Pacer;
            else if (this is Flyer)
                enemyData.type = MapLoader.EnemyType.Flyer;
            

            enemyData.position = position;
            enemyData.velocity = velocity;
            enemyData.alive = alive;
            enemyData.falling = falling;
            // The hook runs after the shared fields are written, so subclasses add to the same
            // record; loadAdditionalData mirrors it on load.
            saveAdditionalData(enemyData);

            return enemyData;
        }
        protected virtual void saveAdditionalData(Enemy_CheckpointData enemyData)
        {

        }

        public void loadCheckpoint(Checkpoint checkpoint)
        {
            Enemy_CheckpointData enemyData = checkpoint.loadEnemy();
            loadEnemyData(enemyData);
        }
        public void loadEnemyData(Enemy_CheckpointData enemyData)
        {
            position = enemyData.position;
            velocity = enemyData.velocity;
            alive = enemyData.alive;
            falling = enemyData.falling;
            loadAdditionalData(enemyData);
        }
        protected virtual void loadAdditionalData(Enemy_CheckpointData enemyData)
        {

        }

        /// <summary>
        /// Plays the attack animation if the enemy has one.
        /// </summary>
        public void attack()
        {
            if (sprite.HasAnimation("attack")) {
                sprite.PlayAnimation("attack");
            }
        }

        /// <summary>
        /// Returns true only on the first kill; later calls do nothing and return false. The gib is
        /// built from this type's sprite sheet at the current position and is given deathGravity.
        /// </summary>
        public bool kill(bool sound, string deathAnimation = null)
        {
            if (alive)
            {
                Global.gameState.enemies.gibs.Add(new EnemyGib(Global.gameState.enemies.GetSpriteSheet(thisType),new Vector2(-70, -110), position, deathGravity, deathAnimation));
                if(sound)
                    Talmevik.MusicManager.PlaySound(deathSound);
                // The dead enemy is parked at (-1,-1) with zero velocity until reset or a
                // checkpoint load restores position; alive is set false last, so OnDeath fires
                // after the gib and the sound.
                position.X = -1;
                position.Y = -1;
                velocity = Vector2.Zero;
                alive = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves by own plus platform speed times elapsed seconds, e.g. (100 + 20) px/s over 0.5 s
        /// moves 60 px.
        /// </summary>
        protected void updateXPosition(MyGameTime gameTime)
        {
            position.X += (velocity.X+externalVelocity.X) * (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        protected virtual void updateYPosition(MyGameTime gameTime)
        {
            position.Y += (velocity.Y+externalVelocity.Y) * (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        /// <summary>
        /// Three outcomes: on ground (collision.Y == -1) the fall stops; with no collision while
        /// riding a platform the enemy is snapped onto it; anything else starts a fall and drops
        /// the platform link.
        /// </summary>
        protected virtual void adjustYPosition(MyGameTime gameTime)
        {
            if(collision.Y == -1)
            {
                velocity.Y = 0;
                falling = false;
                return;
            }
            else if(collision.Y == 0 && stuckToRectangle)
            {
                // The feet must overlap the platform horizontally and lie between 15 px above its
                // top and its bottom, so an enemy slightly above a platform that moved down is
                // still caught.
                if(position.X + width > mp.getBox().Left)
                    if(position.X < mp.getBox().Right)
                        if (position.Y + height > mp.getBox().Top - 15)
                            if (position.Y + height < mp.getBox().Bottom)
                            {
                                // Snaps the feet onto the top and copies the platform's vertical
                                // speed, so updateYPosition carries the enemy along.
                                position.Y = mp.getBox().Top - height;
                                externalVelocity.Y = mp.velocity.Y;
                                falling = false;
                                return;
                            }
            }

            falling = true;
            stuckToRectangle = false;
            // Clears both axes, so a fall starts with no inherited platform motion.
            externalVelocity = Vector2.Zero;
            
        }

        /// <summary>
        /// Detaches once the enemy's box lies entirely left or right of the platform box; it relies
        /// on mp being set whenever stuckToRectangle is true, since it then reads mp.velocity.
        /// </summary>
        protected void updateExternalVelocity()
        {
            if (mp != null)
            {
                if (position.X + width < mp.getBox().Left || position.X > mp.getBox().Right)
                {
                    stuckToRectangle = false;
                }
            }
            if (stuckToRectangle)
            {
                externalVelocity.X = mp.velocity.X;
            }
            else
                externalVelocity = Vector2.Zero;
        }
        

        /// <summary>
        /// Falling starts only after 11 calls without fallingCounter being reset, which filters out
        /// short gaps under the enemy.
        /// </summary>
        protected void addFalling()
        {
            fallingCounter++;
            if(fallingCounter > 10)
            {
                falling = true;
                fallingCounter = 0;
            }
        }

        /// <summary>
        /// Must be used after turnAround has been used and has an updated velocity.
        /// </summary>
        protected virtual void chooseFlip()
        {
            // A speed of zero counts as facing right.
            if (velocity.X < 0)
            {
                flipped = true;
            }
            else
            {
                flipped = false;
            }
        }

        /// <summary>
        /// A collision.X of -1 leads to a left turn and 1 to a right turn; any other value clears
        /// both counters, so hits must be consecutive to add up.
        /// </summary>
        protected void bounceOffWall()
        {
            if (collision.X == -1)
            {
                addTurnLeft();
            }
            else if (collision.X == 1)
            {
                addTurnRight();
            }
            else
            {
                turnLeftCounter = 0;
                turnRightCounter = 0;
            }
        }

        public bool isFalling()
        {
            return falling;
        }

        protected virtual void addTurnLeft()
        {
            turnLeftCounter++;
            if (turnLeftCounter > turnAroundThreshhold)
            {
                turnLeft();
                turnLeftCounter = 0;
            }
        }

        protected virtual void addTurnRight()
        {
            turnRightCounter++;
            if (turnRightCounter > turnAroundThreshhold)
            {
                turnRight();
                turnRightCounter = 0;
            }
        }

        /// <summary>
        /// Reverses only when moving the opposite way, so repeated wall hits cannot flip direction
        /// back and forth; the "turning" animation starts with the reversal.
        /// </summary>
        protected virtual void turnLeft()
        {
            if (velocity.X > 0)
            {
                velocity.X = -velocity.X;
                sprite.PlayAnimation("turning");
            }
        }

        protected virtual void turnRight()
        {
            if (velocity.X < 0)
            {
                velocity.X = -velocity.X;
                sprite.PlayAnimation("turning");
            }
        }

        public bool isAlive()
        {
            return alive;
        }

        public Vector2 getVelocity()
        {
            return velocity;
        }

        public float getMaxVelocity()
        {
            return maxVelocity;
        }

        public void setXVelocity(float v)
        {
            velocity.X = v;
        }

        public Vector2 getCollision()
        {
            return collision;
        }

        /// <summary>
        /// Moves and resizes a lookahead probe, so the level's collision check can be run on the
        /// space ahead of its owner.
        /// </summary>
        public void setLookAhead(int x, int y, int wid, int hei)
        {
            position.X = x;
            position.Y = y;
            width = wid;
            height = hei;
        }

        /// <summary>
        /// Sets both start and current Y, so reset also returns to the new height.
        /// </summary>
        public void setStartAtY(int y)
        {
            start.Y = y;
            position.Y = y;
        }

        public void setXPosition(int x)
        {
            position.X = x;
        }
        public void setYPosition(int y)
        {
            position.Y = y;
        }
    }
}
