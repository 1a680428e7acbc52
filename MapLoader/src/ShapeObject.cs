using Microsoft.Xna.Framework;

using Tilesets;
using System.IO;

namespace MapLoader
{
    /// <summary>
    /// This should be an abstract base class, which should have generally useful methods in it.
    /// </summary>
    public abstract class MapObject
    {
        /// <summary>
        /// The position of the object on the map.
        /// </summary>
        public Vector2 position;
        /// <summary>
        /// Write should let computers write these objects to binary
        /// </summary>
        /// <param name="write"></param>
        public abstract void Write(BinaryWriter write);
        /// <summary>
        /// Subclasses set the position here; shape-based readers then overwrite it from the shape
        /// they load.
        /// </summary>
        public MapObject(Vector2 position)
        {
            this.position = position;
        }
    }
    public abstract class ShapeObject : MapObject
    {
        /// <summary>
        /// Starts every shape as a single 1x1 tile group at map tile size, so a new object has a
        /// usable shape before any editing.
        /// </summary>
        public ShapeObject(Vector2 position) : base(position) {
            //These are shape objects, so they have shape attributes.
            shape = new TileGroup(new Vector2(1,1), false, true, CameraObscuraMap.TileSizeX,CameraObscuraMap.TileSizeY, null);
        }
        public TileGroup shape;
    }
}
