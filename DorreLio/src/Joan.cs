/*
 * The player character tunes the inherited movement constants, loads its sprite sheets and adds
 * behaviour on top of the base Player update. Animation frame changes trigger footstep and pebble
 * sounds and particles. Update adds breath puffs, a noclip vertical mode and the search for a
 * marker pixel used by the charge indicator, while animateUpdateIdle runs the idle and blink
 * timers. DrawShadow builds a mask each frame from the sprite and the background render target,
 * and killPlayer sets game_wait, which also stops the shadow and the indicator from drawing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DorreLio;
using Sprites;
using Talmevik;

//This assumes Global.cs in the namespace
namespace DorreLio
{
    class Joan : Player
    {
        private Sprites.SpriteSheet sprites_death;
        private TimeSpan timeToIdle;
        /// <summary>
        /// The first idle comes 10 seconds after other activity, later idles every 5 seconds, and
        /// blinks every 3 seconds.
        /// </summary>
        private TimeSpan totalTimeToIdle = new TimeSpan(0, 0, 10);
        private TimeSpan totalTimeToIdleNext = new TimeSpan(0, 0, 5);
        private TimeSpan timeToBlink;
        private TimeSpan totalTimeToNextBlink = new TimeSpan(0, 0, 3);

        /// <summary>
        /// shadowData holds one 64 x 76 frame, while bgData holds the background under it at twice
        /// that size, hence the extra factors of 2.
        /// </summary>
        private Color[] shadowData;
        private Texture2D playerShadow;
        private Color[] bgData;

        /// <summary>
        /// This is the sprite-local spot of the marker pixel, or null when the current frame lacks
        /// it.
        /// </summary>
        private Vector2? indicatorPosition;
        private Texture2D indicator;
        private TimeSpan indicatorTimeLeft;
        private TimeSpan indicatorTotalTime = new TimeSpan(0, 0, 0, 0, 100);

        private TimeSpan timeToNextBreath;
        private TimeSpan timeBetweenBreaths = new TimeSpan(0, 0, 0, 2, 500);
        
        #region Movement Overrides
        /*ACCEL*/
        protected override float AIRACC{ get { return 18.00f; } }
        protected override float GROUNDACC{ get { return 30.00f; } }

        /*DECCELS*/
        protected override float airDecceleration{ get { return 6.00f; } }
        protected override float playerDecceleration { get { return 30.00f; } }

        /*MAX*/
        protected override float MAX_VELOCITY{ get { return 4.70f; } }
        #endregion
        
        public Joan()
        {
            //This is here because we need Global variables being initialized first
            playerShadow = new Texture2D(Global.gameProperties.graphics.GraphicsDevice, 64, 76);

            sprites = Global.gameProperties.content.Load<SpriteSheet>("sprites_frames");
            sprites.LoadContent(Global.gameProperties.content);
            sprite = new Sprite(sprites);

            sprites_death = Global.gameProperties.content.Load<SpriteSheet>("sprites_death_frames");
            sprites_death.LoadContent(Global.gameProperties.content);

            indicator = Global.gameProperties.content.Load<Texture2D>("indicator");

            // Footsteps and pebble kicks follow animation frames, not a timer.
            sprite.FrameChanged += new Sprite.FrameChangedDelegate(FrameChanged);

            shadowData = new Color[64 * 76];
            bgData = new Color[playerShadow.Width * playerShadow.Height * 2 * 2];
        }

        private void FrameChanged(int old, int frame)
        {
            // The pebble spawns at the sprite's feet on frame 4, with sprite coordinates doubled
            // as in drawParticles, and flies toward the facing side.
            if (sprite.animation == "idle common exterior" && frame == 4)
            {
                Particles.CreatePebble(position + new Vector2(sprite.Width / 2, sprite.Height) * 2, (flip ? -1 : 1));
                MusicManager.PlaySound("Kick Rock");
            }

            if (velocity.X != 0 && collision.Y == -1 && !Global.gameState.game_win &&
                sprite.animation == "running")
            {
                // Checking the previous frame fires each step once, only on the exact advance from
                // 2 to 3 or from 5 to 6.
                if (frame == 3 && old == 2)
                {
                    MusicManager.PlaySound("Step Left");
                    Particles.CreateStepDust(position + new Vector2(31, 108), new Vector2(0, -1));
                }

                if (frame == 6 && old == 5)
                {
                    MusicManager.PlaySound("Step Right");
                    Particles.CreateStepDust(position + new Vector2(31, 108), new Vector2(0, -1));
                }
            }
        }

        public override void reset()
        {
            timeToIdle = totalTimeToIdle;
            timeToBlink = totalTimeToNextBlink;
            base.reset();
        }

        public override void loadCheckpoint(Checkpoint checkpoint)
        {
            // The base load runs first, then the checkpoint's position overwrites the player's.
            base.loadCheckpoint(checkpoint);

            Vector2 cPos = checkpoint.getPosition();

            position.X = cPos.X;
            position.Y = cPos.Y;
        }

        public void DrawShadow(SpriteBatch spriteBatch)
        {
            if (Global.gameState.game_wait)
                return;

            Vector2 playerLocation = position + new Vector2(Vector3.Normalize(MapManager.background.DirectionalDir).X, Vector3.Normalize(MapManager.background.DirectionalDir).Y) * 3;

            Vector2 drawPos = Vector2.Transform(playerLocation, Global.gameState.camera.transformation);
            // Normalizing a zero light direction gives NaN, so those components fall back to 0.
            if (float.IsNaN(drawPos.X))
                drawPos.X = 0;
            
            if (float.IsNaN(drawPos.Y))
                drawPos.Y = 0;

            // Drawing is skipped unless a region twice the shadow's size fits in the background
            // target, with the same margin kept on the left and top.
            if ( drawPos.X < playerShadow.Width*2   || drawPos.Y < playerShadow.Height*2 || 
                 drawPos.X >= Global.gameState.level.backgroundRT.Width - playerShadow.Width*2  ||
                 drawPos.Y >= Global.gameState.level.backgroundRT.Height - playerShadow.Height*2)
                return;

            Global.gameState.level.backgroundRT.GetData<Color>(0, new Rectangle((int)drawPos.X, (int)drawPos.Y, playerShadow.Width*2, playerShadow.Height*2), bgData, 0, bgData.Length);
            // The mask starts as the current frame of the player's sprite.
            sprite.GetFrameImage(ref playerShadow);
            playerShadow.GetData<Color>(shadowData);

            for (int i = 0; i < playerShadow.Width; i++)
            {
                for (int j = 0; j < playerShadow.Height; j++)
                {
                    // reader indexes the frame, while reader2 reads the doubled background at
                    // column 2i (mirrored when flipped) and row 2j, rows being 2 * Width wide: i =
                    // 10, j = 5 gives 20 + 5 * 256 = 1300, row 10, column 20.
                    int reader = i + j * playerShadow.Width;
                    int reader2 = (flip ? (playerShadow.Width - 1 - i) : i) * 2 + j * 4 * playerShadow.Width;

                    // The shadow keeps only pixels where both the sprite and the background are
                    // opaque, so it falls only on drawn background.
                    if (shadowData[reader] != Color.Transparent && bgData[reader2] != Color.Transparent)
                    {
                        shadowData[reader] = Color.White;
                    }
                    else
                    {
                        shadowData[reader] = Color.Transparent;
                    }
                }
            }

            playerShadow.SetData<Color>(shadowData);
            
            // The shadow is mapped back to world space and drawn at scale 2 as translucent black,
            // flipped like the sprite.
            spriteBatch.Draw(playerShadow, Vector2.Transform(drawPos, Global.gameState.camera.inverseTransformation), null,
                new Color(0,0,0,100), 0, Vector2.Zero, 2, flip ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 1.0f);
        }

        public override void drawParticles(SpriteBatch spriteBatch)
        {
            if (!Global.gameState.game_wait)
            {
                if (indicatorPosition != null && indicatorTimeLeft > TimeSpan.Zero)
                {
                    // This mirrors the marker across the sprite width; update reassigns
                    // indicatorPosition after every base update.
                    if (flip)
                        indicatorPosition = new Vector2(sprite.Width - indicatorPosition.Value.X, indicatorPosition.Value.Y);

                    Global.gameProperties.screenManager.batch_particles.Draw(indicator, indicatorPosition.Value * 2 + position, null,
                    Color.White, 0, new Vector2(indicator.Width, indicator.Height) / 2, 1, SpriteEffects.None, 1);
                }
            }
        }

        public void FlashCharged()
        {
            indicatorTimeLeft = indicatorTotalTime;
        }

        public override void update(MyGameTime gameTime)
        {
            if (indicatorTimeLeft > TimeSpan.Zero)
                indicatorTimeLeft -= gameTime.ElapsedGameTime;

            // In these three themes a breath puff appears every 2.5 seconds while the player
            // stands or idles.
            if(MapManager.currentTheme.Equals("summit interior") || MapManager.currentTheme.Equals("summit exterior") || MapManager.currentTheme.Equals("the graveyard"))
            {
                if(useAnim.Equals("standing") || IsIdle(useAnim) || useAnim.Equals("victory idle"))
                {
                    timeToNextBreath -= gameTime.ElapsedGameTime;

                    if (timeToNextBreath <= TimeSpan.Zero)
                    {
                        timeToNextBreath = timeBetweenBreaths;
                        Particles.CreateBreath(position + new Vector2(flip ? 0 : 40, -26), (flip ? SpriteEffects.FlipHorizontally : SpriteEffects.None));
                    }
                }
            }

            
            if (!Global.gameState.game_win)
            {
            	
				Controls controlManager = Global.gameState.controlManager;
				
                //Noclip actions
                if (Global.doNoclip)
                {
                    // Up and down add GROUNDACC each update, capped at cappedVelocity; with
                    // neither held the speed drops by GROUNDACC and snaps to 0 once its sign
                    // flips, so 20 - 30 = -10 becomes 0.
                    allowMovement();

                    if (controlManager.getControl("up"))
                    {
                        velocity.Y -= GROUNDACC;
                        if (velocity.Y < -cappedVelocity)
                            velocity.Y = -cappedVelocity;
                    }
                    else if (controlManager.getControl("down"))
                    {
                        velocity.Y += GROUNDACC;
                        if (velocity.Y > cappedVelocity)
                            velocity.Y = cappedVelocity;
                    }
                    else
                    {
                        float moveSign = Math.Sign(velocity.Y);
                        velocity.Y -= moveSign * GROUNDACC;
                        if (Math.Sign(velocity.Y) != moveSign)
                            velocity.Y = 0;
                    }
                }
            }

            base.update(gameTime);
            
            // The sprite is searched for this exact colour after the base update, and a miss
            // leaves null, which drawParticles checks.
            indicatorPosition = sprite.FindPixel(new Color(75, 111, 69, 255));
        }
        
        /// <summary>
        /// Blinking
        /// </summary>
        /// <param name="gameTime"></param>
        protected override void animateUpdateIdle(MyGameTime gameTime)
        {
            if (useAnim.Equals("standing") && !Global.gameState.game_win_special)
            {
                // An idle already playing is kept and pauses the countdown; otherwise the
                // countdown runs.
                if (sprite.isPlaying && IsIdle(sprite.animation))
                {
                    useAnim = sprite.animation;
                }
                else
                {
                    timeToIdle -= gameTime.ElapsedGameTime;
                }

                bool isIdleAnimationTime = timeToIdle <= TimeSpan.Zero;
                
                if (isIdleAnimationTime)
                {
                    // On expiry there is a two-in-three chance to pick an idle, and the first idle
                    // always passes.
                    if (Global.gameProperties.generator.Next(3) > 0 || firstIdle)
                    {
                        // The last idle repeats unless it was a blink; otherwise a roll of 1 or 2
                        // picks idle1 or idle2, and 0 picks the theme's idle, with its sound, if
                        // the sprite has one.
                        if (IsIdle(lastAnim) && !lastAnim.Equals("idle_blink"))
                        {
                            useAnim = lastAnim;
                        }
                        else
                        {
                            int blah = Global.gameProperties.generator.Next(3);

                            if (blah == 1 || blah == 2)
                            {
                                useAnim = String.Format("idle{0}", blah);
                            }
                            else if (sprite.HasAnimation(String.Format("idle {0}", MapManager.currentTheme)))
                            {
                                useAnim = String.Format("idle {0}", MapManager.currentTheme);
                                MusicManager.PlaySound(useAnim);
                            }

                            // This unlocks on any fresh pick in this theme, whichever animation
                            // was chosen.
                            if(MapManager.currentTheme.Equals("the approach"))
                            {
                                AchievementManager.Unlock(AchievementManager.AchievementId.THE_UNKNOWN);
                            }
                        }
						
						timeToBlink = totalTimeToNextBlink;
                    }
                }

                if (isIdleAnimationTime)
                {
                    // On expiry the timer resets to 5 seconds even when the roll failed and
                    // nothing was picked.
                    timeToIdle = totalTimeToIdleNext;
                    firstIdle = false;
                }
            }

            // Why is this separate from the block above.  If not for sake of consistency, I would have
            // them in the same block.
            if (useAnim.Equals("standing") && !Global.gameState.game_win_special)
            {
                // The blink only counts down while useAnim is still "standing", so a frame that
                // just picked an idle skips it.
                timeToBlink -= gameTime.ElapsedGameTime;

                if (timeToBlink <= TimeSpan.Zero)
                {
                    useAnim = "idle_blink";
                    timeToBlink = totalTimeToNextBlink;
                }
            }

            if (useAnim != "standing" && !IsIdle(useAnim))
            {
                // Any non-idle animation re-arms the first idle and the 10-second delay.
                firstIdle = true;
                timeToIdle = totalTimeToIdle;
            }
        }
        
        protected override void handleMovement()
        {
                // The current jump and direction controls are copied into the movement flags.
                ctrlJUMP = Global.gameState.controlManager.getControl("jump");
                ctrlLEFT = Global.gameState.controlManager.getControl("left");
	            ctrlLEFTSTICK = Global.gameState.controlManager.getControl("stickleft");
                ctrlRIGHT = Global.gameState.controlManager.getControl("right");
	            ctrlRIGHTSTICK = Global.gameState.controlManager.getControl("stickright");
        }
        public override void killPlayer()
        {
            if (!Global.gameState.game_win)
            {
                Global.gameState.game_wait = true;
                Global.gameState.gib = new PlayerGib(sprites_death, position);

                MusicManager.PlaySound("Player Death");
                RumbleManager.DoRumble(new TimeSpan(0,0,0,0,700), 0.6f);

                // Dying past X 21608 on a map with AI waypoints enters cutscene 5 and records
                // DEATH as the ending type.
                if(position.X >= 21608 && Global.gameState.level.currentMap.aiWaypoints.Count > 0)
                {
                    DorreLio.Cutscene.Enter(5);
                    DorreLio.GameScreens.NewCredits.EndedGame = DorreLio.GameScreens.NewCredits.EndGameType.DEATH;
                }
            }
        }
    }
}
