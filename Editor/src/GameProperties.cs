/*
 * Holds the shared content loader, graphics device, one-pixel white texture and current map.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Editor
{
    class GameProperties
    {
        public ContentManager content;
        public GraphicsDevice graphics;
        public Texture2D white;
        public Map map;
    }
}
