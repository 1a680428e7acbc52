/*
 * Moves a short-lived sprite under optional gravity and flags it for removal once it drops below
 * the level or its death animation ends with no looping follow-up. Callers step it with update,
 * draw it with draw or drawNormal, and remove it once delete becomes true.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Sprites;

namespace DorreLio
{
    class EnemyGib
    {
        Sprite sprite;
        public Vector2 velocity;
        public Vector2 position;
        bool gravity;

        public bool delete { get; private set; }

        public EnemyGib(SpriteSheet tex, Vector2 velocity, Vector2 position, bool gravity, string deathAnimation)
        {
            this.gravity = gravity;
            if (tex != null)
            {
                sprite = new Sprite(tex);
                sprite.PlayAnimation(deathAnimation ?? "death_start");
            }

            // Without gravity the passed velocity is discarded, so velocity stays zero and the gib
            // remains where it spawned.
            if (gravity)
                this.velocity = velocity;

            this.position = position;
        }

        public void update(MyGameTime gameTime)
        {
            if (gravity)
                velocity += Global.gameState.gravity * (float)gameTime.ElapsedGameTime.TotalSeconds;

            position += velocity * (float)gameTime.ElapsedGameTime.TotalSeconds;

            //Fell out of the level.
            if (position.Y > Global.gameState.level.getLevelDimensionsPixels().Y)
                delete = true;

            // A missing sprite ends the gib at once; a finished animation is replaced by a looping
            // death_loop if the sheet has one, and the gib is deleted only otherwise.
            if (sprite == null || !sprite.isPlaying)
            {
                if (sprite != null && sprite.HasAnimation("death_loop"))
                {
                    sprite.PlayAnimation("death_loop");
                    sprite.Loop();
                    return;
                }
                delete = true;
            }
        }

        public void drawNormal(SpriteBatch spriteBatch)
        {
            if (sprite != null)
                sprite.DrawNormal(spriteBatch, position, 0.0f, Vector2.Zero, 2.0f, SpriteEffects.None);
        }

        public void draw(SpriteBatch spriteBatch)
        {
            if (sprite != null)
                sprite.Draw(spriteBatch, position, Color.White, 0.0f, Vector2.Zero, 2.0f);
        }
    }
}
