/*
 * Loads a layered, parallax-scrolling background from compiled XNA content and draws it, blending
 * the lighting of whatever bands are on screen. ParallaxBackgroundReader passes the content stream
 * to Background.Read, which reads strips, default layers, transitions and skies in that fixed
 * order. LoadContent must then run before Update or Draw, because image sizes and strip heights
 * come from the loaded textures. Each frame Update advances image scroll offsets. Draw tiles the
 * skies, stacks the strip named by each layer with a matching transition between consecutive
 * strips, and averages their lighting weighted by visible pixel rows. The pixel texture and
 * parallaxFactor are static, so every Background shares them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BackgroundImporter
{
    public class Background
    {
        /// <summary>
        /// Treated as an angle in degrees: StripImage's shear code halves it and converts it to
        /// radians with fov * PI / 360.
        /// </summary>
        public const int fov = 75;

        public List<Transition> transitions;
        public List<Strip> strips;
        /// <summary>
        /// Ordered top to bottom, each entry naming a strip by its name. After Read or
        /// SetDefaultLayers this is the same list object as defaultlayers, so changing one changes
        /// the other.
        /// </summary>
        public List<StripInstance> layers;
        /// <summary>
        /// X shifts every image horizontally. Y is where the first layer starts and where sky
        /// tiling is anchored.
        /// </summary>
        public Vector2 offset = Vector2.Zero;
        public List<StripImage> skies;
        public List<StripInstance> defaultlayers;
        /// <summary>
        /// Used only by DrawHollowBox. LoadContent sets it, and because it is static the last
        /// background loaded decides it for all of them.
        /// </summary>
        public static Texture2D pixel;

        /// <summary>
        /// Written by Draw from the visible bands. If nothing is visible, all but FlashAlpha keep
        /// the values from the previous frame.
        /// </summary>
        public Color AmbientColor;
        public Color TileAmbientColor;
        public Color DirectionalColor;
        public Vector3 DirectionalDir;
        public byte FlashAlpha;

        /// <summary>
        /// Only X is used by the draw code shown, as the divisor term 1 + depth * parallaxFactor.X.
        /// </summary>
        public static Vector2 parallaxFactor;

        public Background()
        {
            layers = new List<StripInstance>();
            defaultlayers = new List<StripInstance>();
            strips = new List<Strip>();
            transitions = new List<Transition>();
            skies = new List<StripImage>();

            // Built from a fixed constant, so every constructor writes the same shared values:
            // about 0.047 for X and about 0.063 for Y.
            float ratio = 0.9250245f;
            parallaxFactor.X = 2 / (float)(32 * Math.Tan(ratio));
            parallaxFactor.Y = 2 / (float)(24 * Math.Tan(ratio));
        }

        public void SetOffset(Vector2 offset)
        {
            this.offset = offset;
        }

        /// <summary>
        /// Scales a camera offset by depth. Depth 0 returns camerax unchanged; with X near 0.047,
        /// depth 100 divides camerax by about 5.7.
        /// </summary>
        public float GetParallaxOf(float depth, float camerax)
        {
            return camerax / (1 + depth * (parallaxFactor.X));
        }

        /// <summary>
        /// Keeps the caller's list by reference, so later edits to that list change what Draw
        /// shows.
        /// </summary>
        public void SetLayers(List<StripInstance> layers)
        {
            this.layers = layers;
        }

        public void SetDefaultLayers()
        {
            layers = defaultlayers;
        }

        /// <summary>
        /// Each section is an Int32 count followed by that many records, so the order here must
        /// match the writer exactly. Active layers start as the default list itself.
        /// </summary>
        public static Background Read(ContentReader reader)
        {
            Background bg = new Background();

            int count = reader.ReadInt32();

            for (int i = 0; i < count; i++)
                bg.strips.Add(Strip.Read(reader));

            int numLayers = reader.ReadInt32();

            for (int i = 0; i < numLayers; i++)
                bg.defaultlayers.Add(StripInstance.Read(reader));

            int transitionCount = reader.ReadInt32();

            for (int i = 0; i < transitionCount; i++)
                bg.transitions.Add(Transition.Read(reader));

            int skiesCount = reader.ReadInt32();

            for (int i = 0; i < skiesCount; i++)
                bg.skies.Add(StripImage.Read(reader));

            bg.layers = bg.defaultlayers;

            return bg;
        }

        /// <summary>
        /// Must come before Update and Draw, which read texture sizes. Strip and transition heights
        /// are recomputed here from their loaded images.
        /// </summary>
        public void LoadContent(ContentManager content, Texture2D pixel)
        {
            Background.pixel = pixel;

            foreach (Strip strip in strips)
                strip.LoadContent(content);

            foreach (Transition t in transitions)
                t.LoadContent(content);

            foreach (StripImage s in skies)
                s.LoadContent(content);
        }

        /// <summary>
        /// yPosition is set by Strip.Draw, so this reports where the strip was last drawn; it is 0
        /// if the strip has not been drawn yet. Returns -1 for an unknown name, and the first match
        /// wins for duplicate names.
        /// </summary>
        public float PositionOfStrip(string layer)
        {
            foreach (Strip s in strips)
                if (s.name.Equals(layer))
                    return s.yPosition;

            return -1;
        }

        /// <summary>
        /// Same as PositionOfStrip, matched on both names. The value comes from the last Draw,
        /// before the transition's own offset is added.
        /// </summary>
        public float PositionOfTransition(string from, string to)
        {
            foreach (Transition t in transitions)
                if (t.from.Equals(from) && t.to.Equals(to))
                    return t.yPosition;

            return -1;
        }

        /// <summary>
        /// Searches strip images only, in strip order, and returns the first image whose texture
        /// name matches.
        /// </summary>
        public StripImage GetImage(string path)
        {
            foreach (Strip s in strips)
            {
                StripImage image = s.GetImage(path);

                if (image != null)
                    return image;
            }

            return null;
        }

        public void Update(TimeSpan elapsed)
        {
            foreach (Strip strip in strips)
                strip.Update(elapsed);

            foreach (Transition t in transitions)
                t.Update(elapsed);
        }

        public void Draw(SpriteBatch batch, Rectangle cameraBounds, Rectangle mapSize, bool drawDebug, Pass pass)
        {
            // Running sums of each band's lighting, each weighted by the rows of that band visible
            // in the camera; totalHeight holds the sum of the weights.
            Vector3 ambientLight = Vector3.Zero;
            Vector3 directionalLight = Vector3.Zero;
            Vector3 directionalDir = Vector3.Zero;
            int flashAlpha = 0;
            int totalHeight = 0;

            // A vertical cursor: each strip draws here, then pushes it down by its height and by
            // any transition spacing.
            int offsetY = (int)offset.Y;

            foreach (StripImage image in skies)
            {
                // The start is pulled back by one tile so tiles also cover the rows above offsetY.
                // With offsetY 50 and height 200, tiles go at -150, 50, 250 and so on until past
                // the camera bottom. A negative offsetY keeps a negative remainder, for example
                // -50 starts at -250.
                for (int i = offsetY % image.Height - image.Height; i < cameraBounds.Bottom; i += image.Height)
                    image.Draw(batch, cameraBounds, mapSize, (int)offset.X, i, drawDebug, pass);
            }

            Strip lastStrip = null;

            foreach (StripInstance layer in layers)
            {
                Strip layerStrip = null;

                // First strip with that name is used. If none matches, nothing is drawn for this
                // layer, and lastStrip becomes null, so the next layer gets no transition.
                for (int s = 0; s < strips.Count; s++)
                {
                    if (layer.baseStrip == strips[s].name)
                    {
                        layerStrip = strips[s];
                        break;
                    }
                }

                if (layerStrip != null)
                {
                    Transition t = null;

                    // Records the cursor before any transition spacing, because the transition is
                    // drawn in that gap.
                    int lastY = offsetY;

                    if (lastStrip != null)
                    {
                        foreach (Transition check in transitions)
                        {
                            if (check.from == lastStrip.name && check.to == layerStrip.name)
                            {
                                t = check;
                                // The spacing opens a gap, so the strip starts below the
                                // transition instead of on top of it.
                                offsetY += check.spacing;
                                break;
                            }
                        }
                    }

                    // Upward tiles start one tile height above the cursor and stop once a tile
                    // lies fully above mapSize.Top. The cursor is not moved, so the next layer
                    // starts where this one would have.
                    if (layer.repeaty == -2) //repeat infinitely, upwards
                    {
                        for (int i = offsetY - layerStrip.Height; i > mapSize.Top - layerStrip.Height; i -= layerStrip.Height)
                        {
                            layerStrip.Draw(batch, cameraBounds, mapSize, (int)offset.X, i, drawDebug, pass);
                            // Counts the rows of this tile inside the camera. With the camera at
                            // 0..480 and a 200-high tile at -100, this gives min(480, 100, 580,
                            // 200) = 100.
                            int height = MathHelper.Max(0, MathHelper.Min(MathHelper.Min(MathHelper.Min(cameraBounds.Height, i + layerStrip.Height - cameraBounds.Top), cameraBounds.Bottom - i), layerStrip.Height));

                            totalHeight += height;
                            ambientLight += layerStrip.ambientLight.ToVector3() * height;
                            directionalLight += layerStrip.directionalLight.ToVector3() * height;
                            directionalDir += layerStrip.directionalDir * height;
                            flashAlpha += layerStrip.flashalpha * height;
                        }
                    }
                    else
                    {
                        // repeaty -1 repeats until the cursor reaches mapSize.Height, 0 or 1 draws
                        // once, and n draws n times. Every case also stops when the cursor reaches
                        // mapSize.Height.
                        for (int i = 0; (i < Math.Max(1, layer.repeaty) || layer.repeaty == -1) && offsetY < mapSize.Height; i++)
                        {
                            layerStrip.Draw(batch, cameraBounds, mapSize, (int)offset.X, offsetY, drawDebug, pass);
                            int height = MathHelper.Max(0, MathHelper.Min(MathHelper.Min(MathHelper.Min(cameraBounds.Height, offsetY + layerStrip.Height - cameraBounds.Top), cameraBounds.Bottom - offsetY), layerStrip.Height));
                            totalHeight += height;
                            ambientLight += layerStrip.ambientLight.ToVector3() * height;
                            directionalLight += layerStrip.directionalLight.ToVector3() * height;
                            directionalDir += layerStrip.directionalDir * height;
                            flashAlpha += layerStrip.flashalpha * height;

                            offsetY += layerStrip.Height;
                        }
                    }

                    if (t != null)
                    {
                        t.Draw(batch, cameraBounds, mapSize, (int)offset.X, lastY, drawDebug, pass);
                        // The transition's band runs from lastY + offset for spacing rows; only
                        // the part inside the camera counts as weight.
                        int height = MathHelper.Max(0, MathHelper.Min(MathHelper.Min(MathHelper.Min(cameraBounds.Height, lastY + t.offset + t.spacing - cameraBounds.Top), cameraBounds.Bottom - (lastY + t.offset)), t.spacing));
                        totalHeight += height;
                        ambientLight += t.ambientLight.ToVector3() * height;
                        directionalLight += t.directionalLight.ToVector3() * height;
                        directionalDir += t.directionalDir * height;
                        flashAlpha += t.flashalpha * height;
                    }
                }

                // Set even when no strip matched, so a transition is only looked up between two
                // strips that sit next to each other in the list.
                lastStrip = layerStrip;
            }

            // When no band is visible, the flash alpha falls back to 127 and the colours keep their
            // last values.
            if (totalHeight == 0)
            {
                FlashAlpha = 127;
                return;
            }

            // A weighted mean: 300 visible rows at ambient 0.5 plus 100 rows at 1.0 give (150 +
            // 100) / 400 = 0.625.
            AmbientColor = new Color(ambientLight / totalHeight);
            DirectionalColor = new Color(directionalLight / totalHeight);
            DirectionalDir = directionalDir / totalHeight;
            DirectionalDir.Normalize();

            AmbientColor.A = 255;
            DirectionalColor.A = 255;

            // Tile lighting adds most of the directional colour on top of the ambient colour.
            TileAmbientColor = new Color(AmbientColor.ToVector3() + DirectionalColor.ToVector3() * 0.89f);

            // Integer mean of byte values, so the result still fits in a byte.
            FlashAlpha = (byte)(flashAlpha / totalHeight);
        }

        /// <summary>
        /// Draws four bars of the given thickness with the shared pixel texture. Left and top bars
        /// lie inside the rectangle; right and bottom bars start at its far edges. Needs pixel set
        /// by LoadContent.
        /// </summary>
        public static void DrawHollowBox(SpriteBatch batch, int width, Rectangle rectangle, Color color)
        {
            //left
            batch.Draw(pixel, new Rectangle(rectangle.X, rectangle.Y, width, rectangle.Height), color);
            //top
            batch.Draw(pixel, new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, width), color);
            //right
            batch.Draw(pixel, new Rectangle(rectangle.X + rectangle.Width, rectangle.Y, width, rectangle.Height), color);
            //bottom
            batch.Draw(pixel, new Rectangle(rectangle.X, rectangle.Y + rectangle.Height, rectangle.Width, width), color);
        }
    }

    /// <summary>
    /// One entry in a background's layer order: the name of a strip and how it repeats. Draw treats
    /// repeaty -2 as endless tiling upward and -1 as tiling down to the map height.
    /// </summary>
    public class StripInstance
    {
        public string baseStrip;
        public int repeaty;

        public StripInstance()
        { }

        public StripInstance(string basestrip, int repeat)
        {
            this.baseStrip = basestrip;
            this.repeaty = repeat;
        }

        /// <summary>
        /// Reads the strip name, then the Int32 repeat mode.
        /// </summary>
        public static StripInstance Read(ContentReader input)
        {
            StripInstance instance = new StripInstance();
            instance.baseStrip = input.ReadString();
            instance.repeaty = input.ReadInt32();
            return instance;
        }

        public override string ToString()
        {
            return baseStrip;
        }
    }

    /// <summary>
    /// Lighting shared by strips and transitions. Background.Draw blends it by visible height into
    /// the scene colours.
    /// </summary>
    public abstract class LitZone
    {
        public Color ambientLight;
        public Color directionalLight;
        public Vector3 directionalDir;
        public byte flashalpha;

        /// <summary>
        /// Each colour block is preceded by a flag saying whether it is stored; if not, a fixed
        /// grey default is used. The stored direction is normalised on read, and flashalpha is
        /// always present.
        /// </summary>
        public void ReadLights(ContentReader input)
        {
            if (input.ReadBoolean())
                ambientLight = new Color(input.ReadByte(), input.ReadByte(), input.ReadByte());
            else
                ambientLight = new Color(180, 180, 180);

            if (input.ReadBoolean())
            {
                directionalLight = new Color(input.ReadByte(), input.ReadByte(), input.ReadByte());
                directionalDir = Vector3.Normalize(new Vector3(input.ReadSingle(), input.ReadSingle(), input.ReadSingle()));
            }
            else
            {
                directionalLight = new Color(240, 240, 240);
                directionalDir = Vector3.Normalize(new Vector3(-1, -1, 1));
            }

            flashalpha = input.ReadByte();
        }
    }

    /// <summary>
    /// A horizontal band whose images are all drawn at the same y. Height is the tallest scaled
    /// image and stays 0 until LoadContent runs.
    /// </summary>
    public class Strip : LitZone
    {
        public string name;
        private List<StripImage> images;
        public float yPosition;
        public int Height;

        public Strip()
        {
            images = new List<StripImage>();
        }

        public void LoadContent(ContentManager content)
        {
            Height = 0;
            foreach (StripImage image in images)
            {
                image.LoadContent(content);
                Height = Math.Max(image.Height, Height);
            }
        }

        public static Strip Read(ContentReader input)
        {
            Strip strip = new Strip();
            strip.name = input.ReadString();

            int count = input.ReadInt32();

            for (int i = 0; i < count; i++)
                strip.images.Add(StripImage.Read(input));

            strip.ReadLights(input);

            return strip;
        }

        public StripImage GetImage(string path)
        {
            foreach (StripImage image in images)
                if (image.texturename.Equals(path))
                    return image;

            return null;
        }

        public void Update(TimeSpan elapsed)
        {
            foreach (StripImage image in images)
                image.Update(elapsed);
        }

        public void Draw(SpriteBatch batch, Rectangle cameraBounds, Rectangle mapSize, int xoff, int ypos, bool drawDebug, Pass pass)
        {
            // Remembered so PositionOfStrip can report where this band was last placed.
            yPosition = ypos;

            for (int i = 0; i < images.Count; i++)
            {
                images[i].Draw(batch, cameraBounds, mapSize, xoff, ypos, drawDebug, pass);
            }
        }

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// A band drawn between two specific strips, named by from and to. Spacing is the gap
    /// Background.Draw opens before the to strip, and offset shifts the images down within that
    /// gap.
    /// </summary>
    public class Transition : LitZone
    {
        public string from;
        public string to;
        public int offset;
        public int spacing;
        public List<StripImage> images;

        public float yPosition;
        public int Height;

        public Transition()
        {
            images = new List<StripImage>();
        }

        public void LoadContent(ContentManager content)
        {
            Height = 0;
            foreach (StripImage image in images)
            {
                image.LoadContent(content);
                Height = Math.Max(image.Height, Height);
            }
        }

        public static Transition Read(ContentReader input)
        {
            Transition t = new Transition();

            t.from = input.ReadString();
            t.to = input.ReadString();
            t.offset = input.ReadInt32();
            t.spacing = input.ReadInt32();

            int count = input.ReadInt32();

            for (int i = 0; i < count; i++)
                t.images.Add(StripImage.Read(input));

            t.ReadLights(input);

            return t;
        }

        public void Update(TimeSpan gameTime)
        {
            foreach (StripImage image in images)
                image.Update(gameTime);
        }

        public void Draw(SpriteBatch batch, Rectangle cameraBounds, Rectangle mapsize, int xoff, int ypos, bool drawDebug, Pass pass)
        {
            // Records the gap start, not the offset-shifted position that the images use.
            yPosition = ypos;

            foreach (StripImage image in images)
            {
                image.Draw(batch, cameraBounds, mapsize, xoff, ypos + offset, drawDebug, pass);
            }
        }
    }

    /// <summary>
    /// One image within a band. Draw tiles it across the camera with depth-based parallax, or draws
    /// it as a row-sheared plane or as a column strip bent around a circle of the given radius.
    /// </summary>
    public class StripImage
    {
        public Texture2D texture; //holds the original image
        public string texturename;

        public Texture2D normal; //holds the normal map
        public string normalname;

        public float depth;
        public float radius;
        public float scale;

        public float shearelevation;
        public int shearhorizon;
        public float shearoffsetmultiplier;

        public bool doShear;

        public int xoverride;
        /// <summary>
        /// Read-time position plus the current scroll offset, truncated to whole pixels.
        /// </summary>
        public int staticx { get { return mstaticx + (int)xoffvel; } set { mstaticx = value; } }

        public int staticy { get { return mstaticy + (int)yoffvel; } set { mstaticy = value; } }
        int mstaticx;
        int mstaticy;

        public float velx;
        public float vely;
        public float xoffvel;
        public float yoffvel;

        /// <summary>
        /// Scaled size; the texture must be loaded first.
        /// </summary>
        public int Width
        {
            get
            {
                return (int)(texture.Width * scale);
            }
        }

        public int Height
        {
            get
            {
                return (int)(texture.Height * scale);
            }
        }

        public StripImage()
        {
            // -1 means no override, so the image is tiled across the view rather than drawn in one
            // fixed column.
            xoverride = -1;
        }

        public void LoadContent(ContentManager content)
        {
            texture = content.Load<Texture2D>(texturename);

            // If not loaded, normal stays null, and Draw skips this image in the NORMAL pass.
            if (normalname != "")
                normal = content.Load<Texture2D>(normalname);
        }

        public static StripImage Read(ContentReader input)
        {
            StripImage image = new StripImage();

            image.texturename = input.ReadString();
            image.normalname = input.ReadString();

            image.depth = input.ReadSingle();
            image.radius = input.ReadSingle();
            image.scale = input.ReadSingle();

            image.shearelevation = input.ReadSingle();
            image.shearhorizon = input.ReadInt32();
            image.shearoffsetmultiplier = input.ReadSingle();

            image.doShear = input.ReadBoolean();

            image.xoverride = input.ReadInt32();
            image.staticx = input.ReadInt32();
            image.staticy = input.ReadInt32();

            image.velx = input.ReadSingle();
            image.vely = input.ReadSingle();

            // A zero scale becomes 1, so Width and Height are not zero for the divisions and
            // modulo in Update and Draw.
            if (image.scale == 0)
                image.scale = 1;

            return image;
        }

        public void Update(TimeSpan elapsed)
        {
            // The scroll offset wraps by image size and keeps its sign: at velx 30 over 0.5 s it
            // grows by 15, and once past Width it wraps back down.
            xoffvel = (float)(xoffvel + velx * elapsed.TotalSeconds) % Width;
            yoffvel = (float)(yoffvel + vely * elapsed.TotalSeconds) % Height;
        }

        public void Draw(SpriteBatch batch, Rectangle cameraBounds, Rectangle mapSize, int xoff, int ypos, bool drawDebug, Pass pass)
        {
            if (batch == null)
                return;

            int left = cameraBounds.Left;

            Texture2D target = null;

            // COLOR draws the texture; NORMAL draws the normal map, or nothing if there is none.
            switch (pass)
            {
                case Pass.COLOR:
                    target = texture;
                    break;

                case Pass.NORMAL:
                    if (normal == null) return;
                    target = normal;
                    break;
            }

            if (doShear)
            {
                //draw each individual row with a shear on it
                for (int i = shearhorizon; i < target.Height; i += 2)
                {
                    // Rows closer to the horizon get a larger distance, because elevation is
                    // divided by the row's distance below the horizon.
                    float rowdist = (float)(cameraBounds.Height / (2 * Math.Tan(Background.fov * Math.PI / 360)) * (shearelevation / (i - shearhorizon)) - 1); //distance of row i
                    // Applies the same parallax formula as GetParallaxOf to the camera's left edge
                    // using that row distance, then skews each row by the number of rows above the
                    // texture's bottom.
                    float x = left - left / (1 + rowdist * Background.parallaxFactor.X) - (target.Height - i) * shearoffsetmultiplier;
                    batch.Draw(target, new Vector2(x + staticx, ypos + i * scale + staticy), new Rectangle(0, i, target.Width, 2), Color.White, 0, Vector2.Zero, scale, SpriteEffects.None, 1);
                }
            }
            else
            {
                // Depth 0 gives left itself, so the image then moves with the world; greater depth
                // moves it less. At left 1000 with a divisor of 2 this is 500.
                float parallaxAmount = left / (1 + depth * Background.parallaxFactor.X);

                int startColumn = 0;

                if (xoverride >= 0)
                {
                    startColumn = xoverride + 1;
                    parallaxAmount = left - parallaxAmount;
                }
                else
                {
                    // The first tile column that the scaled parallax position falls in; 500 / 256
                    // floors to 1.
                    startColumn = (int)Math.Floor(parallaxAmount / Width);
                    parallaxAmount = left - parallaxAmount;
                }

                // Normally covers ceil(view width / Width) + 2 columns: 800 / 256 gives 6. Moving
                // images get one extra column on the side scrolling brings into view. An override
                // draws a single column.
                for (int i = velx > 0 ? -1 : 0; i < (velx < 0 ? 1 : 0) + (xoverride >= 0 ? 1 : Math.Ceiling((float)cameraBounds.Width / Width) + 2); i++)
                {
                    // xoff % Width - Width shifts the tiling left by up to one tile, so the left
                    // edge stays covered.
                    Vector2 position = new Vector2(parallaxAmount + Width * (i + startColumn) + (xoff % Width - Width), ypos);

                    // Tiles outside the camera are skipped.
                    if (new Rectangle((int)position.X, (int)position.Y, Width, Height).Intersects(cameraBounds))
                    {
                        if (radius <= 0)
                        {
                            batch.Draw(target, position + new Vector2(staticx, staticy), null, Color.White, 0, Vector2.Zero, scale, SpriteEffects.None, 1);
                            // Vertical scrolling also draws a copy one tile height opposite to the
                            // motion, filling the gap left as staticy wraps.
                            if (vely != 0)
                                batch.Draw(target, position + new Vector2(staticx, staticy + Height * -Math.Sign(vely)), null, Color.White, 0, Vector2.Zero, scale, SpriteEffects.None, 1);
                        }
                        else
                        {
                            // Bends the image around a cylinder: each 2-pixel source step maps to
                            // an angle from the camera centre, up to plus or minus a quarter turn,
                            // and lands at centre + radius * sin(angle). Half a radius out gives
                            // about 0.71 radius; slices past a quarter turn are dropped.
                            for (int j = 0; j < target.Width; j += 2)
                            {
                                double rot = (j * scale + position.X - cameraBounds.Center.X) / radius * (Math.PI / 2);
                                if (Math.Abs(rot) > Math.PI / 2)
                                    continue;
                                batch.Draw(target, new Rectangle((int)(cameraBounds.Center.X + radius * Math.Sin(rot)) + staticx, (int)position.Y + staticy, (int)Math.Ceiling(4 * scale), Height), new Rectangle(j, 0, 4, target.Height), Color.White);
                            }
                        }

                        if (drawDebug)
                        {
                            // Debug outline, light blue for depth-0 images and red for all others.
                            Background.DrawHollowBox(batch, 5, new Rectangle((int)position.X + staticx, (int)position.Y + staticy, Width, Height), depth == 0 ? Color.LightBlue : Color.Red);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The content pipeline reader for Background; it ignores existingInstance and returns a new
    /// instance each time.
    /// </summary>
    class ParallaxBackgroundReader : ContentTypeReader<Background>
    {
        protected override Background Read(ContentReader input, Background existingInstance)
        {
            return Background.Read(input);
        }
    }

    /// <summary>
    /// Which texture of each image Draw uses: the colour image or its normal map.
    /// </summary>
    public enum Pass { COLOR, NORMAL }
}
