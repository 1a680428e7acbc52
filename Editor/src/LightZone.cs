/*
 * Tile-shaped light zone that can serve as a button target. Its saved index thisN is taken from
 * SaveAide on save, stored in MapLoader.LightZone, and read back on load.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Editor
{
    class LightZone : ShapeObject, ButtonTarget
    {
        public int thisN;
        /// <summary>
        /// Satisfies ButtonTarget by exposing the index that was last extracted or loaded.
        /// </summary>
        public int GetThisN() { return thisN; }

        public LightZone(Vector2 position)
            : base(position)
        {

        }

        public LightZone(MapLoader.MapObject obj)
            : this(obj.position)
        {
            MapLoader.LightZone zone = (MapLoader.LightZone)obj;
            thisN = zone.thisN;
            shape = zone.shape;
            // Rebuilds the loaded shape's tilesets from their saved indices.
            shape.LoadTilesetsFromIndex();
        }

        public override MapLoader.MapObject GetLoaderObject()
        {
            MapLoader.LightZone zone = new MapLoader.LightZone(new Vector2(this.Position.X, this.Position.Y));
            zone.thisN = thisN;
            zone.shape = shape;
            return zone;
        }

        public override void Draw(SpriteBatch batch)
        {
            base.Draw(batch);
            // Draws a faint blue wash over the zone's footprint, on top of its tiles.
            DrawOutline(batch, new Color(0f, 0f, 1f, 0.3f));
        }

        public override void ExtractReferences()
        {
            // Needs to run before GetLoaderObject, which copies thisN as it stands.
            thisN = SaveAide.GetIndex(this);
        }


    }
}
