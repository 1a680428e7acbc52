using System;

namespace DorreLio
{
    /// <summary>
    /// Shows a string one character at a time; Reset must be called before use because it is what
    /// sets the first character delay.
    /// </summary>
    internal class TypewriterText
    {
        private TimeSpan mCharTime = TimeSpan.FromMilliseconds(30);

        private string text;
        private int currentChar;
        private TimeSpan toNextChar;

        /// <summary>
        /// The text currently being shown.
        /// </summary>
        public string CurrentText
        {
            get
            {
                // Substring copies the shown part, so a new string is made on every read.
                return text.Substring(0, currentChar);
            }
        }

        /// <summary>
        /// Returns true if the whole string has been revealed.
        /// </summary>
        public bool Done
        {
            get
            {
                // Done compares against the current text length, so changing FullText to a shorter
                // string than currentChar would break CurrentText.
                return currentChar == text.Length;
            }
        }

        /// <summary>
        /// The whole text.
        /// </summary>
        public string FullText
        {
            get
            {
                return text;
            }
            set
            {
                this.text = value;
            }
        }

        /// <summary>
        /// The time it takes for a character to reveal itself.
        /// </summary>
        public TimeSpan CharacterTime
        {
            get
            {
                return mCharTime;
            }
            set
            {
                mCharTime = value;
            }
        }

        /// <summary>
        /// How long the entire text will take to show.
        /// Setting this will change the CharacterTime so it works as expected.
        /// </summary>
        public TimeSpan TotalTime
        {
            get
            {
                // For example 40 characters at 30 ms each gives 1200 ms.
                return TimeSpan.FromMilliseconds(mCharTime.TotalMilliseconds * text.Length);
            }
            set
            {
                // The total is spread evenly across characters; an empty text divides by zero and
                // gives an infinite or undefined time.
                mCharTime = TimeSpan.FromMilliseconds(value.TotalMilliseconds / text.Length);
            }
        }

        /// <summary>
        /// Create a new typewriter text object.
        /// </summary>
        /// <param name="text">The text to show.</param>
        public TypewriterText(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Resets the text to the beginning.
        /// </summary>
        public void Reset()
        {
            currentChar = 0;
            toNextChar = CharacterTime;
        }

        /// <summary>
        /// Updates the typewriter text instance.
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(MyGameTime gameTime)
        {
            if (Done)
                return;

            toNextChar -= gameTime.ElapsedGameTime;
            // No more than one character is revealed per update, so a delay shorter than a frame
            // is capped at frame rate.
            if (toNextChar <= TimeSpan.Zero)
            {
                toNextChar = CharacterTime;
                currentChar++;
            }
        }
    }
}
