/*
 * Pop-up pause menu with five choices that hides player messages while it is open and shows them
 * again in ExitScreen. LoadContent builds one cursor spot per MenuOption and passes them to a
 * CustomMenu. Each frame, HandleInput asks that menu for a chosen index and acts on it, Update
 * advances the menu, and Draw paints the menu with its labels. Resume, the pause control or the
 * back control unpause platform sounds and close the screen, and Reset resets game state and
 * closes. Options and Achievements push another screen on top, while Quit replaces every screen
 * with the overworld and main-menu music.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Text;
using Sprites;

namespace DorreLio.GameScreens
{
    // not the actual pause screen: this is the menu that shows up
    // when you press the pause action (escape on the keyboard or
    // "Back" on a controller)
	class Pause : GameScreen
    {

		/// <summary>
		/// Member order sets both the index the menu returns and each entry's vertical slot; COUNT
		/// must stay last because it sizes the cursor array.
		/// </summary>
		private enum MenuOption
		{
            RESUME, RESET, OPTIONS, ACHIEVEMENTS, QUIT, COUNT
		}

        private CustomMenu menu;
        private CursorSpot[] loc;

		public Pause()
		{
            // The messages hidden here are shown again in ExitScreen.
            this.IsPopup = true;
            PlayerMessager.Hide();
		}

        // reenables HUD
        public override void ExitScreen()
        {
            PlayerMessager.Show();
            base.ExitScreen();
        }

        #region content

        public override void LoadContent()
        {
            loc = new CursorSpot[(int)MenuOption.COUNT];
            for (int i = 0; i < (int)MenuOption.COUNT; i++)
            {
                // Spots stack downward from y 200 in 70-pixel steps, so RESUME sits at 200 and
                // QUIT at 480; the 230-pixel width is overwritten by centerString on every draw.
                loc[i] = new CursorSpot(new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, 200 + i * 70), new Vector2(230, 40));
            }

            menu = new CustomMenu(
                Global.gameProperties.content.Load<Texture2D>("UI/emptymenu_film"),
                Global.gameProperties.content.Load<Texture2D>("UI/fancyarrow"),
                loc, 0);
        }

        #endregion

        #region update

        // input
        public override void HandleInput(InputState input)
        {
            int choice = menu.handleInput();
            // The pause and back controls act like Resume, so pressing pause again closes the
            // menu.
            if (choice == (int)MenuOption.RESUME || Global.gameState.controlManager.getControl("pause") || Global.gameState.controlManager.getControl("menu_back"))
            {
                Talmevik.MusicManager.PlaySound("Unpause");
                PlatformSoundManager.UnpauseAll();
                this.ExitScreen();
            }
            else if (choice == (int)MenuOption.OPTIONS)
            {
                Global.gameProperties.screenManager.AddScreen(new Options(), null);
                Talmevik.MusicManager.PlaySound("Menu Select");
            }
            else if (choice == (int)MenuOption.RESET)
            {
                Global.gameState.reset();
                this.ExitScreen();
                Talmevik.MusicManager.PlaySound("Menu Select");
            }
            else if (choice == (int)MenuOption.ACHIEVEMENTS)
            {
                Global.gameProperties.screenManager.AddScreen(new AchievementScreen(), null);
                Talmevik.MusicManager.PlaySound("Menu Select");
            }
            else if (choice == (int)MenuOption.QUIT)
            {
                // Every screen, this one included, is removed before the overworld is pushed as
                // the only screen.
                Global.gameProperties.screenManager.RemoveAllScreens();
                Global.gameProperties.screenManager.AddScreen(new Overworld(false), ControllingPlayer);
                if (Overworld.mode == 0)
                {
                    // In mode 0 the zone's level selector cursor is placed at the current level
                    // index plus one.
                    ZoneManager.GetZone(MenuBackground.playerLocation).selectLevel.SetCursorSpot(Global.gameState.level.currentLevel + 1);
                }
                PlatformSoundManager.ClearCues();
                Talmevik.MusicManager.PlaySound("Menu Back");

                Talmevik.MusicManager.PlayMusic(NewMainMenu.music);
            }
            base.HandleInput(input);
        }

        // update
        public override void Update(MyGameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            menu.update(gameTime);

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        #endregion

        #region draw

        // draw
        public override void Draw(SpriteBatch spriteBatch, SpriteBatch cameraBatch, MyGameTime gameTime)
        {
            // Only the top screen draws, so the menu disappears while Options or Achievements sits
            // above it.
            if (Global.gameProperties.screenManager.Peek() != this)
            {
                return;
            }

            menu.draw(spriteBatch);
            centerString(spriteBatch, Profile.GetString(21), MenuOption.RESUME, Color.Wheat);
            centerString(spriteBatch, Profile.GetString(2), MenuOption.OPTIONS, Color.Wheat);
            centerString(spriteBatch, Profile.GetString(22), MenuOption.RESET, Color.Wheat);
            centerString(spriteBatch, Profile.GetString(24), MenuOption.ACHIEVEMENTS, Color.Wheat);
            centerString(spriteBatch, Profile.GetString(23), MenuOption.QUIT, Color.Wheat);
        }

        #endregion

        // routine for centering a string
        private void centerString(SpriteBatch spriteBatch, string str, MenuOption opt, Color color)
        {
            float width = Global.gameProperties.menufont.MeasureString(str).X;
            // Resizes the cursor spot to the label width plus 40 on each draw, so a 150-pixel
            // label gives a 190-pixel spot, and the text starts 75 pixels left of screen center.
            menu.cursorLoc[(int) opt].size.X = width + 40;
            spriteBatch.DrawStringShadowed(Global.gameProperties.menufont,
                str, new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, menu.cursorLoc[(int)opt].position.Y) - new Vector2(width / 2, 0),
                    color, Color.Black, new Vector2(2, 1));
        }

    }
}
