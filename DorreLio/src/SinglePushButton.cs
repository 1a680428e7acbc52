namespace DorreLio {
    /// <summary>
    /// A button that stays pressed once it is pressed. Can only be pressed once.
    /// </summary>
    class SinglePushButton : ToggleSwitch {

        public SinglePushButton(Microsoft.Xna.Framework.Vector2 position, bool startsOn) : base(position, startsOn) { }

        /// <summary>
        /// isPressed is never cleared, so the switch fires once and stays down until reset or a
        /// checkpoint load.
        /// </summary>
        protected override void release() {

        }
    }
}
