/*
 * Fires the current map's popup triggers when the player's bounds overlap them, and draws the
 * triggers with a shared sine bob. A Normal trigger loads its text into the single PopUpDialog,
 * records the photo, pushes a Popup screen, pauses sounds and hides the level title; an
 * Instructions trigger posts its messages to PlayerMessager. init must run once the level's map is
 * loaded, and clear resets the popup and empties the trigger list. The page methods pass straight
 * through to the dialog.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DorreLio.GameScreens;
using MapLoader;
using Talmevik;

namespace DorreLio
{
    class PopUpManager
    {
        /// <summary>
        /// Bob amplitude: drawTriggers offsets each trigger by sin(phase) × 10, so the offset
        /// ranges from -10 to 10.
        /// </summary>
        private const int BOBMUCH = 10;
                
        public int PopupHeight { get { return popUpWindow.PopupHeight; } }

        /// <summary>
        /// After init, this is the map's own list object rather than a copy, so clear() empties the
        /// map's list as well.
        /// </summary>
        private List<PopupTrigger> popUpTriggers;
        private PopUpDialog popUpWindow;
        
        public bool popUpEnabled;

        /// <summary>
        /// Bob phase in radians, kept between 0 and 2π by update.
        /// </summary>
        private float popupBobPosition;

        #region Initialization
        public PopUpManager()
        {
            popUpTriggers = new List<PopupTrigger>();
            popUpWindow = new PopUpDialog();
        }

        public void init()
        {
            // Text pre-rendering is skipped in album mode.
            popUpTriggers = Global.gameState.level.currentMap.popupTriggers;

            // Pre-render the text to save draw time.
            if(!Engine.fromAlbum)
                foreach (PopupTrigger pt in popUpTriggers)
                    pt.prerender(popUpWindow);
        }

        /// <summary>
        /// Clears the current level info.
        /// </summary>
        public void clear()
        {
            // disablePopUp only turns a page when more pages remain, so popUpEnabled is forced
            // false afterwards and drawing is switched off, whatever page the dialog was on.
            disablePopUp();
            popUpEnabled = false;
            hidePopUp();
            popUpTriggers.Clear();
        }
        #endregion

        #region Drawing
        /// <summary>
        /// Returns false and advances one page while pages remain; returns true and disables the
        /// popup only on the last page. A caller therefore has to call it once per page to close
        /// the popup.
        /// </summary>
        public bool disablePopUp()
        {
            if (popUpWindow.hasMorePages())
            {
                popUpWindow.nextPage();
                return false;
            }
            popUpEnabled = false;
            return true;
        }

        public void hidePopUp()
        {
            popUpWindow.drawingEnabled = false;
        }
        #endregion

        #region Updating
        public void update(MyGameTime gameTime)
        {
            // Advances the phase at 2 radians per second, so one bob takes about 3.14 seconds;
            // subtracting 2π keeps the phase small.
            popupBobPosition += (float)gameTime.ElapsedGameTime.TotalSeconds * 2;
            if (popupBobPosition > Math.PI * 2)
                popupBobPosition -= MathHelper.TwoPi;

            // At most one trigger fires per frame, because the first active trigger that overlaps
            // the player returns from the method.
            foreach (PopupTrigger pt in popUpTriggers)
            {
                if (pt.active && pt.Intersects(Global.gameState.player.getBounds()))
                {
                    switch (pt.popupType)
                    {
                        case PopupType.Normal:
                            popUpWindow.resetPageNumber();
                            // first is read before findPhoto, so it reports whether the photo was
                            // new before this trigger recorded it.
                            bool first = ! Global.gameProperties.photoAlbum.HasPhoto(pt.index);
                            Global.gameProperties.photoAlbum.findPhoto(pt.index);
                            popUpWindow.wordWrap = true;
                            popUpWindow.textId = pt.index;
                            popUpWindow.drawingEnabled = true;
                            popUpEnabled = true;
                            Global.gameProperties.screenManager.AddScreen(new Popup(first), Global.controllingPlayer);
                            PlatformSoundManager.PauseAll();
                            Global.gameState.level.HideTitle();
                            break;
                        case PopupType.Instructions:
                            for (int i = 0; i < pt.messageIndices.Length; i++)
                                PlayerMessager.PostPre(pt.messageIndices[i]);
                            break;
                    }
                    // Deactivating the trigger makes it fire only once while the player stays
                    // inside it.
                    pt.active = false;
                    return;
                }
            }
        }

        public bool HasMorePagesPrevious()
        {
            return popUpWindow.hasMorePagesPrevious();
        }

        public bool HasMorePagesNext()
        {
            return popUpWindow.hasMorePages();
        }

        public void PreviousPage()
        {
            popUpWindow.previousPage();
        }

        public void NextPage()
        {
            popUpWindow.nextPage();
        }
        #endregion


        public void draw(SpriteBatch spriteBatch, Vector2 currentPosition, float currentAngle, float textalpha)
        {
            popUpWindow.draw(spriteBatch, currentPosition, currentAngle, textalpha, true);
        }

        

        public void drawTriggers(SpriteBatch spriteBatch)
        {
            foreach (PopupTrigger pt in popUpTriggers)
            {
                // All triggers share one phase, so they bob in step.
                pt.draw(spriteBatch, (float)Math.Sin(popupBobPosition) * BOBMUCH);
            }
        }
    }
}
