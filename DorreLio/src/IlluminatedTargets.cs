/*
 * Turns a tile group marking a target into a list of map tile coordinates and switches those
 * illuminated tiles through the current map's IlluminatedTiles. reset forces every listed tile on,
 * while setOn and setOff each flip every listed tile's current state. A second small class pairs a
 * moving platform with one tile rectangle on it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Tilesets;

namespace DorreLio
{
    class IlluminatedTarget : Target
    {
        private List<Vector2> coordList;    // store the coordinates of the targets in the TileGroup

        /// <summary>
        /// Keeps only cells with a tile whose tilesetIndex is above zero, adding bounds.X/Y so
        /// coordinates are map tiles rather than positions inside the group.
        /// </summary>
        public IlluminatedTarget(TileGroup targetArea)
        {
            coordList = new List<Vector2>();
            for (int x = 0; x < targetArea.bounds.Width; x++)
            {
                for (int y = 0; y < targetArea.bounds.Height; y++)
                {
                    if (targetArea.tiles[x][y] != null && targetArea.tiles[x][y].tilesetIndex > 0) //if it actually has a tile
                    {
                        coordList.Add(new Vector2(x + targetArea.bounds.X, y + targetArea.bounds.Y));
                    }
                }
            }
        }

        public void reset()
        {
            Global.gameState.level.currentMap.illuminatedTiles.turnTilesOn(coordList);
        }

        public void setOn()
        {
            Global.gameState.level.currentMap.illuminatedTiles.toggleTiles(coordList);
        }

        public void setOff()
        {
            Global.gameState.level.currentMap.illuminatedTiles.toggleTiles(coordList);
        }

        public void bounce()
        {
        }
    }

    class IllumMovingPlatTuple
    {
        public MovingPlatform mp;
        /// <summary>
        /// Pixel rectangle of one tile relative to the platform's own origin, not the world;
        /// callers offset it by the platform position when they need world space.
        /// </summary>
        public Rectangle rect;

        public IllumMovingPlatTuple(ref MovingPlatform mp, Rectangle rect)
        {
            this.mp = mp;
            this.rect = rect;
        }
    }
}
