/*
 * Hosts the editor's drawing surface inside a Windows Forms control. Initialize fills the shared
 * game properties, creates a 40 by 40 map, hooks mouse and key events and may load a map, then
 * hands control back to the main form. Draw renders the map through a camera transform built from
 * a static offset and scale, then overlays grid lines in screen space. Mouse and key handlers pan,
 * zoom or pass clicks to the map in tile or object mode, calling Invalidate whenever the view
 * should redraw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using System.Windows.Forms;
using Keys = System.Windows.Forms.Keys;

namespace Editor
{
    /// <summary>
    /// The main class.
    /// </summary>
    public class Game1 : GraphicsDeviceControl
    {
        SpriteBatch batch;
        /// <summary>
        /// Set in Initialize; cameraMatrix reads its viewport, so the matrix is only usable after
        /// Initialize has run.
        /// </summary>
        static Game1 instance;
        static Vector2 mvoff;

        /// <summary>
        /// Every assignment, including each += from the handlers, refreshes the main form's scroll
        /// bars, so MainForm.instance must already exist when Initialize sets this.
        /// </summary>
        static public Vector2 viewoffset
        {
            set
            {
                mvoff = value;
                MainForm.instance.UpdateScrollbars();
            }
            get { return mvoff; }
        }

        /// <summary>
        /// Wheel delta is divided by this to get the zoom step, so a delta of 120 changes the scale
        /// by 0.24.
        /// </summary>
        float scrolldivisor = 500f;

        /// <summary>
        /// Offset step per key press in world units; since the offset is applied before scaling, it
        /// moves the view by 50 times viewscale pixels.
        /// </summary>
        float offsetspeed = 50f;

        public static float viewscale;
        /// <summary>
        /// Translates by the offset in world space, scales, then moves the origin to the viewport
        /// centre, so the world point at minus viewoffset sits mid-screen; with a zero offset,
        /// scale 1 and an 800x600 viewport, world (0,0) draws at (400,300).
        /// </summary>
        public static Matrix cameraMatrix { get => Matrix.CreateTranslation(new Vector3(viewoffset, 0)) * Matrix.CreateScale(viewscale) * Matrix.CreateTranslation(new Vector3(instance.GraphicsDevice.Viewport.Width, instance.GraphicsDevice.Viewport.Height, 0) / 2); }

        /// <summary>
        /// Previous mouse position, used to turn mouse motion into a pan delta.
        /// </summary>
        System.Drawing.Point last;

        public bool modeIsTile = true;

        public void SetViewOffset(Vector2 offset)
        {
            viewoffset = offset;
        }

        protected override void Initialize()
        {
            instance = this;
            Global.Log("Initialize (Game1)");

            Global.gameProperties.content = new ContentManager(Services, "Content");
            Global.gameProperties.graphics = GraphicsDevice;
            // A single white pixel that is stretched and tinted to draw the grid lines.
            Global.gameProperties.white = new Texture2D(GraphicsDevice, 1, 1);
            Global.gameProperties.white.SetData(new Color[] { Color.White });
            Global.gameProperties.map = new Map(new Vector2(40, 40));

            // Goes through the property setter, so the scroll bars are synced with the starting
            // view.
            viewoffset = Vector2.Zero;
            viewscale = 1f;

            batch = new SpriteBatch(GraphicsDevice);
            MouseWheel += MouseScrollHandler;
            KeyDown += KeyDownHandler;
            MouseMove += MouseDownHandler;
            MouseDown += MouseClickHandler;
            MouseUp += MouseUpHandler;

            if (Global.loadMap != null && Global.loadMap != "")
            {
                Global.gameProperties.map.LoadMapNative(Global.loadMap);
            }

            MainForm.instance.InitializeAfterGame();

            Global.Log("end Initialize (Game1)");
        }

        protected override void Draw()
        {
            GraphicsDevice.Clear(new Color(212, 208, 200));
            // The map is drawn with the camera transform, so it pans and zooms.
            batch.Begin(transformMatrix: cameraMatrix, blendState: BlendState.NonPremultiplied);

            Global.gameProperties.map.Draw(batch);
            
            batch.End();

            // The grid is drawn without a transform, converting points with Map.ConvertToScreen,
            // so line thickness stays at 1 or 2 pixels at any zoom.
            batch.Begin();
            /// UI
            if (MainForm.instance.ShowGrid)
            {
                // Uses <= so the closing edge is drawn too: a width of 40 gives 41 vertical lines,
                // 64 world units apart, each spanning the scaled map height.
                for (int i = 0; i <= Global.gameProperties.map.Width; i++)
                {
                    // A black 2-pixel bar with a white 1-pixel bar on top gives each grid line a
                    // dark edge on one side.
                    batch.Draw(Global.gameProperties.white, new Rectangle((int)Map.ConvertToScreen(new Vector2(i * 64, 0)).X, (int)Map.ConvertToScreen(new Vector2(i * 64, 0)).Y, 2, (int)(64f * viewscale * Global.gameProperties.map.Height)), Color.Black);
                    batch.Draw(Global.gameProperties.white, new Rectangle((int)Map.ConvertToScreen(new Vector2(i * 64, 0)).X, (int)Map.ConvertToScreen(new Vector2(i * 64, 0)).Y, 1, (int)(64f * viewscale * Global.gameProperties.map.Height)), Color.White);
                }

                for (int i = 0; i <= Global.gameProperties.map.Height; i++)
                {
                    batch.Draw(Global.gameProperties.white, new Rectangle((int)Map.ConvertToScreen(new Vector2(0, i * 64)).X, (int)Map.ConvertToScreen(new Vector2(0, i * 64)).Y, (int)(64f * viewscale * Global.gameProperties.map.Width), 2), Color.Black);
                    batch.Draw(Global.gameProperties.white, new Rectangle((int)Map.ConvertToScreen(new Vector2(0, i * 64)).X, (int)Map.ConvertToScreen(new Vector2(0, i * 64)).Y, (int)(64f * viewscale * Global.gameProperties.map.Width), 1), Color.White);
                }
            }

            batch.End();
        }

        private void MouseScrollHandler(object sender, MouseEventArgs e)
        {
            // Scale is kept between 0.28 and 2 after each change.
            viewscale += e.Delta / scrolldivisor;
            // a cap to stop it from becoming a dot or too large.
            if (viewscale < 0.28f)
            {
                viewscale = 0.28f;
            }
            if (viewscale > 2f)
            {
                viewscale = 2f;
            }
            Invalidate();
        }
        
        /// <summary>
        /// Subscribed to MouseMove, so it runs on every move; it returns early and leaves last
        /// unchanged while the main form blocks input.
        /// </summary>
        private void MouseDownHandler(object sender, MouseEventArgs e)
        {
            if (!MainForm.TakeInput)
            {
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                if (Keyboard.GetState().IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Space))
                {
                    // Holding Space while dragging pans; the pixel delta is divided by the scale
                    // because the offset is applied before scaling, so at scale 2 a 10-pixel drag
                    // moves the offset by 5.
                    viewoffset += new Vector2(e.X - last.X, e.Y - last.Y) / viewscale;
                    Invalidate();
                }
                else if (modeIsTile)
                {
                    if (Global.gameProperties.map.ClickHeld(e))
                    {
                        Invalidate();
                    }
                }
                else
                {
                    if (Global.gameProperties.map.ClickHeldObject(e))
                    {
                        Invalidate();
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right drag paints through ClickHeld only in tile mode; in object mode it does
                // nothing here.
                if (modeIsTile && Global.gameProperties.map.ClickHeld(e))
                {
                    Invalidate();
                }
            }
            last = e.Location;
        }
        /// <summary>
        /// A release only matters in object mode, where the map finishes an object action.
        /// </summary>
        private void MouseUpHandler(object sender, MouseEventArgs e)
        {
            if (!MainForm.TakeInput)
            {
                return;
            }
            if (!modeIsTile)
            {
                if (Global.gameProperties.map.ClickReleaseObject(e))
                {
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Subscribed to MouseDown, so a press paints or selects even without motion, and it
        /// records last as the starting point for later drag deltas.
        /// </summary>
        private void MouseClickHandler(object sender, MouseEventArgs e)
        {
            if (!MainForm.TakeInput)
            {
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                KeyboardState kb = Keyboard.GetState();
                if (!kb.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Space))
                {
                    if (modeIsTile)
                    {
                        if (!Keyboard.GetState().IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Space))
                        {
                            if (Global.gameProperties.map.ClickHeld(e))
                            {
                                Invalidate();
                            }
                        }
                    }
                    else
                    {
                        // Selection happens on the map first, then the result is passed to the
                        // parent form, which this cast expects to be a MainForm.
                        Global.gameProperties.map.ClickObject(e);
                        ((MainForm)Parent).ObjectSelected(Global.gameProperties.map.selectedObject);
                        Invalidate();
                    }
                }
            }
            if (e.Button == MouseButtons.Right)
            {
                if (!modeIsTile)
                {
                    Global.gameProperties.map.ClickObject(e);
                    ((MainForm)Parent).ObjectSelected(Global.gameProperties.map.selectedObject);
                    Invalidate();
                }
            }
            last = e.Location;
        }

        /// <summary>
        /// KeyData must match exactly, so a key pressed with a modifier such as Shift is ignored; W
        /// and A add to the offset, shifting the map down or right on screen.
        /// </summary>
        private void KeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.W)
            {
                viewoffset += new Vector2(0, offsetspeed);
                Invalidate();
            }
            else if (e.KeyData == Keys.S)
            {
                viewoffset -= new Vector2(0, offsetspeed);
                Invalidate();
            }
            else if (e.KeyData == Keys.A)
            {
                viewoffset += new Vector2(offsetspeed, 0);
                Invalidate();
            }
            else if (e.KeyData == Keys.D)
            {
                viewoffset -= new Vector2(offsetspeed, 0);
                Invalidate();
            }
            else if (e.KeyData == Keys.Delete)
            {
                Global.gameProperties.map.DeleteObject();
                Invalidate();
            }
            else if (e.KeyData == Keys.OemMinus)
            {
                // Keyboard zoom steps by 60/500 = 0.12 and uses the same 0.28 to 2 clamp as the
                // wheel.
                viewscale -= 60f / scrolldivisor;
                // a cap to stop it from becoming a dot or too large.
                if (viewscale < 0.28f)
                {
                    viewscale = 0.28f;
                }
                if (viewscale > 2f)
                {
                    viewscale = 2f;
                }
                Invalidate();
            }
            else if (e.KeyData == Keys.Oemplus)
            {
                viewscale += 60f / scrolldivisor;
                // a cap to stop it from becoming a dot or too large.
                if (viewscale < 0.28f)
                {
                    viewscale = 0.28f;
                }
                if (viewscale > 2f)
                {
                    viewscale = 2f;
                }
                Invalidate();
            }
        }
    }
}
