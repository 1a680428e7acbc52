/*
 * Creates MonoGame's graphics manager in the constructor and publishes the game, device manager
 * and content manager through Global.gameProperties before any other setup. Initialize then fills
 * the shared GameProperties and GameState in a fixed order: resolution scaling, fonts and
 * managers, the profile's window size, the ScreenManager, Steam and the starting screens. Each
 * frame, Update and Draw pass a MyGameTime holding only the elapsed time to the screen stack and
 * the global managers.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DorreLio.GameScreens;
using IndependentResolutionRendering;
using Steamworks;
using Talmevik;

namespace DorreLio
{
    /// <summary>
    /// The game: creates the shared state and the first screens, then drives them each frame.
    /// </summary>
    public class Game1 : Game
    {
        /// <summary>
        /// The program's folder, ending in a separator; game data is read from here.
        /// </summary>
        public static string basedir = AppContext.BaseDirectory;

        GraphicsDeviceManager graphics;

        public Game1()
        {
            // Created in the constructor because MonoGame builds the graphics device from it
            // before Initialize, where GraphicsDevice is already used.
            graphics = new GraphicsDeviceManager(this);
            // The device starts at the virtual size: the camera takes its view from it.
            graphics.PreferredBackBufferWidth = Global.gameProperties.VIRTUALWIDTH;
            graphics.PreferredBackBufferHeight = Global.gameProperties.VIRTUALHEIGHT;
            Content.RootDirectory = "Content";
            // MapManager's static constructor needs the game, so it is set before anything else.
            Global.gameProperties.game = this;
            Global.gameProperties.graphics = graphics;
            Global.gameProperties.content = Content;
        }

        protected override void Initialize()
        {
            GameProperties properties = Global.gameProperties;
            GameState state = Global.gameState;

            Resolution.Init(graphics);
            Resolution.SetVirtualResolution(properties.VIRTUALWIDTH, properties.VIRTUALHEIGHT);

            properties.generator = new ExtendedRandom();
            // A 1x1 white texture, which SpriteBatch can stretch to any rectangle and tint with
            // the draw colour.
            properties.debugPixel = new Texture2D(GraphicsDevice, 1, 1);
            properties.debugPixel.SetData(new[] { Color.White });
            properties.gamefont = Content.Load<SpriteFont>("gamefont");
            properties.menufont = Content.Load<SpriteFont>("menufont");
            properties.menufont_sm = Content.Load<SpriteFont>("menufont_sm");
            properties.titlefont = Content.Load<SpriteFont>("titlefont");
            properties.debugfont = Content.Load<SpriteFont>("debugfont");

            state.controlManager = new Controls();
            properties.photoAlbum = new PhotoAlbum();
            ZoneManager.Load();
            properties.PopulateProfile();

            AchievementManager.LoadContent();
            PlayerMessager.LoadContent();
            ScreenFlash.LoadContent();
            LightManager.Init(GraphicsDevice);
            Overworld.sLoadContent();
            NewAlbum.sLoadContent();
            if (Global.debug_profiler)
                FpsCounter.Init(GraphicsDevice, properties.debugfont);

            state.level = new Level();
            state.level.LoadContent();
            state.player = new Joan();
            state.camera = new Camera();
            state.enemies = new EnemyManager();
            state.buttons = new ButtonManager();
            state.checkpoints = new CheckpointManager();
            state.screenFader = new ScreenFader();
            state.popUpManager = new PopUpManager();
            state.menubg = new MenuBackground();

            // No saved profile yet: the screen's current mode.
            if (Profile.screenWidth == 0 || Profile.screenHeight == 0)
            {
                // A zero in either dimension replaces both, so a saved 0 x 768 becomes the
                // display's current mode, such as 1920 x 1080.
                Profile.screenWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
                Profile.screenHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            }
            // This resizes the back buffer away from the virtual size, and Resolution scales to
            // fit it. For example, a virtual 1024 x 768 on 1920 x 1080 scales by min(1.875,
            // 1.40625) = 1.40625 to 1440 x 1080, leaving 240-pixel black bars on each side.
            Resolution.SetResolution(Profile.screenWidth, Profile.screenHeight, Profile.Fullscreen);

            properties.screenManager = new ScreenManager(this);
            Components.Add(properties.screenManager);

            SafeSteam.LateInit();
            SafeSteam.RequestCurrentStats();

            // Bottom to top: the studio splash shows first.
            properties.screenManager.AddScreen(new NewMainMenu(), null);
            properties.screenManager.AddScreen(new InputSelection(), null);
            properties.screenManager.AddScreen(new SplashGame(), null);
            properties.screenManager.AddScreen(new Splash(), null);

            // Kept last: MonoGame's base Initialize initializes the registered components, the
            // ScreenManager included, and then calls LoadContent.
            base.Initialize();
        }

        protected override void Update(GameTime gameTime)
        {
            // Delivers Steam's pending callbacks on this thread, first in the frame, so everything
            // below sees their results.
            SteamAPI.RunCallbacks();
            MyGameTime time = new MyGameTime(gameTime.ElapsedGameTime);

            // Input is updated before the screen stack, then the fader and the static managers,
            // all with the same elapsed time.
            Global.gameState.controlManager.update(time);
            Global.gameProperties.screenManager.MyUpdate(time);
            Global.gameState.screenFader.update(time);
            MusicManager.Update(time);
            AchievementManager.Update(time);
            RumbleManager.Update(time);

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // Every SplashGame on the stack, covered or not, renders its image before the stack
            // draws.
            foreach (GameScreen screen in Global.gameProperties.screenManager.GetScreens())
                if (screen is SplashGame)
                    ((SplashGame)screen).RenderImage();

            Global.gameProperties.screenManager.MyDraw(new MyGameTime(gameTime.ElapsedGameTime));

            base.Draw(gameTime);
        }

        public void ShowMouse()
        {
            // MonoGame hides the system cursor over the window by default; these two methods
            // toggle it.
            IsMouseVisible = true;
        }

        public void HideMouse()
        {
            IsMouseVisible = false;
        }
    }
}
