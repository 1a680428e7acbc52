using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DorreLio
{
    /// <summary>
    /// A photo caption card. Caption text is split into pages by "{page}" markers and by how many
    /// wrapped lines fit the card.
    /// </summary>
    public class PopUpDialog
    {
        private int mtextid;
        public int PopupHeight { get { return background.Height; } }
        public int textId { 
            get { return mtextid; } 
            // With no photo album, placeholder text is shown and the id is left unchanged.
            set 
            {
                if (Global.gameProperties.photoAlbum != null)
                {
                    reformatText(Global.gameProperties.photoAlbum.getText(value), usefont, maxLineLength);
                    mtextid = value;
                }
                else
                {
                    reformatText("Photo album is null", usefont, maxLineLength);
                }
            } 
        }
        /// <summary>
        /// Throws if pageContents is empty; reformatText adds at least one page for each "{page}"
        /// segment.
        /// </summary>
        public string text { get { return pageContents.ElementAt(currentPage);  } }
        public string GetPage(int c) { return pageContents[c]; }
        public int GetPageCount() { return pageContents.Count; }
        public static Texture2D background;
        private static BitmapFont marker;
        public bool drawingEnabled;

        public bool wordWrap = true;   
        
       
        private Vector2 textOffset;
        private int maxLineLength = 341;
        private int maxLineCount;
        private SpriteFont usefont;
        private int currentPage;
        private List<string> pageContents;
        

        public PopUpDialog()
        {
            //spawn ourselves
            background = Global.gameProperties.content.Load<Texture2D>("UI/polaroid_menu");
            Global.gameProperties.popupfont = Global.gameProperties.content.Load<SpriteFont>("popupfont");
            usefont = Global.gameProperties.popupfont;
            // 354 is the text area height in pixels. For example, a 24 px line height gives 14
            // lines per page.
            maxLineCount = 354 / usefont.GetHeight();
            pageContents = new List<string>();
            currentPage = 0;
            textOffset = new Vector2(90.0f, 80.0f);
            textId = 0;
            if (marker == null) marker = new BitmapFont("ui/marker", true);
        }

        /// <summary>
        /// Adds a space before each inner capital, so "PeekLeft" becomes "Peek Left". Case is not
        /// changed despite the name.
        /// </summary>
        private string SpacedLower(string text) { string ret = ""; for (int i = 0; i < text.Length; i++) { char x = text[i]; if (x >= 'A' && x <= 'Z' && i > 0) ret += " "; ret += x; } return ret; }

        public void reformatText(string textLine, SpriteFont usefont, int wrapwidth)
        {
            //replace control with friendly version
            foreach (string controlname in Global.gameState.controlManager.currentControls.Keys)
            {
                ControlAction action;
                Global.gameState.controlManager.currentControls.TryGetValue(controlname, out action);

                // Replaces "{control.name}" tokens with the name of the currently bound action.
                textLine = textLine.Replace("{control." + controlname + "}", SpacedLower(action.ToString()));
            }
            // Iterate through each line, calculating the size it will take and if it will fit in the window. 
            // If not, split it up.
            string parsedString = "";
            pageContents.Clear();

            // Empty segments, for example from "{page}{page}", are dropped and make no pages.
            string[] pages = textLine.Split(pagebreaker, System.StringSplitOptions.RemoveEmptyEntries);

            foreach (string split in pages)
            {
                // Adding a space after each newline lets a line break end its own word, so the
                // next word is forced onto a new line.
                string[] chunks = split.Replace("\n", "\n ").Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                string chunk = "";
                int numBlankLines = 0; bool forceNextEndLine = false;
                for (int j = 0; j < chunks.Length; j++)
                {
                    // jump to next chunk if blank is found
                    if (chunks[j] == "") continue;

                    // Check if the chunk contains a new line. If it does, we're going to force a newline to be made when it wraps.
                    char[] chunkArray = chunks[j].ToCharArray();
                    if (chunkArray.Length == 0)
                    {
                        chunks[j] = "\n";
                        chunkArray = "\n".ToCharArray();
                    }

                    // Adding this chunk would make it wider than the window, therefore we don't add the chunk to the line and push a newline on.
                    // Edit: also do this if we detected a forced newline.
                    if (usefont.MeasureString(chunk + " " + chunks[j]).X > wrapwidth || forceNextEndLine)
                    {
                        // Reset the endline forcing
                        forceNextEndLine = false;

                        // If there is nothing on the current line, we add it anyways.
                        if (chunk.Equals("")) { parsedString += chunks[j]; }
                        // Otherwise we just add a newline and move the chunk down.
                        else { parsedString += chunk; }

                        // Check last character of our lines string, if it is not an end line, we add one.
                        if (parsedString[parsedString.Length - 1] != '\n') { parsedString += "\n"; }

                        // Increment the lines counter.
                        numBlankLines++;

                        // Create the new chunk of the line, using the one that didn't fit.
                        chunk = chunks[j];
                    }
                    else
                    {
                        // Our line is not too wide already, we add the new chunk to the line.
                        chunk = chunk + " " + chunks[j];
                    }

                    // Check to see if our last character for this chunk was newline, and our string isn't empty. 
                    // If so, we force a new line in the next iteration as well. (if there is one)
                    if ((chunkArray.Length > 0) && (chunkArray[chunkArray.Length - 1] == '\n') && (parsedString != ""))
                    {
                        // A word ending in a newline forces a wrap before the next word, but only
                        // once some text has been emitted.
                        forceNextEndLine = true;
                    }

                    // Check to see if it is the end of the set, add our chunk if so.
                    if (j == chunks.Length - 1)
                    {
                        if (parsedString.Length > 0)
                        {
                            if (parsedString[parsedString.Length - 1] != '\n') { parsedString += "\n"; }
                        }
                        parsedString += chunk;
                    }

                    //strings are too big for pages, break it into seperate pages now
                    if (numBlankLines >= maxLineCount)
                    {
                        // Once a page's line count reaches maxLineCount, the text so far becomes
                        // its own page.
                        pageContents.Add(parsedString);
                        parsedString = "";

                        numBlankLines = 0;
                    }
                }
                //add final string
                if (pageContents.Count == 0 || parsedString != "")
                {
                    pageContents.Add(parsedString);
                    parsedString = "";
                }
            }
            
        
           
        }

        

        public bool hasMorePages()
        {
            return currentPage+1 < pageContents.Count;
        }
        public void nextPage()
        {
            currentPage++;
            // Stays on the last page; an empty page list would set it to -1.
            if (currentPage >= pageContents.Count) currentPage = pageContents.Count - 1;
        }

        public bool hasMorePagesPrevious()
        {
            return currentPage -1 >= 0;
        }
        public void previousPage()
        {
            currentPage--;
            if (currentPage < 0) currentPage = 0;
        }
        public void resetPageNumber()
        {
            currentPage = 0;
        }

        private static string[] pagebreaker = { "{page}" };

        public void draw(SpriteBatch spriteBatch, Vector2 currentPosition, float currentAngle, float textalpha, bool drawText)
        {
            if (!drawingEnabled) return;
            spriteBatch.Draw(background, currentPosition, null, Color.White, currentAngle, new Vector2(background.Width, background.Height) / 2, 1f, SpriteEffects.None, 1.0f);
            if (drawText)
            {
                spriteBatch.DrawString(usefont, text, currentPosition,
                                new Color(textalpha, textalpha, textalpha, textalpha), 
                                0.04363323f + currentAngle, new Vector2(background.Width, background.Height) / 2 - textOffset, 1f, SpriteEffects.None, 1);

                //draw picture #
                marker.DrawString(spriteBatch, (textId + 1) + "/" + Global.gameProperties.photoAlbum.size(), new Vector2(90, 210) + currentPosition, 0.45f, BitmapFont.Justification.LEFT, Color.White);

                if (pageContents.Count > 1)
                {
                    marker.DrawString(spriteBatch, (currentPage + 1).ToString(), new Vector2(-200, 184) + currentPosition, 0.45f, BitmapFont.Justification.LEFT, Color.White);
                }
            }
        }

        public int getCurrentPage()
        {
            return currentPage;
        }
    }
}
