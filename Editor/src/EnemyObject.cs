/*
 * Enemy placement whose tile footprint depends on its type. The type and the facing flag are
 * copied to and from MapLoader.EnemyObject.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Editor
{
    class EnemyObject : MapObject
    {
        public bool startsRight;
        public MapLoader.EnemyType type;

        /// <summary>
        /// Gives the footprint in tiles: a Pacer is 2 wide and 1 high, and every other type,
        /// including any value not listed, is 1x1.
        /// </summary>
        public static Vector2 EnemySize(MapLoader.EnemyType type)
        {
            switch (type)
            {
                case MapLoader.EnemyType.Climber:
                case MapLoader.EnemyType.Walker:
                case MapLoader.EnemyType.Flyer:
                    return new Vector2(1f, 1f);
                case MapLoader.EnemyType.Pacer:
                    return new Vector2(2f, 1f);
                default:
                    return new Vector2(1f, 1f);
            }
        }

        public EnemyObject(Vector2 position, MapLoader.EnemyType type)
            : base((int)position.X, (int)position.Y, (int)EnemySize(type).X, (int)EnemySize(type).Y)
        {
            this.type = type;
        }

        public EnemyObject(MapLoader.MapObject obj)
            : this(obj.position, ((MapLoader.EnemyObject)obj).type)
        {
            startsRight = ((MapLoader.EnemyObject)obj).startsRight;
        }

        /// <summary>
        /// Overrides the base Draw, which would center the image and align its bottom with the
        /// footprint; here the image is drawn from the footprint's top-left corner at its natural
        /// size.
        /// </summary>
        public override void Draw(SpriteBatch batch)
        {
            SpriteEffects effects = SpriteEffects.None;
            // When startsRight is set, the sprite is mirrored horizontally; otherwise it is drawn
            // as the image is stored.
            if (startsRight)
            {
                effects = SpriteEffects.FlipHorizontally;
            }

            Texture2D image = ThemeManager.GetImage(this);
            batch.Draw(image, new Rectangle(position.X * 64, position.Y * 64, image.Width, image.Height), null, Color.White, 0f, Vector2.Zero, effects,
                1f);
        }

        public override MapLoader.MapObject GetLoaderObject()
        {
            return new MapLoader.EnemyObject(new Vector2(Position.X, Position.Y), type) { 
                            startsRight = this.startsRight,
            };
        }
    }
}
