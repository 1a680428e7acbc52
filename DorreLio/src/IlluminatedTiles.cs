/*
 * Tracks which illuminated tiles are lit, on the static map and on moving platforms, and uses them
 * to cut away flashed light. Lit and unlit tiles live in separate on and off dictionaries keyed by
 * tile coordinate, and switching moves an entry between them while swapping the tile's tileset
 * between "light" and "light unlit". The collision methods test only the "on" dictionaries. They
 * clear flashed tiles or drop flashed platforms that touch a lit tile. Moving-platform rectangles
 * are stored relative to their platform and shifted into world space only for the length of a
 * check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Tilesets;
using Talmevik;

namespace DorreLio
{
    class IlluminatedTiles
    {
        /// <summary>
        /// Static illuminated tiles: key is the tile coordinate, value its 64-pixel world
        /// rectangle. A coordinate is in at most one of the two at a time.
        /// </summary>
        private Dictionary<Vector2, Rectangle> onList, offList;
        /// <summary>
        /// Values hold platform-local rectangles, so any collision test must first offset them by
        /// the platform's position.
        /// </summary>
        private Dictionary<Vector2, IllumMovingPlatTuple> onIlluminatedMP, offIlluminatedMP;   // onIlluminatedMP contains the ones that are currently on, offIlluminatedMP contains the ones that are currently off
        /// <summary>
        /// One flag per map tile, sized to the map and cleared by resetEatenTiles.
        /// </summary>
        private bool[,] eatenTiles;

        /// <summary>
        /// Applies only to static tiles; moving-platform tiles clear a flashed tile on any
        /// intersection.
        /// </summary>
        private int overlapThreshold = 12;  // threshold number of pixels to overlap before a flashed tile is removed

        public IlluminatedTiles(ref Map map)
        {
            //initialize onList with the illuminated tiles in the map
            onList = new Dictionary<Vector2, Rectangle>();
            for (int x = 0; x < map.width; x++)
            {
                for (int y = 0; y < map.height; y++)
                {
                    // Every illuminated tile starts in onList, so the level begins with all lights
                    // lit.
                    if (map.tiles[x, y] != null && map.tiles[x, y].tileset != null && map.tiles[x, y].tileset.illuminates) // if illuminated tileset
                    {
                        // create a rectangle with the illum tile's size
                        Rectangle rect = new Rectangle(x * 64, y * 64, 64, 64);
                        onList.Add(new Vector2(x, y), rect);

                    }
                }
            }
            offList = new Dictionary<Vector2, Rectangle>(onList.Count);

            // same thing with moving platforms
            onIlluminatedMP = new Dictionary<Vector2, IllumMovingPlatTuple>();
            offIlluminatedMP = new Dictionary<Vector2, IllumMovingPlatTuple>();
            for (int i = 0; i < map.movingPlatforms.Count; i++)
            {
                MovingPlatform mp = map.movingPlatforms[i];
                for (int x = 0; x < mp.shape.tiles.Length; x++)
                {
                    for (int y = 0; y < mp.shape.tiles[x].Length; y++)
                    {
                        if (mp.shape.tiles[x][y].tileset != null && mp.shape.tiles[x][y].tileset.illuminates)    // if illuminated tileset
                        {
                            // Key uses float division of the platform position, so it is a whole
                            // tile coordinate only when the platform sits on a 64-pixel boundary;
                            // the rectangle is the tile's offset inside the platform shape.
                            onIlluminatedMP.Add(new Vector2(mp.position.X / 64 + x, mp.position.Y / 64 + y), new IllumMovingPlatTuple(ref mp, new Rectangle(x * 64, y * 64, 64, 64)));
                        }
                    }
                }
            }

            eatenTiles = new bool[map.width, map.height];
            resetEatenTiles();
        }

        public bool isEaten(int x, int y)
        {
            // No bounds check; x and y must lie within the map size, or the array access throws.
            return eatenTiles[x, y];
        }

        public bool hasTilesOn()
        {
            // True if at least one static or moving illuminated tile is lit.
            return ((onList.Count > 0) || onIlluminatedMP.Count > 0);
        }

        public void checkForShadowCollision(ref TileGroup flashedTiles)
        {
            // non-moving tiles
            foreach (Rectangle illumRect in onList.Values)
            {
                // check all tiles in light area to see which ones are inside the illum tiles
                for (int x = 0; x < flashedTiles.Width; x++)
                {
                    for (int y = 0; y < flashedTiles.Height; y++)
                    {
                        if (flashedTiles.GetTileLocal(x, y) != null && flashedTiles.GetTileLocal(x, y).tileset != null) // if it has a tileset
                        {
                            // World rectangle of the flashed cell, built from its local index and
                            // the group's pixel position.
                            Rectangle bigRect = new Rectangle(x * 64 + (int)(flashedTiles.position.X), y * 64 + (int)(flashedTiles.position.Y), 64, 64);
                            if (bigRect.Intersects(illumRect))
                            {
                                Rectangle overlap = Rectangle.Intersect(bigRect, illumRect);
                                // Overlap must exceed 12 px on both axes, e.g. a flashed cell at x
                                // = 100 against a lit tile spanning 64–128 overlaps by 28 px wide
                                // and is cleared only if the height overlap is also over 12.
                                if (overlap.Width > overlapThreshold && overlap.Height > overlapThreshold)
                                {
                                    // Replaces the cell with an empty tile rather than removing
                                    // it, keeping the group's dimensions intact.
                                    flashedTiles.SetTileLocal(x, y, new Tile(null));
                                }
                            }
                        }
                    }
                }
            }

            // moving platforms
            foreach (IllumMovingPlatTuple tuple in onIlluminatedMP.Values)
            {
                // Shifts the stored local rectangle into world space; it must be shifted back
                // after the loop or later calls would drift.
                tuple.rect.Offset((int)(tuple.mp.position.X), (int)(tuple.mp.position.Y));

                // check all tiles in light area to see which ones are inside the illum tiles
                for (int x = 0; x < flashedTiles.Width; x++)
                {
                    for (int y = 0; y < flashedTiles.Height; y++)
                    {
                        if (flashedTiles.GetTileLocal(x, y) != null && flashedTiles.GetTileLocal(x, y).tileset != null) // if it has a tileset
                        {
                            Rectangle bigRect = new Rectangle(x * 64 + (int)(flashedTiles.position.X), y * 64 + (int)(flashedTiles.position.Y), 64, 64);
                            if (bigRect.Intersects(tuple.rect))
                            {
                                flashedTiles.SetTileLocal(x, y, new Tile(null));
                            }
                        }
                    }
                }
                // Undoes the offset above, so the stored rectangle stays platform-local for the
                // next call.
                tuple.rect.Offset((int)(-tuple.mp.position.X), (int)(-tuple.mp.position.Y));
            }
        }

        // removes any flashed platforms that are hitting an illuminated tile
        public void removeFlashedPlatforms(List<FlashedPlatform> flashedPlatforms)
        {
            // Moves every lit platform rectangle into world space up front, because each flashed
            // platform is tested against all of them.
            foreach (IllumMovingPlatTuple tuple in onIlluminatedMP.Values)
            {
                tuple.rect.Offset((int)(tuple.mp.position.X), (int)(tuple.mp.position.Y));
            }

            List<FlashedPlatform> platformsToRemove = new List<FlashedPlatform>();
            foreach (FlashedPlatform fp in flashedPlatforms)
            {
                // A flashed platform is dropped on any intersection with a lit tile, without the
                // overlap threshold used for flashed tiles.
                Rectangle platformRect = new Rectangle(fp.rect.X, fp.rect.Y, fp.rect.Width, fp.rect.Height);
                bool foundCollision = false;
                // Stops at the first hit so a platform is queued for removal only once.
                for (int i = 0; i < onList.Values.Count && !foundCollision; i++)    // check collision with non-moving tiles
                {
                    if (platformRect.Intersects(onList.Values.ElementAt(i)))
                    {
                        platformsToRemove.Add(fp);
                        foundCollision = true;
                    }
                }

                if (!foundCollision)
                {
                    for (int i = 0; i < onIlluminatedMP.Values.Count && !foundCollision; i++)   // check collision with moving tiles
                    {
                        if (platformRect.Intersects(onIlluminatedMP.Values.ElementAt(i).rect))
                        {
                            platformsToRemove.Add(fp);
                            foundCollision = true;
                        }
                    }
                }
            }

            // Restores the local rectangles before returning; skipping this would leave them
            // offset on the next call.
            foreach (IllumMovingPlatTuple tuple in onIlluminatedMP.Values)
            {
                tuple.rect.Offset((int)(-tuple.mp.position.X), (int)(-tuple.mp.position.Y));
            }

            // Removal is deferred to here because the list cannot be changed while the foreach
            // above is enumerating it.
            foreach (FlashedPlatform p in platformsToRemove)
            {
                flashedPlatforms.Remove(p);
            }
        }

        public void resetEatenTiles()
        {
            for (int x = 0; x < eatenTiles.GetLength(0); x++)
            {
                for (int y = 0; y < eatenTiles.GetLength(1); y++)
                {
                    eatenTiles[x, y] = false;
                }
            }
        }

        // given a target's coordinate list, turn all the tiles on
        public void turnTilesOn(List<Vector2> coordList)
        {

            foreach (Vector2 coord in coordList)
            {
                Rectangle illumRect;
                // TryGetValue leaves the default rectangle (all zero, equal to Rectangle.Empty)
                // when the key is absent, which is how a miss is detected below.
                offList.TryGetValue(coord, out illumRect);

                if (illumRect.Equals(Rectangle.Empty))  // if not found in off list
                {
                    IllumMovingPlatTuple tuple;
                    offIlluminatedMP.TryGetValue(coord, out tuple);
                    // Coordinates that are already lit, or in neither off dictionary, are skipped
                    // without error, so calling this on an all-lit target changes nothing.
                    if (tuple != null)  // means it was found in the offIllumMP list
                    {
                        offIlluminatedMP.Remove(coord);
                        onIlluminatedMP.Add(coord, tuple);
                        // rect.Left / 64 and rect.Top / 64 recover the tile's column and row
                        // within the platform shape from its local pixel rectangle.
                        tuple.mp.shape.tiles[tuple.rect.Left / 64][tuple.rect.Top / 64].tileset = TilesetManager.GetTileset("light");
                    }
                }
                else
                {
                    offList.Remove(coord);
                    onList.Add(coord, illumRect);
                    Global.gameState.level.currentMap.tiles[(int)coord.X, (int)coord.Y].tileset = TilesetManager.GetTileset("light");
                }
            }
        }

        // takes in a target's coordinate list, and for each key in the coordList, toggles it on the correct list
        public void toggleTiles(List<Vector2> coordList)
        {
            // Set per direction so each sound plays at most once per call, however many tiles
            // changed.
            bool tilesTurnedOn = false, tilesTurnedOff = false;

            foreach (Vector2 coord in coordList)
            {
                Rectangle illumRect;
                // True when the coordinate was found in an off dictionary, meaning it is about to
                // be switched on.
                bool movPlat = false;

                offList.TryGetValue(coord, out illumRect);
                // Lookup order is offList, then onList, then the two moving-platform dictionaries;
                // the first hit decides which branch runs.
                if (illumRect.Equals(Rectangle.Empty)) // if not found in off list
                {
                    onList.TryGetValue(coord, out illumRect);
                }
                else
                {
                    movPlat = true;

                }

                if (illumRect.Equals(Rectangle.Empty)) // if not found in onList
                {
                    IllumMovingPlatTuple tuple;
                    offIlluminatedMP.TryGetValue(coord, out tuple);
                    if (tuple == null)
                    {
                        onIlluminatedMP.TryGetValue(coord, out tuple);
                    }
                    else
                    {
                        movPlat = true;
                    }

                    // A coordinate in none of the four dictionaries throws; tiles earlier in the
                    // list have already been switched by then and no sound plays.
                    if (tuple == null)
                    {
                        // only happens if a target was placed outside of an illuminated tile
                        throw new ArgumentException("Coordinate (" + coord.X + ", " + coord.Y + ") is not found on the illuminated map!");
                    }

                    // Here movPlat was set only by the offIlluminatedMP hit, since reaching this
                    // branch means both static lookups missed.
                    if (movPlat) // if found on the off illum moving platforms list
                    {
                        offIlluminatedMP.Remove(coord);
                        onIlluminatedMP.Add(coord, tuple);
                        tuple.mp.shape.tiles[tuple.rect.Left / 64][tuple.rect.Top / 64].tileset = TilesetManager.GetTileset("light");
                        tilesTurnedOn = true;
                    }
                    else
                    {
                        onIlluminatedMP.Remove(coord);
                        offIlluminatedMP.Add(coord, tuple);
                        tuple.mp.shape.tiles[tuple.rect.Left / 64][tuple.rect.Top / 64].tileset = TilesetManager.GetTileset("light unlit");
                        tilesTurnedOff = true;
                    }
                }
                else if (movPlat) // if this one was found in the off list
                {
                    offList.Remove(coord);
                    onList.Add(coord, illumRect);
                    Global.gameState.level.currentMap.tiles[(int)coord.X, (int)coord.Y].tileset = TilesetManager.GetTileset("light");
                    tilesTurnedOn = true;
                }
                else
                {
                    // A hit in onList: the static tile goes dark, so collision checks stop seeing
                    // it.
                    onList.Remove(coord);
                    offList.Add(coord, illumRect);
                    Global.gameState.level.currentMap.tiles[(int)coord.X, (int)coord.Y].tileset = TilesetManager.GetTileset("light unlit");
                    tilesTurnedOff = true;
                }
            }

            // Both sounds can play in one call when a target's list mixes lit and unlit tiles.
            if (tilesTurnedOff)
                MusicManager.PlaySound("Lights Off");
            if (tilesTurnedOn)
                MusicManager.PlaySound("Lights On");
        }
    }
}
