/*
 * Shows a splash image centred on a black screen, then hands control on through the shared screen
 * fader. Each update adds frame time to a counter. Once four seconds have passed or the enter
 * control is pressed, a one-second fade to black starts. When that fade-out ends, or enter is
 * pressed, the screen exits and starts a fade back in for whatever follows.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Talmevik;
using Tilesets;

namespace DorreLio.GameScreens
{
    class Splash : GameScreen
    {
        Texture2D splash;
        /// <summary>
        /// Milliseconds counted since the screen started or was last reset; compared against
        /// accumThreshold (4000 ms, i.e. four seconds).
        /// </summary>
        int accumulator = 0;
        int accumThreshold = 4000;

        public Splash()
        {
        }

        override public void LoadContent()
        {
            splash = Global.gameProperties.content.Load<Texture2D>("UI/anteater");
        }

        override public void Update(MyGameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            Boolean fadeNext = accumulator >= accumThreshold || Global.gameState.controlManager.getControl("menu_enter") || Global.gameState.controlManager.getControlXBox("menu_enter");
            // Starts a fade-out only when no fade is running, so holding enter or staying past the
            // threshold does not restart the fade every frame.
            if (fadeNext && Global.gameState.screenFader.done() && Global.gameState.screenFader.getMode() == ScreenFader.FadeMode.NONE)
            {
                Global.gameState.screenFader.setFadeColor(Color.Black);
                Global.gameState.screenFader.setFade(new TimeSpan(0, 0, 0, 1, 0), ScreenFader.FadeMode.OUT);
            }
            // && binds tighter than ||, so this reads (fade-out finished) || (enter pressed);
            // pressing enter exits at once without waiting for the fade.
            if (Global.gameState.screenFader.done() && Global.gameState.screenFader.getMode() == ScreenFader.FadeMode.OUT || Global.gameState.controlManager.getControl("menu_enter"))
            {
                ExitScreen();
                accumulator = 0;
                Global.gameState.screenFader.setFadeColor(Color.Black);
                Global.gameState.screenFader.setFade(new TimeSpan(0, 0, 0, 1, 0), ScreenFader.FadeMode.IN);
            }

            accumulator += gameTime.ElapsedGameTime.Milliseconds;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        override public void Draw(SpriteBatch spriteBatch, SpriteBatch cameraBatch, MyGameTime gameTime)
        { 
            spriteBatch.Draw(Global.gameProperties.debugPixel, new Rectangle(0, 0, Global.gameProperties.VIRTUALWIDTH, Global.gameProperties.VIRTUALHEIGHT), Color.Black);
            // Centres the image with integer division, e.g. a 1280-wide area and a 400-wide image
            // give x = 640 - 200 = 440.
            spriteBatch.Draw(splash, new Vector2(Global.gameProperties.VIRTUALWIDTH / 2 - splash.Width / 2, Global.gameProperties.VIRTUALHEIGHT / 2 - splash.Height / 2), Color.White);
        }
    }
}
