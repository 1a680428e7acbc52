/*
 * Runs a pooled 2D particle system drawn with SpriteBatch. Factory methods and emitters take a
 * recycled TextureParticle, or build a SpriteParticle or HatParticle. They fill it through one of
 * the Reinit overloads and append it to one shared static list. Each frame, Update advances every
 * live particle, then removes those flagged Kill and pushes TextureParticles onto a stack for
 * reuse; Draw renders whatever remains. Textures load from the content manager in static
 * initialisers, so Global.gameProperties.content must be ready before the class is first touched.
 * Step and jump dust appear only while stepEffect is DUST.
 */
namespace DorreLio
{
    using Microsoft.Xna.Framework;
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework.Graphics;

    public static class Particles
    {
        /// <summary>
        /// Base particle whose whole state is set through Reinit, so one instance can be reused for
        /// many lives. Update ages and moves it; Draw renders its texture centred on position plus
        /// offset.
        /// </summary>
        public abstract class Particle
        {
            protected Texture2D texture;
            protected Vector2 position;
            protected Vector2 velocity;
            protected Vector2 gravity;
            protected double lifetime;
            protected bool fade;
            /// <summary>
            /// Y value past which the particle is killed, with null meaning no floor. Larger Y is
            /// lower on screen in SpriteBatch coordinates.
            /// </summary>
            protected float? floor;
            /// <summary>
            /// Rotation in degrees; Draw converts it to radians.
            /// </summary>
            protected float angle;
            protected float angularvelocity;
            protected int? spinDegPerSec;
            protected float? scale;
            protected Vector2 offset;
            /// <summary>
            /// Per-second growth of currentDecay; null turns slowing off.
            /// </summary>
            protected float? velocityDecay;
            /// <summary>
            /// Upper limit for currentDecay.
            /// </summary>
            protected float minVelocityPro;
            /// <summary>
            /// Fraction of the velocity removed from each position step; it starts at 0 after
            /// Reinit.
            /// </summary>
            protected float currentDecay;
            public bool Kill;
            /// <summary>
            /// Falls back to 1 when no scale was given, so Draw always has a usable factor.
            /// </summary>
            protected float Scale
            {
                get
                {
                    if (!scale.HasValue)
                    {
                        return 1f;
                    }
                    else
                    {
                        return scale.Value;
                    }
                }
            }

            /// <summary>
            /// Copies a template particle to a new position and velocity. The template's floor is
            /// treated as relative to the spawn point: a template floor of 50 spawned at Y 200
            /// gives an absolute floor of 250, and a null template floor stays null.
            /// </summary>
            public Particle Reinit(Particle baseparticle, Vector2 position, Vector2 velocity)
            {
                Reinit(baseparticle.texture, position, velocity, baseparticle.gravity, baseparticle.lifetime, baseparticle.floor + position.Y, baseparticle.fade, baseparticle.spinDegPerSec, baseparticle.scale);
                // The template's velocity decay and its cap are copied too.
                this.velocityDecay = baseparticle.velocityDecay;
                this.minVelocityPro = baseparticle.minVelocityPro;
                return this;
            }
            public Particle Reinit(Texture2D texture, Vector2 position, Vector2 velocity, Vector2 gravity, double lifetime, float? floor, bool fade, int? spindegreepersec, float? scale, float velocityDecay, float minVelocityPro)
            {
                Reinit(texture, position, velocity, gravity, lifetime, floor, fade, spindegreepersec, scale);
                this.velocityDecay = velocityDecay;
                this.minVelocityPro = minVelocityPro;
                return this;
            }
            public Particle Reinit(Texture2D texture, Vector2 position, Vector2 velocity, Vector2 gravity, double lifetime, float? floor, bool fade, int? spindegreepersec, float? scale)
            {
                Reinit(texture, position, velocity, gravity, lifetime, floor, fade, spindegreepersec);
                this.scale = scale;

                return this;
            }
            /// <summary>
            /// Each longer overload calls the next shorter one first and then sets its extra
            /// fields. Setting them before the call would let the full reset in the five-argument
            /// overload wipe them.
            /// </summary>
            public Particle Reinit(Texture2D texture, Vector2 position, Vector2 velocity, Vector2 gravity, double lifetime, float? floor, bool fade, int? spindegreepersec)
            {
                Reinit(texture, position, velocity, gravity, lifetime);
                this.floor = floor;
                this.fade = fade;
                this.spinDegPerSec = spindegreepersec;
                
                // Gives each spinning particle a random whole-degree start angle from Next(360)
                // and its own angular velocity in degrees per second.
                if (spindegreepersec.HasValue)
                {
                    this.angle = Global.gameProperties.generator.Next(360);
                    this.angularvelocity = Global.gameProperties.generator.NextRange(spindegreepersec.Value);
                }
                

                return this;
            }
            /// <summary>
            /// Resets every field, including Kill and age, so a pooled particle carries nothing
            /// over from its previous life.
            /// </summary>
            public Particle Reinit(Texture2D texture, Vector2 position, Vector2 velocity, Vector2 gravity, double lifetime)
            {
                this.texture = texture;
                this.position = position;
                this.velocity = velocity;
                this.gravity = gravity;
                this.lifetime = lifetime;

                fade = false;
                floor = null;
                angle = 0;
                angularvelocity = 0;
                spinDegPerSec = null;
                scale = null;
                offset = Vector2.Zero;
                velocityDecay = null;
                minVelocityPro = 0f;
                currentDecay = 0f;

                Kill = false;
                age = 0;

                return this;
            }

