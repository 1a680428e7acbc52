/*
 * Holds two process-wide tables, keyed by int, of platform waypoints and targets; the static
 * constructor creates them empty, and Clear empties both without replacing the dictionary objects,
 * so references held elsewhere stay valid.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DorreLio
{
    static class LoadAide
    {
        public static Dictionary<int, PlatformWaypoint> waypoints;
        public static Dictionary<int, Target> targets;

        static LoadAide()
        {
            waypoints = new Dictionary<int, PlatformWaypoint>();
            targets = new Dictionary<int, Target>();
        }

        public static void Clear()
        {
            waypoints.Clear();
            targets.Clear();
        }
    }
}
