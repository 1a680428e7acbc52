/*
 * Node in a moving platform's path; each waypoint links to the next one and carries the speed
 * toward it. Saved indices thisN and nextN replace the links on disk, and SettleReferences and
 * ExtractReferences convert between the two. In the file, a negative velocity encodes the warps
 * flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Editor
{
    class MovingPlatformWaypoint : MapObject
    {
        public MovingPlatformWaypoint next;
        public int nextN;
        public int thisN;
        /// <summary>
        /// New waypoints start at 150; loaded ones take the stored value.
        /// </summary>
        public int velocity = 150;
        public bool warps;

        public override int RemoveOrphans()
        {
            // Drops only the outgoing link and reports 1 when it does so.
            if (Global.gameProperties.map.IsOrphan(next))
            {
                next = null;
                return 1;
            }
            return 0;
        }

        public MovingPlatformWaypoint(Vector2 position)
            : base((int)position.X, (int)position.Y, 1, 1)
        { }

        public MovingPlatformWaypoint(MapLoader.MapObject obj)
            : this(obj.position)
        {
            MapLoader.MovingPlatformWaypoint mp = (MapLoader.MovingPlatformWaypoint)obj;
            this.nextN = mp.nextN;
            this.thisN = mp.thisN;
            this.velocity = mp.velocity;
            // Any negative stored velocity becomes warps = true with velocity 0, and
            // GetLoaderObject writes -1 back, so a stored -5 is saved again as -1.
            if (velocity < 0)
            {
                velocity = 0;
                warps = true;
            }
        }

        public override void Draw(SpriteBatch batch)
        {
            Texture2D image = ThemeManager.GetImage(this);
            // Unlike the base class, the image is centered on the tile's center, for example at
            // (224,288) for tile (3,4).
            batch.Draw(
                image,
                new Vector2((position.X + 0.5f) * 64, (position.Y + 0.5f) * 64),
                null,
                Color.White,
                0f,
                new Vector2(image.Width / 2, image.Height / 2),
                1f,
                SpriteEffects.None,
                1f);
        }
        public override void DrawSelected(SpriteBatch batch)
        {
            if (next != null)
            {
                // The next waypoint is outlined in red before the waypoint's own green outline.
                next.DrawOutline(batch, new Color(1f, 0f, 0f, 0.5f));
            }
            base.DrawSelected(batch);
        }

        public override void SettleReferences()
        {
            next = LoadAide.GetWaypoint(nextN);
        }

        public override void ExtractReferences()
        {
            // With no next, nextN is 0, which no waypoint uses.
            nextN = SaveAide.GetIndex(next);
            thisN = SaveAide.GetIndex(this);
        }

        public override MapLoader.MapObject GetLoaderObject()
        {
            MapLoader.MovingPlatformWaypoint wp = new MapLoader.MovingPlatformWaypoint(new Vector2(this.Position.X, this.Position.Y));
            wp.nextN = this.nextN;
            wp.thisN = this.thisN;
            // Warps takes precedence, so any velocity value kept alongside it is not saved.
            if (warps)
            {
                wp.velocity = -1;
            }
            else
            {
                wp.velocity = velocity;
            }
            return wp;
        }
    }
}