            protected double age;
            /// <summary>
            /// Aging runs before moving. A particle that crosses its limit still moves this frame,
            /// but Particles.Update removes it in the same call, before it can be drawn.
            /// </summary>
            public virtual void Update(double dt)
            {
                age += dt;
                // The nullable comparison is false when floor is null, so only lifetime ends such
                // particles.
                if (age > lifetime || (floor.HasValue && position.Y > floor))
                {
                    Kill = true;
                }

                velocity += gravity * (float)dt;
                if (velocityDecay.HasValue)
                {
                    // Example with the dust settings 0.3 and 0.5: after 1 s currentDecay is 0.3,
                    // so the particle moves at 70% of its velocity; from about 1.67 s it stays
                    // capped at 0.5, half speed.
                    currentDecay += (float)(velocityDecay.Value * dt);
                    if (currentDecay > minVelocityPro)
                    {
                        currentDecay = minVelocityPro;
                    }
                }
                // The velocity itself keeps gaining gravity at full rate; the decay only shrinks
                // how far that velocity carries the particle.
                position += (1 - currentDecay) * velocity * (float)dt;
                angle += angularvelocity * (float)dt;
            }
            public virtual void Draw(SpriteBatch batch)
            {
                Color color = Color.White;
                if (fade)
                {
                    // Example: at age 1.25 of a 2.5 s lifetime, fadeAmount is 0.5; it reaches 0 at
                    // the end of the lifetime and stays there.
                    float fadeAmount = 1.0f - MathHelper.Clamp((float)(age / lifetime), 0.0f, 1.0f);
                    // RGB is scaled along with alpha, as premultiplied-alpha blending expects.
                    color = new Color(fadeAmount, fadeAmount, fadeAmount, fadeAmount);
                }

                // The origin at the texture centre makes rotation and scaling pivot on the drawn
                // point; layer depth is 1.
                batch.Draw(texture, position + offset, null, color, MathHelper.ToRadians(angle), new Vector2(texture.Width, texture.Height) / 2, Scale, SpriteEffects.None, 1);
            }
        }
        /// <summary>
        /// The only type recycled through m_particlePool; factories obtain it through
        /// GetTextureParticle.
        /// </summary>
        public class TextureParticle : Particle 
        {
        }

        private static List<Particle> particles = new List<Particle>();

