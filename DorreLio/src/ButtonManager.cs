/*
 * Holds the six button textures and builds the Button subclass that matches a ButtonType. It
 * passes draw, update, reset and checkpoint calls to each button of the current map in list order.
 * Saving and loading both walk that list by index, so records are written and read in the same
 * order.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using MapLoader;
using Microsoft.Xna.Framework;

namespace DorreLio {
    class ButtonManager {
        public Texture2D onTexture { get; private set; }
        public Texture2D offTexture { get; private set; }
        public Texture2D onTextureRed { get; private set; }
        public Texture2D offTextureRed { get; private set; }
        public Texture2D onTextureYellow { get; private set; }
        public Texture2D offTextureYellow { get; private set; }

        public ButtonManager() {
            onTexture = Global.gameProperties.content.Load<Texture2D>("Buttons/switch-on");
            offTexture = Global.gameProperties.content.Load<Texture2D>("Buttons/switch-off");
            onTextureRed = Global.gameProperties.content.Load<Texture2D>("Buttons/switch-on-red");
            offTextureRed = Global.gameProperties.content.Load<Texture2D>("Buttons/switch-off-red");
            onTextureYellow = Global.gameProperties.content.Load<Texture2D>("Buttons/switch-on-yellow");
            offTextureYellow = Global.gameProperties.content.Load<Texture2D>("Buttons/switch-off-yellow");
        }

        /// <summary>
        /// startsOn is used only by SinglePress and Toggle; RepeatedPress ignores it and
        /// WeightSwitch always passes false.
        /// </summary>
        public Button makeButton(Vector2 position, bool startsOn, ButtonType type) {
            switch (type) {
                case ButtonType.SinglePress: {
                    return new SinglePushButton(position, startsOn);
                }
                case ButtonType.Toggle: {
                    return new ToggleSwitch(position, startsOn);
                }
                case ButtonType.RepeatedPress: {
                    return new RepeatedPushButton(position);
                }
                case ButtonType.WeightSwitch: {
                    return new WeightSwitch(position);
                }
                default: {
                    // Any ButtonType value without a case, such as an out-of-range integer cast to
                    // the enum, throws here.
                    throw new ArgumentException("Button type " + type + " not recognized");
                }
            }
        }

        public void draw(SpriteBatch spriteBatch, MyGameTime gameTime) {
            foreach(Button button in Global.gameState.level.currentMap.buttons) {
                button.draw(spriteBatch, gameTime);
            }
        }

        public void reset() {
            foreach (Button button in Global.gameState.level.currentMap.buttons) {
                button.reset();
            }
        }

        public void saveCheckpoint(Checkpoint checkpoint) {
            for (int i = 0; i < Global.gameState.level.currentMap.buttons.Count; i++) {
                Button button = Global.gameState.level.currentMap.buttons[i];
                button.saveCheckpoint(checkpoint);
            }
        }

        public void loadCheckpoint(Checkpoint checkpoint) {
            foreach (Button button in Global.gameState.level.currentMap.buttons) {
                // Illuminated targets on every button are reset before any button loads, because
                // ToggleSwitch loading only turns them on. Resetting inside the per-button loop
                // would let a later button undo an earlier button's setOn on a shared target.
                foreach (Target target in button.targetList) {
                    if (target is IlluminatedTarget) target.reset();
                }
            }

            for(int i = 0; i < Global.gameState.level.currentMap.buttons.Count; i++) {
                Button button = Global.gameState.level.currentMap.buttons[i];
                button.loadCheckpoint(checkpoint);
            }
        }

        public void update(MyGameTime gameTime) {
            foreach (Button button in Global.gameState.level.currentMap.buttons) {
                button.update(gameTime);
            }
        }
    }
}
