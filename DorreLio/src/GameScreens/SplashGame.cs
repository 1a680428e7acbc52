/*
 * Shows the title image lit by a point light that sweeps around it, then leaves the screen with a
 * fade. LoadContent must run first: it loads the colour, normal and specular textures and the
 * lighting effect, and sizes an off-screen target to the title. RenderImage places the light from
 * beamAngle, gives the effect its parameters and draws the title into that target. Draw only
 * copies the target, centred on the virtual screen. Update advances beamAngle and exits when the
 * sweep ends or menu_enter is pressed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorreLio.GameScreens
{
	/// <summary>
	/// The screen that displays before the game starts, showing the title image lit by a moving beam.
	/// </summary>
	class SplashGame : GameScreen
	{
		Texture2D title, titleNorm, titleSpec;
		float beamAngle;
		Vector2 imagePosition;
		SpriteBatch spriteBatch;
		RenderTarget2D renderTarget;
		Effect shader;

		/// <summary>
		/// Constructor.
		/// </summary>
		public SplashGame()
		{
			// Start of the sweep. Update exits once the angle passes PiOver2 - 0.7, so the sweep
			// covers about 2.24 radians, roughly 10.2 seconds at 0.22 rad/s.
			beamAngle = -MathHelper.PiOver2 + 0.2f;
		}

		public override void LoadContent()
		{
			title = Global.gameProperties.content.Load<Texture2D>("ui/splash/ctitle");
			titleNorm = Global.gameProperties.content.Load<Texture2D>("ui/splash/ctitle_norm");
			titleSpec = Global.gameProperties.content.Load<Texture2D>("ui/splash/ctitle_specular");

			spriteBatch = new SpriteBatch(Global.gameProperties.graphics.GraphicsDevice);
			renderTarget = new RenderTarget2D(Global.gameProperties.graphics.GraphicsDevice, title.Width, title.Height);
			// Centres the title on the virtual screen by taking half of the leftover width and
			// height.
			imagePosition = new Vector2(Global.gameProperties.VIRTUALWIDTH - title.Width, Global.gameProperties.VIRTUALHEIGHT - title.Height) / 2;

			shader = Global.gameProperties.content.Load<Effect>("ui/splash/lighting");
		}

		public override void ExitScreen()
		{
			Global.gameState.screenFader.setFadeColor(Color.Black);
			// As the screen leaves, a fade from black over 800 ms starts.
			Global.gameState.screenFader.setFade(new TimeSpan(0, 0, 0, 0, 800), ScreenFader.FadeMode.IN);
			base.ExitScreen();
		}

		public override void Update(MyGameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			// While another screen has focus the beam stays still and base.Update is skipped.
			if (otherScreenHasFocus)
				return;

			float RotationSpeed = 0.22f;
			beamAngle += (float)(gameTime.ElapsedGameTime.TotalSeconds * RotationSpeed);

			if (beamAngle > MathHelper.PiOver2 - 0.7f || Global.gameState.controlManager.getControl("menu_enter"))
				this.ExitScreen();

			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

		/// <summary>
		/// Renders the lit title into renderTarget, then sets the device back to the back buffer
		/// (null). The light's x follows sin(beamAngle) and its depth follows cos. At beamAngle
		/// -PiOver2, x = -(420 + W/2) + W/2 = -420. At 0 the light sits at x = W/2, z = W/2.
		/// </summary>
		public void RenderImage()
		{
			// Calculate the position of the light based on the direction and the distance.
			// The circle that it travels is tangent to the picture.
			Vector3 lightPos = new Vector3((float)Math.Sin(beamAngle) * (420 + title.Width / 2) + title.Width / 2, title.Height / 2,
				(float)Math.Cos(beamAngle) * title.Width / 2);

			// Compute the intensity contribution due to the color of the beam.
			Vector4 lightColor = new Vector4(1.0f, 1.0f, 1.0f, 0f);

			// With no effect loaded, the title is drawn unlit into the target.
			if (shader != null)
			{
				shader.Parameters["xNormalMap"].SetValue(titleNorm);
				shader.Parameters["xSpecularMap"].SetValue(titleSpec);
				shader.Parameters["xLightPosition"].SetValue(lightPos);
				shader.Parameters["xLightColor"].SetValue(lightColor);
				shader.Parameters["xLightFalloff"].SetValue(420);
				shader.Parameters["xWidth"].SetValue(title.Width);
				shader.Parameters["xHeight"].SetValue(title.Height);
			}

			// Render over the image through the shader.
			Global.gameProperties.graphics.GraphicsDevice.SetRenderTarget(renderTarget);
			Global.gameProperties.graphics.GraphicsDevice.Clear(Color.Black);

			
			// Immediate mode applies the effect parameters set above to this draw. The title fills
			// the target from the origin because the target was created at the title's size.
			spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, SamplerState.PointClamp, null, null, shader);
			spriteBatch.Draw(title, Vector2.Zero, Color.White);
			spriteBatch.End();

			Global.gameProperties.graphics.GraphicsDevice.SetRenderTarget(null);
		}

		public override void Draw(SpriteBatch spriteBatch, SpriteBatch cameraBatch, MyGameTime gameTime)
		{
			// renderTarget holds only what RenderImage last drew into it.
			spriteBatch.Draw(renderTarget, imagePosition, Color.White);
		}
	}
}
