/*
 * Tile-shaped zone that holds popup text, an album index and a popup type, all copied to and from
 * MapLoader.PopupTrigger along with its shape.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Editor
{
    class PopupTrigger : ShapeObject
    {
        public string text;
        public int albumIndex;
        public MapLoader.PopupType popupType;

        public PopupTrigger(Vector2 position)
            : base(position)
        {
            // Text starts empty rather than null for new triggers.
            text = "";
        }

        public PopupTrigger(MapLoader.MapObject obj)
            : this(obj.position)
        {
            MapLoader.PopupTrigger trigger = (MapLoader.PopupTrigger)obj;
            text = trigger.text;
            albumIndex = trigger.albumIndex;
            popupType = trigger.popupType;
            shape = trigger.shape;
            shape.LoadTilesetsFromIndex();
        }

        /// <summary>
        /// The parameter shadows the field: the replacement is made on the parameter, and the
        /// result is then stored in the field.
        /// </summary>
        public void setText(string text)
        {
            // Turns every two-character sequence backslash followed by p into the character with
            // code point 182; text assigned straight to the field skips this step.
            text = text.Replace("\\p", Char.ConvertFromUtf32(182));
            this.text = text;
        }

        public override MapLoader.MapObject GetLoaderObject()
        {
            MapLoader.PopupTrigger trigger = new MapLoader.PopupTrigger(new Vector2(this.Position.X, this.Position.Y));
            trigger.text = this.text;
            trigger.albumIndex = this.albumIndex;
            trigger.popupType = popupType;
            trigger.shape = this.shape;
            return trigger;
        }
    }
}
