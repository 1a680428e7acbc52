using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorreLio
{
    /// <summary>
    /// Follows the player with easing, a dead zone, a lead in the running direction and peeking,
    /// and keeps the view inside levelBounds. update rebuilds the matrices every frame, so
    /// cameraPosition is the value to change, not the matrices.
    /// </summary>
    class Camera
    {
        //I make these variables public for ease of use, but in reality they are all derived variables and shouldn't be modified manually
        public float Left
        {
            get
            {
                // Maps the screen's top-left corner back into world space through the inverse
                // matrix, so it only reflects the camera after update has run.
                return Vector2.Transform(new Vector2(0, 0), inverseTransformation).X;
            }
        }

        public float Right
        {
            get
            {
                // Maps the screen's bottom-right corner back into world space.
                return Vector2.Transform(new Vector2(Global.gameProperties.VIRTUALWIDTH, Global.gameProperties.VIRTUALHEIGHT), inverseTransformation).X;
            }

        }

        public float Top
        {
            get
            {
                return Vector2.Transform(new Vector2(0, 0), inverseTransformation).Y;
            }
        }


        public float Bottom
        {
            get
            {
                return Vector2.Transform(new Vector2(Global.gameProperties.VIRTUALWIDTH, Global.gameProperties.VIRTUALHEIGHT), inverseTransformation).Y;
            }
        }
        const float differenceThreshold = .001f;

        public int Width
        {
            get
            {
                // Virtual size divided by zoom, then truncated. For example, a virtual width of
                // 1280 at zoom 2 gives 640.
                return (int)(this.getSize().X);
            }
        }

        public int Height
        {
            get
            {
                return (int)(this.getSize().Y);
            }
        }

        public Rectangle Bounds
        {
            get
            {
                return new Rectangle((int)this.Left, (int)this.Top, this.Width, this.Height);
            }
        }

        // The camera zoom rate is multiplied with the game's elapsed time.
        const float ZOOM_RATE = 1.0f;

        // Creates the camera's action radius.Camera confines itself to the object when the object is 
        // within the deadzone. In other words, camera moves along with object's movement when the object 
        // is outside the deadzone.
        Vector2 deadZone = new Vector2(50, 50);

        // World position of the camera. It is the position of the camera's focus. 
        //It is also the geometric center of the rectangle delimited by the Left, Right, Top and Bottom properties.
        Vector2 cameraPosition;

        // The position of the center of the screen in XNA's SpriteBatch coordinate system.
        Vector2 centerPoint;

        // Arrays that hold the bounding positions of the camera. If the object's center reaches the left bounding position, then the camera confines itself 
        // to that position and can't move in the respective axis. Keep in mind that you must supply half of the object's width to the first two values and
        // half of the object's height to the later two values. That way bounding detection becomes much easier because we interact with object's center.
        // Bounding position array must be in the order; 
        // minimum x position ,maximum x position ,minimum y position ,maximum y position for ease of referencing.
        float[] bounds = new float[4];

        // The point where the camera wants to position itself.
        Vector2 targetPoint = new Vector2();

        // My constant value that serves to provide camera peeking.
        Vector2 peekOffset = new Vector2();
        int offsetValue = 410;
        private float followRate = 3f;


        // The Viewport represents the visible region of the screen in world units. 
        Viewport window;

        // We need to minimum distance that camera must have from the edge of the rectangle that limits it from 
        // all four sides. Otherwise we will see black patches.
        Vector2 minDistanceFromEdge = new Vector2(20, 20);
        Rectangle levelBounds;

        public Matrix transformation, inverseTransformation;

        //I use these two to determine of my camera is 'moving'. Useful for Platformers. 
        bool staticX, staticY;

        Player player;
        float motionOffset;
        float prevPlayerXPos;

        int spriteHeight;
        int spriteWidth;
        bool overworld;
        public Camera()
        {
            window = Global.gameProperties.graphics.GraphicsDevice.Viewport;
            player = Global.gameState.player;
            prevPlayerXPos = player.position.X;
            centerPoint.X = Global.gameProperties.VIRTUALWIDTH / 2;
            centerPoint.Y = Global.gameProperties.VIRTUALHEIGHT / 2;

            // Initialize necessary values in _bounds array
            bounds[0] = centerPoint.X - minDistanceFromEdge.X;
            // bounds[1] and bounds[3] are the negatives of the entries before them, so the player
            // may stray the same distance either side of centre. With a virtual width of 1280,
            // bounds[0] is 620 and bounds[1] is -620.
            bounds[1] = -bounds[0];
            bounds[2] = centerPoint.Y - minDistanceFromEdge.Y;
            bounds[3] = -bounds[2];

            transformation = Matrix.Identity;
            inverseTransformation = Matrix.Identity;

            motionOffset = 0;
        }


        public void setLevelBounds()
        {
            // Reads the current map's size, so the map must be set first. switchToOverworld keeps
            // that order.
            levelBounds = new Rectangle(0, 0, (int)Global.gameState.level.getLevelDimensionsPixels().X, (int)Global.gameState.level.getLevelDimensionsPixels().Y);

            //Check to see if my level is smaller than the camera's current size. This is for platformers mostly, for a verticle level that is wider than the screen.
            staticX = (levelBounds.Width < Global.gameProperties.VIRTUALWIDTH);
            staticY = (levelBounds.Height < Global.gameProperties.VIRTUALHEIGHT);
        }

        public void overrideLevelBounds(int width, int height)
        {
            // Same as setLevelBounds but with a size supplied by the caller. The rectangle still
            // starts at the world origin.
            levelBounds = new Rectangle(0, 0, width, height);
            staticX = (levelBounds.Width < Global.gameProperties.VIRTUALWIDTH);
            staticY = (levelBounds.Height < Global.gameProperties.VIRTUALHEIGHT);
        }
        // Position property
        public Vector2 getPosition()
        {
            return (cameraPosition);
        }

        //Size property
        public Vector2 getSize()
        {
            return new Vector2(Global.gameProperties.VIRTUALWIDTH / currentZoom, Global.gameProperties.VIRTUALHEIGHT / currentZoom);
        }

        public float getDistanceOut(Vector2 location)
        {

            // Signed distance from location to the nearest edge of a screen-sized box around
            // cameraPosition, taking the largest of the four sides. Positive means that far
            // outside the box, negative means inside. The box uses the unzoomed half-size
            // centerPoint.
            return Math.Max(Math.Max(location.X -(cameraPosition.X + centerPoint.X), cameraPosition.X - centerPoint.X - location.X), Math.Max(location.Y - (cameraPosition.Y + centerPoint.Y), cameraPosition.Y - centerPoint.Y - location.Y));
        }

        //Updates my transformation matrix
        public void update(MyGameTime gameTime, bool lockPlayer)
        {
            // Zoom is advanced before the translation so the clamps in calculateTranslation use
            // this frame's zoom.
            Matrix zoomMatrix = calculateZoom(gameTime);

            if (lockPlayer)
            {
                targetPointUpdate();
            }

            Matrix translateMatrix = calculateTranslation(gameTime);

            // XNA composes row vectors left to right. The world is first shifted so cameraPosition
            // lands on the screen centre, then scaled about that centre, so zooming never moves
            // the focus point.
            transformation = Matrix.Multiply(translateMatrix, Matrix.Multiply(Matrix.Multiply(Matrix.CreateTranslation(-getCenter().X, -getCenter().Y, 0f), zoomMatrix), Matrix.CreateTranslation(getCenter().X, getCenter().Y, 0f)));

            // Left, Right, Top and Bottom read the inverse, so it must be recomputed whenever
            // transformation changes.
            inverseTransformation = Matrix.Invert(transformation);
        }

        //Zooming
        Matrix calculateZoom(MyGameTime gameTime)
        {
            // Eases toward targetZoom by closing elapsed * ZOOM_RATE of the gap each frame. A 16
            // ms frame with a gap of 1 moves the zoom by 0.016. Within differenceThreshold it
            // snaps to the target, so the easing ends.
            float difference = targetZoom - currentZoom;
            if (Math.Abs(difference) > differenceThreshold)
            {
                float elapsed = gameTime.ElapsedGameTime.Milliseconds / 1000f;
                currentZoom += elapsed * ZOOM_RATE * difference;;
            }
            else
            {
                currentZoom = targetZoom;  
            }
            return Matrix.CreateScale(currentZoom, currentZoom, 1f);
        }

        private float currentZoom = 1.0f;
        private float targetZoom = 1.0f;
        private float minZoom = 0.1f;

        //Position Setter 
        public void setPosition(Vector2 position)
        {
            // targetPoint moves too; otherwise the next update would glide the camera back to the
            // old target.
            cameraPosition = position;
            targetPoint = position;

            //This prevents the border from ever being seen in the new viewpoint. Has plenty of issues if you zoom out if an element of your level is excatly the same size.
            if (cameraPosition.X < levelBounds.Left + (centerPoint.X / currentZoom))
            {
                // The half-view shrinks in world units as zoom grows. At zoom 2 with a centre of
                // 640, X is kept at least 320 from the level's left edge.
                cameraPosition.X = levelBounds.Left + (centerPoint.X / currentZoom);
            }
            else if (cameraPosition.X > levelBounds.Right - (centerPoint.X / currentZoom))
            {
                cameraPosition.X = levelBounds.Right - (centerPoint.X / currentZoom);
            }
            if (cameraPosition.Y < levelBounds.Top + (centerPoint.Y / currentZoom))
            {
                cameraPosition.Y = levelBounds.Top + (centerPoint.Y / currentZoom);
            }
            else if (cameraPosition.Y > levelBounds.Bottom - (centerPoint.Y / currentZoom))
            {
                cameraPosition.Y = levelBounds.Bottom - (centerPoint.Y / currentZoom);
            }
        }

        //Updates my current position
        Matrix calculateTranslation(MyGameTime gameTime)
        {
            // Normalizing a zero vector gives NaN components, so nPoint is only used inside the
            // check below, where target and position differ.
            Vector2 nPoint = Vector2.Normalize(Vector2.Add(targetPoint, Vector2.Negate(cameraPosition)));
            float distance = Vector2.Distance(targetPoint, cameraPosition);
            float elapsed;
            if(!targetPoint.Equals(cameraPosition))
            {
                elapsed = gameTime.ElapsedGameTime.Milliseconds / 1000f;
                //Only update my X position if I am not at the left or right of the level and I am not static
                if (!staticX)
                {
                    // Speed is proportional to the straight-line distance beyond the dead zone,
                    // split between the axes by the direction. At zoom 1, distance 150, followRate
                    // 3 and a 16 ms frame, the camera moves 100 * 3 * 0.016 = 4.8 units along the
                    // direction. Dividing the dead zone by zoom keeps it the same size on screen.
                    cameraPosition.X
                        += elapsed * followRate * (float)Math.Max(0, (distance - deadZone.X /currentZoom)) * nPoint.X;

                    if (cameraPosition.X < levelBounds.Left + (centerPoint.X / currentZoom))
                    {
                        cameraPosition.X = levelBounds.Left + (centerPoint.X / currentZoom);
                    }
                    else if (cameraPosition.X > levelBounds.Right - (centerPoint.X / currentZoom))
                    {
                        cameraPosition.X = levelBounds.Right - (centerPoint.X / currentZoom);
                    }
                }
                //Only update my Y position if I am not at the top or bottom of the level and I am not static
                if (!staticY)
                {
                    cameraPosition.Y
                        += elapsed * followRate * (float)Math.Max(0, (distance - deadZone.Y  / currentZoom)) * nPoint.Y;

                    if (cameraPosition.Y < levelBounds.Top + (centerPoint.Y / currentZoom))
                    {
                        cameraPosition.Y = levelBounds.Top + (centerPoint.Y / currentZoom);
                    }
                    else if (cameraPosition.Y > levelBounds.Bottom - (centerPoint.Y / currentZoom))
                    {
                        cameraPosition.Y = levelBounds.Bottom - (centerPoint.Y / currentZoom);
                    }
                }
            }

            // Places cameraPosition at centerPoint on screen.
            return Matrix.CreateTranslation(
                -cameraPosition.X + centerPoint.X,
                -cameraPosition.Y + centerPoint.Y,
                0);
        }

        void targetPointUpdate()
        {
            //Only if I'm not static in X direction
            if (!staticX)
            {
                // The right stick sets the default peek and a peek button overrides it. Holding
                // both left and right keeps the stick value. Horizontal peek reaches 1.2 *
                // offsetValue = 492 units, vertical peek reaches offsetValue = 410.
                peekOffset.X = 0;
                if (!Global.gameState.game_win)
                {
                    peekOffset.X =  Global.gameProperties.screenManager.input.GetStick((Global.controllingPlayer), Stick.RIGHT).X;
                    if (Global.gameState.controlManager.getControl("peekleft"))
                    {
                        if (!Global.gameState.controlManager.getControl("peekright"))
                        {
                            peekOffset.X = -1.2f;
                        }
                    }
                    else if (Global.gameState.controlManager.getControl("peekright"))
                    {
                        peekOffset.X = 1.2f;
                    }
                }
                // While the player moves, motionOffset swings toward the direction of travel by 20
                // per frame until it is past ±50, so reversing is quick. After that it grows by 4
                // per frame and stops once past ±300.
                if (prevPlayerXPos != player.position.X && !overworld && !Cutscene.CutsceneActive)
                {
                    if (prevPlayerXPos > player.position.X)
                    {
						if (motionOffset > 0) {
							motionOffset -= 20f;
						} else if (motionOffset > -50) {
							motionOffset -= 20f;
						} else if (motionOffset > -300) {
							motionOffset -= 4f;
						}
                    }
                    else if (prevPlayerXPos < player.position.X)
                    {
						if (motionOffset < 0) {
							motionOffset += 20f;
						} else if (motionOffset < 50) {
							motionOffset += 20f;
						} else if (motionOffset < 300) {
							motionOffset += 4f;
						}
                    }
                }
                //If we are not running, then we should be slowly recenter ourselves
                else if (motionOffset < 5 && motionOffset > -5) {
                    motionOffset = 0;
                } 
                else {
                    // Reached when the player has not moved in X, and always in the overworld or a
                    // cutscene. The lead halves each frame and snaps to zero inside ±5, e.g. 40,
                    // 20, 10, 5, 2.5, 0.
                    motionOffset /= 2;
                }

                prevPlayerXPos = player.position.X;
                // The target is the sprite's horizontal centre plus peek and lead;
                // calculateTranslation then eases toward it.
                targetPoint.X = player.position.X + spriteWidth / 2 + peekOffset.X * offsetValue + motionOffset;

                // A hard limit that ignores easing: if the player's right edge gets more than
                // bounds[0] right of the camera centre, the camera jumps so the player stays on
                // screen.
                if ((player.position.X + spriteWidth) - cameraPosition.X > bounds[0])
                {
                    cameraPosition.X = (player.position.X + spriteWidth) - bounds[0];
                }

                // Same limit on the left side, bounds[1] being negative.
                if (player.position.X - cameraPosition.X < bounds[1])
                {
                    cameraPosition.X = player.position.X - bounds[1];
                }
            }

            //Only if I'm not static in Y direction
            if (!staticY)
            {
                peekOffset.Y = 0;
                if (!Global.gameState.game_win)
                {
                    // Negated, unlike X, so that pushing up moves the target up the screen, where
                    // Y grows downward.
                    peekOffset.Y = -Global.gameProperties.screenManager.input.GetStick((Global.controllingPlayer), Stick.RIGHT).Y;
                    if (Global.gameState.controlManager.getControl("peekup"))
                    {
                        if (!Global.gameState.controlManager.getControl("peekdown"))
                        {
                            peekOffset.Y = -1;
                        }
                    }
                    else if (Global.gameState.controlManager.getControl("peekdown"))
                    {
                        peekOffset.Y = 1;
                    }
                }

                // In the overworld spriteHeight is negative, so this centre and the clamps below
                // measure upward from player.position.Y.
                targetPoint.Y = player.position.Y + spriteHeight/2 + peekOffset.Y * offsetValue;
                
                if ((player.position.Y + spriteHeight) - cameraPosition.Y > bounds[2])
                {
                    cameraPosition.Y = (player.position.Y + spriteHeight) - bounds[2];
                }

                if (player.position.Y - cameraPosition.Y < bounds[3])
                {
                    cameraPosition.Y = player.position.Y - bounds[3];
                }
            }
        }

        private void checkBounds()
        {
            if (staticX)
            {
                // A level smaller than the screen pins that axis at the screen centre, so the
                // level is drawn from the screen's origin, and calculateTranslation leaves that
                // axis alone.
                cameraPosition.X = centerPoint.X;
            }
            if (staticY)
            {
                cameraPosition.Y = centerPoint.Y;
            }
        }

        public void reset()
        {
            if (Global.gameState.level.currentMap != null)
            {
                // Without a loaded map the previous position is kept.
                cameraPosition.X = Global.gameState.level.currentMap.playerStart.X;
                cameraPosition.Y = Global.gameState.level.currentMap.playerStart.Y;
            }
            peekOffset.X = 0;
            peekOffset.Y = 0;
            motionOffset = 0;
            followRate = 3f;
            setZoom(1f);
            // Jumps straight to zoom 1 instead of easing from the previous zoom.
            currentZoom = targetZoom;
            spriteWidth = Global.gameState.player.Width;
            spriteHeight = Global.gameState.player.Height;
            overworld = false;
            deadZone = new Vector2(50, 50);

            // Runs last so a static axis overrides the player-start position.
            checkBounds();
        }

        public void loadCheckpoint(Checkpoint checkpoint)
        {
            // reset runs first because it sets the position from the player start; the checkpoint
            // position then replaces it, and a static axis is pinned again.
            reset();
            Vector2 position = checkpoint.getPosition();
            cameraPosition.X = position.X;
            cameraPosition.Y = position.Y;
            checkBounds();
        }

        public void switchToOverworld()
        {
            transformation = Matrix.Identity;
            inverseTransformation = Matrix.Identity;
            cameraPosition = new Vector2(0, 0);
            // The player is moved and the overworld map set before setLevelBounds, which reads the
            // current map's size.
            Global.gameState.player.position = Global.gameState.menubg.PlayerPosition;
            Global.gameState.level.setOverworldMap();
            setLevelBounds();
            // With no dead zone and a faster follow rate, the camera tracks the target more
            // tightly here.
            deadZone = new Vector2(0,0);

            followRate = 5f;
            currentZoom = 1f;
            setZoom(1f);

            motionOffset = 0;
            spriteWidth = Global.gameState.menubg.getPlayerSpriteWidth();
			spriteHeight = -1 * Global.gameState.menubg.getPlayerSpriteHeight();
            overworld = true;
        }

        public Vector2 getCenter()
        {
            return centerPoint;
        }

        public void setZoom(float zoomScale)
        {
            targetZoom = zoomScale;
            // The floor keeps zoom positive, since getSize and the edge clamps divide by it.
            if (targetZoom < minZoom)
            {
                targetZoom = minZoom;
            }
        }

        public void hardSetZoom(float zoom)
        {
            setZoom(zoom);
            // Skips the easing in calculateZoom.
            currentZoom = targetZoom;
        }
    }
}
