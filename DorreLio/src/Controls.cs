using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace DorreLio
{
    /// <summary>
    /// A class that tracks control states for both PC and XBox
    /// </summary>
    class Controls
    {
        //Control constants, used to reference the control values
        public const string JUMP = "jump";
        public const string LEFT = "left";
        public const string RIGHT = "right";
        public const string STICKLEFT = "stickleft";
        public const string STICKRIGHT = "stickright";
        public const string FLASH = "flash";
        public const string FLASH_DISMISS = "flash_dismiss";
        public const string PAUSE = "pause";
        public const string POPUP_DISABLE = "popup_disable";

        public const string MENU_ENTER = "menu_enter";
        public const string MENU_UP = "menu_up";
        public const string MENU_DOWN = "menu_down";
        public const string MENU_BACK = "menu_back";
        public const string MENU_LEFT = "menu_left";
        public const string MENU_RIGHT = "menu_right";

        public const string CHEAT_LEVELSKIP = "levelskip";

        public const string PEEK_LEFT = "peekleft";
        public const string PEEK_UP = "peekup";
        public const string PEEK_RIGHT = "peekright";
        public const string PEEK_DOWN = "peekdown";

        public const string CHEAT_SPEEDUP = "speedup";
        public const string CHEAT_SLOWDOWN = "slowdown";
        public const string UP = "up";
        public const string DOWN = "down";
        public const string CHEAT_NOCLIP = "noclip";
        public const string CHEAT_GODMODE = "godmode";

        public const string TAB = "tab";
        public const string WORKSHOP = "workshop";

        public const string SELECT_KEYBOARD = "keyboard";
        public const string SELECT_GAMEPAD = "gamepad";

        //A short interval for interpreting long hold actions
        public static TimeSpan MinimumHoldTime = new TimeSpan(0, 0, 0, 0, 320);

        //States of the last frame to check against
        KeyboardState lastKeyboardState;
        MouseState lastMouseState;
        GamePadState lastPadState;

        public Dictionary<string, ControlAction> controlsPC { get; private set; }
        public Dictionary<string, ControlAction> controlsXBox { get; private set; }
        public Dictionary<string, ControlAction> currentControls
        {
            get
            {
                //Return the list corresponding to the current controls being used
                if (Global.XBoxController)
                    return controlsXBox;
                else
                    return controlsPC;
            }
        }

        public Controls()
        {
            controlsPC = new Dictionary<string, ControlAction>();
            controlsXBox = new Dictionary<string, ControlAction>();

            lastKeyboardState = Keyboard.GetState();
            lastMouseState = Mouse.GetState();
            // The previous states are seeded here so the first update compares against real device
            // states. Without this, keys already down at startup would read as fresh presses on
            // the first frame.
            lastPadState = GamePad.GetState(Global.controllingPlayer);

            // Both sets must be filled before the first update or getControl call. Otherwise every
            // lookup misses and returns false.
            setDefaultControlsPC();
            setDefaultControlsXBox();
        }

        public bool gamePadConnected()
        {
            //Returns if the controllingPlayer can be checked
            return lastPadState.IsConnected;
        }

        /// <summary>
        /// This only resets the active scheme. To restore both sets, call setDefaultControlsPC and
        /// setDefaultControlsXBox directly.
        /// </summary>
        public void setDefaultControls()
        {
            //Reset the values of the current control set
            if (currentControls == controlsPC)
                setDefaultControlsPC();
            else
                setDefaultControlsXBox();
        }

        /// <summary>
        /// Sets the default PC control schema
        /// </summary>
        public void setDefaultControlsPC()
        {
            //Clear the current dictionary
            controlsPC.Clear();

            //Jump control, which will also hold at the wait time for at most 5 seconds
            //This is because the rope player can fall considerably below the rope before we want to dismount
            ControlAction jump = new ControlAction();
            jump.setHold(true);
            // This wait is 5.1 seconds, against 100 ms for the pad jump. Because Up also triggers
            // JUMP on the keyboard, the long wait lets Up still register as a jump well after it
            // was pressed.
            jump.setWaitAccept(new TimeSpan(0, 0, 0, 5, 100));
            jump.addKeyPress(Keys.Z);
            // Keys.Up is shared with UP and MENU_UP. One press can raise all three in the same
            // frame unless a handler eats the others.
            jump.addKeyPress(Keys.Up);
            controlsPC.Add(JUMP, jump);

            //Left and right controls
            ControlAction left = new ControlAction();
            left.setHold(true);
            left.addKeyPress(Keys.Left);
            controlsPC.Add(LEFT, left);
            ControlAction right = new ControlAction();
            right.setHold(true);
            right.addKeyPress(Keys.Right);
            controlsPC.Add(RIGHT, right);

            //Pseudocontrols used for UI highlight states
            //These do not take keyboard input
            ControlAction stickLeft = new ControlAction();
            stickLeft.setHold(true);
            controlsPC.Add(STICKLEFT, stickLeft);
            ControlAction stickRight = new ControlAction();
            stickRight.setHold(true);
            controlsPC.Add(STICKRIGHT, stickRight);

            //Up and Down controls
            ControlAction up = new ControlAction();
            up.setHold(true);
            up.addKeyPress(Keys.Up);
            controlsPC.Add(UP, up);
            ControlAction down = new ControlAction();
            down.setHold(true);
            down.addKeyPress(Keys.Down);
            controlsPC.Add(DOWN, down);

            //The flash control, which has the secondary function of popup dismissal
            ControlAction flash = new ControlAction();
            flash.setHold(true);
            flash.addKeyPress(Keys.X);
            controlsPC.Add(FLASH, flash);
            ControlAction flashReset = new ControlAction();
            flashReset.setHold(false);
            flashReset.addKeyPress(Keys.C);
            controlsPC.Add(FLASH_DISMISS, flashReset);

            //The pause control
            ControlAction pause = new ControlAction();
            pause.setHold(false);
            pause.addKeyPress(Keys.Escape);
            controlsPC.Add(PAUSE, pause);

            //The control for dismissing popup windows
            ControlAction popupDisable = new ControlAction();
            popupDisable.setHold(false);
            // Escape is bound to PAUSE, POPUP_DISABLE and MENU_BACK, and Z and X also overlap with
            // jump, flash and menu controls. Whichever handler reads first should eat the control
            // so the same press is not handled twice.
            popupDisable.addKeyPress(Keys.Escape);
            popupDisable.addKeyPress(Keys.Enter);
            popupDisable.addKeyPress(Keys.Z);
            popupDisable.addKeyPress(Keys.X);
            controlsPC.Add(POPUP_DISABLE, popupDisable);

            //Main menu select and back controls
            ControlAction menuEnter = new ControlAction();
            menuEnter.setHold(false);
            menuEnter.addKeyPress(Keys.Enter);
            menuEnter.addKeyPress(Keys.Z);
            controlsPC.Add(MENU_ENTER, menuEnter);
            ControlAction menuUp = new ControlAction();
            menuUp.setHold(false);
            menuUp.setLongHold(true);
            menuUp.addKeyPress(Keys.Up);
            controlsPC.Add(MENU_UP, menuUp);
            ControlAction menuDown = new ControlAction();
            menuDown.setHold(false);
            menuDown.setLongHold(true);
            menuDown.addKeyPress(Keys.Down);
            controlsPC.Add(MENU_DOWN, menuDown);
            ControlAction menuBack = new ControlAction();
            menuBack.setHold(false);
            menuBack.addKeyPress(Keys.Escape);
            menuBack.addKeyPress(Keys.X);
            controlsPC.Add(MENU_BACK, menuBack);
            ControlAction menuLeft = new ControlAction();
            menuLeft.setHold(false);
            menuLeft.setLongHold(true);
            menuLeft.addKeyPress(Keys.Left);
            controlsPC.Add(MENU_LEFT, menuLeft);
            ControlAction menuRight = new ControlAction();
            menuRight.setHold(false);
            menuRight.setLongHold(true);
            menuRight.addKeyPress(Keys.Right);
            controlsPC.Add(MENU_RIGHT, menuRight);

            //Level skipping cheat
            ControlAction levelSkip = new ControlAction();
            levelSkip.setHold(false);
            levelSkip.addKeyPress(Keys.T);
            controlsPC.Add(CHEAT_LEVELSKIP, levelSkip);

            //Noclip cheat
            ControlAction noclip = new ControlAction();
            noclip.setHold(false);
            noclip.addKeyPress(Keys.Y);
            controlsPC.Add(CHEAT_NOCLIP, noclip);

            //Godmode cheat
            ControlAction godmode = new ControlAction();
            godmode.setHold(false);
            godmode.addKeyPress(Keys.U);
            controlsPC.Add(CHEAT_GODMODE, godmode);

            //Peek controls for the In-Level camera
            ControlAction peekLeft = new ControlAction();
            peekLeft.setHold(true);
            peekLeft.addKeyPress(Keys.A);
            controlsPC.Add(PEEK_LEFT, peekLeft);
            ControlAction peekUp = new ControlAction();
            peekUp.setHold(true);
            // W is bound to both PEEK_UP and WORKSHOP. Holding W to peek also raises the workshop
            // action on the press frame.
            peekUp.addKeyPress(Keys.W);
            controlsPC.Add(PEEK_UP, peekUp);
            ControlAction peekRight = new ControlAction();
            peekRight.setHold(true);
            peekRight.addKeyPress(Keys.D);
            controlsPC.Add(PEEK_RIGHT, peekRight);
            ControlAction peekDown = new ControlAction();
            peekDown.setHold(true);
            peekDown.addKeyPress(Keys.S);
            controlsPC.Add(PEEK_DOWN, peekDown);


            //Controls to speed up and slow down the game's in-level timer
            ControlAction speedUp = new ControlAction();
            speedUp.setHold(false);
            speedUp.setLongHold(true);
            speedUp.addKeyPress(Keys.OemPlus);
            controlsPC.Add(CHEAT_SPEEDUP, speedUp);
            ControlAction slowDown = new ControlAction();
            slowDown.setHold(false);
            slowDown.setLongHold(true);
            slowDown.addKeyPress(Keys.OemMinus);
            controlsPC.Add(CHEAT_SLOWDOWN, slowDown);

            //Opens the stat popup window
            ControlAction tab = new ControlAction();
            tab.setHold(false);
            tab.setLongHold(false);
            tab.addKeyPress(Keys.Tab);
            controlsPC.Add(TAB, tab);

            //Opens the workshop popup
            ControlAction workshop = new ControlAction();
            workshop.setHold(false);
            workshop.setLongHold(false);
            workshop.addKeyPress(Keys.W);
            controlsPC.Add(WORKSHOP, workshop);

            //Selects the keyboard control style
            ControlAction selectKeyboard = new ControlAction();
            selectKeyboard.setHold(false);
            selectKeyboard.setLongHold(false);
            selectKeyboard.addKeyPress(Keys.Enter);
            controlsPC.Add(SELECT_KEYBOARD, selectKeyboard);
        }

        /// <summary>
        /// Sets the default XBox control schema
        /// </summary>
        public void setDefaultControlsXBox()
        {
            //Clear the current dictionary
            controlsXBox.Clear();

            //Jump control, with a short wait time
            ControlAction jump = new ControlAction();
            jump.setHold(true);
            jump.setWaitAccept(new TimeSpan(0, 0, 0, 0, 100));
            jump.addPadButton(Buttons.A);
            controlsXBox.Add(JUMP, jump);

            //Left and right controls
            ControlAction left = new ControlAction();
            left.setHold(true);
            left.addPadButton(Buttons.DPadLeft);
            controlsXBox.Add(LEFT, left);
            ControlAction right = new ControlAction();
            right.setHold(true);
            right.addPadButton(Buttons.DPadRight);
            controlsXBox.Add(RIGHT, right);

            //Pseudocontrols used for UI highlight states
            ControlAction stickLeft = new ControlAction();
            stickLeft.setHold(true);
            stickLeft.addPadButton(Buttons.LeftThumbstickLeft);
            controlsXBox.Add(STICKLEFT, stickLeft);
            ControlAction stickRight = new ControlAction();
            stickRight.setHold(true);
            stickRight.addPadButton(Buttons.LeftThumbstickRight);
            controlsXBox.Add(STICKRIGHT, stickRight);

            //Up and Down controls
            ControlAction up = new ControlAction();
            up.setHold(true);
            up.addPadButton(Buttons.LeftThumbstickUp);
            up.addPadButton(Buttons.DPadUp);
            controlsXBox.Add(UP, up);
            ControlAction down = new ControlAction();
            down.setHold(true);
            down.addPadButton(Buttons.LeftThumbstickDown);
            down.addPadButton(Buttons.DPadDown);
            controlsXBox.Add(DOWN, down);

            //The flash control, which has the secondary function of popup dismissal
            ControlAction flash = new ControlAction();
            flash.setHold(true);
            // The triggers feed both FLASH and TAB, and B feeds FLASH, POPUP_DISABLE and
            // MENU_BACK. A single pad press can therefore satisfy several actions at once.
            flash.addPadButton(Buttons.LeftTrigger);
            flash.addPadButton(Buttons.RightTrigger);
            flash.addPadButton(Buttons.B);
            controlsXBox.Add(FLASH, flash);
            ControlAction flashReset = new ControlAction();
            flashReset.setHold(false);
            flashReset.addPadButton(Buttons.Y);
            controlsXBox.Add(FLASH_DISMISS, flashReset);

            //The pause control
            ControlAction pause = new ControlAction();
            pause.setHold(false);
            pause.addPadButton(Buttons.Start);
            controlsXBox.Add(PAUSE, pause);

            //The control for dismissing popup windows
            ControlAction popupDisable = new ControlAction();
            popupDisable.setHold(false);
            popupDisable.addPadButton(Buttons.A);
            popupDisable.addPadButton(Buttons.B);
            controlsXBox.Add(POPUP_DISABLE, popupDisable);

            //Main menu select and back controls
            ControlAction menuEnter = new ControlAction();
            menuEnter.setHold(false);
            menuEnter.addPadButton(Buttons.A);
            controlsXBox.Add(MENU_ENTER, menuEnter);
            ControlAction menuUp = new ControlAction();
            menuUp.setHold(false);
            menuUp.setLongHold(true);
            menuUp.addPadButton(Buttons.LeftThumbstickUp);
            menuUp.addPadButton(Buttons.DPadUp);
            controlsXBox.Add(MENU_UP, menuUp);
            ControlAction menuDown = new ControlAction();
            menuDown.setHold(false);
            menuDown.setLongHold(true);
            menuDown.addPadButton(Buttons.LeftThumbstickDown);
            menuDown.addPadButton(Buttons.DPadDown);
            controlsXBox.Add(MENU_DOWN, menuDown);
            ControlAction menuBack = new ControlAction();
            menuBack.setHold(false);
            menuBack.addPadButton(Buttons.B);
            controlsXBox.Add(MENU_BACK, menuBack);
            ControlAction menuLeft = new ControlAction();
            menuLeft.setHold(false);
            menuLeft.setLongHold(true);
            menuLeft.addPadButton(Buttons.LeftThumbstickLeft);
            menuLeft.addPadButton(Buttons.DPadLeft);
            controlsXBox.Add(MENU_LEFT, menuLeft);
            ControlAction menuRight = new ControlAction();
            menuRight.setHold(false);
            menuRight.setLongHold(true);
            menuRight.addPadButton(Buttons.LeftThumbstickRight);
            menuRight.addPadButton(Buttons.DPadRight);
            controlsXBox.Add(MENU_RIGHT, menuRight);

            //Level skipping cheat
            ControlAction levelSkip = new ControlAction();
            levelSkip.setHold(false);
            levelSkip.addPadButton(Buttons.Back);
            controlsXBox.Add(CHEAT_LEVELSKIP, levelSkip);

            //Noclip cheat
            ControlAction noclip = new ControlAction();
            noclip.setHold(false);
            noclip.addPadButton(Buttons.LeftStick);
            controlsXBox.Add(CHEAT_NOCLIP, noclip);

            //Godmode cheat
            ControlAction godmode = new ControlAction();
            godmode.setHold(false);
            godmode.addPadButton(Buttons.RightStick);
            controlsXBox.Add(CHEAT_GODMODE, godmode);

            //Peek controls for the In-Level camera
            ControlAction peekLeft = new ControlAction();
            peekLeft.setHold(true);
            peekLeft.addPadButton(Buttons.RightThumbstickLeft);
            controlsXBox.Add(PEEK_LEFT, peekLeft);
            ControlAction peekUp = new ControlAction();
            peekUp.setHold(true);
            peekUp.addPadButton(Buttons.RightThumbstickUp);
            controlsXBox.Add(PEEK_UP, peekUp);
            ControlAction peekRight = new ControlAction();
            peekRight.setHold(true);
            peekRight.addPadButton(Buttons.RightThumbstickRight);
            controlsXBox.Add(PEEK_RIGHT, peekRight);
            ControlAction peekDown = new ControlAction();
            peekDown.setHold(true);
            peekDown.addPadButton(Buttons.RightThumbstickDown);
            controlsXBox.Add(PEEK_DOWN, peekDown);

            //Controls to speed up and slow down the game's in-level timer
            ControlAction speedUp = new ControlAction();
            speedUp.setHold(false);
            speedUp.setLongHold(true);
            // These have no pad binding, so on the gamepad the speed cheats never fire. The
            // entries keep the key present in both sets.
            controlsXBox.Add(CHEAT_SPEEDUP, speedUp);
            ControlAction slowDown = new ControlAction();
            slowDown.setHold(false);
            slowDown.setLongHold(true);
            controlsXBox.Add(CHEAT_SLOWDOWN, slowDown);

            //Opens the stat popup window
            ControlAction tab = new ControlAction();
            tab.setHold(false);
            tab.setLongHold(true);
            tab.addPadButton(Buttons.LeftTrigger);
            tab.addPadButton(Buttons.RightTrigger);
            controlsXBox.Add(TAB, tab);

            //Opens the workshop popup
            ControlAction workshop = new ControlAction();
            workshop.setHold(false);
            workshop.setLongHold(true);
            workshop.addPadButton(Buttons.Y);
            controlsXBox.Add(WORKSHOP, workshop);

            //Selects the gamepad control style
            ControlAction selectGamePad = new ControlAction();
            selectGamePad.setHold(false);
            selectGamePad.setLongHold(true);
            selectGamePad.addPadButton(Buttons.Start);
            controlsXBox.Add(SELECT_GAMEPAD, selectGamePad);
        }

        /// <summary>
        /// Updates the state of both control sets using the most recent states of input devices
        /// Will also undergo necessary bookkeeping (keeping track of what the last device states were)
        /// </summary>
        public void update(MyGameTime gameTime)
        {
            //Take in the current input device states
            KeyboardState keyboardState = Keyboard.GetState();
            MouseState mouseState = Mouse.GetState();
            GamePadState gamepadState = GamePad.GetState(Global.controllingPlayer);

            //Iterate through each control
            foreach (ControlAction control in controlsPC.Values)
            {
                if (control != null)
                {
                    // Each action is fed this frame's result and last frame's result, so it can
                    // tell a fresh press from a held one. The last states must still hold the
                    // previous frame here, which is why they are overwritten only after both
                    // loops.
                    control.update(gameTime, control.result(keyboardState, mouseState, gamepadState), control.result(lastKeyboardState, lastMouseState, lastPadState));
                }
            }
            // The XBox set is updated even while the keyboard is in use, and the PC set while the
            // pad is in use. Switching sets mid-game therefore finds the other set already current
            // instead of stale.
            foreach (ControlAction control in controlsXBox.Values)
            {
                if (control != null)
                {
                    control.update(gameTime, control.result(keyboardState, mouseState, gamepadState), control.result(lastKeyboardState, lastMouseState, lastPadState));
                }
            }

            //Store the states for the next frame
            lastKeyboardState = keyboardState;
            lastMouseState = mouseState;
            lastPadState = gamepadState;
        }

        /// <summary>
        /// Returns the state of the given control action
        /// If the control cannot be resolved, returns false (cannot throw exception since we pass constants)
        /// </summary>
        public bool getControl(string controlConst)
        {
            ControlAction result;
            // Unknown names fall through to false rather than throwing. A constant defined in only
            // one set, such as SELECT_GAMEPAD, reads as false while the other set is current.
            if (currentControls.TryGetValue(controlConst, out result))
                return result.value;
            else
                return false;
        }

        /// <summary>
        /// Voids the ability to use the control's value this frame
        /// Allows only one Controllable object to handle each interaction
        /// (hopefully prevents menu stuffs from being handled in the next frame)
        /// </summary>
        public void eatControl(string controlConst)
        {
            // Unlike getControl, this indexer throws KeyNotFoundException for a name missing from
            // the current set. SELECT_KEYBOARD only exists in the PC set and SELECT_GAMEPAD only
            // in the XBox set, so each can only be eaten while its own set is current.
            currentControls[controlConst].eat();
        }

        /// <summary>
        /// Returns the first control name of the given control
        /// </summary>
        public string getControlName(string controlConst)
        {
            ControlAction result;
            if (currentControls.TryGetValue(controlConst, out result))
                return result.ToString();
            else
                return "";
        }

        public bool getControlPC(string controlConst)
        {
            //Returns teh state of the given PC control
            ControlAction result;
            if (controlsPC.TryGetValue(controlConst, out result))
                return result.value;
            else
                return false;
        }

        public string getControlNamePC(string controlConst)
        {
            //Returns the first control name of the given control
            ControlAction result;
            if (controlsPC.TryGetValue(controlConst, out result))
                return result.ToString();
            else
                return "";
        }

        public bool getControlXBox(string controlConst)
        {
            //Returns teh state of the given xbox control
            ControlAction result;
            if (controlsXBox.TryGetValue(controlConst, out result))
                return result.value;
            else
                return false;
        }

        public string getControlNameXBox(string controlConst)
        {
            //Returns the first control name of the given control
            ControlAction result;
            if (controlsXBox.TryGetValue(controlConst, out result))
                return result.ToString();
            else
                return "";
        }

        public ControlAction getControlObject(string controlConst)
        {
            ControlAction result;

            // When the name is absent, TryGetValue leaves result at null, so callers must
            // null-check the returned object.
            currentControls.TryGetValue(controlConst, out result);

            return result;
        }

        /// <summary>
        /// Clears the controls of their states
        /// Use this when changing the menus, so that holding A doesn't result in unexpected clicks
        /// </summary>
        public void clearControls()
        {
            // Only value and the hold timer are reset; the previous device states stay as they
            // are. A button still held after a menu change is not treated as a new press, so it
            // cannot click again until it is released.
            foreach (ControlAction control in controlsXBox.Values)
            {
                if (control != null)
                {
                    control.value = false;
                    control.currentHoldTime = 0;
                }
            }
            foreach (ControlAction control in controlsPC.Values)
            {
                if (control != null)
                {
                    control.value = false;
                    control.currentHoldTime = 0;
                }
            }
        }

        /// <summary>
        /// Returns the length of the current left stick input
        /// </summary>
        public float leftStickMagnitude()
        {
            //Use min to normalize to 1 to match the keyboard inputs
            return Math.Min(1f, lastPadState.ThumbSticks.Left.Length());
        }

        /// <summary>
        /// Returns the constant of the first pressed gamepad button on the given state
        /// This is useful for UI elements, to sense the TV remote input
        /// </summary>
        public static Buttons gamePadPressed(GamePadState state)
        {
            // The checks run in a fixed order, so when several buttons are down, the one listed
            // first wins. For example, A and B held together return A.
            if (state.IsButtonDown(Buttons.A))
                return Buttons.A;
            if (state.IsButtonDown(Buttons.B))
                return Buttons.B;
            if (state.IsButtonDown(Buttons.X))
                return Buttons.X;
            if (state.IsButtonDown(Buttons.Y))
                return Buttons.Y;
            if (state.IsButtonDown(Buttons.LeftTrigger))
                return Buttons.LeftTrigger;
            if (state.IsButtonDown(Buttons.RightTrigger))
                return Buttons.RightTrigger;
            if (state.IsButtonDown(Buttons.DPadDown))
                return Buttons.DPadDown;
            if (state.IsButtonDown(Buttons.DPadLeft))
                return Buttons.DPadLeft;
            if (state.IsButtonDown(Buttons.DPadUp))
                return Buttons.DPadUp;
            if (state.IsButtonDown(Buttons.DPadRight))
                return Buttons.DPadRight;
            if (state.IsButtonDown(Buttons.LeftShoulder))
                return Buttons.LeftShoulder;
            if (state.IsButtonDown(Buttons.RightShoulder))
                return Buttons.RightShoulder;
            if (state.IsButtonDown(Buttons.LeftStick))
                return Buttons.LeftStick;
            if (state.IsButtonDown(Buttons.RightStick))
                return Buttons.RightStick;
            if (state.IsButtonDown(Buttons.LeftThumbstickDown))
                return Buttons.LeftThumbstickDown;
            if (state.IsButtonDown(Buttons.LeftThumbstickUp))
                return Buttons.LeftThumbstickUp;
            if (state.IsButtonDown(Buttons.LeftThumbstickLeft))
                return Buttons.LeftThumbstickLeft;
            if (state.IsButtonDown(Buttons.LeftThumbstickRight))
                return Buttons.LeftThumbstickRight;
            if (state.IsButtonDown(Buttons.RightThumbstickDown))
                return Buttons.RightThumbstickDown;
            if (state.IsButtonDown(Buttons.RightThumbstickUp))
                return Buttons.RightThumbstickUp;
            if (state.IsButtonDown(Buttons.RightThumbstickRight))
                return Buttons.RightThumbstickRight;
            if (state.IsButtonDown(Buttons.RightThumbstickLeft))
                return Buttons.RightThumbstickLeft;
            // BigButton acts as the "nothing pressed" result. Callers must compare against it
            // rather than expect a null or default value.
            return Buttons.BigButton;
        }
    }
}
