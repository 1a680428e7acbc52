using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DorreLio
{
    //Represents an action in the game―like attacking-- along with its key presses, mouse clicks, and controller buttons.
    class ControlAction
    {
        //the time before holding will automatically assert the control state
        public const float holdTriggerTime = .5f;
        //the time before automatically repeating will reassert the control state
        public const float repeatTriggerTime = .05f;
        /// <summary>
        /// Unused by the shown code; the stick checks use a squared length of 0.09 instead, which
        /// is a dead zone of 0.3 stick length.
        /// </summary>
        private const float stickMinValue=.15f;

        private List<Keys> keyPress;
        private List<Buttons> buttonPress;
        private bool leftmouse, rightmouse, middlemouse;

        //whether holding the action will continue to assert the control state (true for opening menu or pausing game)
        public bool hold { get; private set; }

        //whether holding the action will continue to assert after waiting 'holdTriggerTime' (true for switching activeunit or menu option)
        public bool longhold { get; private set; }

        //holds accept time left
        public TimeSpan waitcurrent;

        //if not null, then after the control state is asserted it will wait this amount of time before asserting again
        public TimeSpan? waitaccept { get; private set; }

        //whether the control state is active
        private bool mvalue;
        /// <summary>
        /// Setting true also restarts the wait countdown, so every fresh assert under waitaccept
        /// holds the value on for that long; eat() writes mvalue directly to skip this.
        /// </summary>
        public bool value { get { return mvalue; } set { mvalue = value; if (value && waitaccept != null) waitcurrent = waitaccept.Value; } }

        //how long the control action has been held
        public float currentHoldTime;

        public ControlAction()
        {
            this.keyPress = new List<Keys>();
            this.buttonPress = new List<Buttons>();
        }

        //calculates whether we are pressing the control resource
        public bool result(KeyboardState kstate, MouseState mstate, GamePadState pstate)
        {
            foreach (Keys k in keyPress) if (kstate.IsKeyDown(k)) return true;
            foreach (Buttons b in buttonPress)
            {
                // Stick directions are not real button presses, so they are decided from the stick
                // angle; each quadrant spans 45 degrees either side of an axis.
                if (b == Buttons.LeftThumbstickDown || b == Buttons.LeftThumbstickLeft || b == Buttons.LeftThumbstickRight || b == Buttons.LeftThumbstickUp)
                {
                    // Inside the dead zone this entry is skipped and the later bindings are still
                    // tested.
                    if (pstate.ThumbSticks.Left.LengthSquared() < 0.09f) continue;
                    // Atan only covers -90..90 degrees, so the sign of X picks the side; at X of 0
                    // the division gives an infinite ratio and an angle of plus or minus 90, which
                    // still lands in Up or Down.
                    double angle = Math.Atan(pstate.ThumbSticks.Left.Y / pstate.ThumbSticks.Left.X);
                    // With X negative the ratio's sign is flipped, so a positive angle here means
                    // the stick points down-left and a negative one up-left.
                    if (pstate.ThumbSticks.Left.X<0)
                    {
                        if (b == Buttons.LeftThumbstickDown && angle > Math.PI / 4.0) return true;
                        if (b == Buttons.LeftThumbstickLeft && angle <= Math.PI / 4.0 && angle >= -Math.PI / 4.0) return true;
                        if (b == Buttons.LeftThumbstickUp && angle < -Math.PI / 4.0) return true;
                    }
                    else if (pstate.ThumbSticks.Left.X >= 0)
                    {
                        if (b == Buttons.LeftThumbstickUp && angle > Math.PI / 4.0) return true;
                        if (b == Buttons.LeftThumbstickRight && angle <= Math.PI / 4.0 && angle >= -Math.PI / 4.0) return true;
                        if (b == Buttons.LeftThumbstickDown && angle < -Math.PI / 4.0) return true;
                    }
                    // Stick entries never fall through to IsButtonDown.
                    continue;
                }
                if (b == Buttons.RightThumbstickDown || b == Buttons.RightThumbstickLeft || b == Buttons.RightThumbstickRight || b == Buttons.RightThumbstickUp)
                {
                    // Same dead zone and angle split as the left stick.
                    if (pstate.ThumbSticks.Right.LengthSquared() < 0.09f) continue;
                    double angle = Math.Atan(pstate.ThumbSticks.Right.Y / pstate.ThumbSticks.Right.X);
                    if (pstate.ThumbSticks.Right.X < 0)
                    {
                        if (b == Buttons.RightThumbstickDown && angle > Math.PI / 4.0) return true;
                        if (b == Buttons.RightThumbstickLeft && angle <= Math.PI / 4.0 && angle >= -Math.PI / 4.0) return true;
                        if (b == Buttons.RightThumbstickUp && angle < -Math.PI / 4.0) return true;
                    }
                    else if (pstate.ThumbSticks.Right.X >= 0)
                    {
                        if (b == Buttons.RightThumbstickUp && angle > Math.PI / 4.0) return true;
                        if (b == Buttons.RightThumbstickRight && angle <= Math.PI / 4.0 && angle >= -Math.PI / 4.0) return true;
                        if (b == Buttons.RightThumbstickDown && angle < -Math.PI / 4.0) return true;
                    }
                    continue;
                }
                if (pstate.IsButtonDown(b)) return true;
            }
            if (mstate.LeftButton == ButtonState.Pressed && leftmouse) return true;
            if (mstate.RightButton == ButtonState.Pressed && rightmouse) return true;
            if (mstate.MiddleButton == ButtonState.Pressed && middlemouse) return true;
            return false;
        }

        //if this.longhold and you hold a button it asserts the state immediately, then again after 'holdTriggerTime', then repeatedly if you keep holding. 
        //however if this.hold then holding it again just keeps the state continuously asserted
        //we also need to keep track of whether the state was just asserted
        public void update(MyGameTime gameTime, bool result, bool lastResult)
        {
            //wait time, i.e. two time-sensitive actions need to be only accepted x seconds apart
            if (waitaccept == null) value = false;
            else if (waitcurrent <= TimeSpan.Zero) value = false;
            else waitcurrent -= gameTime.ElapsedGameTime;

            //holding changes resultant behavior
            if (result)//we are holding the button
            {
                // Once a longhold press passes holdTriggerTime it joins this branch, and the reset
                // below makes it pass again only after repeatTriggerTime more; with 0.5 and 0.05
                // it repeats about every 0.05 s.
                if (hold || currentHoldTime >= holdTriggerTime)//and the action is to be continuously asserted
                {
                    // Sets the hold time to 0.45, so another 0.05 s of holding reaches the 0.5
                    // trigger again.
                    currentHoldTime = holdTriggerTime - repeatTriggerTime;//set the hold time to just above the time trigger for reasserting
                    value = true;
                }
                else if (longhold) //and the action is to be continuously asserted after holdTriggerTime, but not WHILE before holdTriggerTime.
                {
                    // Exact zero only happens on the first frame after release reset it, so the
                    // press asserts once and then waits.
                    if (currentHoldTime == 0) value = true;//assert at instant of press
                    currentHoldTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                else if (!lastResult) //do not assert while action is being held
                {
                    value = true;
                }
            }
            else//the button isn't being held
            {
                currentHoldTime = 0;
                // Releasing cancels any remaining wait, so the next update clears value.
                waitcurrent = TimeSpan.Zero;
            }
        }

        //called externally to assert that the control action should not have its state asserted (generally the player consumes the input)
        public void eat()
        {
            mvalue = false;
        }

        public void setHold(bool hold)
        {
            this.hold = hold;
        }

        public void setWaitAccept(TimeSpan time)
        {
            this.waitaccept = time;
        }

        public void setLongHold(bool hold)
        {
            this.longhold = hold;
        }

        public void addPadButton(Buttons but)
        {
            this.buttonPress.Add(but);
        }

        public void addKeyPress(Keys key)
        {
            this.keyPress.Add(key);
        }

        public void addLeftMouse() { this.leftmouse = true; }

        public void addRightMouse() { this.rightmouse = true; }

        public void addMiddleMouse() { this.middlemouse = true; }

        //removes all assigned keys, buttons and mouse buttons
        public void clear()
        {
            this.keyPress.Clear();
            this.buttonPress.Clear();
            leftmouse = false;
            rightmouse = false;
            middlemouse = false;
        }

        //sets the control for the action to the first button or key pressed
        public bool setControl()
        {
            // Checked in a fixed order, mouse, then keyboard, then gamepad, so if several are down
            // at once only the first found is bound; any binding added here adds to, not replaces,
            // existing ones.
            MouseState ms = Mouse.GetState();
            if (ms.LeftButton == ButtonState.Pressed) { this.addLeftMouse(); return true; }

            MouseState mbs = Mouse.GetState();
            if (mbs.RightButton == ButtonState.Pressed) { this.addRightMouse(); return true; }

            if (Mouse.GetState().MiddleButton == ButtonState.Pressed) { this.addMiddleMouse(); return true; }

            KeyboardState ks = Keyboard.GetState();
            if (ks.GetPressedKeys().Length > 0)
            {
                // Only the first reported key is taken when several are held.
                this.addKeyPress(Keyboard.GetState().GetPressedKeys()[0]);
                return true;
            }

            // BigButton is used as the no-press result of gamePadPressed, so it can never be bound
            // this way.
            if (Controls.gamePadPressed(GamePad.GetState(Global.controllingPlayer)) != Buttons.BigButton)
            {
                this.addPadButton(Controls.gamePadPressed(GamePad.GetState(Global.controllingPlayer)));
                return true;
            }
            return false;
        }

        //converts the ControlAction object to string form
        public string descriptor()
        {
            // Format is key count, key codes, button count, button codes, then left, right and
            // middle mouse flags as 1 or 0, all joined by semicolons with no trailing one; for one
            // key and nothing else: "1;<code>;0;0;0;0".
            String s = "";

            s = s + keyPress.Count + ";";
            foreach (Keys k in keyPress) s = s + (int)k + ";";

            s = s + buttonPress.Count + ";";
            foreach (Buttons b in buttonPress) s = s + (int)b + ";";

            if (leftmouse) s = s + "1;";
            else s = s + "0;";

            if (rightmouse) s = s + "1;";
            else s = s + "0;";

            if (middlemouse) s = s + "1";
            else s = s + "0";

            return s;
        }

        //restores the ControlAction from a string made by ControlAction.descriptor()
        public void undescriptor(String descriptor)
        {
            try
            {
                // Bindings are cleared first, so a parse that fails part way leaves only what was
                // read before the failure.
                this.clear();
                String[] s = descriptor.Split(';');
                int sindex = 0;

                int numKeys = Convert.ToInt32(s[sindex]);
                sindex++;
                for (int i = 0; i < numKeys; i++) { this.addKeyPress((Keys)Convert.ToInt32(s[sindex])); sindex++; }

                numKeys = Convert.ToInt32(s[sindex]);
                sindex++;
                for (int i = 0; i < numKeys; i++) { this.addPadButton((Buttons)Convert.ToInt32(s[sindex])); sindex++; }

                leftmouse = Convert.ToInt32(s[sindex]) == 1;
                sindex++;
                rightmouse = Convert.ToInt32(s[sindex]) == 1;
                sindex++;
                middlemouse = Convert.ToInt32(s[sindex]) == 1;
                sindex++;
            }
            catch (FormatException)
            {

            }
        }


        //describes the control action in readable form
        public override string ToString()
        {
            var tokens=new List<string>();
            if (leftmouse) tokens.Add("Mouse Left");
            if (rightmouse) tokens.Add("Mouse Right");
            if (middlemouse) tokens.Add("Mouse Middle");
            foreach (Keys key in keyPress) tokens.Add(formatEnum(key.ToString()));
            foreach (Buttons button in buttonPress) tokens.Add(formatEnum(button.ToString()));

            // A binding that holds both triggers is shown as one "Triggers" entry in the place of
            // the earlier one.
            int leftTrigger = -1, rightTrigger = -1;
            for (int i = 0; i < tokens.Count; i++)
            {
                if (tokens[i].Equals("Left Trigger")) leftTrigger = i;
                else if (tokens[i].Equals("Right Trigger")) rightTrigger = i;
                tokens[i] = tokens[i].Replace("Thumbstick", "Stick");
            }
            if (leftTrigger >= 0 && rightTrigger >= 0)
            {
                // Removes the later index first so the earlier index stays valid.
                tokens.RemoveAt(Math.Max(leftTrigger, rightTrigger));
                tokens.RemoveAt(Math.Min(leftTrigger, rightTrigger));
                tokens.Insert(Math.Min(leftTrigger, rightTrigger), "Triggers");
            }

            if (tokens.Count == 0)
                return "";
            if (tokens.Count == 1)
                return tokens[0];
            if (tokens.Count == 2)
                return tokens[0] + " or " + tokens[1];

            String s = "";
            for (int j = 0; j < tokens.Count - 1; j++)
                s = s + tokens[j] + ", ";
            return s + "or " + tokens[tokens.Count - 1];
        }

        private static string formatEnum(string str)
        {
            // Starts after the first letter and stops before the last, so a capital in either end
            // spot gets no space; e.g. "LeftShift" becomes "Left Shift".
            for (int i = 1; i < str.Length - 1; i++)
            {
                if (str[i] >= 'A' && str[i] <= 'Z')
                {
                    str = str.Insert(i, " ");
                    // Skips over the inserted space so the same capital is not met again.
                    i++;
                }
            }

            return str;
        }
    }
}
