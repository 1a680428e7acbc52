/*
 * Runs a vertical list menu over an array of CursorSpot entries. handleInput reads the menu
 * controls each frame and returns the selected index, a back code or a none code. Up and down
 * start an animated cursor move: moveArrow sets source and destination rectangles and resets a
 * timer, update advances that timer, and the cursor properties blend the two rectangles by the
 * elapsed fraction. Left and right step the current spot's value through moveValue. Drawing puts
 * the background at the screen centre, then splits the cursor texture into two halves drawn on
 * either side of the current spot.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace DorreLio
{
    class CustomMenu
    {
        /// <summary>
        /// Where the cursor starts: on the first spot, travelling towards it.
        /// </summary>
        public enum CursorMode { cursorTowards }

        public enum Justify
        {
            LEFT,
            CENTER,
        };

        /// <summary>
        /// Both codes are negative, so they never collide with a selected index, which is always 0
        /// or more.
        /// </summary>
        public const int result_none = -1;
        public const int result_back = -2;


        /// <summary>
        /// Seconds since the current cursor move began; update caps it at cursorTime, which gives a
        /// ratio of exactly 1 when the cursor is at rest.
        /// </summary>
        protected double cursorTimeCur;
        protected bool cursorTraveling;
        protected Rectangle destination; //when the cursor is done traveling
        protected Rectangle source; //when cursor starts traveling
        
        /// <summary>
        /// Only used with LEFT justification, where it is subtracted from the cursor's x position.
        /// </summary>
        public int justifySize; //for messed up text such as os control text that has an x on the end
        /// <summary>
        /// Move duration in seconds; it must stay above zero, because cursorRatio divides by it.
        /// </summary>
        public double cursorTime = 0.1f;
        public Justify justify = Justify.CENTER;
        /// <summary>
        /// When set, drawSelector pins the cursor to the first spot's position instead of the
        /// animated one.
        /// </summary>
        public bool LockCursor;

        public static readonly Color extraStringColor = new Color(207, 183, 137);

        public CursorSpot[] cursorLoc;
        //array of x and y location of the cursor
        protected Texture2D background;
        protected Texture2D cursor;
        protected Rectangle cursorLeft;
        protected Rectangle cursorRight;

        public int cursorSpot { get; protected set; } //index of CursorLoc

        /// <summary>
        /// Runs from 0 when a move starts to 1 when it ends; with cursorTime 0.1 and 0.05 s elapsed
        /// it is 0.5.
        /// </summary>
        protected float cursorRatio { get { return (float)(cursorTimeCur / cursorTime); } }

        /// <summary>
        /// How far the animated cursor currently sits from the first spot.
        /// </summary>
        public Vector2 cursorOffset { get { return cursorPosReal - cursorLoc[0].position; } }

        /// <summary>
        /// Linear blend from source to destination; with source.Y 130, destination.Y 230 and a
        /// ratio of 0.5, Y is 180.
        /// </summary>
        public Vector2 cursorPosReal
        {
            get { return new Vector2((destination.X - source.X) * cursorRatio + source.X, (destination.Y - source.Y) * cursorRatio + source.Y); }
        }
        /// <summary>
        /// The size is blended the same way, so the cursor grows or shrinks between spots of
        /// different widths.
        /// </summary>
        public Vector2 cursorSizeReal
        {
            get { return new Vector2((destination.Width - source.Width) * cursorRatio + source.Width, (destination.Height - source.Height) * cursorRatio + source.Height); }
        }
        public int OptionCount { get { return cursorLoc.Length; } }
        /// <summary>
        /// Snaps the cursor straight to a spot by making source equal to destination, so the ratio
        /// no longer has any effect. The index is not checked, so an out-of-range value throws from
        /// the array access.
        /// </summary>
        public void SetCursorSpot(int spot)
        {
            if (cursorLoc.Length == 0)
            {
                return;
            }
            cursorSpot = spot;
            destination = new Rectangle((int)cursorLoc[cursorSpot].position.X,
                                        (int)cursorLoc[cursorSpot].position.Y,
                                        (int)cursorLoc[cursorSpot].size.X,
                                        (int)cursorLoc[cursorSpot].size.Y);
            source = destination;
        }

        /// <summary>
        /// The spot array must be assigned before SetCursorSpot, which reads it. Setting the timer
        /// to cursorTime makes the ratio 1, so the cursor starts at rest on the starting spot.
        /// </summary>
        public CustomMenu(Texture2D background, Texture2D cursor, CursorSpot[] loc, int startingPosition)
        {
            //if you want more data connected to the cursor location you can remember a seprate script, but dont subclass it - subclassing is lame

            cursorLoc = loc;

            // Cursor halves split the texture: with a width of 9 the left half is columns 0 to 3
            // and the right half is columns 5 to 8.
            SetCursorSpot(startingPosition);
            cursorTimeCur = cursorTime;
            cursorTraveling = false;
            this.background = background;
            this.cursor = cursor;

            //prepare cursor cropping
            cursorLeft = new Rectangle(
                0, 
                0, 
                cursor.Width / 2, 
                cursor.Height);
            // Right half is the last Width / 2 columns, so an odd middle column belongs to neither
            // half.
            cursorRight = new Rectangle(
                cursor.Width - cursor.Width / 2, 
                0, 
                cursor.Width / 2, 
                cursor.Height);
        }

        //returns cursorSpot on select, -2 on back, -1 otherwise
        public int handleInput()
        {
            // The checks run in order, so if back and enter are both pressed in the same frame,
            // back overrides the selection.
            int select = result_none;
            var input = Global.gameState.controlManager;
            // A locked spot cannot be selected, and the select sound plays only when a selection
            // is accepted.
            if (input.getControl("menu_enter") && cursorLoc.Length > 0 && !cursorLoc[cursorSpot].locked)
            {
                Talmevik.MusicManager.PlaySound("Menu Select");
                select = cursorSpot; 
            }

            if (input.getControl("menu_back"))
            {
                select = result_back; 
            }

            // Up and down are ignored while a move is in progress, so each move finishes before
            // the next one starts.
            if (input.getControl("menu_up") && !cursorTraveling)
            {
                moveArrowUp();
            }
            else if (input.getControl("menu_down") && !cursorTraveling)
            {
                moveArrowDown();
            }

            // Value changes are not held back by a move in progress; they act on cursorSpot, which
            // already points at the new spot.
            if (input.getControl("menu_left"))
            {
                moveValueDown();
            }
            else if (input.getControl("menu_right"))
            {
                moveValueUp();
            }
            return select;
        }

        //animate using this
        public void update(MyGameTime gameTime)
        {
            // Once the time runs out, SetCursorSpot runs again on every call, so the destination
            // rectangle is rebuilt from the spot each frame and picks up size changes made while
            // drawing.
            cursorTimeCur += gameTime.ElapsedGameTime.TotalSeconds;
            if (cursorTimeCur >= cursorTime)
            {
                SetCursorSpot(cursorSpot);
                cursorTimeCur = cursorTime;
                cursorTraveling = false;
                source = destination;
            }
        }

        //you can call this, or call each subfunction
        public virtual void draw(SpriteBatch spriteBatch)
        {
            draw(spriteBatch, Color.White);
        }
        public virtual void draw(SpriteBatch spriteBatch, Color color)
        {
            // The background goes first so the cursor is drawn over it.
            drawBg(spriteBatch); //give subclasses full control over what gets drawn first
            drawSelector(spriteBatch, color);
        }
        public virtual void drawBg(SpriteBatch spriteBatch)
        {
            if (background != null)
            {
                // Using half the texture size as the origin centres the background on the virtual
                // screen.
                spriteBatch.Draw(
                    background,
                    new Vector2(Global.gameProperties.VIRTUALWIDTH,
                    Global.gameProperties.VIRTUALHEIGHT) / 2,
                    null,
                    Color.White,
                    0f,
                    new Vector2(background.Width, background.Height) / 2,
                    1f,
                    SpriteEffects.None,
                    0);
            }
        }
        public virtual void drawSelector(SpriteBatch spriteBatch, Color cursorColor)
        {
            if (cursorLoc.Length == 0)
            {
                return;
            }
            // xBase starts at the centre of the spot and is then moved by the justification mode.
            int xBase = (LockCursor) ? (int)cursorLoc[0].position.X : (int)cursorPosReal.X;
            if (justify == Justify.LEFT)
            {
                // In LEFT mode the cursor is shifted right by half the spot width, less
                // justifySize.
                xBase += (int)(cursorSizeReal.X / 2) - justifySize;
            }
            else if (justify == Justify.CENTER) 
            { 
                // Each half is drawn cursorSizeReal.Y / 2 wide, so moving back a quarter of the
                // height centres each half on its target point.
                xBase -= (int)(cursorSizeReal.Y / 4); 
            }
            //cursor

            spriteBatch.Draw(cursor, new Rectangle(xBase - (int)cursorSizeReal.X / 2, 
                (LockCursor) ? (int)cursorLoc[0].position.Y : (int)cursorPosReal.Y, (int)cursorSizeReal.Y / 2, (int)cursorSizeReal.Y), cursorLeft, cursorColor);
            spriteBatch.Draw(cursor, new Rectangle(xBase + (int)cursorSizeReal.X / 2, 
                (LockCursor) ? (int)cursorLoc[0].position.Y : (int)cursorPosReal.Y, (int)cursorSizeReal.Y / 2, (int)cursorSizeReal.Y), cursorRight, cursorColor);
        }
        /// <summary>
        /// Returns -1 for spots that have no value.
        /// </summary>
        public int getControlValue(int index)
        {
            if (!cursorLoc[index].hasValue)
                return -1;
            return cursorLoc[index].value;
        }
        /// <summary>
        /// The value is stored as given, with no range check and no change to hasValue.
        /// </summary>
        public void setControlValue(int index, int value)
        {
            cursorLoc[index].value = value;
        }
        /// <summary>
        /// A lock only blocks selection in handleInput; the cursor can still move onto a locked
        /// spot and change its value.
        /// </summary>
        public void setControlLock(int index, bool locked)
        {
            cursorLoc[index].locked = locked;
        }

        ///you can call both this and the below move value function and everything should be linked up properly 
        private void moveArrowUp()
        {
            moveArrow(-1);
        }
        private void moveArrowDown() 
        { 
            moveArrow(1); 
        }
        /// <summary>
        /// The source rectangle is taken from the current spot before the index changes. Past
        /// either end the index is clamped back and the method returns with no sound and no move,
        /// so the list does not wrap.
        /// </summary>
        private void moveArrow(int dir) 
        {
            if (cursorLoc.Length == 0)
            {
                return;
            }
            source = new Rectangle((int)cursorLoc[cursorSpot].position.X,
                (int)cursorLoc[cursorSpot].position.Y,
                (int)cursorLoc[cursorSpot].size.X, (int)cursorLoc[cursorSpot].size.Y);
            
            cursorSpot += dir; 
            if (cursorSpot < 0) 
            { 
                cursorSpot = 0; return; 
            }
            else if (cursorSpot >= cursorLoc.Length) 
            { 
                cursorSpot = cursorLoc.Length - 1; 
                return; 
            }

            Talmevik.MusicManager.PlaySound("Menu Move"); 

            destination = new Rectangle((int)cursorLoc[cursorSpot].position.X, (int)cursorLoc[cursorSpot].position.Y, (int)cursorLoc[cursorSpot].size.X, (int)cursorLoc[cursorSpot].size.Y);
            // Resetting the timer puts the ratio at 0, so the cursor begins its blend from the
            // source rectangle.
            cursorTimeCur = 0;
            cursorTraveling = true;
        }
        public void moveValueUp()
        {
            moveValue(1);
        }
        public void moveValueDown()
        {
            moveValue(-1);
        }
        /// <summary>
        /// With wrapping, going past one end jumps to the other end: for min 0 and max 1, a value
        /// of 1 plus 1 becomes 0. Without wrapping the value is clamped. The slider sound plays
        /// only when the value actually changes, so pushing against a clamped end is silent.
        /// </summary>
        private void moveValue(int dir)
        {
            if (cursorLoc.Length == 0)
            {
                return;
            }
            if (cursorLoc[cursorSpot].hasValue)
            {
                int orig = cursorLoc[cursorSpot].value;
                if (cursorLoc[cursorSpot].valueWrap)
            {
                cursorLoc[cursorSpot].value += dir;
                if (cursorLoc[cursorSpot].value < cursorLoc[cursorSpot].valueMin)
                {
                    cursorLoc[cursorSpot].value = cursorLoc[cursorSpot].valueMax;
                }
                else if (cursorLoc[cursorSpot].value > cursorLoc[cursorSpot].valueMax)
                {
                    cursorLoc[cursorSpot].value = cursorLoc[cursorSpot].valueMin;
                }
            }
            else
            {
                cursorLoc[cursorSpot].value = MathHelper.Clamp(cursorLoc[cursorSpot].value + dir, cursorLoc[cursorSpot].valueMin, cursorLoc[cursorSpot].valueMax);
            }
                if (cursorLoc[cursorSpot].value != orig)
                {
                    Talmevik.MusicManager.PlaySound("Menu Slider");
                }
            }
        }
    }
}
