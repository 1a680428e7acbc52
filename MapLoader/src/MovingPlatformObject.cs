using System.Linq;
using Microsoft.Xna.Framework;
using Tilesets;
using System.IO;

namespace MapLoader
{
    /// <summary>
    /// A shape that moves along waypoints, and can be switched by buttons through thisN.
    /// </summary>
    public class MovingPlatformObject : ShapeObject, ButtonTarget
    {
        //This is a shapeprimitive that can move right and left along a track.
        public MovingPlatformObject(Vector2 position) : base(position) 
        {
        }
        /// <summary>
        /// thisN isn't a button target, it can be set to be, and the ButtonTarget methods will only work in this setting
        /// </summary>
        public int firstN, thisN;
        public bool counterweight;

        public int GetThisN()
        {
            return this.thisN;
        }
        /// <summary>
        /// Defaults to true so maps before version 17, which lack the flag, still draw the track.
        /// </summary>
        public bool drawTrack = true;  //this defaults to true, older maps had the track drawn everywhere

        public static MapObject Read(BinaryReader read, int version)
        {

            // Position is a placeholder; the real one comes from the shape read next.
            MovingPlatformObject r = new MovingPlatformObject(Vector2.Zero);

            //we don't need to save track separately, it's just drawn as a bar in between whichever waypoints. 
            r.shape = new TileGroup(read, version);
            // The shape's position is the object's position, so the two stay in step after
            // loading.
            r.position = r.shape.position;
            // firstN points at the starting waypoint by its thisN; the track is drawn between
            // waypoints, not stored.
            r.firstN = read.ReadInt32();
            // Each later field is gated by the version it appeared in; older files leave thisN 0,
            // drawTrack true, counterweight false.
            if (version >= 3)
            {
                r.thisN = read.ReadInt32();
            }
            if (version >= 17)
            {
                r.drawTrack = read.ReadBoolean();
            }
            if (version >= 22)
            {
                r.counterweight = read.ReadBoolean();
            }
            
            return r;
        }
        public override void Write(BinaryWriter write)
        {
            // Shape first, then the numbers, in the same order Read expects them.
            shape.Write(write);
            //we don't save track, just first pos.
            write.Write(this.firstN);
            write.Write(this.thisN);
            write.Write(this.drawTrack);
            write.Write(this.counterweight);
        }
    }

    /// <summary>
    /// One point on a platform track, chained to the next waypoint through nextN.
    /// </summary>
    public class MovingPlatformWaypoint : MapObject
    {
        public MovingPlatformWaypoint(Vector2 position) : base(position) { }
        /// <summary>
        /// next pos, this N and velocity. Velocity is in px/second.
        /// </summary>
        public int nextN, thisN;
        /// <summary>
        /// Speed in pixels per second; files before version 9 use this default of 150.
        /// </summary>
        public int velocity = 150;
        /// <summary>
        /// Read an object of this type from a file, at the version specified.
        /// </summary>
        public static MapObject Read(BinaryReader read, int version)
        {

            MovingPlatformWaypoint r = new MovingPlatformWaypoint(new Vector2(
                    read.ReadInt32(),
                    read.ReadInt32()));
            // thisN is read before nextN; swapping them on either side would break the chain.
            r.thisN = read.ReadInt32();
            r.nextN = read.ReadInt32();
            if (version >= 9)
            {
                r.velocity = read.ReadInt32();
            }
            return r;
        }

        /// <summary>
        /// Write this object to a file, in the current object's format.
        /// </summary>
        public override void Write(BinaryWriter write)
        {
            write.Write((int)position.X);
            write.Write((int)position.Y);
            write.Write(thisN);
            write.Write(nextN);
            write.Write(velocity);
        }
    }
}
