/*
 * Shows the photo album as a stack of picture cards over a live background of the level the album
 * gives for the current photo. While the screen transitions on, the stack rises into view; once it
 * is up, left and right input change currentPhoto, which starts a black fade, and when the fade is
 * full the chosen photo's level is loaded into the shared game state and the fade is reversed.
 * Cards before the current one slide off to the left and the rest slide back on, while up and down
 * page through the current card's text. Sound volume is muted in the constructor and restored in
 * cleanUp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Talmevik;

namespace DorreLio.GameScreens
{
    class NewAlbum : GameScreen
    {
        /// <summary>
        /// Seconds for the black fade to go from clear to full; the screen's own on time is twice
        /// this.
        /// </summary>
        private float transitionTotalTime = 0.3f;
        /// <summary>
        /// How many cards from the current one are drawn in the fanned stack, the current one
        /// included.
        /// </summary>
        private const int photoFutureSight = 4;
        private bool TransitioningOff = false;
        private Engine engine;

        // Transitioning
        private float transitionTime;
        /// <summary>
        /// 1 fades black in toward a photo change, -1 fades it back out, 0 means no fade; set by
        /// the currentPhoto and displayingPhoto setters and by LoadBackground.
        /// </summary>
        public int transitionDirection;

        // Photo picture transition
        public static float arrowBobCycle = 0.26f;
        private float arrowBobPosition;

        private static float stackOnTimeTotal = 0.8f;
        private static float stackOnTime;
        /// <summary>
        /// Eases the stack's rise as 1 - (1 - x)^4 with x = stackOnTime / stackOnTimeTotal: x = 0.5
        /// gives y = 0.25 and a result of 0.9375, so most of the motion happens early. Because
        /// stackOnTime is static, its value carries over between album screens.
        /// </summary>
        public static float stackOnPos
        {
            get
            {
                float x = stackOnTime / stackOnTimeTotal;
                float y = (1 - x) * (1 - x);
                return 1 - (y * y);
            }
        }
        private static Effect greyShader;
        List<AlbumStackPicture> stack;

        class AlbumStackPicture
        {
            /// <summary>
            /// 0 means the card sits on the stack and 1 means it has fully slid off; MoveOff and
            /// MoveOn clamp to these ends.
            /// </summary>
            private double offPosition;
            int albumIndex;
            /// <summary>
            /// Fraction of the slide covered per second, so a full slide takes about 0.38 seconds.
            /// </summary>
            const float transOffSpeed = 2.6f;
            PopUpDialog photo;
            public double GetPosition()
            {
                return offPosition;
            }

            public AlbumStackPicture(int index)
            {
                albumIndex = index;
                photo = new PopUpDialog();
                photo.drawingEnabled = true;
                photo.textId = index;
            }

            public void MoveOff(MyGameTime gameTime)
            {
                offPosition += gameTime.ElapsedGameTime.TotalSeconds * transOffSpeed;
                if (offPosition > 1)
                {
                    offPosition = 1.0;
                }
            }

            public void MoveOn(MyGameTime gameTime)
            {
                offPosition -= gameTime.ElapsedGameTime.TotalSeconds * transOffSpeed;
                if (offPosition < 0)
                {
                    offPosition = 0;
                }
            }

            /// <summary>
            /// Exact comparison works because the clamps in MoveOff and MoveOn set the ends
            /// exactly; a new card starts at 0 and so counts as stopped.
            /// </summary>
            public bool Stopped()
            {
                return (offPosition == 1 || offPosition == 0);
            }

            /// <summary>
            /// A positive future draws a card behind the current one, shifted 25 pixels right and
            /// turned 0.05 radians per step, so future 2 at offPosition 0 sits 25 pixels right. A
            /// negative future draws it flat, sliding left by up to the screen width and turning up
            /// to a quarter turn as offPosition goes to 1. The vertical term puts the card below
            /// the screen while stackOnPos is 0 and centres it at 1.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch, int future)
            {
                // Make sure we don't draw outside of the screen
                if (offPosition < 1)
                {
                    photo.draw(spriteBatch, new Vector2(Global.gameProperties.VIRTUALWIDTH / 2,
                        ((Global.gameProperties.VIRTUALHEIGHT / 2) + (PopUpDialog.background.Height / 2 + Global.gameProperties.VIRTUALHEIGHT / 2 + 50) * (1 - stackOnPos))) +
                        new Vector2(future > 0 ? 25 * ((future - 1) + (float)offPosition) : (-Global.gameProperties.VIRTUALWIDTH * (float)offPosition), 0),
                        future > 0 ? 0.05f * ((future - 1) + (float)offPosition) : -(float)((Math.PI / 2) * offPosition),
                        1f, future < 0);
                }
            }

            public bool HasMorePages()
            {
                return photo.hasMorePages();
            }

            public void NextPage()
            {
                photo.nextPage();
            }

            public bool HasMorePagesPrevious()
            {
                return photo.hasMorePagesPrevious();
            }

            public void PreviousPage()
            {
                photo.previousPage();
            }
        }
        int mCurrentPhoto = 0;
        private int currentPhoto
        {
            get
            {
                return mCurrentPhoto;
            }
            set
            {
                mCurrentPhoto = value;
                // Any page change starts fading black in; Update turns a completed fade into a
                // pending display request.
                transitionDirection = 1;
            }
        }
        int mdisplayingPhoto = -1;
		int wantsDisplay = -1;

        /// <summary>
        /// Assigning a new value loads that photo's level synchronously and then skips 20 updates;
        /// assigning the same value only fades the black out again.
        /// </summary>
        private int displayingPhoto
        {
            get
            {
                return mdisplayingPhoto;
            }
            set
            {
                // The first assignment always loads, since the field starts at -1 and every value
                // assigned is a stack index of 0 or more.
                if (value != mdisplayingPhoto)
                {
                    mdisplayingPhoto = value;
                    backgroundLoading = true;
                    LoadBackground();
                    skipUpdate = 20; // make it seem a little more transitiony 
                }
                else
                    transitionDirection = -1;
            }
        }

        public static Texture2D pageArrow;
        public static Texture2D polaroidFound;

        bool backgroundLoading = false;

        int skipUpdate = 0;

        public NewAlbum()
            : base()
        {
            // Transition
            transitionTime = 0;
            // Overwritten to 1 below, because the currentPhoto setter sets it.
            transitionDirection = 0;
            // On time is 0.6 seconds and off time 1.6 seconds, twice the fade and stack-rise
            // times, which the TransitionPosition formulas in Update split into halves.
            TransitionOnTime = TimeSpan.FromSeconds(transitionTotalTime * 2);
            TransitionOffTime = TimeSpan.FromSeconds(stackOnTimeTotal * 2);

            // Engine
            engine = new Engine(true);

            // Set/Load stuff for current photoAlbum
            currentPhoto = 0;

            // Transition every photo on
            stack = new List<AlbumStackPicture>();
            // One card per album entry, in album order, so stack indices and photo indices match.
            for (int i = 0; i < Global.gameProperties.photoAlbum.size(); i++)
            {
                stack.Add(new AlbumStackPicture(i));
            }

            // The current volume is kept so cleanUp can restore it after muting.
            oldvol = Talmevik.MusicManager.SoundVolume;
            Talmevik.MusicManager.SoundVolume = 0f;
        }
        float oldvol = 1.0f;

        /// <summary>
        /// Static, so the shader and textures load once for all album screens; Draw uses pageArrow,
        /// so this must have run before any instance draws.
        /// </summary>
        public static void sLoadContent()
        {
            greyShader = Global.gameProperties.content.Load<Effect>("saturate");
            pageArrow = Global.gameProperties.content.Load<Texture2D>("ui/albumpage");
            polaroidFound = Global.gameProperties.content.Load<Texture2D>("ui/polaroidfound");
        }

        public override void ExitScreen()
        {
            // Update reads this flag to run the stack and camera off-transition instead of the
            // on-transition.
            TransitioningOff = true;
            base.ExitScreen();
        }

        public override void cleanUp()
        {
            engine.ExitScreen();
            Talmevik.MusicManager.SoundVolume = oldvol;
            PlatformSoundManager.ClearCues();
            base.cleanUp();
        }

        public override void Update(MyGameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Returns before all other work, including base.Update, for the frames the
            // displayingPhoto setter sets after a load.
            if (skipUpdate > 0)
            {
                skipUpdate--;
                return;
            }
			
			// A pending photo is only shown once the current picture and the one before it have
			// finished sliding; it is the photo paged to by then.
			if(wantsDisplay >= 0)
			{
				// Wait for the next words on the current screen to finish
				if(stack[currentPhoto].Stopped())
				{
					// Wait for the previous screen to move far enough off screen
					if(currentPhoto == 0 || stack[currentPhoto-1].Stopped())
					{
						// Either loads the new photo's level or, if that photo is already shown,
						// only starts fading black out.
						displayingPhoto = currentPhoto;
						wantsDisplay = -1;
						return;
					}
				}
			}

            // transition off
            if (TransitioningOff)
            {
                // Lowers the stack by running stackOnTime back toward 0.
                if (stackOnTime > 0f)
                {
                    stackOnTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (stackOnTime < 0)
                    {
                        stackOnTime = 0;
                    }
                }
            }
            // transition on
            else
            {
                if (stackOnTime < stackOnTimeTotal)
                {
                    stackOnTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (stackOnTime > stackOnTimeTotal)
                    {
                        stackOnTime = stackOnTimeTotal;

                        // Start loading the first background, or the one paged to meanwhile
                        displayingPhoto = currentPhoto;
                    }
                }
            }

            // The phase advances 1/0.26 radians per second and wraps at 2π, giving one bob about
            // every 1.63 seconds.
            arrowBobPosition += (float)gameTime.ElapsedGameTime.TotalSeconds / arrowBobCycle;
            if (arrowBobPosition > 2 * Math.PI)
            {
                arrowBobPosition -= 2 * (float)Math.PI;
            }

            // when screen all on
            if (TransitionPosition == 0)
            {
                // Input is read only once the screen is fully on.
                Controls controlManager = Global.gameState.controlManager;

				// Paging and leaving are blocked while a level loads; currentPhoto stays between 0
				// and the album size minus one.
				if(!backgroundLoading)
				{
                    if (controlManager.getControl("menu_left") && currentPhoto > 0)
                    {
                        currentPhoto--;
                    }
                    else if (controlManager.getControl("menu_right") && currentPhoto < Global.gameProperties.photoAlbum.size() - 1)
                    {
                        currentPhoto++;
                    }

                    // Pause/back by itself
                    if (controlManager.getControl("menu_back"))
                    {
                        ExitScreen();
                    }
				}

                // down gradually scrolls down on arrow
                if (stack[currentPhoto].HasMorePages() && controlManager.getControl("menu_down"))
                {
                    stack[currentPhoto].NextPage();
                }

                // up gradually scrolls up on arrow
                if (stack[currentPhoto].HasMorePagesPrevious() && controlManager.getControl("menu_up"))
                {
                    stack[currentPhoto].PreviousPage();
                }

                // Handle the general transition
                // Transitioning out to the right, so fade black out
                if (transitionDirection < 0 && transitionTime > 0)
                {
                    transitionTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (transitionTime < 0)
                    {
                        transitionTime = 0;
                    }
                }
                // Transitioning right to the next photo, so fade black in
                else if (transitionDirection > 0 && transitionTime < transitionTotalTime)
                {
                    transitionTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
				
					// Once the screen is black load the photo
                    if (transitionTime >= transitionTotalTime)
                    {
						// Only a request; the load waits in the block near the top of Update until
						// the cards stop moving.
						wantsDisplay = currentPhoto;
                        transitionTime = transitionTotalTime;
                    }
                }
                // No transition
                else
                {
                    // Clears the direction once the fade in progress has reached its end.
                    transitionDirection = 0;
                }

                // Transition stack
                for (int i = 0; i < stack.Count; i++)
                {
                    // Cards before the current photo slide off and all later ones slide back, so
                    // paging left pulls the previous card back on.
                    if (i < currentPhoto)
                    {
                        stack[i].MoveOff(gameTime);
                    }
                    else
                    {
                        stack[i].MoveOn(gameTime);
                    }
                }
            }
            // special, when transitioning off.
            else if (TransitioningOff)
            {
                // The off-transition splits into halves. TransitionPosition 0.25 gives a fade of
                // 0.15 of 0.3 seconds, darkening; in the second half the main menu camera is reset
                // under full black, and 0.75 again gives 0.15, clearing.
                if (TransitionPosition <= 0.5f)
                {
                    transitionTime = TransitionPosition * 2 * transitionTotalTime;
                }
                else
                {
                    NewMainMenu.ResetCamera();
                    transitionTime = (1 - ((TransitionPosition - 0.5f) * 2)) * transitionTotalTime;
                }
            }
            else
            {
                // On-transition: no black while TransitionPosition is 0.5 or more, then darkening
                // to full black at 0, so TransitionPosition 0.25 gives 0.15.
                transitionTime = (1 - Math.Min(1, TransitionPosition * 2)) * transitionTotalTime;
            }

            if (!backgroundLoading)
            {
                // The camera is not moved while a level is being loaded into the shared game
                // state.
                Global.gameState.camera.update(gameTime, false);
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(SpriteBatch spriteBatch, SpriteBatch cameraBatch, MyGameTime gameTime)
        {
            // background when transitioning on, or back up when transitioning off
            if (!(TransitioningOff && TransitionPosition >= 0.5f))
            {
                // Plain black replaces the level when none is loaded or the album has no photo for
                // this index; it is skipped in the second half of the off-transition, once the
                // main menu camera has been reset.
                if (backgroundLoading || displayingPhoto < 0 || (!Global.gameProperties.photoAlbum.HasPhoto(displayingPhoto)))
                {
                    spriteBatch.Draw(Global.gameProperties.debugPixel, new Rectangle(0, 0, Global.gameProperties.VIRTUALWIDTH, Global.gameProperties.VIRTUALHEIGHT), Color.Black);
                }
            }

            // all black out
            spriteBatch.Draw(Global.gameProperties.debugPixel,
                new Rectangle(2000, 0, 3000, 3000), null,
                Color.Black, (-(float)Math.PI / 2) * (-1 + transitionTime / transitionTotalTime), new Vector2(1, 0), SpriteEffects.None, 1);

            // Walks from the last card to the first. Drawing starts at the highest card that is
            // partly slid off or is current: first up to three cards past it are drawn fanned
            // (future 4, 3, 2), then the next card flat, then every card from there down to 0
            // flat. Cards fully slid off skip their own draw.
            bool drawingStack = false;
            for (int i = stack.Count - 1; i >= 0; i--)
            {
                // Render these behind in desc order
                if (!drawingStack)
                {
                    if (stack[i].GetPosition() > 0 || i == currentPhoto)
                    {
                        drawingStack = true;
                        for (int j = i + photoFutureSight - 1; j > i; j--)
                        {
                            if (j < stack.Count)
                            {
                                stack[j].Draw(spriteBatch, j - i + 1);
                            }
                        }
                        if (i + 1 < stack.Count)
                        {
                            stack[i + 1].Draw(spriteBatch, -1);
                        }
                    }
                }
                if (drawingStack)
                {
                    stack[i].Draw(spriteBatch, -1);
                }
            }

            // The arrows bob 10 pixels on the shared phase and sit 90 pixels further out while the
            // stack is still rising.
            if (stack[currentPhoto].HasMorePagesPrevious())
            {
                spriteBatch.Draw(pageArrow, new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, 50 + (float)Math.Sin(arrowBobPosition) * 10 - 90 * (1 - stackOnPos)), null, Color.White, 0, new Vector2(pageArrow.Width / 2, pageArrow.Height), 1, SpriteEffects.FlipVertically, 1);
            }
            if (stack[currentPhoto].HasMorePages())
            {
                spriteBatch.Draw(pageArrow, new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, Global.gameProperties.VIRTUALHEIGHT - 50 - (float)Math.Sin(arrowBobPosition) * 10 + 90 * (1 - stackOnPos)), null, Color.White, 0, new Vector2(pageArrow.Width / 2, 0), 1, SpriteEffects.None, 1);
            }
        }

        /// <summary>
        /// Runs synchronously from the displayingPhoto setter. It restarts the level the photo
        /// belongs to as a single-zone run, then moves the camera to the popup trigger whose index
        /// matches the photo; if several match, the last one wins.
        /// </summary>
        private void LoadBackground()
        {
            // Load the level this photo shows
            int levelGot = Global.gameProperties.photoAlbum.GetPhotoLevel(displayingPhoto);
            Global.gameState.level.play(new List<ZoneLevel>() { ZoneManager.progression[levelGot] }, levelGot);

            Global.gameState.level.setLevel(0);
            foreach (PopupTrigger trigger in Global.gameState.level.currentMap.popupTriggers)
            {
                if (trigger.index == displayingPhoto)
                {
                    Global.gameState.camera.reset();
                    Global.gameState.camera.setPosition(trigger.GetPointPositionReal());
                }
            }

            // Ending the load re-enables input and starts fading black out over the new
            // background.
            backgroundLoading = false;
            transitionDirection = -1;
        }
    }
}