        //Particle pool to avoid garbage collections
        private static Stack<TextureParticle> m_particlePool = new Stack<TextureParticle>();
        /// <summary>
        /// Returns a pooled instance if one exists, otherwise allocates. The object still holds its
        /// old state until a Reinit call overwrites it.
        /// </summary>
        private static TextureParticle GetTextureParticle()
        {
            if (m_particlePool.Count > 0)
            {
                return m_particlePool.Pop();
            }
            return new TextureParticle();
        }

        public static Texture2D pebble = Global.gameProperties.content.Load<Texture2D>("Particle/pebble");
        /// <summary>
        /// Dust factories pick one of these at random for each particle.
        /// </summary>
        public static Texture2D[] dust = new Texture2D[] { 
            Global.gameProperties.content.Load<Texture2D>("Particle/dust1"), 
            Global.gameProperties.content.Load<Texture2D>("Particle/dust2") 
        };

        public static Texture2D hat = Global.gameProperties.content.Load<Texture2D>("loverhat");

        public static Sprites.SpriteSheet breath = Global.gameProperties.content.Load<Sprites.SpriteSheet>("Particle/breath_frames");

        /// <summary>
        /// Static field initialisers run before this body, so breath is already loaded when
        /// LoadContent is called on it.
        /// </summary>
        static Particles()
        {
            breath.LoadContent(Global.gameProperties.content);
        }

        /// <summary>
        /// All particles are updated before any removal, so Kill flags set this frame are collected
        /// in the same call.
        /// </summary>
        public static void Update(double dt)
        {
            foreach (Particle p in particles)
            {
                p.Update(dt);
            }

            // Iterating backwards keeps RemoveAt from shifting entries not yet visited. Only
            // TextureParticles go back to the pool; SpriteParticle and HatParticle instances are
            // simply dropped.
            for (int i = particles.Count - 1; i >= 0; --i)
            {
                if (particles[i].Kill)
                {
                    //Re-use this particle later
                    var asTextOne = particles[i] as TextureParticle;
                    if (asTextOne != null)
                    {
                        m_particlePool.Push(asTextOne);
                    }
                    particles.RemoveAt(i);
                }
            }
        }
        public static void Draw(SpriteBatch batch)
        {
            foreach (Particle p in particles)
            {
                p.Draw(batch);
            }
        }
        /// <summary>
        /// Animated particle that plays the sheet's "play" animation. It is not pooled, so a new
        /// one is built for each call.
        /// </summary>
        public class SpriteParticle : Particle
        {
            protected Sprites.Sprite sprite;
            protected SpriteEffects flip;

            public SpriteParticle(Sprites.SpriteSheet sheet, Vector2 position, Vector2 velocity, Vector2 gravity, double lifetime, SpriteEffects flip)
            {
                sprite = new Sprites.Sprite(sheet);
                sprite.PlayAnimation("play");
                this.flip = flip;
                // Texture is null because this class overrides Draw to render the sprite instead.
                Reinit(null, position, velocity, gravity, lifetime);
            }

            public override void Draw(SpriteBatch batch)
            {
                Color color = Color.White;
                if (fade)
                {
                    color = new Color(1, 1, 1, 1 - MathHelper.Clamp((float)(age / lifetime), 0.0f, 1.0f));
                }

                // Drawn at scale 2 from a zero origin, with the flip chosen at creation.
                sprite.Draw(batch, position + offset, color, MathHelper.ToRadians(angle), Vector2.Zero, 2, flip);
            }
        }
        /// <summary>
        /// A falling hat that swings like a pendulum hanging 30 units below a moving pivot. Once
        /// resting, Update does nothing: age never advances and Kill is never set, so the hat stays
        /// in the list until Reset.
        /// </summary>
        public class HatParticle : Particle
        {
            private const double hatSwaySpeed = 4.5;
            private const float hatSwayRange = 40.0f;
            private const int hatSwayRadius = 30;
            private const float hatGlide = 1.5f;

            private double hatSwayPosition;
            private bool resting;

