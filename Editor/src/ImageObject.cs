/*
 * Editor-side image decoration that takes its tile size from its texture and copies foreground and
 * flip flags to and from the loader's image object. Setting the texture key fetches the image
 * through ThemeManager.GetImage and sizes the object in 64-pixel tiles.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MapLoader;

namespace Editor
{
    class ImageObject : MapObject
    {
        public bool foreground;
        private string ptextureKey = "";
        public string textureKey
        {
            set
            {
                ptextureKey = value;
                // Integer division truncates, so a 200-pixel-wide image gets width 3, and an image
                // under 64 pixels gets 0.
                position.Width = ThemeManager.GetImage(this).Width/64;
                position.Height = ThemeManager.GetImage(this).Height/64;
            }
            get
            {
                return ptextureKey;
            }
        }
        public bool flipx, flipy;
        public ImageObject(Vector2 position, string textureKey)
            : base((int)position.X, (int)position.Y, 1, 1)
        {
            this.textureKey = textureKey;
        }
        public ImageObject(MapLoader.MapObject obj)
            : this(obj.position, ((MapLoader.ImageObject)obj).textureKey)
        {
            // Assigning the key again repeats the lookup and resizing that the chained constructor
            // already did.
            textureKey = ((MapLoader.ImageObject)obj).textureKey;
            foreground = ((MapLoader.ImageObject)obj).foreground;
            flipx = ((MapLoader.ImageObject)obj).flipx;
            flipy = ((MapLoader.ImageObject)obj).flipy;
        }
        public override MapLoader.MapObject GetLoaderObject()
        {
            MapLoader.ImageObject result = new MapLoader.ImageObject(new Vector2(Position.X, Position.Y), textureKey);
            result.foreground = foreground;
            result.flipx = flipx;
            result.flipy = flipy;
            return result;
        }
        /// <summary>
        /// Position and origin are both in pixels: the tile rectangle's centre times 64, and 32
        /// pixels per tile of width and height.
        /// </summary>
        public override void Draw(SpriteBatch batch)
        {
            Texture2D tex = ThemeManager.GetImage(this);
            // Both flips are drawn as a half-turn rotation around the image's centre; one flip uses
            // the matching sprite effect.
            batch.Draw(tex,new Vector2((position.X+position.Width/2f)*64, (position.Y + position.Height / 2f) * 64), null, Color.White, (flipx&&flipy)?(float)Math.PI:0, new Vector2(32f*position.Width, 32f*position.Height),1.0f, flipx ^ flipy ? flipx ? SpriteEffects.FlipHorizontally : SpriteEffects.FlipVertically : SpriteEffects.None, 1.0f);
        }
    }
}
