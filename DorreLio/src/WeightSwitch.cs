using Microsoft.Xna.Framework;
using Talmevik;
using Microsoft.Xna.Framework.Graphics;

namespace DorreLio {
    /// <summary>
    /// A button that activates options when a weight is on top of it.
    /// </summary>
    class WeightSwitch : ToggleSwitch {
        public WeightSwitch(Vector2 position) : base(position, false) { }
        
        /// <summary>
        /// Unlike the toggle, press always turns targets on; release turns them off, so they follow
        /// contact.
        /// </summary>
        protected override void press() {
            MusicManager.PlaySound("Button On");
            foreach (Target t in targetList) {
                t.setOn();
            }
        }
        
        protected override void release() {
            base.release();
            MusicManager.PlaySound("Button Off");
            foreach (Target t in targetList) {
                t.setOff();
            }
        }
    }
}
