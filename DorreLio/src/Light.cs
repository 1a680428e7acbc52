/*
 * Models a point light by position, color, falloff radius and intensity, and ranks lights by how
 * much they are likely to matter to the current view. GetEfficacy turns a light into a score, and
 * CompareTo compares those scores at the camera's current center, so sorting a list of lights
 * orders them from least to most effective.
 */
using System;
using Microsoft.Xna.Framework;

namespace DorreLio
{
    class Light : IComparable<Light>
    {
        public Vector3 position;
        public Color color;
        public float falloffRadius;
        public float intensity = 1;

        public Light(Vector3 position, Color color, float falloffRadius)
        {
            this.position = position;
            this.color = color;
            this.falloffRadius = falloffRadius;
        }

        public Color GetColor()
        {
            // Scales each channel by intensity, clamped to 255; alpha is not taken from color.
            return new Color((int)(color.R * intensity), (int)(color.G * intensity), (int)(color.B * intensity));
        }

        /// <summary>
        /// z is how far the falloff radius reaches past the light's depth, and a light at least as
        /// deep as its radius scores negative infinity; otherwise nearness to the camera center in
        /// X and Y is added to sqrt(z*(radius+z)), e.g. radius 10 at Z 6 gives z 4 and sqrt(56),
        /// about 7.48.
        /// </summary>
        public float GetEfficacy(Vector2 cameraCenter)
        {
            float z = falloffRadius - Math.Abs(position.Z);
            if (z <= 0)
                return float.NegativeInfinity;
            return (Global.gameProperties.SCREENDIAGONAL - Vector2.Distance(new Vector2(position.X, position.Y), cameraCenter)) + (float)Math.Sqrt(z * (falloffRadius + z));
        }

        public int CompareTo(Light other)
        {
            if (other == null)
                return 1;
            // Lights with negative infinity compare equal to each other and below all others.
            return GetEfficacy(Global.gameState.camera.getCenter()).CompareTo(other.GetEfficacy(Global.gameState.camera.getCenter()));
        }

    }
}
