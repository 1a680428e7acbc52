/*
 * Plays the end-of-game sequence. It can show a demo-ending page with a clickable link, then it
 * rolls a series of credit pages that fade in and out, and on the second and third pages it shows
 * an ending slide chosen by the static EndedGame value. The constructor builds the page list,
 * starts the roll and splits a fixed 96-second span evenly among the pages. Update moves to the
 * next page on timeout or on the menu_enter control, and after the last page it opens the main
 * menu and exits. Draw reads the same page index and elapsed time to work out fades and slide
 * offsets. LoadContent must run before Draw, and before any click in Update, because both use the
 * font it loads.
 */
namespace DorreLio.GameScreens
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Talmevik;

    internal class NewCredits : GameScreen
    {
        /// <summary>
        /// Chooses the ending slide: Draw casts it to an int and indexes endGameSlides with it, so
        /// the enum order must match the order in which LoadContent loads the slides.
        /// </summary>
        public static EndGameType EndedGame = EndGameType.NONE;

        /// <summary>
        /// Holds one texture per EndGameType value, in enum order.
        /// </summary>
        private Texture2D[] endGameSlides;

        /// <summary>
        /// Total span shared by all credit pages; the constructor divides it by the page count to
        /// get screenLen.
        /// </summary>
        private TimeSpan musicLen = TimeSpan.FromSeconds(96.0);
        /// <summary>
        /// Time each page takes to fade fully in at its start and fully out at its end.
        /// </summary>
        private TimeSpan fadeLen = TimeSpan.FromSeconds(1.0);

        private SpriteFont font;
        private Texture2D titleImage;
        /// <summary>
        /// Pages in display order; currentScreen indexes into this list.
        /// </summary>
        private List<CreditsPage> credits;

        /// <summary>
        /// Holds one entry per pair of credit pages; a null entry makes Draw use the ending slide
        /// picked by EndedGame.
        /// </summary>
        private Texture2D[] slideImages;

        /// <summary>
        /// Time each page stays on screen, set once in the constructor from musicLen and the page
        /// count.
        /// </summary>
        private TimeSpan screenLen;
        /// <summary>
        /// Time spent on the current page; Update resets it to zero whenever the page advances.
        /// </summary>
        private TimeSpan currentScreenLen;
        private int currentScreen = 0;

        /// <summary>
        /// When false, the demo-ending page is drawn and the credits wait for menu_enter.
        /// </summary>
        private bool rolling = false;

        /// <summary>
        /// Tracks whether the left button was already down, so a press acts once and holding the
        /// button does not repeat the action.
        /// </summary>
        private bool clicked = false;
        /// <summary>
        /// Set once the link has been handled; Draw then shows the clipboard notice.
        /// </summary>
        private bool copied = false;
        private string greenlightLink = "http://www.game-homepage.example/";
        /// <summary>
        /// Lines of the demo-ending page; the last line is drawn as the underlined, clickable link.
        /// </summary>
        private string[] demoText;

        public NewCredits()
        {
            // The screen takes four seconds to transition on.
            TransitionOnTime = TimeSpan.FromSeconds(4.0);
            credits = new List<CreditsPage>();
            demoText = new string[] {
                "Congratulations! You've finished the Camera Obscura demo!",
                "We hope you enjoyed playing, and welcome feedback",
                "through our Steam Greenlight page. Please support our",
                "game if you'd like to play all 100 levels and access",
                "extra content!",
                "game-homepage.example"
            };

            // Start rolling immediately
            startRolling();

            // The first page has no text lines; Draw matches its title literal and draws the title
            // image instead of a text title.
            credits.Add(new CreditsPage("Camera Obscura", new string[] { }));
            credits.Add(new CreditsPage(Profile.GetString(38), new string[] { "Alex Carter" }));
            credits.Add(new CreditsPage(Profile.GetString(39), new string[] { "Sam Porter" }));
            credits.Add(new CreditsPage(Profile.GetString(40), new string[] { "Jordan Reed" }));
            credits.Add(new CreditsPage(Profile.GetString(43), new string[] { "Casey Lund" }));
            credits.Add(new CreditsPage(Profile.GetString(41), new string[] { "Morgan Hale" }));
            credits.Add(new CreditsPage(Profile.GetString(42), new string[] { "Riley Stone" }));
            credits.Add(new CreditsPage(Profile.GetString(66), new string[] { "Alex Carter" }));
            credits.Add(new CreditsPage(Profile.GetString(44), new string[] { "Taylor Brook" }));
            credits.Add(new CreditsPage(Profile.GetString(45), new string[] { "Drew Ellis" }));
            credits.Add(new CreditsPage(Profile.GetString(46), new string[] { "Quinn Marsh" }));
            // The next three pages share one localized heading, so each shows a different group
            // under the same title.
            credits.Add(new CreditsPage(Profile.GetString(47), new string[] {
                "Prototype Team:",
                "Pat Vale",
                "Kim Shaw",
                "Lee Grant",
                "Robin Hart",
                "Avery Cole"
            }));
            credits.Add(new CreditsPage(Profile.GetString(47), new string[] {
                "Example State University",
                "Video Game Development Club"
            }));
            credits.Add(new CreditsPage(Profile.GetString(47), new string[] {
                "SpeedDemosArchive.com"
            }));
            // The last page has a heading and no text lines.
            credits.Add(new CreditsPage(Profile.GetString(48), new string[] { }));

            // Splits the span evenly: 15 pages into 96 seconds gives 6.4 seconds per page.
            screenLen = TimeSpan.FromSeconds(musicLen.TotalSeconds / credits.Count);
        }

        /// <summary>
        /// Switches from the demo page to the credit roll, hides the cursor and starts the ending
        /// music without looping.
        /// </summary>
        private void startRolling()
        {
            Global.gameProperties.game.HideMouse();
            rolling = true;
            // If the song cannot be loaded or played with an InvalidOperationException, the roll
            // goes on without music.
            try
            {
                Song song = Global.gameProperties.content.Load<Song>("audio/music/ending");
                MusicManager.PlayMusic(song, false);
            }
            catch (InvalidOperationException)
            {
            }
        }

        public override void ExitScreen()
        {
            // Hides the cursor again as the screen leaves, since the demo page may have needed it
            // for its link.
            Global.gameProperties.game.HideMouse();
            base.ExitScreen();
        }

        public override void LoadContent()
        {
            font = Global.gameProperties.content.Load<SpriteFont>("titlefont");
            titleImage = Global.gameProperties.content.Load<Texture2D>("ui/splash/ctitle");
            // One null entry gives a single slide, shown on pages 1 and 2, that always falls back
            // to the ending chosen by EndedGame.
            slideImages = new Texture2D[] {
                null,
            };

            endGameSlides = new Texture2D[] {
                Global.gameProperties.content.Load<Texture2D>("ui/slides/slide1"),
                Global.gameProperties.content.Load<Texture2D>("ui/slides/death"),
                Global.gameProperties.content.Load<Texture2D>("ui/slides/despair"),
                Global.gameProperties.content.Load<Texture2D>("ui/slides/deliverance"),
            };
        }

        /// <summary>
        /// One credits page: a heading and the lines drawn below it.
        /// </summary>
        struct CreditsPage
        {
            public string title;
            public string[] text;

            public CreditsPage(string title, string[] text)
            {
                this.title = title;
                this.text = text;
            }
        }

        public enum EndGameType
        {
            NONE,
            DEATH,
            DESPAIR,
            DELIVERANCE,
        }

        /// <summary>
        /// Advances the roll by time or by input, and handles clicks on the demo page's link.
        /// </summary>
        public override void Update(MyGameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (rolling)
            {
                // Adds this frame's elapsed time to the time spent on the current page.
                currentScreenLen += gameTime.ElapsedGameTime;

                // A page ends when its time passes screenLen or when menu_enter reports true, so
                // the player can skip pages.
                if ((currentScreenLen > screenLen) || Global.gameState.controlManager.getControl("menu_enter"))
                {
                    currentScreenLen = TimeSpan.Zero;
                    currentScreen++;
                    // Past the last page, control passes to a new main menu that fades in from
                    // black over three seconds with its own music; currentScreen stays at
                    // credits.Count, which Draw checks before it indexes the list.
                    if (currentScreen >= credits.Count)
                    {
                        Global.gameProperties.screenManager.AddScreen(new NewMainMenu(), Global.controllingPlayer);
                        Global.gameState.screenFader.setFadeColor(Color.Black);
                        Global.gameState.screenFader.setFade(TimeSpan.FromSeconds(3.0), ScreenFader.FadeMode.IN);
                        MusicManager.PlayMusic(NewMainMenu.music);
                        this.ExitScreen();
                    }
                }
            }
            else
            {
                if (Global.gameState.controlManager.getControl("menu_enter"))
                    startRolling();
            }

            var m = Mouse.GetState();
            // Only the frame on which the button goes down acts, because clicked stays true until
            // the button is released.
            if (m.LeftButton == ButtonState.Pressed)
            {
                if (!clicked)
                {
                    clicked = true;
                    // Measures the link line at the 0.5 scale Draw uses, so the hit box matches
                    // the drawn text.
                    Vector2 sz = font.MeasureString(demoText[demoText.Length - 1]) * 0.5f;
                    // Mouse bounds
                    Rectangle demoBounds = new Rectangle(150, 300 + ((demoText.Length - 1) * 40), (int)sz.X, (int)sz.Y);
                    // The hit box starts at x 150 and at the link line's y, which is 300 + 5 × 40
                    // = 500 for the six demo lines.
                    var mouse = Mouse.GetState();

                    // The link is only on screen before the credits roll.
                    if (!rolling && demoBounds.Contains(new Point(mouse.X, Mouse.GetState().Y)))
                    {
                        // Copies the link to the clipboard and opens it through the shell, which
                        // lets the operating system choose the program that handles it.
                        TextCopy.ClipboardService.SetText(greenlightLink);
                        Process.Start(new ProcessStartInfo(greenlightLink) { UseShellExecute = true });
                        copied = true;
                    }
                }
            }
            else
                clicked = false;

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(SpriteBatch spriteBatch, SpriteBatch cameraBatch, MyGameTime gameTime)
        {
            if (!rolling)
            {
                // This screen renders the DEMO ENDING SPECIFIC screen
                spriteBatch.DrawString(font, "Demo Completed!", new Vector2(150f, 220),
                    Color.White, 0, Vector2.Zero, 0.7f, SpriteEffects.None, 1f);
                for (int i = 0; i < demoText.Length; i++)
                {
                    spriteBatch.DrawString(font, demoText[i], new Vector2(150f, 300+(i*40)),
                        i == (demoText.Length - 1) ? Color.DodgerBlue : Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 1f);
                    // The underline is a 2-pixel bar placed at 80% of the link's measured height,
                    // as wide as the text.
                    if (i == demoText.Length - 1)
                    {
                        Vector2 sz = font.MeasureString(demoText[i]) * 0.5f;
                        spriteBatch.Draw(Global.gameProperties.debugPixel, new Rectangle(150, 300 + (i * 40) + (int)(sz.Y * 0.8f), (int)sz.X, 2), Color.DodgerBlue);
                    }
                }

                // Remind the user to go post on Greenlight
                if (copied)
                {
                    // Drawn one line slot below the last demo line, at y 300 + 6 × 40 = 540.
                    spriteBatch.DrawString(font, "Link copied to clipboard.", new Vector2(200f, 300 + (demoText.Length * 40)),
                            Color.White, 0, Vector2.Zero, 0.3f, SpriteEffects.None, 1f);
                }
            }
            // Update may have moved currentScreen past the end just before the screen exits, so
            // nothing more is drawn on that frame.
            if (currentScreen >= credits.Count)
                return;

            // Fades in over the first second of a page and out over its last second. With a
            // 6.4-second page, at t = 0.5 the fade is 0.5, from t = 1 to 5.4 it is 1, and at t =
            // 6.0 it is 0.4.
            float fadeIn = MathHelper.Clamp((float)(currentScreenLen.TotalSeconds / fadeLen.TotalSeconds), 0f, 1f);
            float fadeOut = MathHelper.Clamp((float)((screenLen - currentScreenLen).TotalSeconds / fadeLen.TotalSeconds), 0f, 1f);
            float fade = Math.Min(fadeIn, fadeOut);
            // The colour is premultiplied: the same factor goes on every channel, so the white
            // text and the images fade toward transparent.
            Color fc = new Color(fade, fade, fade, fade);

            // The title page is found by its title string, so its title must equal this literal
            // exactly.
            if (credits[currentScreen].title == "Camera Obscura")
            {
                spriteBatch.Draw(titleImage, new Vector2(Global.gameProperties.VIRTUALWIDTH - titleImage.Width,
                                    Global.gameProperties.VIRTUALHEIGHT - titleImage.Height) / 2, fc);
            }
            else
            {
                // title
                spriteBatch.DrawString(font, credits[currentScreen].title, new Vector2((Global.gameProperties.VIRTUALWIDTH -
                    (font.MeasureString(credits[currentScreen].title).X * 0.7f)) / 2, 220),
                    fc, 0, Vector2.Zero, 0.7f, SpriteEffects.None, 1f);
            }

            // text
            string txt;
            for (int i = 0; i < credits[currentScreen].text.Length; i++)
            {
                txt = credits[currentScreen].text[i];
                // Centres each line horizontally, using its measured width at the 0.5 draw scale.
                spriteBatch.DrawString(font, txt, new Vector2((Global.gameProperties.VIRTUALWIDTH - (font.MeasureString(txt).X * 0.5f)) / 2,
                    300 + i * 40), fc, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 1f);
            }

            // Each slide covers two pages: pages 1 and 2 give slide 0 and pages 3 and 4 give slide
            // 1. Page 0 gives (0 − 1) / 2 = 0 under integer division, so currentScreen >= 1 is
            // also checked.
            int slide = (currentScreen - 1) / 2;
            if (slide >= 0 && currentScreen >= 1 && slide < slideImages.Length)
            {
                Texture2D image = slideImages[slide];
                if (image == null)
                    image = endGameSlides[(int)EndedGame];
                if (image != null)
                {
                    float fa = 1.0f;
                    int offX = 0;
                    // The first page of a slide's pair fades the slide in, starting 100 pixels to
                    // the right; the second page fades it out, starting at the centre.
                    int myScreen = slide * 2 + 1;
                    if (currentScreen == myScreen)
                    {
                        offX = 100;
                        fa = fadeIn;
                    }
                    else
                    {
                        offX = 0;
                        fa = fadeOut;
                    }
                    // Subtracts up to 100 pixels across each page, so the slide moves left without
                    // a break. On page 1 it goes from +100 to 0, and on page 2 from 0 to −100.
                    offX -= (int)((currentScreenLen.TotalSeconds / screenLen.TotalSeconds) * 100);
                    // The slide is centred horizontally, with its top 40 pixels below the vertical
                    // centre.
                    spriteBatch.Draw(image, new Vector2(Global.gameProperties.VIRTUALWIDTH / 2 - (image.Width/2) + offX,
                        Global.gameProperties.VIRTUALHEIGHT / 2 + 40), new Color(fa, fa, fa, fa));
                }
            }
        }
    }
}
