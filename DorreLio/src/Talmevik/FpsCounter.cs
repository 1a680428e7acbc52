/*
 * Draws a debug overlay of frame rate and timing: a running FPS label and, when toggled, three
 * scrolling graphs with labels. Hit, called once per frame, plots the instantaneous rate into the
 * first sample graph and the per-second count into the second, and advances the profile graph's
 * column. StartProfile and EndProfile bracket timed sections whose durations stack up as coloured
 * bars in that column, and Draw uploads the column and renders everything. Every public method
 * other than Init does nothing until Init has built the textures, and StartProfile then returns 0.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Talmevik
{
    /// <summary>
    /// Graphical FPS Counter, based on the one from Mono.Xna.Framework
    /// </summary>
    public static class FpsCounter
    {
        #region Variables
        /// <summary>
        /// When false only the FPS label is drawn; the graphs are still updated.
        /// </summary>
        public static bool toggled = false;
        private const int paddingSize = 6;

		private static List<FpsSampleGraph> samples;
        private static FpsProfileGraph profile;

        private static GraphicsDevice device;
        private static SpriteBatch batch;

        private static int hitsThisSecond = 0;
        private static TimeSpan timeLeft;
        private static float lastFps = 0;

        private static SpriteFont font;
        private static int framerateHeight;
        private static int ltFramerateHeight;
        private static int profileHeight;

        private static int graphWidth;

        private static int fpsLabelPos;
        private static int framerateLabelPos;
        private static int frameratePos;
        private static int ltFramerateLabelPos;
        private static int ltFrameratePos;
        private static int profileLabelPos;
        private static int profilePos;

        private static bool initialized = false;
        #endregion

        #region Initialization
        /// <summary>
        /// This method is used to initialize the FPS counter.
        /// </summary>
        /// <param name="device">The graphics device to draw with.</param>
        /// <param name="font">The font used for the labels.</param>
        public static void Init(GraphicsDevice device, SpriteFont font)
        {
            initialized = true;

            FpsCounter.device = device;
            batch = new SpriteBatch(device);
            FpsCounter.font = font;

            Vector2 desiredSize = new Vector2(device.PresentationParameters.BackBufferWidth, device.PresentationParameters.BackBufferHeight);
            // Reserves height for four text lines and two paddings; the profile graph takes 65% of
            // what remains.
            desiredSize.Y -= font.LineSpacing * 4 + 2 * paddingSize;

            // calculate the width and height of the texture
            framerateHeight = 62;
            ltFramerateHeight = 62;
            profileHeight = (int)(desiredSize.Y * 0.65f);
            graphWidth = (int)desiredSize.X;

            // Rows stack top to bottom, each label followed by its graph: with LineSpacing 20 and
            // padding 6 the positions are 6, 32, 52, 120, 140, 208 and 228.
            fpsLabelPos = paddingSize;
            framerateLabelPos = paddingSize + font.LineSpacing + fpsLabelPos;
            frameratePos = font.LineSpacing + framerateLabelPos;
            ltFramerateLabelPos = paddingSize + framerateHeight + frameratePos;
            ltFrameratePos = font.LineSpacing + ltFramerateLabelPos;
            profileLabelPos = paddingSize + ltFramerateHeight + ltFrameratePos;
            profilePos = font.LineSpacing + profileLabelPos;

			samples = new List<FpsSampleGraph>();
            // Index 0 holds the instantaneous rate and index 1 the per-second count; Hit and Draw
            // rely on this order.
            samples.Add(new FpsSampleGraph(device, graphWidth, framerateHeight));
            samples.Add(new FpsSampleGraph(device, graphWidth, ltFramerateHeight));
            profile = new FpsProfileGraph(device, graphWidth, profileHeight);
        }
        #endregion

        #region Sample Log
        /// <summary>
        /// Called when a frame has passed.
        /// </summary>
        /// <param name="gameTime">The time the frame took.</param>
        public static void Hit(TimeSpan gameTime)
        {
            if (!initialized)
                return;

            // A zero frame time gives infinity, which Plot skips.
            samples[0].Plot(1 / (float)gameTime.TotalSeconds);
            profile.Hit();

            // subtract the total elapsed time from when we started
            // tracking this second. if we've reached the end of the current
            // second, reset the clock
            timeLeft -= gameTime;
            // timeLeft starts at zero, so the first frame plots a count of 0. Adding one second to
            // the overshoot keeps the boundaries aligned: a frame ending at -0.01 s starts the
            // next second with 0.99 s left.
            if (timeLeft <= TimeSpan.Zero)
            {
                samples[1].Plot(hitsThisSecond);
                lastFps = hitsThisSecond;

                hitsThisSecond = 0;
                timeLeft = timeLeft + TimeSpan.FromSeconds(1.0);
            }

            // Counted after the check, so the frame that closes a second is counted in the next
            // one.
            hitsThisSecond++;
        }
        #endregion

        #region Profile Log
        /// <summary>
        /// Start profiling an event.
        /// </summary>
        /// <returns>The ID of the item tiem entry.</returns>
        public static int StartProfile(Color color, string name, ProfileType type)
        {
            if (!initialized)
                return 0;

            // The returned id is an index that stays valid only until the next Hit clears the
            // profile list.
            return profile.StartProfile(color, name, type);
        }

        /// <summary>
        /// End profiling an event.
        /// </summary>
        /// <param name="id">The ID of the event to end profiling.</param>
        public static void EndProfile(int id)
        {
            if (!initialized)
                return;

            profile.EndProfile(id);
        }
        #endregion

        #region Events
        ///<summary>
        ///Draws a pixel of a given color at this point in time
        ///</summary>
        public static void EventHit(Color color)
        {
            if (!initialized)
                return;

            // Marks the most recent column of each graph.
            foreach (FpsSampleGraph sample in samples)
            {
                sample.EventHit(color);
            }
            profile.EventHit(color);
        }
        #endregion

        #region Draw
        ///<summary>
        ///Draws the FPS Counter textures to the screen
        ///</summary>
        public static void Draw()
        {
            if (!initialized)
                return;

            // Profile data for the current column is uploaded on every Draw, whether or not the
            // graphs are shown.
            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, null, null);

            // set up the profile render
            profile.UpdateImage();

            // finally draw the overall framerate
            batch.DrawString(font, "FPS: " + lastFps, new Vector2(22, fpsLabelPos + 12), Color.Black);
            // Drawn over the black copy, which sits 2 pixels down and right as a shadow.
            batch.DrawString(font, "FPS: " + lastFps, new Vector2(20, fpsLabelPos + 10), Color.White);
            if (toggled)
            {
                batch.DrawString(font, "Instantaneous:", new Vector2(2, framerateLabelPos + 2), Color.Black);
                batch.DrawString(font, "Instantaneous:", new Vector2(0, framerateLabelPos), Color.White);
                batch.Draw(samples[0].Image,
                    new Rectangle(0, frameratePos, graphWidth, framerateHeight), Color.White);


                batch.DrawString(font, "Over Time:", new Vector2(2, ltFramerateLabelPos + 2), Color.Black);
                batch.DrawString(font, "Over Time:", new Vector2(0, ltFramerateLabelPos), Color.White);
                batch.Draw(samples[1].Image,
                    new Rectangle(0, ltFrameratePos, graphWidth, ltFramerateHeight), Color.White);

                batch.DrawString(font, "Profile:", new Vector2(2, profileLabelPos + 2), Color.Black);
                batch.DrawString(font, "Profile:", new Vector2(0, profileLabelPos), Color.White);
                batch.Draw(profile.Image,
                    new Rectangle(0, profilePos, graphWidth, profileHeight), Color.White);
                profile.DrawKey(batch, new Vector2(50, profilePos + 6), font);
            }

            batch.End();
        }
        #endregion
    }

    /// <summary>
    /// Scrolling line graph held in a row-major colour buffer: each Plot writes one column, moves a
    /// white cursor to the next column and uploads the whole buffer.
    /// </summary>
    class FpsSampleGraph
    {
        #region Variable Definitions
        private Texture2D render;
        private int currentPoint;
        private int width, height;
        private Color[] data;
        public Texture2D Image { get { return render; } }
        Color bgcolor = new Color(0.0f, 0.0f, 0.0f, 0.6f);
        #endregion

        #region Initialization
        public FpsSampleGraph(GraphicsDevice device, int pwidth, int pheight)
        {
            width = pwidth;
            height = pheight;

            currentPoint = 0;
            render = new Texture2D(device, width, height);
            data = new Color[render.Width * render.Height];
        }
        #endregion

        #region Plotting
        /// <summary>
        /// Values are clamped to 59 and drawn from the bottom: with height 62, 30 fps lights row 31
        /// and anything at 59 or above lights row 2. Only rows 1 to height-2 are cleared, so the
        /// passing white cursor leaves the top and bottom rows white as a frame.
        /// </summary>
        public void Plot(float fps)
        {
            for(int i = 1; i < height-1; i++)
            {
                data[currentPoint + i * width] = bgcolor;
            }


            if (!float.IsInfinity(fps))
            {
                int pointHeight = System.Math.Min(59, (int)System.Math.Round(fps));

                data[currentPoint + (height - pointHeight-1) * width] = new Color(0, 255, 0);
            }
                
            currentPoint++;
            // Wraps to column 0, so the graph overwrites its oldest column.
            if (currentPoint > width-1)
            {
                currentPoint = 0;
            }

            for (int i = 0; i < height; i++)
            {
                data[currentPoint + i * width] = Color.White;
            }

            render.SetData<Color>(data);
        }

		#region Event Hit
		///<summary>
        ///Signals that an event has happened, in which the current point on the graph will be that color
        ///</summary>
		public void EventHit(Color color)
		{
			// Targets the column just plotted, wrapping to the last column when the cursor is at
			// 0; only background pixels change, so the data point and borders stay visible.
			int point = currentPoint - 1;
			if(point < 0)
			{
				point = width-1;
			}
			for(int i = 0; i < height; i++)
			{
				if (data[point+i*width] == bgcolor)
				{
					data[point + i * width] = color;
				}
			}
			render.SetData<Color>(data);
		}
		#endregion
        #endregion
    }

    /// <summary>
    /// Records how long events take, and displays them as parts in a graph
    /// </summary>
    class FpsProfileGraph
    {
        #region Variable Definitions
        /// <summary>
        /// One timed section; its stopwatch runs from construction until End.
        /// </summary>
        class Profile
        {
            public Stopwatch stopwatch;
            public Color color;
            public String name;
            public ProfileType type;

            public float time
            {
                get
                {
                    // Milliseconds: ticks times 1000, divided by ticks per second.
                    return (float)(1000 * stopwatch.ElapsedTicks) / Stopwatch.Frequency;
                }
            }

            public Profile(Color color, String name, ProfileType type)
            {
                this.color = color;
                this.name = name;
                this.type = type;

                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            public void End()
            {
                stopwatch.Stop();
            }

            //horrible hack :-(
            public override bool Equals(object obj)
            {
                // Equality by name lets displayProfiles keep one key entry per name, with the
                // first colour seen.
                return (obj is Profile && ((Profile)obj).name == name);
            }

            public override int GetHashCode()
            {
                return name.GetHashCode();
            }
        }

        private Texture2D render;
        private int currentPoint;
        private int currentHeight;

        private int width, height;
        /// <summary>
        /// One column of the profile graph indexed by row, filled by EndProfile and uploaded by
        /// UpdateImage.
        /// </summary>
        private Color[] data;

        List<Profile> currentProfiles;
        List<Profile> displayProfiles;

        private float totalDrawRecorded;
        private float totalUpdateRecorded;
        #endregion

		#region Utils
        /// <summary>
        /// Milliseconds that fill the full graph height.
        /// </summary>
        float millisHeight = 6.0f;
        Color bgcolor = new Color(0.0f, 0.0f, 0.0f, 0.6f);
        #endregion

        public Texture2D Image { get { return render; } }

        #region Initialization
        public FpsProfileGraph(GraphicsDevice device, int pwidth, int pheight)
        {
            width = pwidth;
            height = pheight;

            currentPoint = 0;
            render = new Texture2D(device, width, height, false, SurfaceFormat.Color);
            data = new Color[render.Height];

            currentProfiles = new List<Profile>();
            displayProfiles = new List<Profile>();
        }
        #endregion

        #region Profile Functions
        /// <summary>
        /// Profiles are appended, so ids count up from 0 within a frame.
        /// </summary>
        public int StartProfile(Color color, String name, ProfileType type)
        {
            currentProfiles.Add(new Profile(color, name, type));
            return currentProfiles.Count - 1;
        }

		/// <summary>
		/// Each ended profile paints a bar upward from currentHeight, with millisHeight
		/// milliseconds filling the graph: with height 400, a 1.5 ms DRAW gives 100 pixels, moving
		/// currentHeight from 398 to 298. ALLDRAW and ALLUPDATE draw only the part of their time
		/// not already covered by DRAW or UPDATE profiles this frame, so they must end after those
		/// for the subtraction to count them.
		/// </summary>
		public void EndProfile(int id)
		{
            currentProfiles[id].End();

            int pointHeight = 0;
            switch (currentProfiles[id].type)
            {
                case ProfileType.DRAW:
                    {
                        totalDrawRecorded += currentProfiles[id].time;
                        pointHeight = currentHeight - (int)((currentProfiles[id].time * height) / millisHeight);
                    }
                    break;

                case ProfileType.UPDATE:
                    {
                        totalUpdateRecorded += currentProfiles[id].time;
                        pointHeight = currentHeight - (int)((currentProfiles[id].time * height) / millisHeight);
                    }
                    break;

                case ProfileType.ALLDRAW:
                    {
                        pointHeight = currentHeight - (int)(((currentProfiles[id].time - totalDrawRecorded) * height) / millisHeight);
                    }
                    break;

                case ProfileType.ALLUPDATE:
                    {
                        pointHeight = currentHeight - (int)(((currentProfiles[id].time - totalUpdateRecorded) * height) / millisHeight);
                    }
                    break;
            }

            const int keyBufferSize = 50;
            // The bar top never rises above row 50, which leaves room for the key drawn near the
            // top; anything beyond that is cut off.
            pointHeight = System.Math.Max(keyBufferSize, pointHeight);

            for (int i = currentHeight; i > pointHeight; i--)
            {
                if (i < height)
                {
                    data[i] = currentProfiles[id].color;
                }
            }
            currentHeight = pointHeight;
		}
		#endregion

		#region Hit and Reset
		/// <summary>
		/// Starts a new column: bars restart on the row just above the bottom border, and profiles
		/// from the finished frame join the key.
		/// </summary>
		public void Hit()
		{
            currentHeight = height - 2;

			currentPoint++;
			if(currentPoint >= width)
			{
				currentPoint = 0;
			}

            Reset();
		}

        void Reset()
        {
            // If this is the first time this profile point has been hit
            // add it to the display
            foreach (Profile profile in currentProfiles)
            {
                // Contains matches by name, so a repeated section adds no second key entry.
                if (!displayProfiles.Contains(profile))
                {
                    displayProfiles.Add(profile);
                }
            }
            currentProfiles.Clear();

            // The totals are per frame and feed the ALLDRAW and ALLUPDATE remainders.
            totalDrawRecorded = 0.0f;
            totalUpdateRecorded = 0.0f;
        }
		#endregion

		#region Event Hit
		///<summary>
        ///Signals that an event has happened, in which the current point on the graph will be that color
        ///</summary>
		public void EventHit(Color color)
		{
			// Recolours every background row of the column buffer that has not yet been uploaded,
			// leaving bars and borders as they are.
			int point = currentPoint - 1;
			if(point < 0)
			{
				point = width-1;
			}
			for(int i = 0; i < height; i++)
			{
				if (data[i] == bgcolor)
				{
					data[i] = color;
				}
			}
		}
		#endregion

		#region Update Image
		public void UpdateImage()
		{
            Rectangle currentPointBounds = new Rectangle(currentPoint, 0, 1, height);

            // Writes the buffer to column currentPoint, then refills it with background and white
            // top and bottom rows for the next column.
            render.SetData(0, currentPointBounds, data, 0, height);

            for (int i = 1; i < height - 1; i++)
            {
                data[i] = bgcolor;
            }

            data[0] = Color.White;
            data[height - 1] = Color.White;
		}
		#endregion

		#region DrawKey
		public void DrawKey(SpriteBatch batch, Vector2 position, SpriteFont font)
		{
            float startX = position.X;
            float scale = 0.6f;

            for (int i = 0; i < displayProfiles.Count; i++)
            {
                // Each name takes its measured width plus 50, scaled by 0.6 and truncated; a name
                // that would pass the graph width starts a new row, one scaled line height plus 10
                // lower.
                float addWidth = (int)((font.MeasureString(displayProfiles[i].name).X + 50) * scale);
                if (position.X + addWidth > width)
                {
                    position.X = startX;
                    position.Y += (font.MeasureString("Kj").Y + 10) * scale;
                }

                batch.DrawString(font, displayProfiles[i].name,
                    position, displayProfiles[i].color, 0.0f, Vector2.Zero, scale,
                    SpriteEffects.None, 1.0f);
                position.X += addWidth;
            }
		}
		#endregion
	}
}
