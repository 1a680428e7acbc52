/*
 * Holds game-wide resources and settings: the content manager, graphics, fonts, random generator,
 * screen manager and a fixed virtual resolution that the rest of the game draws against. Most
 * members are plain public fields filled by other code. The overworld font is loaded lazily
 * through the content manager, and the player profile is created on first request.
 */
using System;
using Microsoft.Xna.Framework;
using Talmevik;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorreLio
{
    class GameProperties
    {

        public ContentManager content;
        public GraphicsDeviceManager graphics;

        public ExtendedRandom generator;

        public SpriteFont debugfont;
        public SpriteFont gamefont;
        public SpriteFont menufont;
        public SpriteFont menufont_sm;

        private SpriteFont m_overworldfont;
        /// <summary>
        /// Loads "overworldfont" on the first get, so content must be assigned before this is read;
        /// a value that is set directly skips the load.
        /// </summary>
        public SpriteFont overworldfont
        {
            get
            {
                if (m_overworldfont == null)
                {
                    m_overworldfont = content.Load<SpriteFont>("overworldfont");
                }
                return m_overworldfont;
            }
            set
            {
                m_overworldfont = value;
            }
        }

        public SpriteFont titlefont;
        public SpriteFont popupfont;
        public Game1 game;
        /// <summary>
        /// Fixed at 1024; unlike VIRTUALHEIGHT, it cannot be reassigned.
        /// </summary>
        public int VIRTUALWIDTH
        {
            get { return 1024; }
        }
        public int VIRTUALHEIGHT = 768;

        /// <summary>
        /// Truncated length of the virtual screen's diagonal: with 1024x768, sqrt(768² + 1024²) =
        /// sqrt(1638400) = 1280.
        /// </summary>
        public int SCREENDIAGONAL
        {
            get
            {
                return (int)Math.Sqrt(VIRTUALHEIGHT * VIRTUALHEIGHT + VIRTUALWIDTH * VIRTUALWIDTH);
            }
        }


        Profile m_currentProfile;
        bool m_ProfilePopulating;
        public Profile currentProfile
        {
            get
            {
                PopulateProfile();
                return m_currentProfile;
            }
        }

        /// <summary>
        /// Creates the profile only when none exists and creation has not already begun; the
        /// populating flag blocks a second creation attempt.
        /// </summary>
        public void PopulateProfile()
        {
            if (m_currentProfile == null &&
                !m_ProfilePopulating)
            {
                m_ProfilePopulating = true;
                m_currentProfile = new Profile();
            }
        }

        public PhotoAlbum photoAlbum;

        public Texture2D debugPixel;
        public ScreenManager screenManager;
    }
}
