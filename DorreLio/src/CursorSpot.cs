/*
 * Describes one selectable menu entry: where the cursor sits for it, an optional integer value
 * kept between a minimum and maximum by either wrapping or clamping, a lock flag that blocks
 * selection, and a size that sets the cursor's drawn width and height.
 */
using Microsoft.Xna.Framework;

namespace DorreLio
{
    class CursorSpot
    {
        public Vector2 position;
        public int value;
        public int valueMax; //required if using a value
        public int valueMin;
        public bool valueWrap;
        public bool hasValue;
        public bool locked;
        public Vector2 size; //for clicking with mouse

        public CursorSpot(Vector2 position)
        {
            this.position = position;
            hasValue = false;
            locked = false;
            size = Vector2.Zero;
        }

        /// <summary>
        /// Spots that carry a value start at the maximum, so a caller that wants another starting
        /// value overwrites it after construction, as the options screen does through
        /// setControlValue.
        /// </summary>
        public CursorSpot(Vector2 position, int max, int min, bool wrap) : this(position)
        {
            hasValue = true;
            value = max;
            valueMax = max;
            valueMin = min;
            valueWrap = wrap;
        }

        public CursorSpot(Vector2 position, int max, int min, bool wrap, Vector2 size) : this(position, max, min, wrap)
        {
            this.size = size;
        }
        public CursorSpot(Vector2 position, Vector2 size)
            : this(position)
        {
            this.size = size;
        }
    }
}
