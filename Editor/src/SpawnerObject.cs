/*
 * Editor-side enemy spawner that copies its enemy type, spawn interval, child limit, starting
 * direction and an index number to and from the loader's spawner object. ExtractReferences
 * refreshes the index from SaveAide, and GetThisN exposes it.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Editor
{
    class SpawnerObject : MapObject, ButtonTarget
    {
        public MapLoader.EnemyType type;
        int thisN;
        public int GetThisN()
        {
            return thisN;
        }
        public float interval;
        /// <summary>
        /// A spawner made directly starts with a limit of one child, and loading overwrites it.
        /// </summary>
        public int maxChildren = 1;
        public bool startsLeft;
        public SpawnerObject(Vector2 position, MapLoader.EnemyType type)
            : base((int)position.X, (int)position.Y, 1, 1)
        {
            this.type = type;
        }
        public SpawnerObject(MapLoader.MapObject obj)
            : this(obj.position, ((MapLoader.SpawnerObject)obj).type)
        {
            thisN = ((MapLoader.SpawnerObject)obj).thisN;
            interval = ((MapLoader.SpawnerObject)obj).interval;
            maxChildren = ((MapLoader.SpawnerObject)obj).maxChildren;
            startsLeft = ((MapLoader.SpawnerObject)obj).startsLeft;
        }
        public override MapLoader.MapObject GetLoaderObject()
        {
            MapLoader.SpawnerObject result = new MapLoader.SpawnerObject(new Vector2(Position.X, Position.Y), type);
            result.thisN = thisN;
            result.interval = interval;
            result.maxChildren = maxChildren;
            result.startsLeft = startsLeft;
            return result;
        }
        public override void ExtractReferences()
        {
            // GetLoaderObject copies thisN as stored, so the exported index is only current if
            // this has run first.
            thisN = SaveAide.GetIndex(this);
        }
    }
}
