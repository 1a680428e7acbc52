/*
 * Animated sprite placed at a given position that launches with a fixed velocity, falls under the
 * game's gravity, and reloads the last checkpoint once it drops below the camera view outside a
 * cutscene. It plays "start" once, then loops "loop".
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Sprites;
using Talmevik;

namespace DorreLio
{
	class PlayerGib
	{
		private Vector2 position;
		private Vector2 velocity;
		private Sprite sprite;
		private bool flip;
		
		public PlayerGib(SpriteSheet tex, Vector2 position)
		{
			this.sprite = new Sprite(tex);
			this.sprite.PlayAnimation("start");
			this.position = position;
			this.velocity = new Vector2(-100, -150);
			// && binds before ||, so this flips when collision.X is 1, or when the player is
			// flipped and collision.X is not -1; unflipped pieces shift 35 pixels left.
			if (Global.gameState.player.collision.X == 1 || Global.gameState.player.flip && Global.gameState.player.collision.X != -1)
			{
				this.flip = true;
			}
			else
			{
				this.position.X -= 35;
			}
		}

		public void update(MyGameTime gameTime)
		{
			if (!sprite.isPlaying)
			{
				sprite.PlayAnimation("loop");
				sprite.Loop();
			}

			velocity += Global.gameState.gravity * (float)gameTime.ElapsedGameTime.TotalSeconds;
			// Flip negates only X, so the starting -100 moves left at 100 px/s unflipped and right
			// when flipped; Y starts at -150, moving upward.
			position += new Vector2((flip ? -1 : 1) * velocity.X, velocity.Y) * (float)gameTime.ElapsedGameTime.TotalSeconds;
			// The view's bottom is taken as camera position Y plus twice the center Y.
			if (position.Y > Global.gameState.camera.getPosition().Y + Global.gameState.camera.getCenter().Y * 2 && !Cutscene.CutsceneActive)
			{
				Global.gameState.checkpoints.loadLastCheckpoint();
			}
		}

		public void drawNormal(SpriteBatch batch)
		{
			SpriteEffects e = SpriteEffects.None;
			if (flip)
			{
				e = SpriteEffects.FlipHorizontally;
			}
            sprite.DrawNormal(batch, position, 0, Vector2.Zero, 2, e);
		}

		public void draw(SpriteBatch batch)
		{
			SpriteEffects e = SpriteEffects.None;
			if (this.flip)
			{
				e = SpriteEffects.FlipHorizontally;
			}
			this.sprite.Draw(batch, position, Color.White, 0, Vector2.Zero, 2, e);
		}

	}
}
