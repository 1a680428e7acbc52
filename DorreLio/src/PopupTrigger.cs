/*
 * Marks a tile-group region that carries popup text. Intersects tests a box against the group.
 * draw shows a photo icon at the group's point position, for Normal popups only, while active.
 * prerender splits Instructions text into pages and keeps the message index of each. All triggers
 * share one icon texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Talmevik;
using Tilesets;

namespace DorreLio
{
    class PopupTrigger
    {
        public TileGroup shape;
        public string text;
        public int index;
        public int[] messageIndices;
        /// <summary>
        /// Static, so every trigger shares it; each constructor call loads it again.
        /// </summary>
        private static Texture2D popUp;

        public bool active = true;
        public MapLoader.PopupType popupType;

        public PopupTrigger()
        {
            active = true;

            // Requires Global.gameProperties.content to be ready before any trigger is built.
            popUp = Global.gameProperties.content.Load<Texture2D>("Buttons/polaroid64");
        }

        /// <summary>
        /// Only Instructions (message) popups get prerendered. The text is split into pages about 200 pixels narrower
        /// than the virtual width, and the message index for each page is stored in order.
        /// </summary>
        public void prerender(PopUpDialog popUpWindow)
        {
            if (popupType == MapLoader.PopupType.Instructions)
            {
                popUpWindow.wordWrap = false;
                popUpWindow.reformatText(text, PlayerMessager.font, Global.gameProperties.VIRTUALWIDTH - 200);
                // One entry per page, in page order; other popup types leave messageIndices null.
                messageIndices = new int[popUpWindow.GetPageCount()];
                for (int c = 0; c < popUpWindow.GetPageCount(); c++)
                {
                    messageIndices[c] = PlayerMessager.Prerender(new PlayerMessager.Message(popUpWindow.GetPage(c), 0, false));
                }
            }
        }

        public bool Intersects(Rectangle box)
        {
            return shape.Intersects(box);
        }

        public void draw(SpriteBatch spriteBatch, float xoff)
        {
            if (active && popupType == MapLoader.PopupType.Normal)
            {
                // Position is bounds plus pointPosition, in tiles, times 64, e.g. 10 + 2 gives
                // 768. xoff is added to the Y coordinate. The last argument is 0.5 when the photo
                // album already holds this trigger's index, otherwise 1.
                MapManager.DrawMapElement(spriteBatch, popUp,
                    new Vector2((float)(shape.bounds.X + shape.pointPosition.X) * 64, (float)(shape.bounds.Y + shape.pointPosition.Y) * 64 + xoff), 0, Vector2.Zero, 1, SpriteEffects.None, Global.gameProperties.photoAlbum.HasPhoto(index) ? 0.5f : 1f);
            }
        }

        public Vector2 GetPointPositionReal()
        {
            // The same point as draw uses, without xoff.
            return new Vector2((float)(shape.bounds.X + shape.pointPosition.X) * 64, (float)(shape.bounds.Y + shape.pointPosition.Y) * 64);
        }
    }
}
