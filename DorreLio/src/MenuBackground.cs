/*
 * Runs the overworld menu scene: a wide background that slides between a left and a right resting
 * offset, a player sprite walking between ZoneManager zones, peg markers and dashed paths for
 * reached zones, and drifting clouds. MoveUp and MoveDown only choose the next zone index and a
 * direction. Update then walks the sprite there at a fixed speed, passing through zones that have
 * no levels, while easing the slide offset and applying jump gravity. Draw reads the same slide
 * offset to place everything, and shows pegs and paths only once the slide rests on the right.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Sprites;
using BackgroundImporter;

namespace DorreLio
{
    class MenuBackground
    {
        private Cloud[] cloud;
        private float bgCloudOff;
        /// <summary>
        /// Width in pixels of the background image; also the right edge for cloud wrapping and the
        /// wrap point for the background's own cloud.
        /// </summary>
        private const int bgwidth = 1674;

        private Background background;

        private SpriteSheet playerSheet;
        private  Sprite player;

        /// <summary>
        /// Index of the zone the player stands at or is heading to; static, so every instance
        /// shares it.
        /// </summary>
        public static int playerLocation;
        private Vector2 playerPosition;
        /// <summary>
        /// Walking direction through zone indices: 1 up, -1 down, 0 standing on a zone.
        /// </summary>
        private int moving;
        private int lastMoving;
        private const float PLAYER_VELOCITY = 300f;

        private float playerYVel;
        private const float playerJumpVel = 350f;
        private const float gravity = 1000.0f;

        /// <summary>
        /// Vertical draw offset of the jump; negative while airborne and held at 0 on the ground.
        /// </summary>
        private float playerJumpOffset;

        private float currentSlideOffset;

        private float targetSlideOffset;
        public bool PlayerMoving { get { return !(moving == 0); } }
        public bool PlayerWasMoving { get { return !(lastMoving == 0); } }
        public int PlayerLocation { get { return playerLocation; } }
        /// <summary>
        /// The logical position shifted left by the background parallax for the current slide
        /// offset.
        /// </summary>
        public Vector2 PlayerPosition { get { return playerPosition - new Vector2(background.GetParallaxOf(slideMaxSpeed, currentSlideOffset), 0); } }

        //slideSlot tracker
        public bool SlideActive()
        {
            return currentSlideOffset != targetSlideOffset;
        }

        private float slideSpeed;
        private const float slideAccel = 800.0f;
        private const float slideMaxSpeed = 500.0f;
        private float slideDecelDist;

        private Vector2 SlideOffset
        {
            get { return new Vector2(currentSlideOffset, 0); }
        }

        /// <summary>
        /// 0 while the slide is still moving, -1 when resting at offset 0, and 1 when resting at
        /// any other target, which can only come from SlideRight.
        /// </summary>
        public int SlideSlot()
        {
            if (SlideActive()) return 0;
            if (targetSlideOffset == 0) return -1;
            else return 1;
        }

        public void SlideLeft()
        {
            targetSlideOffset = 0;
        }

        public void SlideRight()
        {
            // Negative whenever VIRTUALWIDTH is smaller than bgwidth.
            targetSlideOffset = Global.gameProperties.VIRTUALWIDTH - bgwidth;
        }

        static Texture2D pegActive;
        static Texture2D pegInactive;
        static Texture2D pegline;

        public bool MoveUp()
        {
            playerLocation++;
            // The index is advanced first and rolled back on failure; the range test comes first,
            // so an index past LastLegitZone is never passed to GetZone.
            if (playerLocation > ZoneManager.LastLegitZone || ZoneManager.GetZone(playerLocation).locked)
            {
                playerLocation--;
                return false;
            }

            moving = 1;
            return true;
        }

        public bool MoveDown()
        {
            playerLocation--;
            // Mirror of MoveUp, bounded below by FirstLegitZone.
            if (playerLocation < ZoneManager.FirstLegitZone || ZoneManager.GetZone(playerLocation).locked)
            {
                playerLocation++;
                return false;
            }

            moving = -1;
            return true;
        }

        public MenuBackground()
        {
            cloud = new Cloud[7];
            cloud[0] = new Cloud("ui/mainmenu/cloud2", new Vector2(1115, 220 ), new Vector2(7f, 0));
            cloud[1] = new Cloud("ui/mainmenu/cloud3", new Vector2(50, 128), new Vector2(9f, 0));
            cloud[2] = new Cloud("ui/mainmenu/cloud4", new Vector2(495, 160 ), new Vector2(10f, 0));
            cloud[3] = new Cloud("ui/mainmenu/cloud5", new Vector2(20, 220), new Vector2(11f, 0));
            cloud[4] = new Cloud("ui/mainmenu/cloud3", new Vector2(650, 128 ), new Vector2(9f, 0));
            cloud[5] = new Cloud("ui/mainmenu/cloud4", new Vector2(1095, 160 ), new Vector2(10f, 0));
            cloud[6] = new Cloud("ui/mainmenu/cloud5", new Vector2(620, 220 ), new Vector2(11f, 0));

            pegActive = Global.gameProperties.content.Load<Texture2D>("overworld/peg_act");
            pegInactive = Global.gameProperties.content.Load<Texture2D>("overworld/peg_inact");
            pegline = Global.gameProperties.content.Load<Texture2D>("overworld/peg_line");

            bgCloudOff = 600;

            playerSheet = Global.gameProperties.content.Load<SpriteSheet>("player_overworld_frames");
            playerSheet.LoadContent(Global.gameProperties.content);
            player = new Sprite(playerSheet);
            player.PlayAnimation("idle");
            player.Loop();

            background = Global.gameProperties.content.Load<Background>("overworld/background");
            background.LoadContent(Global.gameProperties.content, Global.gameProperties.debugPixel);
            StartPlayer();

            currentSlideOffset = 0;
            // The slide starts at full speed toward negative offsets, so it skips the acceleration
            // phase on its way to SlideRight's target.
            slideSpeed = -slideMaxSpeed;
            SlideRight();

            // 0.625 s is slideMaxSpeed / slideAccel (500 / 800), the time needed to brake from
            // full speed to zero.
            float invslideaccel = 0.625f;
            // SLIDE Physics
            // d = -(a/2)t^2 + (vMAX)t
            slideDecelDist = -slideAccel / 2 * invslideaccel * invslideaccel + slideMaxSpeed * invslideaccel;
        }

        public void StartPlayer()
        {
            playerLocation = 0;
            playerPosition = ZoneManager.GetZone(playerLocation).position;
            // With moving set to 1, Update walks forward from zone 0, passing zones without
            // levels, until it reaches one that has levels.
            moving = 1;
        }

        public void EnterLevel()
        {
            player.PlayAnimation("victory");
            // An upward kick that Update's gravity brings back down: it takes 350 / 1000 = 0.35 s
            // to reach the top, at a height of 350² / 2000 = 61.25 pixels.
            playerYVel = -playerJumpVel;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            Draw(spriteBatch, Color.Transparent);
        }

        public void Draw(SpriteBatch spriteBatch, Color color)
        {
            // 650 is bgwidth minus the 1024-pixel destination width used below; zones, pegs and
            // the player all use this offset, which combines the slide with the background's
            // parallax at slideMaxSpeed.
            Vector2 offset = new Vector2(650 - background.GetParallaxOf(slideMaxSpeed, currentSlideOffset), 0) + SlideOffset;

            background.Draw(spriteBatch, new Rectangle((int)currentSlideOffset, 0, 1024, 768), new Rectangle(0, 0, bgwidth, 768), false, BackgroundImporter.Pass.COLOR);

            if (targetSlideOffset == Global.gameProperties.VIRTUALWIDTH - bgwidth && !SlideActive())
            {
                bool lastLegit = false;
                // Walking down from the last zone, lastLegit turns on at the first zone reporting
                // hasUnlocked. It stays on, drawing a path from each zone back to the one before
                // it, until FirstLegitZone is reached, which gets no path.
                for (int z = ZoneManager.map.Count - 1; z >= 1; z--)
                {
                    if (ZoneManager.map[z].hasUnlocked()) lastLegit = true;
                    if (ZoneManager.FirstLegitZone == z) lastLegit = false;
                    if (lastLegit)
                    {
                        Vector2 from = ZoneManager.map[z - 1].position + offset;
                        Vector2 at = ZoneManager.map[z].position + offset;
                        Vector2 linedir = Vector2.Normalize(at - from);
                        Vector2 linepos = new Vector2(from.X, from.Y);
                        double angle = Math.Atan2(linedir.Y, linedir.X);

                        // Steps along the path one line-sprite width at a time and stops once
                        // linepos has passed at on both axes, that is, when both sign checks agree
                        // with the direction.
                        while (Math.Sign(linepos.X - at.X) != Math.Sign(linedir.X) || Math.Sign(linepos.Y - at.Y) != Math.Sign(linedir.Y))
                        {
                            // The source width is clipped to the remaining distance, so the last
                            // piece ends at the zone instead of overshooting it.
                            spriteBatch.Draw(pegline, linepos, new Rectangle(0, 0, (int)Math.Min(Vector2.Distance(at, linepos), pegline.Width), pegline.Height), Color.White, (float)angle, new Vector2(0, pegline.Height / 2), 1, SpriteEffects.None, 0);
                            linepos += linedir * pegline.Width;
                        }
                    }
                }

                // Pegs are drawn in zone order for zones with levels; once a zone that isn't
                // hasUnlocked has had its peg drawn, the next zone with levels ends the loop, so
                // at most one inactive peg shows.
                bool draw = false;
                for (int i = 0; i < ZoneManager.map.Count; i++)
                {
                    if (ZoneManager.map[i].HasLevels)
                    {
                        if (draw) break;
                        spriteBatch.Draw(ZoneManager.map[i].hasUnlocked() || i == ZoneManager.FirstLegitZone ? pegActive : pegInactive, ZoneManager.map[i].position - new Vector2(pegActive.Width, pegActive.Height) / 2 + offset, Color.White);
                        if (!ZoneManager.map[i].hasUnlocked()) draw = true;
                    }
                }
            }



            SpriteEffects flip = SpriteEffects.None;
            // The sprite is flipped while the target zone lies to its left.
            if (ZoneManager.GetZone(playerLocation).position.X < playerPosition.X)
            {
                flip = SpriteEffects.FlipHorizontally;
            }

            // An origin at bottom centre puts the feet on the zone point, and the negative jump
            // offset lifts the sprite.
            player.Draw(spriteBatch, playerPosition + offset + new Vector2(0, playerJumpOffset), Color.White, 0, new Vector2(player.Width / 2, player.Height), 1.0f, flip);

            // Clouds take their parallax from a speed of 400 rather than slideMaxSpeed.
            float cloudL = -background.GetParallaxOf(400, currentSlideOffset);
            // Draw clouds
            for (int i = 0; i < 7; i++)
            {
                cloud[i].Draw(spriteBatch, new Vector2(currentSlideOffset + cloudL, 0), Color.White);
            }
        }

        public void Update(MyGameTime gameTime)
        {
            lastMoving = moving;

            // Stopped
            if (currentSlideOffset == targetSlideOffset)
            {
                // At rest the speed is held at zero, so the move below leaves the offset
                // unchanged.
                slideSpeed = 0;
            }

            // Deceleration Zone
            else if (Math.Abs(currentSlideOffset - targetSlideOffset) <= slideDecelDist)
            {
                // Within slideDecelDist of the target the speed is pushed back toward zero; if it
                // changes sign, the offset snaps to the target instead of reversing.
                int onSign = Math.Sign(slideSpeed);
                slideSpeed -= slideAccel * Math.Sign(targetSlideOffset - currentSlideOffset) * (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (onSign != Math.Sign(slideSpeed)) currentSlideOffset = targetSlideOffset;
            }

            // Moving to the right
            else if (currentSlideOffset < targetSlideOffset)
            {
                // Outside the braking zone the speed ramps up by 800 px/s² toward the target,
                // capped at 500 px/s.
                if (slideSpeed < slideMaxSpeed)
                {
                    slideSpeed += slideAccel * (float)gameTime.ElapsedGameTime.TotalSeconds;

                    if (slideSpeed > slideMaxSpeed) slideSpeed = slideMaxSpeed;
                }
            }

            // Moving to the left
            else if (currentSlideOffset > targetSlideOffset)
            {
                if (slideSpeed > -slideMaxSpeed)
                {
                    slideSpeed -= slideAccel * (float)gameTime.ElapsedGameTime.TotalSeconds;

                    if (slideSpeed < -slideMaxSpeed) slideSpeed = -slideMaxSpeed;
                }
            }

            // If the step crosses or lands on the target, the sign of the remaining distance
            // changes; the offset is then snapped to the target and the slide stopped.
            int lastSignVal = Math.Sign(currentSlideOffset - targetSlideOffset);
            currentSlideOffset += slideSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Clamp
            if (Math.Sign(currentSlideOffset - targetSlideOffset) != lastSignVal)
            {
                currentSlideOffset = targetSlideOffset;
                slideSpeed = 0;
            }

            // Gravity always runs, but the ground check resets the offset to 0 each frame, so it
            // only matters after EnterLevel.
            playerYVel += gravity * (float)gameTime.ElapsedGameTime.TotalSeconds;
            playerJumpOffset += playerYVel * (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (playerJumpOffset >= 0)
            {
                playerJumpOffset = 0;
                playerYVel = 0;
            }

            SpriteManager.Update(gameTime.ElapsedGameTime);

            foreach (Cloud c in cloud)
            {
                // Clouds wrap within 0 to bgwidth.
                c.Update(gameTime, 0, bgwidth);
            }
            if (moving != 0)
            {
                // Moves at 300 px/s straight toward the target zone; delta is recomputed after the
                // step to see whether the zone was passed.
                Vector2 delta = ZoneManager.GetZone(playerLocation).position - playerPosition;
                float startSignOfDeltaX = Math.Sign(delta.X);
                float startSignOfDeltaY = Math.Sign(delta.Y);

                if (delta.X != 0 || delta.Y != 0) {
                    playerPosition += (Vector2.Normalize(delta) * PLAYER_VELOCITY * (float)(gameTime.ElapsedGameTime.TotalSeconds));
                    delta = ZoneManager.GetZone(playerLocation).position - playerPosition;
                }

                // Arrival is a sign change on either axis or an exact hit. For delta (20, 0) and a
                // 0.1 s frame, the 30-pixel step leaves delta (-10, 0), which counts as arrived.
                if (Math.Sign(delta.X) != startSignOfDeltaX || Math.Sign(delta.Y) != startSignOfDeltaY || (delta.X == 0 && delta.Y == 0))
                {
                    if (ZoneManager.GetZone(playerLocation).HasLevels)
                    {
                        moving = 0;
                        playerPosition = ZoneManager.GetZone(playerLocation).position;
                        // Returning skips the rest of Update this frame, including the global
                        // player sync and the background cloud step.
                        return;
                    }
                    // Zones with no levels are passed through: the index moves on in the same
                    // direction and walking continues next frame.
                    playerLocation += moving;
                }
                // Switches to walking only from idle, so a playing victory animation is not cut
                // off.
                if (player.animation == "idle") {
                    player.PlayAnimation("move");
                    player.Loop();
                }
            }
            else
            {
                // Idle resumes after walking, or once the victory animation has finished.
                if (player.animation == "move" || (player.animation == "victory" && !player.isPlaying))
                {
                    player.PlayAnimation("idle");
                }
            }

            // The global player gets the sprite position plus the raw slide offset, without the
            // parallax and 650 shift used for drawing.
            Global.gameState.player.position = playerPosition + new Vector2(currentSlideOffset, 0);

            // Only the background cloud has an animation
            StripImage toAnimate = background.GetImage("ui/mainmenu/cloud1");
            // The background's own cloud strip moves at 6 px/s and, after passing bgwidth,
            // restarts one image width left of 0.
            bgCloudOff += 6f * (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (bgCloudOff > bgwidth) bgCloudOff = -toAnimate.Width;
            toAnimate.staticx = (int)bgCloudOff;
        }

        public int getPlayerSpriteWidth()
        {
            return player.Width;
        }

        public int getPlayerSpriteHeight()
        {
            return player.Height;
        }

        private class Cloud
        {
            public Texture2D texture;
            public Vector2 position, speed;
            public Cloud(string resource, Vector2 position, Vector2 speed)
            {
                texture = Global.gameProperties.content.Load<Texture2D>(resource);
                this.position = position;
                this.speed = speed;
            }

            public void Draw(SpriteBatch spriteBatch, Vector2 offset)
            {
                Draw(spriteBatch, offset, Color.White );
            }
            public void Draw(SpriteBatch spriteBatch, Vector2 offset, Color color)
            {
                spriteBatch.Draw(texture, position + offset, color);
            }
            /// <summary>
            /// // Update each cloud.
            /// Right should be static, left should be relative to the width of the cloud, this is for looping
            /// A negative speed value means the cloud has an animation of reaching the left.
            /// </summary>
            /// <param name="gameTime"></param>
            public void Update(MyGameTime gameTime, int left, int right)
            {
                // Wraps so the cloud re-enters from the other side: past right it restarts one
                // texture width left of left, and once fully past left it restarts at right.
                position += speed * (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (position.X > right)
                {
                    position.X = left - texture.Width;
                }
                else if (position.X < left - texture.Width)
                {
                    position.X =  right;
                }
            }
        }
    }
}
