/*
 * Scatters rotating grass particles over a band above a floor height taken from the current
 * background, then drifts them left across the camera. The constructor picks the floor and spawn
 * band from the first matching background layer and seeds all particles. Update and Draw then step
 * and draw every particle, using the camera's left and right edges as the wrap range. When neither
 * layer is found no particles are made, and outside the approach case Update and Draw do nothing
 * while the middle wall to lower caverns transition lies at a negative position.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Sprites;

namespace DorreLio
{
    class GrassForeground : Foreground
    {
        /// <summary>
        /// Each particle alternates between a sinking phase, where downward speed builds to at most
        /// terminal, and a two-second rising phase that pushes it up and further left, while its
        /// horizontal velocity stays fixed.
        /// </summary>
        protected class GrassParticle
        {
            public int texId;
            public Vector2 position;
            public Vector2 velocity;
            public float angle;
            public float angleVelocity;

            float timeToGust;
            float timeToStill;
            float totalTimeToGust = 2.0f;
            float totalTimeToStill = 2.0f;
            float gravAccel = 90.0f;
            float gustAccel = 90.0f;
            float terminal = 60.0f;
            float gustXBoost = 15.0f;

            public GrassParticle(Vector2 position, int texId)
            {
                this.position = position;
                this.texId = texId;

                // The sinking phase starts at a random point within its two seconds, so particles
                // stay out of step. The angle starts between 0 and 2π and spins at 3 to 10 radians
                // per second, and horizontal speed is 130 to 470 pixels per second leftward.
                angle = (float)(Global.gameProperties.generator.NextDouble() * Math.PI * 2.0);
                angleVelocity = (float)Global.gameProperties.generator.NextDouble() * 7.0f + 3.0f;
                velocity = new Vector2(-((float)Global.gameProperties.generator.NextDouble()) * 340.0f - 130.0f, 0.0f);
                timeToGust = (float)Global.gameProperties.generator.NextDouble() * totalTimeToGust;
            }

            public void Update(MyGameTime gameTime, float floor, float left, float right)
            {
                //Check if we should be in a gust.
                if (timeToGust > 0.0f)
                {
                    timeToGust -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                    velocity.Y += gravAccel *
                        (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (velocity.Y > terminal)
                        velocity.Y = terminal;

                    if (timeToGust <= 0.0f)
                        timeToStill = totalTimeToStill;
                }
                else if (timeToStill > 0.0f)
                {
                    timeToStill -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                    velocity.Y -= gustAccel *
                        (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (velocity.Y < -terminal)
                        velocity.Y = -terminal;

                    if (timeToStill <= 0.0f)
                        timeToGust = totalTimeToGust;

                    position.X -= gustXBoost * (float)gameTime.ElapsedGameTime.TotalSeconds;
                }

                angle += angleVelocity *
                        (float)gameTime.ElapsedGameTime.TotalSeconds;

                position += velocity *
                        (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Horizontal wrapping shifts by the camera width, so with left 100 and right 1380
                // a particle at x 90 reappears at 1370.
                if (position.Y > floor) position.Y = floor;//if we'd fall below the floor..
                if (position.X < left) position.X += (right - left);//if we'd fall behind..
                if (position.X > right) position.X -= (right - left);//if we'd get ahead..

            }
        }

        static Texture2D[] particle_grass;

        List<GrassParticle> particles = new List<GrassParticle>();
        List<Rectangle> gusts = new List<Rectangle>();

        float particleDensity = 2.0f;

        //Where on Y axis?
        float particleFloor;
        float particleSpawnCeiling;
        bool approach;//approaching the tower, so different

        public GrassForeground()
        {
            // The texture array is static and is reloaded by each new instance.
            particle_grass = new Texture2D[2];

            particle_grass[0] = Global.gameProperties.content.Load<Texture2D>("particle/grass1");
            particle_grass[1] = Global.gameProperties.content.Load<Texture2D>("particle/grass2");

            Boolean foundit = false;
            foreach (BackgroundImporter.StripInstance layer in MapManager.background.layers)
            {
                if (layer.baseStrip == "middle wall" || layer.baseStrip == "main")
                {
                    foundit = true;

                    if (layer.baseStrip == "main")
                    {
                        // The floor is the row above the map's bottom, in 64-pixel tiles drawn at
                        // scale 2; a map 10 tiles high gives 9 × 128 = 1152.
                        approach = true;
                        particleFloor = (Global.gameState.level.currentMap.height-1) * 
                            64 * 2;
                    }
                    else
                    {
                        particleFloor = MapManager.background.PositionOfTransition("middle wall", "lower caverns");
                        particleFloor -= 600;
                    }

                    // The spawn band is six 64-pixel tiles, 384 pixels, above the floor.
                    particleSpawnCeiling = particleFloor - 64 * 6;
                    break;
                }
            }
            if (!foundit)
                return;

            // With density 2 this spawns 32 particles, at x from 0 up to 43 tiles of 64 pixels
            // (2752).
            for (int i = 0; i < 16.0f * particleDensity; i++)
            {
                float randy = (float)Global.gameProperties.generator.NextDouble();
                float randY;
                // randY is the fraction of the way from the spawn ceiling down to the floor;
                // squaring in the approach case biases particles toward the floor, so r of 0.5
                // gives 0.75 instead of 0.5.
                if (approach)
                {
                    randY = 1.0f-(randy * randy);
                }
                else
                {
                    randY = 1.0f-(randy);
                }
                
                particles.Add(new GrassParticle(new Vector2(((float)Global.gameProperties.generator.NextDouble()) * 43 * 64,
                    randY * (particleFloor - particleSpawnCeiling) + particleSpawnCeiling),
                    Global.gameProperties.generator.Next(particle_grass.Length)));
            }
        }

        public override void Update(MyGameTime gameTime)
        {
            if (MapManager.background.PositionOfTransition("middle wall", "lower caverns") < 0.0f && !approach)
                return;

            foreach (var grassie in particles)
            {
                grassie.Update(gameTime, particleFloor,
                    Global.gameState.camera.Left, Global.gameState.camera.Right);
            }
        }

        public override void Draw(SpriteBatch cameraBatch)
        {
            if (MapManager.background.PositionOfTransition("middle wall", "lower caverns") < 0.0f && !approach)
                return;

            foreach (var grassie in particles)
            {
                // Each particle rotates about its texture centre and is drawn at scale 1.6 on
                // layer depth 1.
                cameraBatch.Draw(particle_grass[grassie.texId],
                grassie.position, null, Color.White, grassie.angle,
                new Vector2(particle_grass[grassie.texId].Width,
                    particle_grass[grassie.texId].Height) / 2.0f,
                1.6f, SpriteEffects.None, 1.0f);
            }
        }
    }
}
