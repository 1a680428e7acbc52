using System.Linq;
using Microsoft.Xna.Framework;
using System.IO;

namespace MapLoader
{
    /// <summary>
    /// This represents a generic enemy, which means Jacob has to avoid it.
    /// </summary>
    public class EnemyObject : MapObject
    {
        /// <summary>
        /// Whether this walker should start facing right or left.
        /// </summary>
        public bool startsRight;


        public EnemyObject(Vector2 position, EnemyType type) : base(position) {
            this.type = type;
        }

        /// <summary>
        /// Which enemy type is this, right now we have climbers, walkers, flyers and pacers
        /// </summary>
        public EnemyType type;
        /// <summary>
        /// Read an object of this type from a file, at the version specified.
        /// </summary>
        public static MapObject Read(BinaryReader read, int version)
        {
            EnemyObject r;
            {
                // Reads X, Y and enemy type in that order, matching Write.
                r = new EnemyObject(new Vector2(
                    read.ReadInt32(),
                    read.ReadInt32()),
                    (EnemyType)read.ReadInt32());
                // Files before version 2 carry no facing flag, so those enemies start with
                // startsRight false.
                if (version >= 2)
                {
                    r.startsRight = read.ReadBoolean();
                }
            }
            return r;
        }

        /// <summary>
        /// Write this object to a file, in the current object's format.
        /// </summary>
        public override void Write(BinaryWriter write)
        {
            // Whole-pixel positions; any fraction is dropped on save.
            write.Write((int)position.X);
            write.Write((int)position.Y);
            write.Write((int)type);
            write.Write(startsRight);
        }
    }
}
