/*
 * Keeps one shared list of lights for the game, with calls to add, clear and sort them and to read
 * each light's data by index. Sorting goes through Light.CompareTo, so lights are ordered by
 * efficacy around the camera center as it is at the time of the sort. The index getters return
 * zero, black or a zero falloff for an index at or past the count, rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorreLio
{
    static class LightManager
    {
        public static List<Light> lights;

        private static GraphicsDevice device;

        /// <summary>
        /// The list is created here, so AddLight and the getters work even if Init has not been
        /// called.
        /// </summary>
        static LightManager()
        {
            lights = new List<Light>();
        }

        public static void Init(GraphicsDevice device)
        {
            LightManager.device = device;
        }

        public static Light AddLight(Vector3 position, Color color, float falloffRadius)
        {
            Light ret = new Light(position, color, falloffRadius);
            lights.Add(ret);
            return ret;
        }

        public static int GetLightCount()
        {
            return lights.Count;
        }

        public static void ClearLights()
        {
            lights.Clear();
        }

        public static void SortLightsByEfficacy()
        {
            // The sort is ascending, so after it the most effective lights sit at the end of the
            // list and lights that score negative infinity sit at the start.
            lights.Sort();
        }

        public static Vector3 GetLightScreenPosition(int light)
        {
            // Subtracting the camera's Left and Top moves X and Y into screen space; Z passes
            // through unchanged.
            if (light < lights.Count)
                return lights[light].position - new Vector3(Global.gameState.camera.Left, Global.gameState.camera.Top, 0);
            else
                return Vector3.Zero;
        }

        public static Vector3 GetLightPlayerPosition(int light)
        {
            // X and Y become offsets from the player's position, while Z stays as the light's own
            // depth.
            if (light < lights.Count)
                return new Vector3(lights[light].position.X - Global.gameState.player.position.X, lights[light].position.Y - Global.gameState.player.position.Y, lights[light].position.Z);
            else
                return Vector3.Zero;
        }

        public static Vector3 GetLightPosition(int light)
        {
            if (light < lights.Count)
                return lights[light].position;
            else
                return Vector3.Zero;
        }

        public static Color GetLightColor(int light)
        {
            if (light < lights.Count)
                return lights[light].GetColor();
            else
                return Color.Black;
        }

        public static float GetLightFalloff(int light)
        {
            if (light < lights.Count)
                return lights[light].falloffRadius;
            else
                return 0;
        }

    }
}
