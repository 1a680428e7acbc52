/*
 * Turns the numbers stored in a map file back into waypoint and button-target objects while
 * loading. Map.LoadMapNative clears both tables, fills them from each loaded object's own number,
 * then calls SettleReferences on every object. Looking up a number that no object has returns null
 * instead of throwing.
 */
using System.Collections.Generic;

namespace Editor
{
    /** Helper class used to determine an object associated with an index when loading a map. */
    static class LoadAide
    {
        public static Dictionary<int, MovingPlatformWaypoint> waypoints;
        public static Dictionary<int, ButtonTarget> targets;
        static LoadAide()
        {
            waypoints = new Dictionary<int, MovingPlatformWaypoint>();
            targets = new Dictionary<int, ButtonTarget>();
        }
        public static MovingPlatformWaypoint GetWaypoint(int index)
        {
            MovingPlatformWaypoint result;
            if (waypoints.TryGetValue(index, out result))
                return result;
            return null;
        }
        public static ButtonTarget GetTarget(int index)
        {
            ButtonTarget result;
            if (targets.TryGetValue(index, out result))
                return result;
            return null;
        }
        public static void Clear()
        {
            waypoints.Clear();
            targets.Clear();
        }
    }
}
