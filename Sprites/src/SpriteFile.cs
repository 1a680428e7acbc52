using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Sprites {
    /// <summary>
    /// A single file
    /// </summary>
    public class SpriteFile {
        public Texture2D image;
        public Texture2D normal;
        public Texture2D normalMirrorX;
        public Texture2D normalMirrorY;
        public string name;
        public string normalName;
        public int width;
        public int height;
        public Vector2 centeringOffset;

        /// <summary>
        /// Initializes a new file with the name of the file
        /// </summary>
        /// <param name="name">the specified name</param>
        public SpriteFile(string name, string normal, int width, int height, int offx, int offy) {
            this.name = name;
            this.normalName = normal;
            this.width = width;
            this.height = height;
            this.centeringOffset = new Vector2(offx, offy);
            // One frame of pixels; 32 by 48 gives 1536 colours.
            returnBuffer = new Color[width * height];
        }

        /// <summary>
        /// Loads the images diffuse map
        /// </summary>
        /// <param name="content">the content manager</param>
        public void LoadContent(ContentManager content) {
            image = content.Load<Texture2D>(name);

            // An empty normal name means the file has no normal map, so normal and its mirrors
            // stay null.
            if(normalName != "") {
                normal = content.Load<Texture2D>(normalName);
                normalMirrorX = new Texture2D(normal.GraphicsDevice, normal.Width, normal.Height);
                normalMirrorY = new Texture2D(normal.GraphicsDevice, normal.Width, normal.Height);

                Color[] pdata = new Color[normal.Width * normal.Height];
                normal.GetData(pdata);
                for(int i = 0; i < pdata.Length; i++) {
                    // Fully transparent pixels are left as they are so empty areas stay unchanged.
                    if(pdata[i].A > 0) {
                        // Inverting red flips the normal's x direction to match a horizontally
                        // flipped sprite.
                        pdata[i].R = (byte)(255 - pdata[i].R);
                    }
                }
                normalMirrorX.SetData(pdata);

                // The data is read again because the previous loop changed red in the buffer.
                normal.GetData(pdata);
                for(int i = 0; i < pdata.Length; i++) {
                    if(pdata[i].A > 0) {
                        // Inverting green flips the normal's y direction for a vertically flipped
                        // sprite.
                        pdata[i].G = (byte)(255 - pdata[i].G);
                    }
                }
                normalMirrorY.SetData(pdata);
            }
        }
        #region Return_Variables
        /// <summary>The width of the entire file.</summary>
        public int totalwidth { get { return image.Width; } }
        /// <summary>The height of the entire file.</summary>
        public int totalheight { get { return image.Height; } }
        /// <summary>
        /// getFrame return buffer and optimization array, no need to initialise it's done in the Constructor.
        /// </summary>
        private Color[] returnBuffer;
        #endregion
        /// <summary>
        /// Returns a specific frame of the file.
        /// </summary>
        /// <param name="frame">the specified frame number</param>
        /// <returns>The frame</returns>
        public void GetFrame(int frame, ref Texture2D frameImage) {
            GetFrame(this.image, frame, ref frameImage);
        }

        /// <summary>Gets the center offset of the specified frame.</summary>
        /// <param name="frame">The specified frame</param>
        /// <returns>The frame's offset</returns>
        public Vector2 GetFrameCenterOffset(int frame) {
            // Every frame of a file shares one offset; the frame number is not used.
            return this.centeringOffset;
        }
        /// <summary>
        /// Returns a specific frame of the file.
        /// </summary>
        /// <param name="frame">the specified frame number</param>
        /// <returns>The frame</returns>
        public void GetFrameNormalMap(int frame, ref Texture2D frameImage) {
            GetFrame(this.normal, frame, ref frameImage);
        }
        /// <summary>
        /// Gets a specific frame as a file and places it in the image parameter
        /// </summary>
        /// <param name="image">the specified file</param>
        /// <param name="frame">the specified frame number</param>
        /// <param name="frameImage">The output image (null for new Texture2D)</param>
        private void GetFrame(Texture2D image, int frame, ref Texture2D frameImage) {
            // A missing texture leaves the output texture unchanged.
            if(image == null) {
                return;
            }
            // The rectangle is the frame's column in the single row of frames.
            image.GetData(0, new Rectangle(frame * width, 0, width, height), returnBuffer, 0, returnBuffer.Length);

            // The output texture is reused when its size already matches a frame, else replaced.
            if(frameImage == null || frameImage.Width != width || frameImage.Height != height) {
                frameImage = new Texture2D(image.GraphicsDevice, width, height);
            }
            frameImage.SetData(returnBuffer);
        }

        /// <summary>Draws a normal map frame using a spritebatch</summary>
        /// <param name="batch">The specified spritebatch</param>
        /// <param name="position">The specified position of the frame</param>
        /// <param name="frame">The frame number to be drawn</param>
        /// <param name="rotation">The rotation of the frame</param>
        /// <param name="origin">The origin to be rotated about</param>
        /// <param name="scale">The scale of the frame</param>
        /// <param name="effects">Any specified effects</param>
        /// <param name="layerDepth">The depth of the frame</param>
        public void DrawFrameNormalMap(SpriteBatch batch, Vector2 position, int frame, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth = 1.0f) {
            Texture2D usenormal = this.normal;
            // Only a single flip picks a mirrored map; both flips together use the plain map.
            if(effects == SpriteEffects.FlipHorizontally) {
                usenormal = this.normalMirrorX;
            } else if(effects == SpriteEffects.FlipVertically) {
                usenormal = this.normalMirrorY;
            }
            // Without a normal map nothing is drawn.
            if(usenormal == null) {
                return;
            }
            float cos = (float)Math.Cos(rotation), sin = (float)Math.Sin(rotation);
            // The centering offset is turned by the rotation so it stays fixed to the rotated
            // sprite.
            Vector2 rotoff = new Vector2(this.centeringOffset.X * cos - this.centeringOffset.Y * sin, this.centeringOffset.X * sin + this.centeringOffset.Y * cos);
            batch.Draw(usenormal, position + rotoff, new Rectangle(frame * width, 0, width, height), Color.White, rotation, origin, scale, effects, layerDepth);
        }

        /// <summary>
        /// Draws a single frame on a specified spritebatch
        /// </summary>
        /// <param name="batch">the specified spritebatch</param>
        /// <param name="position">the specified position</param>
        /// <param name="frame">the specified frame</param>
        /// <param name="color">the specified color multiplier</param>
        /// <param name="rotation">the specified rotation</param>
        /// <param name="origin">the specified rotation origin</param>
        /// <param name="scale">the specified scale</param>
        public void DrawFrame(SpriteBatch batch, Vector2 position, int frame, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) {
            float cos = (float)Math.Cos(rotation), sin = (float)Math.Sin(rotation);
            Vector2 rotoff = new Vector2(this.centeringOffset.X * cos - this.centeringOffset.Y * sin, this.centeringOffset.X * sin + this.centeringOffset.Y * cos);
            batch.Draw(this.image, position + rotoff, new Rectangle(frame * width, 0, width, height), color, rotation, origin, scale, effects, layerDepth);
        }
    }
}