            public HatParticle(Vector2 position, float floor)
            {
                offset = new Vector2(0, hatSwayRadius);
                // The pivot starts 30 units above the given position, and at angle 0 the offset is
                // (0, 30), so the hat appears at that position. It sinks at 26 units per second
                // with no gravity, a lifetime of 999 and scale 2.
                Reinit(Particles.hat, new Vector2(position.X, position.Y - hatSwayRadius), new Vector2(0f, 26f), Vector2.Zero, 999, floor, false, null, 2f);
            }

            public override void Update(double gameTime)
            {
                if(!resting)
                {
                    int oldswaydir = Math.Sign(angle);
                    // The phase advances 4.5 radians per second and wraps at 2π. The angle
                    // therefore swings between -40 and 40 degrees, with one full cycle about every
                    // 1.4 seconds.
                    hatSwayPosition += gameTime * hatSwaySpeed;
                    if (hatSwayPosition > MathHelper.TwoPi)
                        hatSwayPosition -= MathHelper.TwoPi;
                    angle = (float)(Math.Sin(hatSwayPosition) * hatSwayRange);

                    // The offset traces an arc below the pivot, with horizontal motion stretched
                    // by hatGlide. At angle 40 it is about (-28.9, 23.0); at angle 0 it is (0,
                    // 30).
                    offset = new Vector2((float)Math.Sin(MathHelper.ToRadians(-angle)) * hatGlide,
                                                 (float)Math.Cos(MathHelper.ToRadians(-angle))) * hatSwayRadius;

                    float textureBottom = position.Y + offset.Y;
                    // Adds the scaled texture height to textureBottom. The value is nullable
                    // because scale is, and comparing it with a null floor gives false.
                    float? textureTop = texture.Height * scale + textureBottom;

                    //Wait for a swing end, and then we're done.
                    if(textureTop > floor && oldswaydir != Math.Sign(angle))
                    {
                        // Resting starts only once that value is past floor and the sign of angle
                        // has changed since the previous frame. That change happens as the swing
                        // passes through zero degrees, its centre.
                        resting = true;
                    }

                   
                    // Moves the pivot and ages the hat. Angularvelocity is zero because no spin
                    // was given, so the swing angle set above is kept.
                    base.Update(gameTime);
                }
            }

            public override void Draw(SpriteBatch batch)
            {
                // Uses screenManager.batch_c_r instead of the batch passed in, so the hat is drawn
                // in that batch's pass.
                base.Draw(Global.gameProperties.screenManager.batch_c_r);
            }
        }

        /// <summary>
        /// Gate for CreateJumpDust and CreateStepDust: while it is NONE they return without adding
        /// anything.
        /// </summary>
        public static ParticleStepEffectType stepEffect = ParticleStepEffectType.NONE;

        public static void SetEffect(ParticleStepEffectType type)
        {
            stepEffect = type;
        }

        public enum ParticleStepEffectType
        {
            NONE,
            DUST,
        }
        #region OTHERS
        /// <summary>
        /// Moves a group of emissions together by passing its current position to every emission on
        /// each Update. SetPosition changes where new particles spawn; particles already emitted
        /// are unaffected.
        /// </summary>
        public class Emitter
        {
            public List<Emission> emissions;

            public Vector2 position;
            public Emitter(Vector2 position)
            {
                emissions = new List<Emission>();
                this.position = position;
            }
            public void SetPosition(Vector2 position)
            {
                this.position = position;
            }
            public void AddEmission(Emission e)
            {
                emissions.Add(e);
            }
            public void Update(double dt)
            {
                foreach (Emission e in emissions)
                {
                    e.Update(dt, position);
                }
            }
        }

        /// <summary>
        /// Emits copies of a template particle at a fixed rate. The template is only read by Reinit
        /// and is never added to the live list, so it is neither updated nor drawn.
        /// </summary>
        public class Emission
        {
            public Particle particle;
            public double pps;
            private double nextEmission;
            public float dir;
            public float spread;
            public float velocity;

