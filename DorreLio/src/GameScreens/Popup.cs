/*
 * Shows a modal popup that swings in from above the screen to its centre while a black backdrop
 * fades to half opacity. The up and down controls page through it, and once it is dismissed it
 * swings out below the screen. Update advances the timers and handles input, and Draw turns those
 * timers into the panel's position and angle, stored in currentPosition and currentAngle. The next
 * Update reads that pose both to start the exit from where the panel is and to detect that it has
 * left the screen. Drawing, paging and dismissal all go through the shared popup manager in the
 * game state.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorreLio.GameScreens
{
    class Popup : GameScreen
    {
        const float foundTotalTime = 5f; //transition is 0.6
        const float foundFadeTime = 0.6f;

        TimeSpan totalBlockTime = new TimeSpan(0, 0, 0, 0, 700);

        /// <summary>
        /// 3π/4 radians is the tilt the panel starts at; targetAngle defaults to 0, so the panel
        /// rotates upright as it arrives.
        /// </summary>
        float startAngle = MathHelper.PiOver2 * 1.5f;
        /// <summary>
        /// 300 left of centre and popup height plus 200 above the top edge, so the panel starts
        /// fully off-screen.
        /// </summary>
        Vector2 startPosition = new Vector2(Global.gameProperties.VIRTUALWIDTH / 2 - 300, -1 * Global.gameState.popUpManager.PopupHeight - 200);
        TimeSpan upTime = TimeSpan.Zero;
        Vector2 targetPosition = new Vector2(Global.gameProperties.VIRTUALWIDTH, Global.gameProperties.VIRTUALHEIGHT) / 2;

        float currentAngle;
        float targetAngle;
        Vector2 currentPosition;

        double transitionTime = 0.7;
        double bgFadeInTime = 0.5;

        /// <summary>
        /// Runs from 1 to 0 on the way in and from 0 to 1 on the way out; the constructor sets the
        /// timer to transitionTime so entry begins at 1, the start pose.
        /// </summary>
        double transitionPosition { get { return transitionCurrentTime / transitionTime; } }

        double transitionCurrentTime;
        double bgCurrentTime;

        bool transOff = false;

        float arrowBobPosition = 0f;

        float foundTimeLeft;

        bool isNewFound = true;

        public Popup(bool isNew)
        {
            IsPopup = true;
            isNewFound = isNew;
            foundTimeLeft = foundTotalTime;
            Talmevik.MusicManager.PlaySound("Show Popup");

            transitionCurrentTime = transitionTime;
            currentPosition = startPosition;
            currentAngle = startAngle;
            bgCurrentTime = bgFadeInTime;
            upTime = TimeSpan.Zero;
        }
        
        public override void ExitScreen()
        {
            // Resumes paused platform sounds before the base screen exit runs.
            PlatformSoundManager.UnpauseAll();

            base.ExitScreen();
        }

        public override void Update(MyGameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (foundTimeLeft > 0)
                foundTimeLeft -= (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Wrapping at 2π keeps the phase small without changing its sine.
            arrowBobPosition += ((float)gameTime.ElapsedGameTime.TotalSeconds) / NewAlbum.arrowBobCycle;
            if (arrowBobPosition > MathHelper.TwoPi)
            {
                arrowBobPosition -= MathHelper.TwoPi;
            }

            upTime += gameTime.ElapsedGameTime;
            
            if (transOff)
            {
                if (transitionCurrentTime < transitionTime)
                {
                    transitionCurrentTime += gameTime.ElapsedGameTime.TotalSeconds;
                    transitionCurrentTime = Math.Min(transitionCurrentTime, transitionTime);
                }
                bgCurrentTime += gameTime.ElapsedGameTime.TotalSeconds;
                bgCurrentTime = Math.Min(bgCurrentTime, bgFadeInTime);
            }
            else
            {
                if (transitionCurrentTime > 0)
                {
                    transitionCurrentTime -= gameTime.ElapsedGameTime.TotalSeconds;
                    transitionCurrentTime = Math.Max(transitionCurrentTime, 0);
                }
                bgCurrentTime -= gameTime.ElapsedGameTime.TotalSeconds;
                bgCurrentTime = Math.Max(bgCurrentTime, 0);
            }

            // Because the 700 ms block equals the 0.7 s transition and both advance by the same
            // elapsed time, entry has reached its target before dismissal can begin. The && order
            // calls disablePopUp only while the dismiss control is pressed, and a false result
            // keeps the popup up.
            if (!transOff && upTime >= totalBlockTime && Global.gameState.controlManager.getControl("popup_disable") &&
                Global.gameState.popUpManager.disablePopUp())
            {
                // During exit the backdrop timer counts up from 0, fading the dim from half
                // opacity back to none over 0.5 s.
                bgCurrentTime = 0;

                // Restarting from the current pose, with transitionCurrentTime at 0, makes the
                // exit continue from where the entry stopped.
                startPosition = currentPosition;
                startAngle = currentAngle;

                targetPosition = new Vector2(Global.gameProperties.VIRTUALWIDTH / 2 + 300, Global.gameProperties.VIRTUALHEIGHT + Global.gameState.popUpManager.PopupHeight + 200);
                targetAngle = currentAngle - MathHelper.PiOver2 * 1.5f;

                transOff = true;
            }

            if (Global.gameState.controlManager.getControl("menu_up"))
            {
                Global.gameState.popUpManager.PreviousPage();
            }
            if (Global.gameState.controlManager.getControl("menu_down"))
            {
                Global.gameState.popUpManager.NextPage();
            }

            // The exit target Y equals this threshold, so it is met once transitionPosition
            // reaches 1 and Draw has placed the panel there.
            if (currentPosition.Y >= Global.gameProperties.VIRTUALHEIGHT + Global.gameState.popUpManager.PopupHeight + 200 &&
                transOff)
            {
                Global.gameState.popUpManager.hidePopUp();
                ExitScreen();
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(SpriteBatch spriteBatch, SpriteBatch cameraBatch, MyGameTime gameTime)
        {
            // Alpha is 0.5 × (1 − bgCurrentTime / 0.5): 0 when bgCurrentTime is 0.5 and 0.5 when
            // it is 0.
            spriteBatch.Draw(Global.gameProperties.debugPixel, new Rectangle(0, 0, Global.gameProperties.VIRTUALWIDTH, Global.gameProperties.VIRTUALHEIGHT), new Color(0f, 0f, 0f, .5f * (float)(1 - bgCurrentTime / bgFadeInTime)));

            // Linear interpolation between the two poses: 0.35 s into entry, transitionCurrentTime
            // is 0.35, transitionPosition is 0.5 and the panel is halfway from startPosition to
            // the centre.
            currentPosition = (targetPosition - startPosition) * (float)(!transOff ? 1 - transitionPosition : transitionPosition) + startPosition;
            currentAngle = (targetAngle - startAngle) * (float)(!transOff ? 1 - transitionPosition : transitionPosition) + startAngle;

            // The last argument grows with time shown, e.g. 0.5 at 350 ms and 1 at 700 ms, and the
            // clamp caps it at 255.
            Global.gameState.popUpManager.draw(spriteBatch, currentPosition ,
                                              currentAngle, MathHelper.Clamp((float)(upTime.TotalMilliseconds / totalBlockTime.TotalMilliseconds), 0, 255));

            if (Global.gameState.popUpManager.HasMorePagesPrevious())
            {
                // The arrows bob 10 px with the sine and slide 90 px past the edge in step with
                // transitionPosition, so they arrive and leave with the panel.
                spriteBatch.Draw(NewAlbum.pageArrow, new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, 50 + (float)Math.Sin(arrowBobPosition) * 10f - (int)(90d * transitionPosition)),
                    null, Color.White, 0f, new Vector2(NewAlbum.pageArrow.Width / 2, NewAlbum.pageArrow.Height),
                    1f, SpriteEffects.FlipVertically, 1f);
            }
            if (Global.gameState.popUpManager.HasMorePagesNext())
            {
                spriteBatch.Draw(NewAlbum.pageArrow, new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, Global.gameProperties.VIRTUALHEIGHT - 50 - (float)Math.Sin(arrowBobPosition) * 10f + (int)(90d * transitionPosition)),
                    null, Color.White, 0f, new Vector2(NewAlbum.pageArrow.Width / 2, 0),
                    1f, SpriteEffects.None, 1f);
            }

            ScreenFlash.draw(spriteBatch);
        }
    }
}
