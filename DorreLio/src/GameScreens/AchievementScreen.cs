/*
 * Popup screen that pages through achievements over a half-transparent overlay. Left and right
 * input move between pages of AchievementManager.pages, and each page change restarts a staggered
 * slide-in. Update builds up the time since the last page change, and Draw uses that time to fade
 * each row in and slide it sideways. Enter or back closes the screen.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Talmevik;

namespace DorreLio.GameScreens
{
    class AchievementScreen : GameScreen
    {
        const int lineHeight = 80;

        /// <summary>
        /// Sign of the last page move (-1 left, 1 right); it sets which side the rows slide in
        /// from.
        /// </summary>
        int lastdir = 0;

        /// <summary>
        /// Static, but loaded again by every constructor call.
        /// </summary>
        static Texture2D larrow;
        static Texture2D rarrow;
        int pagenum = 0;

        //slide-on objects
        TimeSpan slideOnTime = TimeSpan.FromMilliseconds(120);
        float slideOnOffset = 70f;
        TimeSpan slideOnDelay = TimeSpan.FromMilliseconds(60);

        /// <summary>
        /// Time since the current page was shown; Draw derives every row's alpha and offset from
        /// it.
        /// </summary>
        TimeSpan currentSlideOn = TimeSpan.Zero;

        /// <summary>
        /// Achievement display data is loaded here, before the first Draw reads the pages and the
        /// fonts.
        /// </summary>
        public AchievementScreen()
        {
            IsPopup = true;

            larrow = Global.gameProperties.content.Load<Texture2D>("achieve/larrow");
            rarrow = Global.gameProperties.content.Load<Texture2D>("achieve/rarrow");

            AchievementManager.LoadDisplay();
        }

        public override void LoadContent()
        {
        }

        public override void HandleInput(InputState input)
        {
            if (Global.gameState.controlManager.getControl("menu_enter") ||
                Global.gameState.controlManager.getControl("menu_back"))
            {
                ExitScreen();
                MusicManager.PlaySound("Menu Back");
            }

            // At page 0 the index clamps and the animation does not restart, but lastdir is still
            // set.
            if (Global.gameState.controlManager.getControl("menu_left"))
            {
                pagenum--;
                lastdir = -1;
                if (pagenum < 0)
                {
                    pagenum = 0;
                }
                else
                {
                    currentSlideOn = TimeSpan.Zero;
                }
            }
            // Clamps to the last page; the slide-in restarts only when the page really changes.
            if (Global.gameState.controlManager.getControl("menu_right"))
            {
                pagenum++;
                lastdir = 1;
                if (pagenum >= AchievementManager.pages.Length)
                {
                    pagenum = AchievementManager.pages.Length - 1;
                }
                else
                {
                    currentSlideOn = TimeSpan.Zero;
                }
            }

            base.HandleInput(input);
        }

        public override void Update(MyGameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            currentSlideOn += gameTime.ElapsedGameTime;

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(SpriteBatch spriteBatch, SpriteBatch cameraBatch, MyGameTime gameTime)
        {
            // Half-transparent black over the whole virtual screen dims the screen underneath.
            spriteBatch.Draw(Global.gameProperties.debugPixel, new Rectangle(0, 0, Global.gameProperties.VIRTUALWIDTH, Global.gameProperties.VIRTUALHEIGHT), new Color(0f, 0f, 0f, 0.5f));

            // The page label is drawn twice, black 2 px down and right and then white, to give it
            // a shadow; both are centred at x = 512 by half the measured size.
            string pagestr = string.Format(Profile.GetString((int)StringsEnum.MENU_UI_ACHIEVEMENTS_PAGE), pagenum + 1, AchievementManager.pages.Length);
            spriteBatch.DrawString(AchievementManager.achieveFont, pagestr, new Vector2(Global.gameProperties.VIRTUALWIDTH / 2 + 2, 42) - AchievementManager.achieveFont.MeasureString(pagestr) / 2, Color.Black);
            spriteBatch.DrawString(AchievementManager.achieveFont, pagestr, new Vector2(Global.gameProperties.VIRTUALWIDTH / 2, 40) - AchievementManager.achieveFont.MeasureString(pagestr) / 2, Color.White);

            // Each arrow shows only when a page exists in its direction.
            if (pagenum > 0)
            {
                spriteBatch.Draw(larrow, new Vector2(Global.gameProperties.VIRTUALWIDTH / 2 - 90, 40) - new Vector2(larrow.Width, larrow.Height) / 2, Color.White);
            }
            if (pagenum < AchievementManager.pages.Length - 1)
            {
                spriteBatch.Draw(rarrow, new Vector2(Global.gameProperties.VIRTUALWIDTH / 2 + 90, 40) - new Vector2(rarrow.Width, rarrow.Height) / 2, Color.White);
            }

            for (int i = 0; i < AchievementManager.pages[pagenum].Length; i++)
            {


                // Row i starts 60·i ms after the page change and takes 120 ms to reach full alpha;
                // for row 2 at 180 ms elapsed, (180 − 120) / 120 = 0.5.
                TimeSpan itemTime = TimeSpan.FromMilliseconds(slideOnDelay.TotalMilliseconds * i);
                float slideOnAlpha = MathHelper.Clamp((float)(((currentSlideOn - itemTime).TotalSeconds / slideOnTime.TotalSeconds)), 0f, 1f);
                Color slideOnColor = new Color(slideOnAlpha, slideOnAlpha, slideOnAlpha, slideOnAlpha);
                Color earnedColor = new Color(0.66f * slideOnAlpha, 0.66f * slideOnAlpha, 0.66f * slideOnAlpha, slideOnAlpha);

                // The offset shrinks as alpha rises: with lastdir 1 and alpha 0.5 it is 1·70·0.5 =
                // 35 px to the right, and it reaches 0 at full alpha.
                int offset = (int)(lastdir * slideOnOffset * (1f - slideOnAlpha));
                // Centring term for a virtual width other than 1024; at the fixed width of 1024 it
                // adds 0.
                offset += (Global.gameProperties.VIRTUALWIDTH - 1024) / 2;
                // Page entries are indices into AchievementManager.achievements.
                AchievementManager.Achievement ach = AchievementManager.achievements[(int)AchievementManager.pages[pagenum][i]];
                if (ach.image != null)
                    spriteBatch.Draw(ach.image, new Rectangle(300 + offset, 100 + lineHeight * i, 64, 64), slideOnColor);

                // Black shadow 2 px down and right, fading with the row.
                spriteBatch.DrawString(AchievementManager.achieveFont, ach.name, new Vector2(372 + offset, 100 + lineHeight * i + 2), new Color(0.0f, 0.0f, 0.0f, slideOnAlpha));
                spriteBatch.DrawString(AchievementManager.achieveFont, ach.name, new Vector2(370 + offset, 100 + lineHeight * i), ach.unlocked ? slideOnColor : earnedColor);
                // A locked hidden achievement shows the cryptic placeholder text in place of its
                // description; locked rows are dimmed to 66%.
                spriteBatch.DrawString(AchievementManager.achieveFontSm, !ach.unlocked && ach.hidden ? Profile.GetString((int)StringsEnum.ACHIEVEMENT_CRYPTIC) : ach.desc, new Vector2(370 + offset, 120 + lineHeight * i), ach.unlocked ? slideOnColor : earnedColor);
            }
        }
    }
}
