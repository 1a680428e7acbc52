/*
 * Keeps an on/off state that each new press flips, switching every target on or off with a
 * matching sound. It restores that state on reset and on checkpoint load. SinglePushButton and
 * WeightSwitch build on it.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Talmevik;

namespace DorreLio {
    class ToggleSwitch : Button {

        protected bool startsOn;
        protected bool isOn;

        public ToggleSwitch(Vector2 position, bool startsOn) : base(position) {
            this.startsOn = startsOn;
            this.isOn = startsOn;
        }

        /// <summary>
        /// Button calls press only when contact begins, so stepping on flips the state once; the
        /// next flip needs a release in between.
        /// </summary>
        protected override void press() {
            isOn = !isOn;
            if (isOn) {
                MusicManager.PlaySound("Button On");
                foreach(Target t in targetList) {
                    t.setOn();
                }
            } else {
                MusicManager.PlaySound("Button Off");
                foreach (Target t in targetList) {
                    t.setOff();
                }
            }
        }

        public override void reset() {
            isOn = startsOn;
            isPressed = false;
            foreach (Target t in targetList) {
                t.reset();
                // Targets are reset first, then turned on again only if the switch starts on.
                if(startsOn) {
                    t.setOn();
                }
            }
        }

        protected override void saveAdditionalData(Button_CheckpointData buttonData) {
            buttonData.isOn = this.isOn;
        }

        protected override void loadAdditionalData(Button_CheckpointData buttonData) {
            isOn = buttonData.isOn;

            // Only illuminated targets are lit again here; ButtonManager resets them before any
            // button loads.
            if(isOn) {
                foreach(Target t in targetList) {
                    if(t is IlluminatedTarget) {
                        t.setOn();
                    }
                }
            }
        }

        /// <summary>
        /// Plain textures while on and red ones while off, each in a pressed or unpressed form.
        /// </summary>
        public override Texture2D getTexture() {
            if (isOn) {
                if (isPressed) return Global.gameState.buttons.onTexture;
                else return Global.gameState.buttons.offTexture;
            } else {
                if (isPressed) return Global.gameState.buttons.onTextureRed;
                else return Global.gameState.buttons.offTextureRed;
            }
        }
    }
}
