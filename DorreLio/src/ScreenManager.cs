/*
 * Keeps an ordered stack of game screens, where index 0 is the bottom and the last entry is the
 * top, and drives their updates and drawing. MyUpdate walks the stack from the top down: the first
 * active screen gets input, and lower screens are told that something has focus or covers them.
 * MyDraw renders in three stages: every visible screen's DrawNormal into a normal-map target,
 * DrawColor into a colour target, then the colour target is composited to the back buffer through
 * a lighting shader fed with the normal map. After the composite, the screens' Draw calls, the
 * fader, messages and achievements are drawn on top. AddScreen, AddScreenBelow and RemoveScreen
 * maintain the stack and load or unload screen content once the component is initialized.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DorreLio.GameScreens;
using Talmevik;

namespace DorreLio
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        /// <summary>
        /// Set by Initialize. Before that, AddScreen and RemoveScreen skip loading and unloading
        /// content, and screens already added are loaded by the loop in LoadContent.
        /// </summary>
        bool isInitialized;
        public bool TraceEnabled { get { return false; } }
        readonly List<GameScreen> screens = new List<GameScreen>();
        /// <summary>
        /// Scratch copy rebuilt on every MyUpdate, so screens can add or remove screens during
        /// their Update without breaking the walk; RemoveScreen also removes entries here so a
        /// removed screen is not updated later in the same frame.
        /// </summary>
        readonly List<GameScreen> screensToUpdate = new List<GameScreen>();
        public InputState input = new InputState();

        /// <summary>
        /// Begun with the camera and resolution matrices combined, and passed to screens as their
        /// camera batch in Draw.
        /// </summary>
        public SpriteBatch batch_c_r;
        /// <summary>
        /// Begun with the camera matrix only.
        /// </summary>
        public SpriteBatch batch_c;
        /// <summary>
        /// Begun with the resolution matrix only and linear sampling; it carries screen-space
        /// overlays such as UI, the fader and messages.
        /// </summary>
        public SpriteBatch batch_r;

        public SpriteBatch batch_particles;



        Texture2D blankTexture;
        public SpriteBatch batch_norm, batch_color;
        /// <summary>
        /// Normal-map and colour targets, both at the virtual resolution, so the lighting shader
        /// can sample them with the same coordinates.
        /// </summary>
        RenderTarget2D renderTargetN, renderTargetC;
        public SpriteBatch batch_composite;
        Effect lightingShader;

        #endregion

        #region Initialization
        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {

        }

        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            isInitialized = true;
        }

        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Load content belonging to the screen manager.
            ContentManager content = Game.Content;

            batch_c_r = new SpriteBatch(GraphicsDevice);
            batch_c = new SpriteBatch(GraphicsDevice);
            batch_r = new SpriteBatch(GraphicsDevice);
            batch_particles = new SpriteBatch(GraphicsDevice);

            batch_norm = new SpriteBatch(GraphicsDevice);
            batch_color = new SpriteBatch(GraphicsDevice);
            batch_composite = new SpriteBatch(GraphicsDevice);

            blankTexture = new Texture2D(GraphicsDevice, 2, 2);
            renderTargetN = new RenderTarget2D(GraphicsDevice, Global.gameProperties.VIRTUALWIDTH, Global.gameProperties.VIRTUALHEIGHT);
            renderTargetC = new RenderTarget2D(GraphicsDevice, Global.gameProperties.VIRTUALWIDTH, Global.gameProperties.VIRTUALHEIGHT);
            // Loaded from content as "lighting"; the composite stage sets its parameters only when
            // it is not null.
            lightingShader = Global.gameProperties.content.Load<Effect>("lighting");

            // Tell each of the screens to load their content.
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }


        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Tell each of the screens to unload their content.
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }
        #endregion

        /// <summary>
        /// Requires at least one screen: on an empty stack the index is -1 and the List indexer
        /// throws.
        /// </summary>
        public GameScreen Peek()
        {
            return screens[screens.Count - 1];
        }

        #region Update and Draw

        public void MyUpdate(MyGameTime gameTime)
        {
            int changablePointerForProfiler = FpsCounter.StartProfile(new Color(180, 180, 180), "Other Update", ProfileType.ALLUPDATE);

            // Input is read once per frame, before any screen runs.
            input.Update(gameTime,false);
            
            screensToUpdate.Clear();
            foreach (GameScreen screen in screens)
                screensToUpdate.Add(screen);

            

            // Starting with the overlay state means that, while the overlay is shown, no screen
            // handles input and every screen is told another screen has focus.
            bool otherScreenHasFocus = SafeSteam.GameOverlayActive;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                // Screens are taken from the end of the copy, so they are updated from the top of
                // the stack down.
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Example with [Engine, Pause] and Pause active: Pause is updated with both flags
                // false, handles input and sets focus, so Engine is then updated with
                // otherScreenHasFocus true. Engine also sees covered as true unless Pause is a
                // popup.
                if (screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);

                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;


                }
            }


            // Player messages freeze only while the top screen is an Engine that reports itself
            // paused.
            if (Peek() is Engine == false || !((Engine)Peek()).Paused)
                PlayerMessager.Update(gameTime);


            // Print debug trace?
            if (TraceEnabled)
                TraceScreens();


            FpsCounter.EndProfile(changablePointerForProfiler);
        }


        /// <summary>
        /// Collects the screen type names bottom to top; the list is not passed anywhere.
        /// </summary>
        void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);
        }


        public void MyDraw(MyGameTime gameTime)
        {
            int drawProfile = FpsCounter.StartProfile(new Color(110, 110, 110), "Other Draw", ProfileType.ALLDRAW);

            #region Normal


            // Each pass has its own profile; the outer "Other Draw" one is ended last.
            int changablePointerForProfiler = FpsCounter.StartProfile(new Color(0.8f, 0.1f, 0.5f), "Normal Pass", ProfileType.DRAW);


            // Normal pass: the cleared colour encodes a flat normal facing the viewer with zero
            // alpha, so areas no sprite covers light as flat surfaces.
            GraphicsDevice.SetRenderTarget(renderTargetN);
            GraphicsDevice.Clear(new Color(127, 127, 255, 0));
            
            // The camera matrix matches the one used in the colour pass, so normal and colour
            // pixels line up.
            batch_norm.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, null, null, cameraMatrix(true));
            foreach (GameScreen screen in screens)
            {
                // Hidden screens are skipped in all three passes.
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;
                screen.DrawNormal(batch_norm, gameTime);
            }

            batch_norm.End();

            FpsCounter.EndProfile(changablePointerForProfiler);
            #endregion


            #region Color

            changablePointerForProfiler = FpsCounter.StartProfile(new Color(0.8f, 0.1f, 0.0f), "Color Pass", ProfileType.DRAW);


            GraphicsDevice.SetRenderTarget(renderTargetC);
            // Black clear for the colour target; uncovered pixels stay black after lighting.
            GraphicsDevice.Clear(Color.Black);
            
            batch_color.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, null, null, null, cameraMatrix(true));
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;
                screen.DrawColor(batch_color, gameTime);
            }

            batch_color.End();

            FpsCounter.EndProfile(changablePointerForProfiler);
            #endregion


            #region Composite

            // Switching the target back to null renders to the back buffer, which also frees
            // renderTargetN so it can be bound as a shader texture.
            GraphicsDevice.SetRenderTarget(null);
            GraphicsDevice.Clear(Color.Black);

            IndependentResolutionRendering.Resolution.BeginDraw();

            // Feeds the shader three lights at indices 0 to 2, the normal-map size, and, only when
            // a background exists, its ambient and directional lighting. Without a background
            // those parameters keep whatever values were last set.
            if (lightingShader != null)
            {
                lightingShader.CurrentTechnique = lightingShader.Techniques["Light"];
                lightingShader.Parameters["xNormalMap"].SetValue(renderTargetN);
                lightingShader.Parameters["xLightPos1"].SetValue(LightManager.GetLightPlayerPosition(0));
                lightingShader.Parameters["xLightCol1"].SetValue(LightManager.GetLightColor(0).ToVector4());
                lightingShader.Parameters["xLightFalloff1"].SetValue(LightManager.GetLightFalloff(0));
                lightingShader.Parameters["xLightPos2"].SetValue(LightManager.GetLightPlayerPosition(1));
                lightingShader.Parameters["xLightCol2"].SetValue(LightManager.GetLightColor(1).ToVector4());
                lightingShader.Parameters["xLightFalloff2"].SetValue(LightManager.GetLightFalloff(1));
                lightingShader.Parameters["xLightPos3"].SetValue(LightManager.GetLightPlayerPosition(2));
                lightingShader.Parameters["xLightCol3"].SetValue(LightManager.GetLightColor(2).ToVector4());
                lightingShader.Parameters["xLightFalloff3"].SetValue(LightManager.GetLightFalloff(2));

                lightingShader.Parameters["xWidth"].SetValue(renderTargetN.Width);
                lightingShader.Parameters["xHeight"].SetValue(renderTargetN.Height);

                if (MapManager.background != null)
                {
                    lightingShader.Parameters["xAmbientColor"].SetValue(MapManager.background.AmbientColor.ToVector4());
                    lightingShader.Parameters["xDirectionalDir"].SetValue(MapManager.background.DirectionalDir);
                    lightingShader.Parameters["xDirectionalCol"].SetValue(MapManager.background.DirectionalColor.ToVector4());
                }
            }

            // Point-clamp sampling on the first three sampler slots keeps pixel art crisp for the
            // textures the shader samples.
            Global.gameProperties.graphics.GraphicsDevice.SamplerStates[0] = SamplerState.PointClamp;
            Global.gameProperties.graphics.GraphicsDevice.SamplerStates[1] = SamplerState.PointClamp;
            Global.gameProperties.graphics.GraphicsDevice.SamplerStates[2] = SamplerState.PointClamp;

            // The colour target is drawn once through the lighting shader at the resolution
            // transform, which puts the lit scene under everything drawn afterwards.
            batch_composite.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, null, lightingShader, IndependentResolutionRendering.Resolution.getTransformationMatrix());
            batch_composite.Draw(renderTargetC, Vector2.Zero, Color.White);
            
            // All these batches use Deferred mode, so nothing reaches the screen until each End.
            // The End order below therefore sets the layers: composite, then batch_c, batch_c_r,
            // particles, and batch_r on top.
            batch_c_r.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, null, null, null, cameraMatrix(true) * IndependentResolutionRendering.Resolution.getTransformationMatrix());
            batch_c.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, null, null, null, cameraMatrix(true));
            batch_r.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, null, null, null, IndependentResolutionRendering.Resolution.getTransformationMatrix());


            batch_particles.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, null, null, cameraMatrix(true) * IndependentResolutionRendering.Resolution.getTransformationMatrix());
            
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                // Screens receive batch_r as their screen-space batch and batch_c_r as their
                // camera batch.
                screen.Draw(batch_r,batch_c_r, gameTime);
            }

            // The fader goes into batch_r after every screen, so it covers the whole scene.
            Global.gameState.screenFader.draw(batch_r);

            // The level's over-everything layer is drawn only when an Engine is the top screen.
            if (Peek() is Engine)
                Global.gameState.level.drawOverAll(batch_r);

            PlayerMessager.Draw(batch_r);
            AchievementManager.Draw(batch_r);
            
            
            batch_composite.End();
            batch_c.End();
            batch_c_r.End();
            batch_particles.End();
            batch_r.End();

            FpsCounter.EndProfile(drawProfile);
            #endregion

            // The frame timer is updated and drawn after all the batches have ended.
            FpsCounter.Hit(gameTime.ElapsedGameTime); FpsCounter.Draw();
        }

        /// <summary>
        /// Returns the camera's current transformation; multiplying by the identity leaves it
        /// unchanged.
        /// </summary>
        public Matrix cameraMatrix(bool debugCamera)
        {
            return Global.gameState.camera.transformation * Matrix.Identity;
        }
        #endregion


        #region Public Methods


        /// <summary>
        /// Pushes the screen onto the top of the stack after wiring it to this manager and clearing
        /// IsExiting. Content is loaded here only after Initialize; then OnTransitionedTo is
        /// called.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (isInitialized)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
            screen.OnTransitionedTo();
        }

        /// <summary>
        /// Inserts a screen just below the current top by popping the top, adding the new screen
        /// and pushing the old top back; for example, [A, B] plus C gives [A, C, B]. Requires a
        /// non-empty stack, and C still gets OnTransitionedTo through AddScreen.
        /// </summary>
        public void AddScreenBelow(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            GameScreen top = screens[screens.Count - 1];
            screens.RemoveAt(screens.Count - 1);

            AddScreen(screen, controllingPlayer);

            screens.Add(top);
        }

        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // Marks the screen Hidden and unloads it, then removes it from both lists and calls
            // OnTransitionedTo on the screen that was directly below it.
            screen.ScreenState = ScreenState.Hidden;

            if (isInitialized)
                screen.UnloadContent();

            for (int j = 0; j < screens.Count; j++)
            {
                if (screens[j] == screen)
                {
                    screensToUpdate.Remove(screens[j]);
                    // After RemoveAt the loop keeps going, so the element that moved into slot j
                    // is not checked again.
                    screens.RemoveAt(j);
                    if (j > 0)
                        screens[j - 1].OnTransitionedTo();
                }

                
            }
        }

        /// <summary>
        /// Calls ExitScreen and UnloadContent on each screen from bottom to top, then empties both
        /// lists.
        /// </summary>
        public void RemoveAllScreens()
        {
            for (int i = 0; i < screens.Count; i++)
            {
                screens[i].ExitScreen();
                screens[i].UnloadContent();
            }
            screens.Clear();
            screensToUpdate.Clear(); 
        }


        /// <summary>
        /// Returns a snapshot array, so callers can loop over it while the stack changes.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        #endregion
    }
}
