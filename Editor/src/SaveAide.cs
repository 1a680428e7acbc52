/*
 * Assigns numbers to waypoints and button targets so that objects can write their links as
 * integers while saving. SaveMapNative clears both tables and fills them with numbers starting at
 * 1. GetIndex returns 0 for a null or unnumbered object, so 0 stands for a missing link.
 */
using System.Collections.Generic;

namespace Editor
{
    /** Helper class used to determine an index associated with an object when saving a map. */
    static class SaveAide
    {
        public static Dictionary<MovingPlatformWaypoint, int> waypoints;
        public static Dictionary<ButtonTarget, int> targets;
        static SaveAide()
        {
            waypoints = new Dictionary<MovingPlatformWaypoint, int>();
            targets = new Dictionary<ButtonTarget, int>();
        }
        public static int GetIndex(MovingPlatformWaypoint wp)
        {
            int index;
            if (wp != null && waypoints.TryGetValue(wp, out index))
                return index;
            return 0;
        }
        public static int GetIndex(ButtonTarget targ)
        {
            int index;
            if (targ != null && targets.TryGetValue(targ, out index))
                return index;
            return 0;
        }
        public static void Clear()
        {
            waypoints.Clear();
            targets.Clear();
        }
    }
}