            /// <summary>
            /// Seconds between emissions; pps 15 gives about 0.0667 s.
            /// </summary>
            private double spp { get { return 1.0 / pps; } }

            public Emission(Particle p, double pps, float dir, float spread, float vel)
            {
                particle = p;
                this.pps = pps;
                this.dir = dir;
                this.spread = spread;
                velocity = vel;

                nextEmission = spp;
            }

            public void Update(double dt, Vector2 position)
            {
                nextEmission -= dt;

                // Emits at most one particle per Update: if dt spans several intervals, the extras
                // are dropped and the countdown restarts at a full interval. At 60 frames per
                // second and 15 per second, a particle comes out about every fourth frame.
                if (nextEmission <= 0)
                {
                    nextEmission = spp;

                    // Dir and spread are angles in radians, fed to cos and sin. The speed is
                    // velocity scaled by a random NextDouble fraction.
                    float r = Global.gameProperties.generator.NextRange(spread) + this.dir;
                    AddParticle(GetTextureParticle().Reinit(particle, position, new Vector2((float)Math.Cos(r), (float)Math.Sin(r)) * (float)Global.gameProperties.generator.NextDouble() * velocity));
                }

            }
        }

        /// <summary>
        /// Launches a spinning pebble: dir scales the 150 horizontal speed, -200 throws it upward
        /// and gravity 1000 pulls it back down. With no floor it lives the full 10 seconds, spins
        /// with value 900 and draws at scale 2.
        /// </summary>
        public static void CreatePebble(Vector2 position, int dir)
        {
            AddParticle(GetTextureParticle().Reinit(pebble, position, new Vector2(dir*150.0f, -200), new Vector2(0, 1000f), 10f, null, false, 900, 2f));
        }

        public static void CreateBreath(Vector2 position, SpriteEffects flip)
        {
            // A stationary breath puff lasting 0.72 s, allocated fresh each time because
            // SpriteParticles are not pooled.
            AddParticle(new SpriteParticle(breath, position, Vector2.Zero, Vector2.Zero, 0.72, flip));
        }
        public static void CreateHat(Vector2 position, float floor)
        {
            AddParticle(new HatParticle(position, floor));
        }

        public static void CreateJumpDust(Vector2 position, Vector2 normal)
        {
            const int numPerSide = 4;


            if (stepEffect != ParticleStepEffectType.DUST)
            {
                return;
            }

            // Eight iterations of two particles give 16 puffs. Half drift left and up from 9 units
            // left of position, half drift right and up from 9 units right, both 4 units lower.
            // Each starts nudged by a tenth of its velocity and fades over 2.5 s.
            for (int i = 0; i < numPerSide * 2; ++i)
            {
                var v = new Vector2(-(float)Global.gameProperties.generator.NextDouble() * 40f, -(float)Global.gameProperties.generator.NextDouble() * 20f);
                AddParticle(GetTextureParticle().Reinit(dust[Global.gameProperties.generator.Next(dust.Length)], position - new Vector2(9f, -4f) + (v * 0.10f), v, Vector2.Zero, 2.5, null, true, null, 1, 0.3f, 0.5f));
				v = new Vector2((float)Global.gameProperties.generator.NextDouble() * 40f, -(float)Global.gameProperties.generator.NextDouble() * 20f);
                AddParticle(GetTextureParticle().Reinit(dust[Global.gameProperties.generator.Next(dust.Length)], position + new Vector2(9, 4) + (v * 0.10f), v, Vector2.Zero, 2.5, null, true, null, 1, 0.3f, 0.5f));
            }
        }

