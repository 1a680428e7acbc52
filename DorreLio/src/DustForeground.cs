/*
 * Dust specks drift through one camera-sized cell, and the cell is drawn repeated over the map
 * with per-speck parallax. Each speck keeps an offset inside the cell. Update moves each offset
 * and wraps it back into the cell. Draw tiles the cell around the camera and shifts each speck by
 * the camera position divided by its depth. The static constructor loads the shared texture once.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Talmevik;

namespace DorreLio
{
    class DustForeground : Foreground
    {
        private class DustParticle
        {
            public Vector2 offset;
            public float depth;
            public Texture2D tex;
            public float alpha;

            protected float angle;
            protected float velocity = 20;

            public DustParticle(Vector2 offset, float depth, Texture2D tex)
            {
                this.offset = offset;
                this.depth = depth;
                this.tex = tex;

                // The heading is 3π/2 plus -0.75 to 0.74 radians, so with screen Y growing
                // downward every speck rises, fanned about either side of vertical.
                angle = (float)Math.PI * 3 / 2 + Global.gameProperties.generator.Next(150) / 100f - 0.75f;
                // Next(6, 10) yields 6 to 9, so opacity is 0.6 to 0.9.
                alpha = Global.gameProperties.generator.Next(6, 10) / 10f;
            }

            public void Update(MyGameTime gameTime)
            {
                offset.X += (velocity * (float)Math.Cos(angle)) * (float)gameTime.ElapsedGameTime.TotalSeconds;
                offset.Y += (velocity * (float)Math.Sin(angle)) * (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Each edge adds or subtracts one camera size once, which keeps the offset in the
                // cell while one frame's step (20 pixels per second times elapsed time) is smaller
                // than the camera.
                if (offset.X < 0)
                    offset.X += DorreLio.Global.gameState.camera.Width;
                if (offset.Y < 0)
                    offset.Y += DorreLio.Global.gameState.camera.Height;

                if (offset.X > DorreLio.Global.gameState.camera.Width)
                    offset.X -= DorreLio.Global.gameState.camera.Width;
                if (offset.Y > DorreLio.Global.gameState.camera.Height)
                    offset.Y -= DorreLio.Global.gameState.camera.Height;
            }
        }

        static Texture2D particle_dust;
        static DustForeground()
        {
            particle_dust = Global.gameProperties.content.Load<Texture2D>("particle/dust");
        }

        List<DustParticle> particles = new List<DustParticle>();

        public DustForeground()
        {
            particles.Clear();

            // Depth is drawn from 12 to 19, and Draw divides by it, so it must stay nonzero.
            for (int i = 0; i < 80; i++)
            {
                particles.Add(new DustParticle(
                    new Vector2(Global.gameProperties.generator.Next(Global.gameState.camera.Width), Global.gameProperties.generator.Next(Global.gameState.camera.Height)),
                    Global.gameProperties.generator.Next(12, 20), particle_dust));
            }
        }

        public override void Update(MyGameTime gameTime)
        {
            foreach (DustParticle p in particles)
            {
                p.Update(gameTime);
            }
        }

        public override void Draw(SpriteBatch cameraBatch)
        {
            // This counts the camera-sized cells that cover the map: a map 100 wide gives 6400,
            // and a 1280-wide camera gives Ceiling(5) = 5 columns.
            Vector2 repeats = new Vector2(
                (float)Math.Ceiling((float)(Global.gameState.level.currentMap.width * 64) / Global.gameState.camera.Width),
                (float)Math.Ceiling((float)(Global.gameState.level.currentMap.height * 64) / Global.gameState.camera.Height));

            // This is the index of the cell holding the camera's top-left corner, and the tiling
            // starts from it.
            Vector2 base_position = new Vector2(
                (float)Math.Floor(Global.gameState.camera.Left / Global.gameState.camera.Width),
                (float)Math.Floor(Global.gameState.camera.Top / Global.gameState.camera.Height));

            // Starting at -1 adds one cell before the camera's cell, so specks pushed by the
            // parallax shift still cover the left and top edges; in the example i runs from -1 to
            // 4.
            for (int i = -1; i < repeats.X; i++)
            {
                for (int j = -1; j < repeats.Y; j++)
                {
                    foreach (DustParticle p in particles)
                    {
                        // Dividing the camera position by depth adds parallax, so deeper particles
                        // lag further behind the camera; the shift is kept within one tile.
                        Vector2 position = new Vector2((base_position.X + i) * Global.gameState.camera.Width, (base_position.Y + j) * Global.gameState.camera.Height) + p.offset
                            + new Vector2(Global.gameState.camera.getPosition().X / p.depth % Global.gameState.camera.Width, Global.gameState.camera.getPosition().Y / p.depth % Global.gameState.camera.Height);
                        // Specks go into the particle batch at scale 7 / depth, about 0.58 at
                        // depth 12 down to about 0.37 at depth 19.
                        Global.gameProperties.screenManager.batch_particles.Draw(p.tex, position, null,
                            new Color(1.0f, 1.0f, 1.0f, p.alpha), 0, Vector2.Zero, 7.0f / p.depth, SpriteEffects.None, 1);
                    }
                }
            }
        }
    }
}
