/*
 * Base for map objects whose footprint is a TileGroup of individual tiles rather than a plain
 * rectangle. Position, hit testing, outlines and drawing all come from the shape and its bounds.
 * Move keeps the base rectangle and the shape in step.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tilesets;

namespace Editor
{
    abstract class ShapeObject : MapObject
    {
        public override Rectangle Position { get { return shape.bounds; } }
        /// <summary>
        /// No half-tile offset, unlike the base class: bounds (2,3,4,2) have center (4,4), which
        /// gives (256,256).
        /// </summary>
        public override Vector2 PixelCenter { get { return new Vector2(shape.bounds.Center.X * 64, shape.bounds.Center.Y * 64); } }
        public TileGroup shape;

        public bool HasTiles()
        {
            return !shape.IsEmpty;
        }

        public ShapeObject(Vector2 position)
            : base((int)position.X, (int)position.Y, 1, 1)
        {
            // Every shape object starts as a 1x1 group that uses the "moving platform" tileset;
            // GetObject then places the first tile with the tileset that fits the object.
            shape = new TileGroup(new Vector2(1f, 1f), false, true, Global.TILESIZEX, Global.TILESIZEY, TilesetManager.GetTileset("moving platform"));
        }

        public override void DrawOutline(SpriteBatch batch, Color color)
        {
            shape.DrawOutline(batch, color);
            // Also draws a green box inset by one pixel around the whole bounds, whatever color is
            // requested for the tiles.
            HollowBox.DrawHollowBox(batch, new Rectangle(Position.X * 64 + 1, Position.Y * 64 + 1, shape.bounds.Width * 64 - 2, shape.bounds.Height * 64 - 2), new Color(0f, 1f, 0f));
        }

        public override bool Contains(Point point)
        {
            // Converts the map point to the shape's local coordinates: a click at (7,5) on a shape
            // at (5,4) tests local point (2,1).
            return shape.Contains(new Point(point.X - Position.X, point.Y - Position.Y));
        }

        public override void Draw(SpriteBatch batch)
        {
            shape.Draw(batch, new Vector2(Position.X * 64, Position.Y * 64), 1f);
        }

        public override void Move(Vector2 newPosition)
        {
            position.X = (int)newPosition.X;
            position.Y = (int)newPosition.Y;
            shape.SetPosition(newPosition);
        }

        public void CropToContent()
        {
            shape.CropToContent();
        }
    }
}
