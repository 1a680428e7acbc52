/*
 * Simulates a side-scrolling character's per-frame movement, jumping, collision response and
 * animation choice, and leaves input, acceleration constants and death handling to subclasses.
 * Each update reads the inputs that handleMovement leaves behind and picks an animation. It then
 * asks the level to resolve collisions into a collision vector and applies, in a fixed order,
 * vertical and horizontal motion, moving-platform and slope adjustments, walking input, jumping,
 * gravity and death checks. These steps read and rewrite shared state: the collision vector, the
 * falling, landed and canJump flags, and the platform and triangle references. Reordering the
 * steps therefore changes behavior. Positions advance by 100 times velocity times elapsed seconds,
 * so velocities are units per hundredth of a second, and map rows are 64 units tall.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorreLio {
	/// <summary>
	/// Subclasses supply the speed and acceleration constants, input handling and death. Type
	/// checks against Joan and Charles enable jump buffering, victory poses, sounds and start
	/// positioning for Joan, and constant air acceleration and per-frame input clearing for
	/// Charles.
	/// </summary>
	abstract class Player {
		/// <summary>
		/// Caps both falling speed in fall and sliding speed in slide; at 100 units per velocity
		/// unit this is 1000 units per second.
		/// </summary>
		private const float terminalVelocity = 10.0f;
		public const float playerScale = 2f;
		/* Movement settings.
		 */
		private float velocityRunThresh = 3.4f; // Minimum speed for the "running" animation to play.
		/// <summary>
		/// Read by animate: a horizontal speed above this keeps the running animation only when
		/// running is already the sprite's current animation, so at 2.8 a running sprite stays
		/// running while a walking sprite stays walking.
		/// </summary>
		private float velocityWalkFallback = 2.4f; // If this or greater for both the current frame and the last, force the "running" animation even if below runThresh.
		/// <summary>
		/// animate shows a peak pose while falling with absolute vertical speed below this, so with
		/// 2 a jump at -8 shows the peak from -2 through 2.
		/// </summary>
		protected float jumpPeakThresh = 2; // Value for determining airtime peaks. Larger values means the "peak" animation will be applied for longer.
		private bool falling = true;
		public bool canJump = true;
		/* When you press the jump button, velocity will be set to this value.  It must be negative (y axis
		 * is from top down).
		 */
		public float standardJumpVelocity = -8f;
		protected Sprites.SpriteSheet sprites;
		protected Sprites.Sprite sprite;
		public bool flip = false;
		protected bool landed = true;
		/// <summary>
		/// Input flags for the current frame; the stick variants are merged with the button
		/// variants by ctrlRightAny and ctrlLeftAny and also scale the speed cap in moveLeft and
		/// moveRight.
		/// </summary>
		protected bool ctrlJUMP, ctrlLEFT, ctrlRIGHT, ctrlLEFTSTICK, ctrlRIGHTSTICK;
		/// <summary>
		/// update refills gracePeriodTimer with this on every frame the player is not falling; fall
		/// counts it down, and jump still succeeds while it is positive.
		/// </summary>
		private readonly TimeSpan jumpGracePeriod = TimeSpan.FromMilliseconds(60); // Grace period that allows falling before last second jump.
		/// <summary>
		/// Copied into jumpBuffer on a fresh press of jump by a Joan; while the buffer is positive,
		/// a landing counts as a held jump.
		/// </summary>
		private TimeSpan totalJumpBuffer = TimeSpan.FromMilliseconds(50); // How long after the jump button is pressed does it jump when hitting the ground.
		private bool forceRun = false;
		private float forceRunVelocity;
		private string forceAnim = null;
		public bool canMoveRight = true, canMoveLeft = true;
		public Vector2 nextCollision;
		public Vector2 prevCollision;
		public Vector2 position;
		public Vector2 velocity = Vector2.Zero;
		public Vector2 externalVelocity = Vector2.Zero;
		private bool prevFalling;
		private TimeSpan gracePeriodTimer;
		private TimeSpan jumpBuffer;
		private bool ctrlJumpOld;
		public bool hitCeiling;
		protected Vector2 useGravity;
		/// <summary>
		/// Normal speed cap; the constructor fills it from MAX_VELOCITY, and cappedVelocity reads
		/// or replaces it.
		/// </summary>
		protected float mVelCap; //allows objects to change the player's velocity cap
		/// <summary>
		/// Platform being ridden; setExternalXVelocity and adjustYPosition use its box and velocity
		/// while stuckToRectangle is set.
		/// </summary>
		public ColMovingPlatform mp; //variable to keep the player with the platform it lands on
		public bool stuckToRectangle;
		public Triangle tri;
		private Triangle steepTri; //Value used for sliding down a steep triangle once you are no longer on that triangle
		public bool stuckToTriangle;
		public Vector2 slopeVelocity;
		/// <summary>
		/// Per-second growth of slopeVelocity while sliding down a steep triangle, set once in the
		/// constructor.
		/// </summary>
		public readonly Vector2 slopeAcceleration;
		/// <summary>
		/// checkPlayerDeath kills once this exceeds 7; this class only reads it and zeroes it in
		/// reset.
		/// </summary>
		public int crushCounter;
		/// <summary>
		/// Consecutive frames of side contact counted by adjustXVelocity; a count above 2 blocks
		/// movement toward the wall.
		/// </summary>
		public int xPlusCounter, xMinusCounter;
		public bool flashInvolvedCrush = false;
		public Vector2 collision;
		public float alpha = 1;
		/// <summary>
		/// Row index (position.Y / 64, truncated) of the highest point of the current fall; smaller
		/// means higher because Y grows downward.
		/// </summary>
		private int fallStartY;
		protected string lastAnim = "", useAnim = "";
		/// <summary>
		/// Landing animations that animate lets finish before switching back to standing, running
		/// or victory idle.
		/// </summary>
		private string[] uninterruptable = new string[] {
			"running jump land",
			"standing jump land",
			"victory land"
		};
		protected bool firstIdle = true;
		/// <summary>
		/// Jumps since the player was last re-armed on the ground; jump refuses once it reaches 2.
		/// </summary>
		private int jumpCounter;
		public bool betweenTwoWalls;
		/// <summary>
		/// Counts big-drop landings since the last reset; the second one unlocks an achievement in
		/// land.
		/// </summary>
		private int spicedCider;
		public bool fadeOn;
		protected abstract float AIRACC { get; }
		protected abstract float GROUNDACC { get; }
		protected abstract float playerDecceleration { get; }
		protected abstract float airDecceleration { get; }
		protected abstract float MAX_VELOCITY { get; }
		public abstract void killPlayer();
		protected abstract void handleMovement();
		
		protected bool ctrlRightAny {
			get { return ctrlRIGHT || ctrlRIGHTSTICK; }
		}

		protected bool ctrlLeftAny {
			get { return ctrlLEFT || ctrlLEFTSTICK; }
		}

		/// <summary>
		/// Runs MAX_VELOCITY, mygravity and reset from the base constructor, so subclass overrides
		/// of them execute before the subclass constructor body and must not depend on fields that
		/// body sets.
		/// </summary>
		public Player() {
			mVelCap = MAX_VELOCITY;
			useGravity = mygravity();
			// Components are the cosine and sine of 60 degrees scaled by gravity Y; for a gravity
			// Y of 20 this gives about (10, 17.3).
			slopeAcceleration = new Vector2((float)Math.Cos(Math.PI / 3), (float)Math.Sin(Math.PI / 3)) * mygravity().Y;
			reset();
		}

		protected virtual Vector2 mygravity() {
			return Global.gameState.gravityPlayer;
		}

		/// <summary>
		/// Width and Height are twice the sprite root size, matching the playerScale of 2 used when
		/// drawing.
		/// </summary>
		public int Width {
			get {return (int)(sprite.rootSize.X * 2);}
		}

		public int Height {
			get { return (int)(sprite.rootSize.Y * 2); }
		}

		/// <summary>
		/// While a forced run is active, the cap becomes forceRunVelocity, which carries the run
		/// direction's sign; setting the property only changes the normal cap.
		/// </summary>
		public float cappedVelocity {
			get 
			{
				float cap = mVelCap;
				if (forceRun)
				{
					cap = forceRunVelocity;
				}
				return cap;
			}
			set
			{
				mVelCap = value;
			}
		}


		public int fallDistance
		{
			// Zero or negative during a drop because Y grows downward: a fall from row 3 to row 10
			// gives 3 - 10 = -7.
			get { return fallStartY - (int) (this.position.Y / 64f); }
		}


		//controls whether the player is forced to move in a certain direction
		public bool GetForcedRun
		{
			get { return forceRun; }
		}

		public void EnterForceRun(float velocity)
		{
			forceRun = true;
			forceRunVelocity = velocity;
		}

		public void ExitForceRun()
		{
			// Leaving a forced run also halts horizontal motion.
			forceRun = false;
			velocity.X = 0;
		}

		public void EnterForceAnim(string anim)
		{
			forceAnim = anim;
		}

		public void ExitForceAnim()
		{
			forceAnim = null;
		}


		public float getDistanceToPlayer(Vector2 pos)
		{
			// Euclidean distance measured from position, the top-left corner of the player box.
			float dx = pos.X - position.X;
			float dy = pos.Y - position.Y;
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}

		public void setXPosition(int x)
		{
			position.X = x;
		}

		public void setYPosition(int y)
		{
			position.Y = y;
		}

		/**
		 * Returns the bounding box for the player.
		 */
		public Rectangle getBounds() {
			// Trims 8 units from each side horizontally, so a Width of 64 gives a box 48 wide.
			return new Rectangle((int) position.X+8, (int) position.Y, Width-16, Height);
		}

		public virtual void reset() {
			// Only a Joan is moved, with its feet set on the map's start point by subtracting
			// Height; every player then has motion, platform, crush, slope, forced run and
			// animation, fade and big-drop state cleared.
			if (Global.gameState.level.currentMap != null && this is Joan)
			{
				this.position.X = Global.gameState.level.currentMap.playerStart.X;
				this.position.Y = Global.gameState.level.currentMap.playerStart.Y - Height;
			}

			falling = false;
			prevFalling = false;
			canJump = true;
			velocity.X = 0;
			velocity.Y = 0;
			externalVelocity = Vector2.Zero;
			stuckToRectangle = false;
			mp = null;
			crushCounter = 0;
			flashInvolvedCrush = false;
			xPlusCounter = 0;
			xMinusCounter = 0;
			collision = Vector2.Zero;
			nextCollision = Vector2.Zero;
			jumpCounter = 0;
			slopeVelocity = Vector2.Zero;
			forceRun = false;
			forceAnim = null;
			fadeOn = false;
			alpha = 1;
			flip = false;
			spicedCider = 0;
		}

		public virtual void loadCheckpoint(Checkpoint checkpoint)
		{
			reset();
		}


		public void drawNormal(SpriteBatch spriteBatch)
		{
			if(Global.gameState.game_wait) return;
			// Offsetting by half the root width and the full root height puts the draw point at
			// the bottom centre of the player box, matching the bottom-centre origin, so the
			// doubled sprite grows upward from the feet.
			sprite.DrawNormal(spriteBatch, position + new Vector2(sprite.rootSize.X, sprite.rootSize.Y * 2) + sprite.GetFrameCenterOffset() * 2,
				0f, new Vector2(sprite.Width / 2, sprite.Height),
				playerScale, flip ? SpriteEffects.FlipHorizontally : SpriteEffects.None);
		}

		public virtual void draw(SpriteBatch spriteBatch) {
			if (Global.gameState.game_wait) return;
			// Same placement as drawNormal, tinted by alpha or by a fixed colour in god mode.
			sprite.Draw(spriteBatch, position + new Vector2(sprite.rootSize.X, sprite.rootSize.Y * 2) + sprite.GetFrameCenterOffset() * 2,
				Global.doGodmode ? Color.SlateBlue : new Color(new Vector4(1, 1, 1, alpha)),
				0f, new Vector2(sprite.Width / 2, sprite.Height),
				playerScale, flip ? SpriteEffects.FlipHorizontally : SpriteEffects.None);
		}

		public virtual void drawParticles(SpriteBatch spriteBatch) {

		}


		protected static bool IsIdle(string anim) {
			return anim.StartsWith("idle");
		}

		protected static bool IsVictory(string anim) {
			return anim.StartsWith("victory");
		}

		private void animate(MyGameTime gameTime) {

			// A forced animation wins first, then a Joan's victory hop, otherwise the choice comes
			// from ground speed and vertical state; unfinished landings are then kept, the sprite
			// restarts only on a change or when playback has stopped, and facing follows
			// horizontal velocity.
			useAnim = "standing";

			if (forceAnim != null)
			{
				useAnim = forceAnim;
			}
			else if (Global.gameState.game_win && !Global.gameState.game_win_special && !useAlternateVictory() && this is Joan)
			{
				// The victory jump is retried whenever the sprite is not showing a victory
				// animation; jump only succeeds when grounded or within the grace period, and the
				// pose then follows vertical velocity.
				if (Global.gameState.ai == null) {
					if (!IsVictory(sprite.animation)) {
						jump(-6.5f);
					}
					useAnim = "victory idle";

					if (velocity.Y > 0)
						useAnim = "victory down";
					else if (velocity.Y < 0)
						useAnim = "victory up";
					else
						useAnim = "victory land";
				}
			}
			else
			{
				// A speed of 3.4 or more runs, any other nonzero speed walks, and zero stays
				// standing.
				if (Math.Abs(velocity.X) >= velocityRunThresh)
					useAnim = "running";
				else if (Math.Abs(velocity.X) > 0) {
					if (sprite.animation.Equals("running") && Math.Abs(velocity.X) > velocityWalkFallback)
						useAnim = "running";
					else {
						useAnim = "walking";
					}
				}

				// Landing animations play only on the first grounded frame after falling, since
				// prevFalling is updated at the end of this method; airborne choices use the
				// running variants only when moving fast with no side contact.
				if (!falling) {
					if (prevFalling)
					{
						if (useAnim.Equals("running") && collision.X == 0)
							useAnim = "running jump land";
						else
							useAnim = "standing jump land";
					}
				}
				else if (Math.Abs(velocity.Y) < jumpPeakThresh)
				{
					if (useAnim.Equals("running") && collision.X == 0)
						useAnim = "running jump peak";
					else
						useAnim = "standing jump peak";
				}
				else if (velocity.Y < 0)
				{
					if (useAnim.Equals("running") && collision.X == 0)
						useAnim = "running jump";
					else
						useAnim = "standing jump";
				}
				else
				{
					if (useAnim.Equals("running") && collision.X == 0)
						useAnim = "running jump loop";
					else
						useAnim = "standing jump loop";
				}

				// Stopping from a run keeps the running animation while the sprite is on frame 3
				// or 6.
				if (useAnim == "standing" && sprite.animation == "running") {
					if (sprite.frame == 3 || sprite.frame == 6) {
						useAnim = "running";
					}
				}

				animateUpdateIdle(gameTime);

			}

			// A landing animation still playing overrides standing, running and victory idle, but
			// never an airborne choice.
			if (uninterruptable.Contains<string>(sprite.animation)) {
				if (useAnim == "standing" || useAnim == "running" || useAnim == "victory idle") {
					if (sprite.isPlaying)
						useAnim = sprite.animation;
				}
			}

			if (useAnim != sprite.animation || !sprite.isPlaying) {
				sprite.PlayAnimation(useAnim);
			}

			this.lastAnim = useAnim;

			prevFalling = falling;

			// Zero horizontal velocity keeps the previous facing.
			if (velocity.X < 0)
				flip = true;
			else if (velocity.X > 0)
				flip = false;
		}

		protected virtual void animateUpdateIdle(MyGameTime gameTime) {
		}

		public virtual void update(MyGameTime gameTime) {
			// Do not make anything BEFORE this line!!!

			ctrlJumpOld = ctrlJUMP;

			handleMovement();

			if (fadeOn) {
				// The fade takes 1.8 seconds to go from full opacity to zero.
				alpha -= (float) gameTime.ElapsedGameTime.TotalSeconds / 1.8f;
				if (alpha < 0)
					alpha = 0;
			}

			// A forced run overrides the direction flags that handleMovement set, using the sign
			// of the forced velocity.
			if (forceRun && forceRunVelocity < 0) {
				ctrlLEFT = true;
				ctrlRIGHT = false;
			} else if (forceRun && forceRunVelocity > 0) {
				ctrlLEFT = false;
				ctrlRIGHT = true;
			}

			animate(gameTime);

			//don't fix the players postion when we just want to see the level
			if (!Global.doNoclip || this is Charles)
			{
				// Collision resolution is skipped in noclip except for Charles, leaving the
				// collision vector zero.
				collision = Global.gameState.level.fixPlayerCollision(this);
			}
			else
			{
				collision = Vector2.Zero;
			}

			updateYPosition(gameTime);
			adjustXVelocity();
			adjustYPosition(gameTime);
			adjustYVelocity();

			//code to ensure the player does not get left behind after jumping off a moving platform
			if (mp != null) {
				// Leaving the platform's horizontal span drops its carried velocity and detaches
				// the player.
				if (position.X + Width < mp.getBox().Left || position.X > mp.getBox().Right) {
					externalVelocity = Vector2.Zero;
					stuckToRectangle = false;
				}
			}

			setExternalXVelocity();
			updateXPosition(gameTime);
			slide(gameTime);

			// During a Joan's win, horizontal input is ignored unless a forced run is on; between
			// two walls, neither input nor slowing applies.
			if (!Global.gameState.game_win || !(this is Joan) || forceRun) {
				if (!betweenTwoWalls) {
					if (ctrlLeftAny && !ctrlRightAny && canMoveLeft)
						moveLeft(gameTime);
					else if (ctrlRightAny && !ctrlLeftAny && canMoveRight)
						moveRight(gameTime);
					else
						slowDown(gameTime);
				}
			}

			// On the ground or a platform, jumping is re-armed only after jump is released, so
			// holding the button does not hop repeatedly; a Joan with a live buffer is re-armed
			// anyway, so a press made just before landing fires.
			if ((!falling && landed) || stuckToRectangle) {
				if (!ctrlJUMP || (this is Joan && jumpBuffer > TimeSpan.Zero)) {
					canJump = true;
					jumpCounter = 0;
				}
			}

			if (this is Joan) {
				// A press 30 ms before landing leaves 20 ms in the buffer on the landing frame, so
				// the jump fires then.
				if (jumpBuffer > TimeSpan.Zero) {
					jumpBuffer -= gameTime.ElapsedGameTime;
				}

				// Touching a ceiling on the previous frame, or a win, blocks jumping.
				if (prevCollision.Y == 1.0f || (Global.gameState.game_win && this is Joan))
					canJump = false;

				if (ctrlJUMP && !ctrlJumpOld) {
					jumpBuffer = totalJumpBuffer;
				}

				if (ctrlJUMP || (this is Joan && jumpBuffer > TimeSpan.Zero)) {
					if (canJump) {
						// When riding a descending platform or standing on a triangle surface,
						// falling is cleared first so that jump does not treat the player as
						// airborne and refuse.
						if ((mp != null && mp.velocity.Y > 0 && velocity.Y == 0)
							|| (stuckToTriangle && position.Y + Height <= tri.getRectangle(this).Y)) {
							falling = false;
						}
						// Only a successful jump consumes the buffer; a refused one leaves it to
						// retry until it runs out.
						if (jump(standardJumpVelocity))
							jumpBuffer = TimeSpan.Zero;
					}
				} else if (velocity.Y < 0) {
					// Releasing jump while still rising doubles gravity and cancels further jumps,
					// shortening the arc; jump restores normal gravity.
					useGravity = mygravity() * 2;
					canJump = false;
				}
			} else {
				// Other subclasses jump only while the button is held, with no buffer.
				if (canJump && ctrlJUMP && prevCollision.Y != 1.0f) {
					if (!Global.gameState.game_win || !(this is Joan)) {

						//These are used to make sure the player doesn't think they are falling after jumping off a platform
						if ((mp != null && mp.velocity.Y > 0 && velocity.Y == 0)
							|| (stuckToTriangle && position.Y + Height <= tri.getRectangle(this).Y)) {
							falling = false;
						}

						jump(standardJumpVelocity);
					}
				} else if (velocity.Y < 0) {
					useGravity = mygravity() * 2;
					canJump = false;
				} 
			}

			// Any vertical speed clears landed, so the next land call plays its effects.
			if (velocity.Y != 0) {
				landed = false;
			}

			// During a win, gravity stops once the player is off the map; whenever fall is not
			// called, the grace timer is refilled.
			if (falling && (!Global.gameState.game_win || !this.isOffMap())) {
				fall(gameTime);
			} else {
				gracePeriodTimer = this.jumpGracePeriod;
			}

			prevCollision = collision;

			//used for falling of the map
			if (position.Y > Global.gameState.level.currentMap.height * 64) {
				this.position.Y += 100;
				killPlayer();
			}

			checkPlayerDeath();

			// Charles inputs are cleared here, so they must be set again before the next update.
			if(this is Charles)
				resetControls();

			// Add no code after this line!!!	
		}

		protected void resetControls() {
			ctrlJUMP = false;
			ctrlLEFT = false;
			ctrlRIGHT = false;
			ctrlLEFTSTICK = false;
			ctrlRIGHTSTICK = false;
		}

		bool jump(float velocityIn) {
			// Succeeds when grounded or within the grace period and with fewer than two counted
			// jumps. Whether or not it succeeds, it unsticks the player from platforms and
			// triangles, restores normal gravity and counts one more jump, then returns whether
			// the jump happened.
			bool valid = false;
			if (!falling || gracePeriodTimer > TimeSpan.Zero) {
				if (jumpCounter < 2) {
					// Zeroing the grace timer stops a second jump from using the same ledge
					// window.
					gracePeriodTimer = TimeSpan.Zero;
					velocity.Y = velocityIn;
					// Sound and dust play only for a Joan's first jump outside a win, and dust
					// only when leaving the ground.
					if (jumpCounter < 1 && !Global.gameState.game_win && this is Joan) {
						Talmevik.MusicManager.PlaySound("Jump");
						if (!falling) {
							Particles.CreateJumpDust(position + new Vector2(31, 108), new Vector2(0, -1));
						}
					}

					falling = true;
					fallStartY = (int)(position.Y / 64f);
					canMoveLeft = true; //allows movement while in air
					canMoveRight = true;
					valid = true;
				}
			}

			stuckToRectangle = false;
			stuckToTriangle = false;
			useGravity = mygravity();
			jumpCounter++;

			return valid;
		}

		void fall(MyGameTime gameTime) {
			// Integrates gravity into the whole velocity vector but caps only the vertical part:
			// at 9.8 with a gravity Y of 20 and a 1/60 s frame, 9.8 + 0.33 is clipped to 10.
			gracePeriodTimer -= gameTime.ElapsedGameTime;
			if (!Global.doNoclip || this is Charles)
			{
				if (velocity.Y < terminalVelocity) {
					velocity += useGravity * (float) gameTime.ElapsedGameTime.TotalSeconds;
					if (velocity.Y > terminalVelocity)
						velocity.Y = terminalVelocity;
				}

				if (collision.X != 1)
					canMoveLeft = true;
				if (collision.X != -1)
					canMoveRight = true;

				// Keeps the highest row reached, so fallDistance measures from the top of the arc.
				fallStartY = Math.Min(fallStartY, (int)(position.Y / 64f));
			}
		}

		void land() {
			// Vertical motion stops on every call, but effects, the horizontal stop and jump
			// disarming run only on the first call after leaving the ground, as tracked by landed.
			velocity.Y = 0;
			falling = false;

			if (!landed) {
				//CreateLandParticle
				if (this is Joan) {
					// A drop of more than 5 rows plays the landing sound and dust; otherwise a
					// fast landing plays a step sound with step dust.
					if (fallDistance < -5) {
						Talmevik.MusicManager.PlaySound("Land");
						Particles.CreateJumpDust(position + new Vector2(31, 108), new Vector2(0, -1));
					} else if (Math.Abs(velocity.X) > velocityRunThresh) {
						Talmevik.MusicManager.PlaySound("Step Right");
						Particles.CreateStepDust(position + new Vector2(31, 108), new Vector2(0, -1));
					} else
						Particles.CreateStepDust(position + new Vector2(31, 108), new Vector2(0, -1));

					// On a 40-row map, a drop of at least 28 rows counts; maps shorter than 30
					// rows never count.
					if (Global.gameState.level.currentMap.height >= 30 && -fallDistance >= Global.gameState.level.currentMap.height * 0.7) {
						spicedCider++;

						if (spicedCider >= 2 && this is Joan)
							AchievementManager.Unlock(AchievementManager.AchievementId.SPICED_CIDER);
					}
				}

				// Horizontal speed survives landing only if the held direction matches the motion;
				// moving right with only left held, or with nothing held, stops.
				if ((!ctrlLeftAny || velocity.X >= 0) && (!ctrlRightAny || velocity.X <= 0))
					velocity.X = 0;

				canJump = false;
				landed = true;
			}
		}

		void slide(MyGameTime gameTime) {
			// Steep triangles are those whose slope rounds to 2 in magnitude. Standing on one
			// pushes the player down it with growing slopeVelocity, blocks moving up it and
			// disarms jumping unless a side contact stops the slide; near the foot of the last
			// steep triangle, slideHelper blocks stepping back on.
			if (tri != null && Math.Round(Math.Abs(tri.slope())) == 2) {
				steepTri = tri;
				if (stuckToTriangle && collision.Y == -1) {
					if (tri.positiveSlope) {
						// Positive slope: the player slides down-left until the right edge passes
						// 6 units beyond the triangle's right side.
						if ((position.X + Width) < (tri.fullRectangle().Right + 6)) {
							canMoveRight = false;
							if (collision.X != 1) {
								position.X -= slopeVelocity.X * 100 * (float) gameTime.ElapsedGameTime.TotalSeconds;
								position.Y += slopeVelocity.Y * 100 * (float) gameTime.ElapsedGameTime.TotalSeconds;
								canJump = false;
								slopeVelocity += slopeAcceleration * (float) gameTime.ElapsedGameTime.TotalSeconds;
							} else {
								canJump = true;
								slopeVelocity = Vector2.Zero;
							}
						} else {
							slopeVelocity = Vector2.Zero;
						}

					} else if (!tri.positiveSlope) {
						// Negative slope, mirrored: the player slides down-right while the left
						// edge is no more than 6 units left of the triangle's position.
						if (position.X >= (tri.position.X - 6)) {
							if (collision.X != -1) {
								canMoveLeft = false;
								position += slopeVelocity * 100 * (float) gameTime.ElapsedGameTime.TotalSeconds;
								canJump = false;
								slopeVelocity += slopeAcceleration * (float) gameTime.ElapsedGameTime.TotalSeconds;
							} else {
								canJump = true;
								slopeVelocity = Vector2.Zero;
							}
						} else {
							slopeVelocity = Vector2.Zero;
						}
					}

					// Only the vertical slide speed is capped.
					if (slopeVelocity.Y > terminalVelocity) {
						slopeVelocity.Y = terminalVelocity;
					}
				} else {
					slopeVelocity = Vector2.Zero;

					Rectangle temp = steepTri.fullRectangle();
					if ((float)Math.Abs(temp.Bottom - (position.Y + Height)) < 7) {
						slideHelper();
					}
				}
			} else  {
				// The last steep triangle is forgotten once the feet are 7 or more units from its
				// bottom.
				if (steepTri != null && (float)Math.Abs(steepTri.fullRectangle().Bottom - (position.Y + Height)) < 7) {
					slideHelper();
				} else {
					steepTri = null;
				} 
				slopeVelocity = Vector2.Zero;
			}
		}

		private void slideHelper() {
			// Blocks moving into the triangle when the player's near edge is within 5 units of the
			// matching edge of the rectangle from getRectangle.
			if (steepTri.positiveSlope) {
				Rectangle playerBottomLeft = steepTri.getRectangle(this);
				float dx = playerBottomLeft.Left - (position.X + Width);
				if (dx < 5 && dx > -5) {
					canMoveRight = false;

				}
			} else if (!steepTri.positiveSlope) { 
				float dx = position.X - steepTri.getRectangle(this).Right;
				if (dx < 5 && dx > -5) {
					canMoveLeft = false;
				}
			}
		}

		/**
		 * Causes player to slow down
		 */
		protected void slowDown(MyGameTime gameTime) {
			//slow down from running to the right
			if (velocity.X > 0) {
				// Reduces speed toward zero using ground or air deceleration chosen by landed, and
				// never reverses it: at 0.1 with a deceleration of 20 and a 1/60 s frame, 0.1 -
				// 0.33 clamps to 0.
				velocity.X -= (float) gameTime.ElapsedGameTime.TotalSeconds * (landed ? playerDecceleration : airDecceleration);
				if (velocity.X < 0)
					velocity.X = 0;
				//slow down from running to the left
			} else if (velocity.X < 0) {
				velocity.X += (float) gameTime.ElapsedGameTime.TotalSeconds * (landed ? playerDecceleration : airDecceleration);
				if (velocity.X > 0)
					velocity.X = 0;
			}
		}

		public Vector2 getVelocity() {
			return velocity;
		}

		public bool isFalling() {
			return falling;
		}


		/**
		 * Allows movement to the left and right
		 */
		public void allowMovement() {
			canMoveLeft = true;
			canMoveRight = true;
		}


		public void disallowMovement() {
			canMoveLeft = false;
			canMoveRight = false;
		}

		/**
		 * Moves the player to the left by using move
		 */
		protected void moveLeft(MyGameTime gameTime) {
			// Accelerates left up to a cap scaled by stick magnitude on a controller stick; a
			// Charles always uses air acceleration. With a cap of 5 and a magnitude of 0.5, vcap
			// is 2.5, so a speed of -4 is clamped to -2.5.
			float vcap = cappedVelocity;
			if (Global.XBoxController && ctrlLEFTSTICK) {
				vcap *= Global.gameState.controlManager.leftStickMagnitude();
			}

			if ((landed || Global.doNoclip) && !(this is Charles)) {
				//protects players from pushing each other off a ledge
				if (velocity.X > -cappedVelocity) {
					velocity.X -= (float) gameTime.ElapsedGameTime.TotalSeconds * GROUNDACC;
				if (velocity.X < -vcap)
						velocity.X = -vcap;
				} else {
					velocity.X = -cappedVelocity;
				}
			} else {
				if (velocity.X > -cappedVelocity) {
					velocity.X -= (float) gameTime.ElapsedGameTime.TotalSeconds * AIRACC;
					if (velocity.X < -vcap)
						velocity.X = -vcap;
				} else {
					velocity.X = -cappedVelocity;
				}
			}
			// Moving left frees rightward movement, undoing an earlier block.
			canMoveRight = true;
		}

		/**
		 * Moves the player to the right by using move
		 */
		protected void moveRight(MyGameTime gameTime) {
			// Mirror of moveLeft for rightward movement.
			float vcap = cappedVelocity;
			if (Global.XBoxController && ctrlRIGHTSTICK) {
				vcap *= Global.gameState.controlManager.leftStickMagnitude(); 
			}

			if ((landed || Global.doNoclip) && !(this is Charles)) {
				//protects player from being pushed off ledge
				if (velocity.X < cappedVelocity) {
					velocity.X += (float) gameTime.ElapsedGameTime.TotalSeconds * GROUNDACC;
				if (velocity.X > vcap)
						velocity.X = vcap;
				} else {
					velocity.X = cappedVelocity;
				}
			} else {
				if (velocity.X < cappedVelocity) {
					velocity.X += (float) gameTime.ElapsedGameTime.TotalSeconds * AIRACC;
					if (velocity.X > vcap)
						velocity.X = vcap;
				} else {
					velocity.X = cappedVelocity;
				}
			}
			canMoveLeft = true;
		}

		public float getMaxVelocity() {
			return this.MAX_VELOCITY; 
		}

		private void adjustXVelocity() {
			// Side contact is collision.X of -1 or 1, or a ceiling hit on a triangle of the
			// matching slope. After more than two frames of it, movement toward the wall is
			// blocked when grounded or hitting a ceiling, and speed toward it is clamped to
			// MAX_VELOCITY / 2.5, which is 2 for a maximum of 5.
			if (collision.X == -1 || (tri != null && tri.positiveSlope && hitCeiling)) {
				xMinusCounter++;
				xPlusCounter = 0;
			} else if (collision.X == 1 || (tri != null && !tri.positiveSlope && hitCeiling)) {
				xPlusCounter++;
				xMinusCounter = 0;
			} else {
				xPlusCounter = 0;
				xMinusCounter = 0;
				allowMovement();
			}

			if (xPlusCounter > 2) {
				if (!falling || hitCeiling)
					canMoveLeft = false;
				if (velocity.X < -(MAX_VELOCITY / 2.5))
					velocity.X = -(float) (MAX_VELOCITY / 2.5);
			} else if (xMinusCounter > 2) {
				if (!falling || hitCeiling)
					canMoveRight = false;
				if (velocity.X > (MAX_VELOCITY / 2.5))
					velocity.X = (float) (MAX_VELOCITY / 2.5);
			} 

			// Cleared every frame, so collision resolution must set it again for it to count.
			hitCeiling = false;
		}

		private void adjustYVelocity() {
			// Ceiling contact stops upward motion and disarms jumping.
			if (collision.Y == 1) {
				if (velocity.Y < 0)
					velocity.Y = 0;

				canJump = false;
			}
		}

		/**
		 * add yvelocity to positiony
		 */
		private void updateYPosition(MyGameTime gameTime) {
			// Velocity applies unless the player rests on a platform or triangle with ground
			// contact, except when a jump is about to fire; a resting player on a descending
			// platform instead moves by the platform speed, added without the factor of 100.
			if ((!stuckToRectangle || collision.Y != -1)
				&& (!stuckToTriangle || collision.Y != -1) || (ctrlJUMP && canJump))
				position.Y += 100 * velocity.Y * (float) gameTime.ElapsedGameTime.TotalSeconds;
			else if (externalVelocity.Y > 0 && !(ctrlJUMP && canJump))
				position.Y += (100 * velocity.Y + externalVelocity.Y) * (float)gameTime.ElapsedGameTime.TotalSeconds;
		}

		/**
		 * add xvelocity to positionx
		 */
		private void updateXPosition(MyGameTime gameTime) {
			// During a win on a map with a hidden end door, a Joan auto-runs at 3.4 toward the
			// side the map exits.
			if (Global.gameState.game_win && Global.gameState.ai == null && useAlternateVictory() && !Cutscene.CutsceneActive && this is Joan)
				velocity.X = velocityRunThresh * (Global.gameState.level.currentMap.exitsRight ? 1 : -1);

			// externalVelocity.X is in units per second, while velocity.X is scaled by 100.
			this.position.X += (100 * velocity.X + externalVelocity.X) * (float)gameTime.ElapsedGameTime.TotalSeconds;
		}

		private void adjustYPosition(MyGameTime gameTime) {
			//if collision detected then set the position to so if falling void
			//so if the player is not falling then they moved off a ledge
			if (collision.Y == -1 && velocity.Y >= 0) {
				land();
				return;
			} else if (collision.Y == 0 || collision.Y == -1) {
				// The player counts as on the platform when inside its span with a 10-unit margin
				// on each side and with feet between 15 above its top and its bottom.
				if (this.stuckToRectangle && mp != null && !(ctrlJUMP && canJump) && position.X + Width - terminalVelocity > mp.getBox().Left
				    && position.X + terminalVelocity < mp.getBox().Right && position.Y + Height > mp.getBox().Top - 15
				    && position.Y + Height < mp.getBox().Bottom) {

					position.Y = mp.getBox().Top - Height;
					externalVelocity.Y = mp.velocity.Y;
					if (falling) {
						land();
					}
					return;
				}
			}

			// The player's top lying in a band around the bottom of a platform moving down
			// detaches the player and pushes it down; dividing by 100 turns the platform speed
			// into velocity units.
			if (stuckToRectangle && mp != null && position.Y > mp.getBox().Bottom - 10 && position.Y < mp.getBox().Bottom + Math.Abs(mp.velocity.Y * (float)gameTime.ElapsedGameTime.TotalSeconds) + 15 && mp.velocity.Y > 0) {
				falling = true;
				position.Y += 3 * mp.velocity.Y / 100;
				velocity.Y = 2 * mp.velocity.Y / 100;
				canJump = false;
				stuckToRectangle = false;
				return;
			}

			//stop player from falling if they are on a triangle
			if (tri != null && stuckToTriangle && velocity.Y == 0 && velocity.X != 0) {
				if (!(ctrlJUMP && canJump) && collision.Y != 1 && collision.X == 0 && position.Y + Height < tri.getRectangle(this).Y)
					position.Y = tri.getRectangle(this).Y - Height;

				if (tri.positiveSlope)
					externalVelocity.Y = -velocity.X * tri.height / tri.width;
				else
					externalVelocity.Y = velocity.X * tri.height / tri.width;
				stuckToRectangle = false;
			} else {
				// The fall start is recorded only on the frame a fall begins.
				if (!falling)
					fallStartY = (int)(position.Y / 64f);
				falling = true;
				stuckToRectangle = false;
			}
		}

		private void setExternalXVelocity() {
			//makes the player move with the platform
			if (stuckToRectangle && mp != null)
				externalVelocity.X = mp.velocity.X;
			else
				externalVelocity.X = 0;
		}

		/**
		 * Checks if the player is being crushed
		 */
		private void checkPlayerDeath() {
			//checks if player has been crushed
			if (crushCounter > 7 && !Global.gameState.game_wait) {
				 killPlayer();
				if (flashInvolvedCrush)
					AchievementManager.Unlock(AchievementManager.AchievementId.UNDER_PRESSURE);
			} else if (!Global.doGodmode)
				Global.gameState.level.checkPlayerEnemyCollision();
		}


		private bool useAlternateVictory() {
			// True when a map is loaded and its end door is hidden; this selects the auto-run win
			// over the hopping victory pose.
			return Global.gameState.level.currentMap != null && !Global.gameState.level.currentMap.endDoorVisible;
		}

		private bool isOffMap() {
			// True when any part of the player box extends past the map edges, at 64 units per map
			// cell.
			return position.X + this.Width > Global.gameState.level.currentMap.width * 64 || position.X < 0
			       || position.Y + this.Height > Global.gameState.level.currentMap.height * 64 || position.Y < 0;
		}
		public void disableJump() {
			this.canJump = false;
		}

		private bool onSixtyDegreeTriangle() {
			// The same steep-triangle test that slide uses, additionally requiring attachment and
			// ground contact.
			return this.stuckToTriangle && this.tri != null && Math.Round(Math.Abs(tri.slope())) == 2 && collision.Y == -1;
		}
	}
}
