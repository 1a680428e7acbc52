using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Sprites {
    /// <summary>
    /// A sprite sheet
    /// </summary>
    public class SpriteSheet {
        /// <summary>
        /// The width of a specific frame
        /// </summary>
        /// <param name="animation">The animation name</param>
        /// <param name="frame">The frame number</param>
        /// <returns>Width</returns>
        public int Width(string animation, int frame) {
            // Every frame in one file has the file's width, whatever its id.
            return files[animations[animation].frames[frame].file].width;
        }
        /// <summary>
        /// The height of a specific frame
        /// </summary>
        /// <param name="animation">The animation name</param>
        /// <param name="frame">The frame number</param>
        /// <returns>Height</returns>
        public int Height(string animation, int frame) {
            return files[animations[animation].frames[frame].file].height;
        }

        /// <summary>Checks if the specified animation exists in this sprite sheet</summary>
        /// <param name="anim">The animation's name</param>
        /// <returns>Whether it exists</returns>
        public bool HasAnimation(string anim) {
            // Same result as animations.ContainsKey, found by a linear scan.
            foreach(string animname in animations.Keys) {
                if(animname == anim) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Normal validity</summary>
        /// <returns>Whether there's a valid normal map or not</returns>
        public bool NormalValid(string anim, int frame) {
            return files[animations[anim].frames[frame].file].normal != null;
        }

        /// <summary>
        /// The animations contained in this sprite sheet by name
        /// </summary>
        public System.Collections.Generic.Dictionary<string, SpriteAnimation> animations;
        /// <summary>
        /// The files contained in this sprite sheet by name
        /// </summary>
        public System.Collections.Generic.Dictionary<string, SpriteFile> files;

        /// <summary>
        /// Initializes a new sprite sheet
        /// </summary>
        public SpriteSheet() {
            animations = new System.Collections.Generic.Dictionary<string, SpriteAnimation>();
            files = new System.Collections.Generic.Dictionary<string, SpriteFile>();
        }

        /// <summary>
        /// These buffers are reused across calls, so FindPixel is not meant to run concurrently on
        /// one sheet.
        /// </summary>
        private Color[] tempdata = null;
        private Texture2D tempimage = null;
        /// <summary>
        /// Scans the specified frame of the specified animation for the first occurance of the color.
        /// </summary>
        /// <param name="animation">The specified animation</param>
        /// <param name="frame">The specified frame number</param>
        /// <param name="color">The specified color</param>
        /// <returns>Location of first color match</returns>
        public Vector2? FindPixel(string animation, int frame, Color color) {
            // The buffer must hold exactly one frame; it is reallocated only when the frame size
            // changes.
            int maxcount = this.Width(animation, frame) * this.Height(animation, frame);
            if(tempdata == null || tempdata.Length != maxcount) {
                tempdata = new Color[maxcount];
            }
            // The frame is copied into a reusable texture before its pixels are read back.
            this.GetAnimationFrame(animation, frame, ref tempimage);
            tempimage.GetData<Color>(tempdata);
            for(int i = 0; i < maxcount; i++) {
                if(tempdata[i] == color) {
                    // Index to x and y by row-major order; with width 32, index 70 gives (6, 2).
                    return new Vector2(i % this.Width(animation, frame), (int)Math.Floor((float)i / this.Width(animation, frame)));
                }
            }
            // Null means no pixel matched exactly, alpha included.
            return null;
        }

        /// <summary>
        /// Gets the specified frame of the specified animation as a Texture2D, can be used once for every time GetFrame is called.
        /// </summary>
        /// <param name="animation">the specified animation</param>
        /// <param name="frame">the specified frame number</param>
        /// <returns>the frame</returns>
        public void GetAnimationFrame(string animation, int aframe, ref Texture2D frameImage) {
            files[animations[animation].frames[aframe].file].GetFrame(animations[animation].frames[aframe].id, ref frameImage);
        }

        /// <summary>Gets the center offset of the frame.</summary>
        /// <param name="aframe">The frame</param>
        /// <returns>The offset</returns>
        public Vector2 GetFrameCenterOffset(string animation, int aframe) {
            return files[animations[animation].frames[aframe].file].GetFrameCenterOffset(animations[animation].frames[aframe].id);
        }

        /// <summary>
        /// Gets the amount of frames a specific animation has
        /// </summary>
        /// <param name="animation">the specified animation</param>
        /// <returns>number of frames</returns>
        public int FrameCount(string animation) {
            return animations[animation].frames.Count;
        }

        /// <summary>
        /// Loads all associated textures.
        /// </summary>
        /// <param name="content">the XNA content manager</param>
        public void LoadContent(ContentManager content) {
            foreach(SpriteFile file in this.files.Values) {
                file.LoadContent(content);
            }
        }

        /// <summary>
        /// Draws the sprite using a spritebatch.
        /// </summary>
        /// <param name="batch">the specified spritebatch</param>
        /// <param name="position">the specified position</param>
        /// <param name="file">the specified file index</param>
        /// <param name="frame">the specified frame number</param>
        /// <param name="color">the specified color</param>
        /// <param name="rotation">the specified rotation</param>
        /// <param name="origin">the specified origin</param>
        /// <param name="scale">the specified scale</param>
        public void Draw(SpriteBatch batch, Vector2 position, string file, int frame, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects) {
            // Frames sit side by side in one row, so frame 4 of 32-pixel frames starts at x 128
            // and must be inside the image width.
            if(frame*this.files[file].width >= this.files[file].totalwidth || frame < 0) {
                throw new ArgumentOutOfRangeException("frame");
            }
            // Images are always drawn at layer depth 0.9.
            this.files[file].DrawFrame(batch, position, frame, color, rotation, origin, scale, effects, 0.9f);
        }
        /// <summary>Draws the sprites normal map using a spritebatch. It will not draw the image.</summary>
        /// <param name="batch">The specified spritebatch</param>
        /// <param name="position">The specified position</param>
        /// <param name="file">The specified file</param>
        /// <param name="frame">The specified frame</param>
        /// <param name="color">The specified color (Unused)</param>
        /// <param name="rotation">The specified rotation</param>
        /// <param name="origin">The specified origin</param>
        /// <param name="scale">The specified scale</param>
        /// <param name="effects">Any specified effects</param>
        public void DrawNormal(SpriteBatch batch, Vector2 position, string file, int frame, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects) {
            // Checked against the diffuse image width, which the normal map is assumed to share.
            if(frame*this.files[file].width >= this.files[file].totalwidth || frame < 0) {
                throw new ArgumentOutOfRangeException("frame");
            }
            this.files[file].DrawFrameNormalMap(batch, position, frame, rotation, origin, scale, effects);
        }

        /// <summary>
        /// Adds a SpriteAnimation to this SpriteSheet
        /// </summary>
        /// <param name="animation">The animation to add</param>
        public void AddAnimation(SpriteAnimation animation) {
            // Names must be unique; a duplicate throws from Dictionary.Add.
            animations.Add(animation.name, animation);
        }
        /// <summary>
        /// Adds a file in this sprite sheet.
        /// </summary>
        /// <param name="file">The specified file</param>
        public void AddFile(SpriteFile file) {
            // File names must be unique; a duplicate throws from Dictionary.Add.
            files.Add(file.name, file);
        }
    }
    /// <summary>
    /// Holds a single animation.
    /// </summary>
    public class SpriteAnimation {
        /// <summary>
        /// Initiates a new animation with a name.
        /// </summary>
        /// <param name="name">The specified name</param>
        public SpriteAnimation(string name) {
            this.name = name;
            this.frames = new System.Collections.Generic.List<Frame>();
        }
        /// <summary>
        /// Adds a frame to this animation in order.
        /// </summary>
        /// <param name="frame">The specified frame</param>
        public void AddFrame(Frame frame) {
            frames.Add(frame);
        }

        /// <summary>Gets the combined length of this animation</summary>
        public TimeSpan Length {
            get {
                TimeSpan length = TimeSpan.Zero;
                foreach(Frame frame in frames) {
                    length += frame.length;
                }
                return length;
            }
        }

        /// <summary>The name of this animation.</summary>
        public string name;
        /// <summary>All frames in this animation</summary>
        public System.Collections.Generic.List<Frame> frames;
    }
    /// <summary>
    /// A single frame of an animation.
    /// </summary>
    public struct Frame {
        /// <summary>
        /// Initializes a new frame.
        /// </summary>
        /// <param name="id">The frame number</param>
        /// <param name="length">The specified length</param>
        /// <param name="file">The specified file name</param>
        public Frame(int id, int length, string file) {
            this.id = id;
            // The length is read in milliseconds; 100 gives a tenth of a second.
            this.length = new TimeSpan(0, 0, 0, 0, length);
            this.file = file;
        }

        /// <summary>The id of this frame</summary>
        public int id;
        /// <summary>The length of this frame</summary>
        public TimeSpan length;
        /// <summary>The file in which this frame is located.</summary>
        public string file;
    }
}
