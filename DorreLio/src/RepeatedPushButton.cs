using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Talmevik;

namespace DorreLio {
    /// <summary>
    /// A button that gives a temporary activation to the target, and can be activated multiple times.
    /// </summary>
    class RepeatedPushButton : Button {

        public RepeatedPushButton(Vector2 position) : base(position) { }

        protected override void press() {
            MusicManager.PlaySound("Button On");
            foreach (Target target in targetList) {
                // Each new contact bounces every target; there is no on/off state to save.
                target.bounce();
            }
        }
    }
}
