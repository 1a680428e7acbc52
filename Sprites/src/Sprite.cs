using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Sprites {
    /// <summary>
    /// A single sprite
    /// </summary>
    public class Sprite {
        /// <summary>The type of sprite</summary>
        private SpriteSheet type;

        /// <summary>The position to draw the sprite</summary>
        public Vector2 position = Vector2.Zero;
        /// <summary>The rotation of the sprite</summary>
        public float rotation;
        /// <summary>The color of the sprite</summary>
        public Color color = Color.White;
        /// <summary>The origin of the sprite</summary>
        public Vector2 origin = Vector2.Zero;
        /// <summary>The scale of the sprite</summary>
        public float scale = 1.0f;
        /// <summary>The current frame number</summary>
        private int mframe;

        /// <summary>
        /// triggered when the frame is changed
        /// </summary>
        public event FrameChangedDelegate FrameChanged;
        /// <summary>
        /// Delegate for when a frame is changed
        /// </summary>
        /// <param name="lastFrame">The frame before</param>
        /// <param name="newFrame">The new frame</param>
        public delegate void FrameChangedDelegate(int lastFrame, int newFrame);

        /// <summary>Checks if the specified animation exists in this Sprite's sprite sheet</summary>
        /// <param name="anim">The animation's name</param>
        /// <returns>Whether it exists</returns>
        public bool HasAnimation(string anim) {
            return type.HasAnimation(anim);
        }

        /// <summary>The current frame number</summary>
        public int frame {
            get {
                return mframe;
            }
            set {
                // The event only fires on a real change, so setting the same frame again is
                // silent.
                if(FrameChanged != null && mframe != value) {
                    FrameChanged(mframe, value);
                }
                mframe = value;
            }
        }
        /// <summary>The current animation playing</summary>
        public string animation {
            get;
            private set;
        }

        /// <summary>The amount of time this sprite has spent on the current frame</summary>
        private TimeSpan thisFrame;
        /// <summary>Whether or not the sprite is playing an animation</summary>
        public bool isPlaying {
            get;
            private set;
        }
        /// <summary>Whether or not the sprite's animation is looping</summary>
        public bool isLooping {
            get;
            private set;
        }
        /// <summary>Normal validity</summary>
        /// <returns>Whether there's a valid normal map or not</returns>
        public bool NormalValid() {
            return type.NormalValid(this.animation, this.frame);
        }
        /// <summary>The length of a frame, of null if it's natural</summary>
        private TimeSpan? animationLength;

        /// <summary>The size of the Sprite without any scaling</summary>
        public readonly Vector2 rootSize;
        /// <summary>The width of the current frame</summary>
        public int Width { get { return type.Width(animation, frame); } }
        /// <summary>The height of the current frame</summary>
        public int Height { get { return type.Height(animation, frame); } }

        /// <summary>
        /// Initializes a new Sprite with the specified sprite sheet
        /// </summary>
        /// <param name="type">The specified sprite sheet</param>
        public Sprite(SpriteSheet type) {
            this.type = type;

            // The first animation key in the dictionary is used, so a sheet with no animations
            // throws here.
            SetFrame(type.animations.Keys.ElementAt(0), 0);

            // The size is taken from that first frame only and is not updated when the frame
            // changes.
            this.rootSize = new Vector2(Width, Height);

            // Stop clears playback state even though SetFrame already called it; a new sprite
            // starts stopped.
            Stop();

            // Registering here keeps a reference in the static list, so the finalizer below cannot
            // run while the sprite is still listed.
            SpriteManager.AddSprite(this);
        }
        /// <summary>
        /// Initializes a new Sprite on specified position at specified rotation and with specified scale
        /// </summary>
        /// <param name="type">The specified sprite sheet</param>
        /// <param name="position">The specified position</param>
        /// <param name="rotation">The specified rotation</param>
        /// <param name="scale">The specified scale</param>
        public Sprite(SpriteSheet type, Vector2 position, float rotation, float scale) : this(type) {
            this.position = position;
            this.rotation = rotation;
            this.scale = scale;
        }

        /// <summary>
        /// Called when a sprite is garbage collected.
        /// </summary>
        ~Sprite() {
            // Runs only after the sprite is collected, which the manager's reference prevents.
            SpriteManager.RemoveSprite(this);
        }

        /// <summary>
        /// Stops the current animation.
        /// </summary>
        public void Stop() {
            thisFrame = TimeSpan.Zero;
            isPlaying = false;
            animationLength = null;
            isLooping = false;
        }
        /// <summary>
        /// Tells the animation to loop seamlessly.
        /// </summary>
        public void Loop() {
            isLooping = true;
        }

        /// <summary>
        /// Updates the sprite.
        /// </summary>
        /// <param name="gameTime">the current game time</param>
        public void Update(TimeSpan gameTime) {
            if(isPlaying) {
                // While the frame still has time left, only the elapsed time is subtracted and the
                // frame stays.
                if(thisFrame > gameTime) {
                    thisFrame -= gameTime;
                    return;
                }

                // Only one frame is advanced per update, even if the elapsed time covers several
                // frames.
                frame++;
                if(frame >= type.animations[this.animation].frames.Count) {
                    if(isLooping) {
                        frame = 0;
                    } else {
                        // A non-looping animation stays on its last frame, e.g. frame 3 of a
                        // 4-frame animation.
                        frame = type.animations[this.animation].frames.Count - 1;
                        Stop();
                        return;
                    }
                }
                // Overshoot carries into the next frame; with 40 ms left and 50 ms elapsed, the
                // next frame loses 10 ms.
                TimeSpan remains = gameTime - thisFrame;
                thisFrame = (animationLength.HasValue ? TimeSpan.FromTicks(animationLength.Value.Ticks / type.animations[this.animation].frames.Count) : type.animations[this.animation].frames[frame].length) - remains;
            }
        }

        /// <summary>
        /// Set the current animation and frame number.
        /// </summary>
        /// <param name="animation">the specified animation</param>
        /// <param name="frame">the specified frame number</param>
        public void SetFrame(string animation, int frame) {
            // The animation name is not checked here; an unknown name throws on the next size,
            // draw or update call.
            this.animation = animation;
            this.frame = frame;
            Stop();
        }

        /// <summary>
        /// Gets the image of the current frame.
        /// </summary>
        /// <returns>image</returns>
        public void GetFrameImage(ref Texture2D image) {
            type.GetAnimationFrame(animation, frame, ref image);
        }
        /// <summary>Gets the center offset of the current frame's hotspot.</summary>
        /// <returns>hotspot</returns>
        public Vector2 GetFrameCenterOffset() {
            return type.GetFrameCenterOffset(animation, frame);
        }

        /// <summary>
        /// Plays an animation from the start with the normal length.
        /// </summary>
        /// <param name="animation">the specified animation</param>
        public void PlayAnimation(string animation) {
            // An unknown or empty animation is ignored and leaves the current playback untouched.
            if(!type.animations.ContainsKey(animation) || type.animations[animation].frames.Count == 0) {
                return;
            }
            Stop();
            isPlaying = true;
            this.animation = animation;
            animationLength = null;
            // Setting frame raises FrameChanged if the sprite was on another frame.
            frame = 0;
            // Playback starts with the first frame's own length, counted down by Update.
            thisFrame = type.animations[this.animation].frames[frame].length;
        }
        /// <summary>
        /// Play an animation from the start over a specified amount of time.
        /// </summary>
        /// <param name="animation">the specified animation</param>
        /// <param name="length">the specified length</param>
        public void PlayAnimation(string animation, TimeSpan length) {
            Stop();
            this.animation = animation;
            // The given length is split evenly over the frames; Update uses it in place of each
            // frame's own length.
            animationLength = length;
            frame = 0;
            isPlaying = true;

            // Unlike the other overload, a missing or empty animation throws here.
            thisFrame = TimeSpan.FromTicks(length.Ticks / type.animations[this.animation].frames.Count);
        }

        /// <summary>
        /// Draws the current sprite on the spritebatch
        /// </summary>
        /// <param name="batch">the specified spritebatch</param>
        public void Draw(SpriteBatch batch) {
            Draw(batch, color, rotation, origin, scale);
        }
        /// <summary>
        /// Draws the current sprite on the spritebatch with the specified color, rotation, origin and scale
        /// </summary>
        /// <param name="batch">the specified spritebatch</param>
        /// <param name="color">the specified color</param>
        /// <param name="rotation">the specified rotation</param>
        /// <param name="origin">the specified origin</param>
        /// <param name="scale">the specified scale</param>
        public void Draw(SpriteBatch batch, Color color, float rotation, Vector2 origin, float scale) {
            // The hotspot offset is added once, by the overload that draws.
            Draw(batch, position, color, rotation, origin, scale);
        }
        /// <summary>
        /// Draws the current sprite on the spritebatch with the specified position, color, rotation, origin, and scale
        /// </summary>
        /// <param name="batch">the specified spritebatch</param>
        /// <param name="position">the specified position</param>
        /// <param name="color">the specified color</param>
        /// <param name="rotation">the specified rotation</param>
        /// <param name="origin">the specified origin</param>
        /// <param name="scale">the specified scale</param>
        public void Draw(SpriteBatch batch, Vector2 position, Color color, float rotation, Vector2 origin, float scale) {
            Draw(batch, position, color, rotation, origin, scale, SpriteEffects.None);
        }
        /// <summary>Draws the sprite using a spritebatch. Will not draw the normal map. Centered using the hotspot of the current frame.</summary>
        /// <param name="batch">The specified spritebatch</param>
        /// <param name="position">The specified position</param>
        /// <param name="color">The specified color multiplier</param>
        /// <param name="rotation">The specified rotation of the sprite</param>
        /// <param name="origin">The specified origin</param>
        /// <param name="scale">The specified scale</param>
        /// <param name="effects">Any specified sprite effects</param>
        public void Draw(SpriteBatch batch, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects) {
            // The frame's file and id select the file and the column within it.
            type.Draw(batch, position + this.GetFrameCenterOffset() * scale, type.animations[animation].frames[frame].file, type.animations[animation].frames[frame].id, color, rotation, origin, scale, effects);
        }
        /// <summary>Draws the current sprite on the spritebatch</summary>
        /// <param name="batch">the specified spritebatch</param>
        public void DrawNormal(SpriteBatch batch) {
            DrawNormal(batch, position, rotation, origin, scale, SpriteEffects.None);
        }
        public void DrawNormal(SpriteBatch batch, float rotation, Vector2 origin, float scale) {
            DrawNormal(batch, position, rotation, origin, scale, SpriteEffects.None);
        }
        /// <summary>Draws the sprites normal map using a spritebatch. It will not draw the image. Centered with the hotspot of the current frame.</summary>
        /// <param name="batch">The specified spritebatch</param>
        /// <param name="position">The specified position</param>
        /// <param name="rotation">The specified rotation</param>
        /// <param name="origin">The specified origin</param>
        /// <param name="scale">The specified scale</param>
        /// <param name="effects">Any specified effects</param>
        public void DrawNormal(SpriteBatch batch, Vector2 position, float rotation, Vector2 origin, float scale, SpriteEffects effects) {
            // The normal map is always drawn with white, so colour tinting does not apply.
            type.DrawNormal(batch, position + this.GetFrameCenterOffset() * scale, type.animations[animation].frames[frame].file, type.animations[animation].frames[frame].id, Color.White, rotation, origin, scale, effects);
        }

        /// <summary>
        /// Scans the current frame for the first occurance of the specified color, returns the location if there is one.
        /// </summary>
        /// <param name="color">Thje specified color</param>
        /// <returns>The location of the first occurance of the color</returns>
        public Vector2? FindPixel(Color color) {
            return type.FindPixel(animation, frame, color);
        }
    }
}