        public static Emitter CreateStepEmitter()
        {
            var trail = new Emitter(Vector2.Zero);

            // The dust texture is picked once here, so every particle from this emitter shares it.
            // -π/2 aims straight up in screen space, at 15 per second, with speeds up to 50 and
            // spread 1.
            trail.AddEmission(new Emission(GetTextureParticle().Reinit(dust[Global.gameProperties.generator.Next(dust.Length)], Vector2.Zero, Vector2.Zero, Vector2.Zero, 2.5, null, true, null, 1, 0.3f, 0.5f), 15.0, (float)-Math.PI / 2, 1f, 50 ));
            return trail;
        }
        public static void CreateStepDust(Vector2 position, Vector2 normal)
        {
            CreateStepDust(position, normal, 2);
        }
        public static void CreateStepDust(Vector2 position, Vector2 normal, int chance)
        {
            const int numPerSide = 2;

            //NO to const - we must be able to change it!!!
            if (stepEffect != ParticleStepEffectType.DUST)
            {
                return;
            }

            // The call continues only when Next(chance) returns 0; if Next draws uniformly below
            // its argument, the default of 2 lets about one call in two through.
            if (Global.gameProperties.generator.Next(chance) != 0) { return; }
            // Four iterations of two particles give 8 puffs. The right-hand ones last 4.5 s,
            // against 2.5 s on the left.
            for (int i = 0; i < numPerSide * 2; ++i)
            {

                var v = new Vector2(-(float)Global.gameProperties.generator.NextDouble() * 30f, -(float)Global.gameProperties.generator.NextDouble() * 15f);
                AddParticle(GetTextureParticle().Reinit(dust[Global.gameProperties.generator.Next(dust.Length)], position - new Vector2(4f, -4f) + (v * 0.10f), v, Vector2.Zero, 2.5, null, true, null, 1, 0.3f, 0.5f));
                v = new Vector2((float)Global.gameProperties.generator.NextDouble() * 30f, -(float)Global.gameProperties.generator.NextDouble() * 15f);
                AddParticle(GetTextureParticle().Reinit(dust[Global.gameProperties.generator.Next(dust.Length)], position + new Vector2(4, 4) + (v * 0.10f), v, Vector2.Zero, 4.5, null, true, null, 1, 0.3f, 0.5f));
            }
        }

        public static void CreateSplatterDistribution(Particle p, int count, Vector2 position, Vector2 impactVelocity, float restitution, Vector2 normal, int projectileradius)
        {
            for (int i = 0; i < count; ++i)
            {
                // Each particle is placed at a whole distance from Next(projectileradius) along a
                // NextNormal direction from position.
                float dist = Global.gameProperties.generator.Next(projectileradius);
                var pos = position + dist * Global.gameProperties.generator.NextNormal();

                // Every particle gets the same velocity: impactVelocity reflected about normal,
                // which Vector2.Reflect expects to be unit length.
                var vel = Vector2.Reflect(impactVelocity, normal);

                AddParticle(GetTextureParticle().Reinit(p, pos, vel));
            }
        }

        public static void CreateCircleDistribution(Particle p, int count, Vector2 position, int radius, float velocity)
        {
            // Single-template form, wrapped in a one-item list.
            CreateCircleDistribution(new List<Particle>() { p }, count, position, radius, velocity);
        }
        public static void CreateCircleDistribution(List<Particle> p, int count, Vector2 position, int radius, float velocity)
        {
            for (int i = 0; i < count; ++i)
            {
                // One direction sets both the spawn offset and the velocity, so each particle
                // moves outward along the line it was placed on. Each particle copies a randomly
                // chosen template from the list.
                Vector2 vel = Global.gameProperties.generator.NextNormal();
                AddParticle(GetTextureParticle().Reinit(p[Global.gameProperties.generator.Next(p.Count)], vel * Global.gameProperties.generator.Next(radius) + position, vel * (float)Global.gameProperties.generator.NextDouble() * velocity));
            }
        }

        public static void AddParticle(Particle p)
        {
            // Shared entry point for every factory; it does no duplicate check.
            particles.Add(p);
        }

        #endregion
        public static void Reset()
        {
            // Particles cleared here are not returned to the pool. Later requests allocate new
            // TextureParticles until killed ones refill it.
            particles.Clear();
        }
    }
}
