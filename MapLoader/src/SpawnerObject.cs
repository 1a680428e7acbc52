using System.Linq;
using Microsoft.Xna.Framework;
using System.IO;

namespace MapLoader
{
    /// <summary>
    /// This spawns stuff at the player, to make a challenge.
    /// </summary>
    public class SpawnerObject : MapObject, ButtonTarget
    {
        /// <summary>
        /// Spawns enemies of the given type, switched by buttons through thisN.
        /// </summary>
        public SpawnerObject(Vector2 position, EnemyType type) : base(position) 
        {
            this.type = type;
        }
        /// <summary>
        /// What type is spawned?
        /// </summary>
        public EnemyType type;
        /// <summary>
        /// Which N does this attach to button-wise?
        /// </summary>
        public int thisN;
        /// <summary>
        /// How many children can this exist at a time?
        /// </summary>
        public int maxChildren = 1;
        /// <summary>
        /// Time between spawns, stored as a float.
        /// </summary>
        public float interval;
        /// <summary>
        /// The facing flag exists from version 21; older spawners face right (startsLeft false).
        /// </summary>
        public bool startsLeft = false;

        public int GetThisN()
        {
            return this.thisN;
        }
        /// <summary>
        /// Read an object of this type from a file, at the version specified.
        /// </summary>
        public static MapObject Read(BinaryReader read, int version)
        {
            
            SpawnerObject r = new SpawnerObject(new Vector2(
                    read.ReadInt32(),
                    read.ReadInt32()),
                    (EnemyType)read.ReadInt32());
            // Interval, max children and thisN follow the position and type in this fixed order.
            r.interval = read.ReadSingle();
            r.maxChildren = read.ReadInt32();
            r.thisN = read.ReadInt32();
            if(version >= 21) {r.startsLeft = read.ReadBoolean();}
            return r;
        }

        /// <summary>
        /// Write this object to a file, in the current object's format.
        /// </summary>
        public override void Write(BinaryWriter write)
        {
            write.Write((int)position.X);
            write.Write((int)position.Y);
            write.Write((int)type);
            write.Write(interval);
            write.Write(maxChildren);
            write.Write(thisN);
            // Always written even though older readers stop before it; Read checks the version.
            write.Write(startsLeft);
        }
    }
}
