/*
 * Runs a flying enemy that moves horizontally at a set speed. Each update sets its facing, reads
 * level contact, restarts the looping moving animation when none plays, moves unless turning, then
 * calls bounceOffWall.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorreLio
{
    class Flyer : Enemy
    {
        /// <summary>
        /// Defaults to a horizontal speed of 100.
        /// </summary>
        public Flyer(int x, int y)
            : this(x, y, 100)
        {

        }

        public Flyer(int x, int y, int vX) : base(EnemyType.FLYER)
        {
            initialize(x, y, vX);
        }

        void initialize(int x, int y, int vX)
        {
            this.deathSound = "Pacer Death";
            this.position = new Vector2(x, y);
            this.start = this.position;
            // The box is twice the sprite size; getBounds trims it for hits.
            this.width = this.sprite.Width *2;
            this.height = this.sprite.Height*2;
            this.velocity = new Vector2(vX, 0);
            this.initialize();
            // Set after the base initialize has run.
            this.turnAroundThreshhold = 2;
        }

        /// <summary>
        /// Builds an inactive, motionless box with both crush counters at zero; since alive is
        /// false, its update returns at once.
        /// </summary>
        public Flyer(int x, int y, int width, int height) : base()
        {
            this.position = new Vector2(x, y);
            this.width = width;
            this.height = height;
            this.velocity = Vector2.Zero;
            this.alive = false;
            this.xCrushCounter = 0;
            this.yCrushCounter = 0;
        }

        public override Rectangle getBounds()
        {
            // Trims 60 pixels of width and 13 of height, moving the left edge in by 28 when
            // flipped or 32 otherwise; a 128x64 box gives a 68x51 hit area.
            return new Rectangle((int)position.X + (flipped ? 28 : 32), (int)position.Y + 8,
                                 width - 60, height - 13);
        }

        public override void update(MyGameTime gameTime)
        {
            if (!this.alive)
                return;

            this.chooseFlip();
            this.collision = Global.gameState.level.fixEnemyCollision(this);
            if (!this.sprite.isPlaying)
            {
                this.sprite.PlayAnimation("moving");
                this.sprite.Loop();
            }
            // Horizontal movement pauses during the turning animation.
            if(this.sprite.animation != "turning")
                this.updateXPosition(gameTime);
            this.bounceOffWall();
        }

        /// <summary>
        /// Inverts the base facing during the turning and attack animations.
        /// </summary>
        protected override void chooseFlip()
        {
            base.chooseFlip();
            if (this.sprite.animation == "turning" || this.sprite.animation == "attack")
            {
                this.flipped = !this.flipped;
            }
        }
    }
}
