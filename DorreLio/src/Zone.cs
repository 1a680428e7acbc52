/*
 * Represents one overworld zone that covers an inclusive range, startIndex to endIndex, of
 * ZoneManager.progression levels. When the range is non-empty, the constructor builds a
 * left-justified CustomMenu: item 0 is a fixed entry from string 58, and then there is one item
 * per level, spaced LINEHEIGHT apart, with quarter 4 using a second column and a 40-pixel downward
 * shift. updateLocks copies each level's unlocked flag onto its menu item and derives the zone's
 * locked state. A zone whose start is past its end has no menu, an empty level list and no
 * unlocked levels.
 */
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Talmevik;

namespace DorreLio
{
    class Zone
    {
        /// <summary>
        /// Vertical spacing in pixels between level entries in the zone's menu.
        /// </summary>
        public const int LINEHEIGHT = 25;

        public Vector2 position;
        public int nameId;
        public string overrideName;
        /// <summary>
        /// A non-empty overrideName takes precedence over the profile string for nameId.
        /// </summary>
        public string name
        {
            get
            {
                if (!string.IsNullOrEmpty(overrideName))
                    return overrideName;
                return Profile.GetLevelString(nameId);
            }
        }
        
        public CustomMenu selectLevel { get; private set; }

        public int thisIndex;
        public int startIndex; // first level (inclusive)
        public int endIndex; // last level (inclusive)

        /// <summary>
        /// Inclusive count: for example, levels 3 to 7 give 5; an empty range gives zero or less.
        /// </summary>
        public int LevelCount { get { return endIndex - startIndex + 1; } }
        public bool locked = true;
        /// <summary>
        /// Quarter 4 selects the special layout in the constructor.
        /// </summary>
        public readonly int quarter = -1;

        public Zone(Vector2 position, int name, int startIndex, int endIndex, int quarter)
        {
            this.position = position;
            this.nameId = name;
            this.quarter = quarter;
            this.startIndex = startIndex;
            this.endIndex = endIndex;

            bool special = (quarter == 4);

            if (startIndex <= endIndex)
            {
                // One slot more than the level count, because slot 0 holds the fixed entry; level
                // offset i therefore maps to menu item i + 1, as updateLocks relies on.
                CursorSpot[] items = new CursorSpot[LevelCount+1];
                int addCard = 0;

                items[addCard] = new CursorSpot(new Vector2(GameScreens.Overworld.menuLeft[special?1:0] - 20, 200 + (special?40:0)), Global.gameProperties.overworldfont.MeasureString(Profile.GetString(58)) + new Vector2(20, 0));
                ++addCard;

                for (int i = 0; i < LevelCount; i++)
                {
                    Vector2 size = Global.gameProperties.overworldfont.MeasureString(ZoneManager.progression[i + startIndex].name);
                    // Example: the third level (i = 2) sits at y = 235 + 2 × 25 = 285, or 325 in
                    // the special layout; x is the chosen menuLeft column minus 20, and the hit
                    // size is the text width plus 20.
                    items[addCard] = new CursorSpot(new Vector2(GameScreens.Overworld.menuLeft[special ? 1 : 0] - 20, 235 + (special ? 40 : 0) + i * LINEHEIGHT), size + new Vector2(20, 0));
                    ++addCard;
                }

                // The menu starts with its cursor on item 0.
                selectLevel = new CustomMenu(null, Global.gameProperties.content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ui/fancyarrow"), items, 0);
                selectLevel.justify = CustomMenu.Justify.LEFT;
                selectLevel.justifySize = -4;
                selectLevel.SetCursorSpot(0);
            }
        }

        public List<ZoneLevel> getLevels()
        {
            // Returns the levels as a new list that covers the inclusive range; a reversed range
            // gives an empty list instead of an invalid GetRange count.
            if (startIndex <= endIndex)
                return ZoneManager.progression.GetRange(startIndex, (endIndex - startIndex + 1));
            return new List<ZoneLevel>();
        }

        public void updateLocks()
        {
            if (HasLevels)
            {
                // The zone stays locked unless any level in the range is unlocked.
                locked = true;
                // Menu item i + 1 follows each level's own unlocked flag, so the zone ends up
                // unlocked if at least one of its levels is unlocked.
                for (int i = 0; i < endIndex - startIndex + 1; i++)
                {
                    if (ZoneManager.progression[i + startIndex].unlocked)
                    {
                        locked = false;
                        selectLevel.setControlLock(i + 1, false);
                    }
                    else
                        selectLevel.setControlLock(i + 1, true);
                }
            }
        }

        public bool HasLevels { get { return (startIndex <= endIndex); } }

        /// <summary>
        /// Read-only version of the check in updateLocks: it changes neither locked nor the menu.
        /// </summary>
        public bool hasUnlocked()
        {
            if (startIndex > endIndex)
                return false;
            for (int i = startIndex; i <= endIndex; ++i)
            {
                if (ZoneManager.progression[i].unlocked)
                    return true;
            }
            return false;
        }
    }
}
