/*
 * Places a decorative image from a map, optionally flipped, and gives some kinds a flickering
 * light. A static constructor preloads every texture in Content/imageobj into a table keyed by
 * file name, and the constructor looks textureKey up there. The key torch_2 uses an animated
 * sprite sheet instead. Torches, the ceiling lamp and the brazier register a light with
 * LightManager. Update drives that light's intensity with an oscillator that gets a new kick at
 * random intervals. Draw tints unlit objects with the map's ambient colour and draws lit ones at
 * full colour.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Sprites;

namespace DorreLio
{
    class ImageObject
    {
        private string textureKey = "";

        private Vector2 position;
        private Texture2D image;
        private Sprite sprite;

        private bool flipx = false;
        private bool flipy = false;

        private float flickerPos = 0;
        private float flickerVel = 280f;
        private float flickerKickDecay = 1f;

        private float flickerK = 350f;
        private float flickerDecay = 0.9f;

        private float flickerKickMinTime = 0.3f;
        private float flickerKickMaxTime = 2f;
        private float flickerKickTime = 0;
        private float flickerTimeToKick = 0;
        private float flickerKickDecayDecay = 0.2f;

        private Light light = null;

        /// <summary>
        /// Filled once by the static constructor; keys are file names without extension.
        /// </summary>
        static Dictionary<string, Texture2D> imageObjects;

        /// <summary>
        /// Falls back from texture to sprite and gives 0 when neither is set. The constructor uses
        /// it to centre the light horizontally.
        /// </summary>
        public int Width {
            get {
                if (image != null)
                    return image.Width;
                else if (sprite != null)
                    return sprite.Width;
                else
                    return 0;
            }
        }

        public int Height {
            get {
                if (image != null)
                    return image.Height;
                else if (sprite != null)
                    return sprite.Height;
                else
                    return 0;
            }
        }

        public ImageObject(Vector2 position, string textureKey, bool flipx, bool flipy) {
            this.position = position;
            this.textureKey = textureKey;
            this.flipx = flipx;
            this.flipy = flipy;

            if (textureKey.Equals("torch_2")) {
                SpriteSheet torchSheet = Global.gameProperties.content.Load<SpriteSheet>("imagesub/torch_2_frames");
                torchSheet.LoadContent(Global.gameProperties.content);
                this.sprite = new Sprite(torchSheet);
                sprite.PlayAnimation("loop");
                sprite.Loop();
            } else {
                // A key with no matching file in Content/imageobj makes the dictionary indexer
                // throw KeyNotFoundException.
                image = imageObjects[textureKey];
            }

            if (textureKey.Equals("torch_1") || textureKey.Equals("torch_2"))
                light = LightManager.AddLight(new Vector3(position.X + this.Width/2, position.Y + 32f, 50f), new Color(245, 159, 25), 500f);
            else if (textureKey.Equals("ceil_lamp"))
                light = LightManager.AddLight(new Vector3(position.X + this.Width / 2, position.Y + this.Height/2, 50f), new Color(245, 159, 25), 600f);
            else if (textureKey.Equals("brazier"))
                light = LightManager.AddLight(new Vector3(position.X + this.Width / 2, position.Y + 90f, 50f), new Color(245, 159, 25), 800f);
        }

        static ImageObject() {
            imageObjects = new Dictionary<string, Texture2D>();

            // Makes creation by key possible.

            string[] files = Directory.GetFiles(Path.Combine("Content", "imageobj"));
                foreach (string s in files) {
                    // Two files with the same name but different extensions would make Add throw
                    // ArgumentException, and the static constructor would fail.
                    imageObjects.Add(Path.GetFileNameWithoutExtension(s), 
                        Global.gameProperties.content.Load<Texture2D>("imageobj/" + Path.GetFileNameWithoutExtension(s)));

                   
                }

        }

        /// <summary>
        /// Only objects that own a light animate.
        /// </summary>
        public void Update(GameTime elapsed) {
            if (light != null) {
                flickerTimeToKick -= (float)elapsed.ElapsedGameTime.TotalSeconds;
                if (flickerTimeToKick <= 0) {
			 		// A new kick comes every 0.3 to 2 seconds and resets the damping factor to 1.
			 		flickerTimeToKick = (float)
			 			(Global.gameProperties.generator.NextDouble() * 
			 			(flickerKickMaxTime - flickerKickMinTime) + flickerKickMinTime);
                    flickerKickDecay = 1f;
                }

                // Kicks come at most 2 seconds apart, so the factor falls no lower than 1 - 0.2 *
                // 2 = 0.6.
                flickerKickDecay -= flickerKickDecayDecay * (float)elapsed.ElapsedGameTime.TotalSeconds;

                // flickerVel is pushed against the sign of flickerPos, so the position swings
                // around 0. At flickerPos 0, Math.Sign gives 0, so the first frame only moves the
                // position by the starting velocity of 280.
                flickerVel -= Math.Sign(flickerPos) * flickerK * (float)elapsed.ElapsedGameTime.TotalSeconds * flickerKickDecay;
                flickerPos += flickerVel * (float)elapsed.ElapsedGameTime.TotalSeconds * flickerKickDecay;
                // The clamp keeps intensity between 0.5 - 0.57 * 0.3 = 0.329 and 0.5 + 0.5 * 0.3 =
                // 0.65.
                flickerPos = MathHelper.Clamp(flickerPos, -0.57f, 0.5f);
                light.intensity = flickerPos * 0.3f + 0.5f;
            }

        }

        public void Draw(SpriteBatch batch) {

            // Drawing at the centre with a centred origin lets a rotation of Pi stand for flipping
            // both axes. A single flip uses SpriteEffects instead.
            if (image != null)
                batch.Draw(image, new Vector2(position.X + image.Width / 2, position.Y + image.Height / 2),
                     null, light == null ? MapManager.TileAmbientColor : Color.White,
                    (flipx && flipy) ? MathHelper.Pi : 0f, 
                    new Vector2(image.Width / 2, image.Height / 2), 1f, 
                    ((flipx ^ flipy) ? (flipx ? SpriteEffects.FlipHorizontally : SpriteEffects.FlipVertically) : SpriteEffects.None), 1f);
            else if (sprite != null)
                sprite.Draw(batch, new Vector2(position.X + sprite.Width / 2, position.Y + sprite.Height / 2), 
                    light == null ? MapManager.TileAmbientColor : Color.White,
                    (flipx && flipy) ? MathHelper.Pi : 0f,
                    new Vector2(sprite.Width / 2, sprite.Height / 2), 1f,
                    ((flipx ^ flipy) ? (flipx ? SpriteEffects.FlipHorizontally : SpriteEffects.FlipVertically) : SpriteEffects.None));
        }
    }
}
