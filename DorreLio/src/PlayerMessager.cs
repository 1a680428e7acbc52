/*
 * Shows on-screen text messages one at a time from a queue. Each Message renders its bordered box
 * and lines into its own render target when it is constructed, using the static font, textures and
 * batch, so LoadContent must run before any Message is built. Message.Draw later only blits that
 * target with a fade. Update advances the current message's clock, drops it when its read time
 * passes or its hold is released, and then takes the next one from the queue. Prerender stores a
 * message in a list by index so that PostPre can queue the same object again later.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorreLio
{
    static class PlayerMessager
    {
        public class Message
        {
            public string messageShown;
            /// <summary>
            /// Texture as wide as the virtual screen that holds the finished box; Draw centres it.
            /// </summary>
            RenderTarget2D target;
            /// <summary>
            /// Starts as the read-time estimate; while the message is held, Draw keeps pushing it
            /// past the current time.
            /// </summary>
            public TimeSpan totalShowTime;
            int justify;
            /// <summary>
            /// While true the message stays on screen; ReleaseHold clears it.
            /// </summary>
            public bool hold;
            /// <summary>
            /// Records that the message was created held, so Update removes it on the first update
            /// after the hold is released instead of waiting out its read time.
            /// </summary>
            public bool wasHeld;

            TimeSpan fadeTime = new TimeSpan(0, 0, 0, 0, 300); // .3 seconds

            public Message(string message, int justify, bool hold)
            {
                this.hold = hold;
                this.wasHeld = hold;
                this.justify = justify;
                messageShown = message;

                totalShowTime = ApproximateReadTime(message);

                // Literal backslash-n sequences in the text count as line breaks.
                string[] lines = message.Replace("\\n", "\n").Split('\n');

                // Line height is the measured height split evenly plus a 4-pixel gap: three lines
                // measuring 60 high give 24 per line and a 72-high text area.
                int lineHeight = (int)font.MeasureString(message.Replace("\\n", "\n")).Y / lines.Length + 4;
                int textHeight = lineHeight * lines.Length;
                // Border thickness comes from the top border texture's height.
                int borderWidth = bgtop.Height;

                // find longest line
                int maxWidth = 0;
                for (int i = 0; i < lines.Length; i++)
                {
                    maxWidth = (int)Math.Max(font.MeasureString(lines[i]).X, maxWidth);
                }
                
                Rectangle borderRect = new Rectangle(Global.gameProperties.VIRTUALWIDTH / 2 - maxWidth / 2, 0,
                    maxWidth + borderWidth * 2, textHeight + borderWidth * 2);
                Rectangle textRect = new Rectangle(borderRect.X + borderWidth, borderRect.Y +  borderWidth,
                    maxWidth, textHeight);

                GraphicsDevice device = Global.gameProperties.graphics.GraphicsDevice;
                // Height fits the text plus the top and bottom borders exactly; the width spans
                // the whole virtual screen so the box can be placed by its x offset.
                target = new RenderTarget2D(device, Global.gameProperties.VIRTUALWIDTH,
                    borderWidth * 2 + textHeight);

                device.SetRenderTarget(target);
                // Cleared to transparent so that only the box shows when the target is blitted.
                device.Clear(Color.Transparent);

                batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, null, null);

                Color borderColor = new Color(.5f, .5f, .5f, .5f);

                // left side border
                batch.Draw(bgleft, new Rectangle(borderRect.X, textRect.Top, bgleft.Width, textRect.Height), borderColor);
                // The right border reuses the left texture, mirrored.
                batch.Draw(bgleft, new Rectangle(textRect.Right, textRect.Top, bgleft.Width, textRect.Height), null, borderColor, 0, Vector2.Zero,
                    SpriteEffects.FlipHorizontally, 1.0f);

                // top border
                batch.Draw(bgtop, new Rectangle(textRect.Left, borderRect.Top, textRect.Width, bgtop.Height), borderColor);
                batch.Draw(bgtop, new Rectangle(textRect.Left, textRect.Bottom, textRect.Width, bgtop.Height), null, borderColor, 0,
                    Vector2.Zero, SpriteEffects.FlipVertically, 1.0f);

                // corners
                batch.Draw(bgtopleft, new Vector2(borderRect.Left, borderRect.Top), borderColor);
                batch.Draw(bgtopright, new Vector2(textRect.Right, borderRect.Top), borderColor);
                batch.Draw(bgtopleft, new Vector2(borderRect.Left, textRect.Bottom), null, borderColor, 0,
                    Vector2.Zero, 1.0f, SpriteEffects.FlipVertically, 1.0f);
                batch.Draw(bgtopright, new Vector2(textRect.Right, textRect.Bottom), null, borderColor, 0,
                    Vector2.Zero, 1.0f, SpriteEffects.FlipVertically, 1.0f);

                // center fill
                batch.Draw(white, textRect, borderColor);

                for (int i = 0; i < lines.Length; i++)
                {
                    batch.DrawString(font, lines[i], new Vector2(textRect.Left, textRect.Top + i * lineHeight + 4), Color.Black,
                        0, Vector2.Zero, 1.0f, SpriteEffects.None, 1.0f);
                }

                batch.End();

                device.SetRenderTarget(null);
            }

            public void Draw(SpriteBatch batch)
            {
                float sizeProc = 1.0f;

                if (hold)
                {
                    totalShowTime = currentMessageTime + fadeTime;
                }

                if (currentMessageTime < fadeTime)
                {
                    // Fade-in: at 150 ms into the 300 ms fade, sizeProc is 0.5.
                    sizeProc = (float)(currentMessageTime.TotalSeconds / fadeTime.TotalSeconds);
                }
                else if (currentMessageTime > totalShowTime - fadeTime)
                {
                    // Fade-out over the last 300 ms of totalShowTime.
                    sizeProc = (float)((totalShowTime - currentMessageTime).TotalSeconds / fadeTime.TotalSeconds);
                }

                // justify moves the box sideways by 150 pixels per unit, and any non-zero value
                // also raises it by 200 pixels; with justify 0 the box is centred 200 above the
                // bottom.
                Vector2 screenPos = new Vector2((Global.gameProperties.VIRTUALWIDTH - target.Width) / 2 + (justify * 150),
                    Global.gameProperties.VIRTUALHEIGHT - 200 + (justify == 0 ? 0 : -200));
                // All four channels are scaled, so the whole box fades toward transparent.
                batch.Draw(target, screenPos, new Color(sizeProc, sizeProc, sizeProc, sizeProc));
            }

            private static TimeSpan ApproximateReadTime(string str)
            {
                // default 10 chars per second
                return TimeSpan.FromSeconds(str.Length / 10.0f);
            }
        }

        static TimeSpan fadeTime = new TimeSpan(0, 0, 0, 0, 200); // .2 seconds

        static Queue<Message> queue = new Queue<Message>();
        /// <summary>
        /// Time since the current message was dequeued; Message.Draw reads it for fading.
        /// </summary>
        static TimeSpan currentMessageTime;

        public static SpriteFont font;

        static Message currentMessage;

        //~~~~~~~~~~
        //EXTERNAL
        //~~~~~~~~~~

        public static Texture2D bgleft;
        public static Texture2D bgtop;
        public static Texture2D bgtopleft;
        public static Texture2D bgtopright;
        public static Texture2D white;

        static bool visible = true;

        static SpriteBatch batch;

        public static void Hide()
        {
            visible = false;
        }

        public static void Show()
        {
            visible = true;
        }

        public static void Clear()
        {
            // Also empties the prerendered list, so ids returned earlier by Prerender become
            // invalid or point at messages added later.
            prerenderedMessages.Clear();
            queue.Clear();
        }

        public static void LoadContent()
        {
            batch = new SpriteBatch(Global.gameProperties.graphics.GraphicsDevice);
            font = Global.gameProperties.content.Load<SpriteFont>("instructionfont");
            bgleft = Global.gameProperties.content.Load<Texture2D>("ui/ibgleft");
            bgtop = Global.gameProperties.content.Load<Texture2D>("ui/ibgtop");
            bgtopleft = Global.gameProperties.content.Load<Texture2D>("ui/ibgtopleft");
            bgtopright = Global.gameProperties.content.Load<Texture2D>("ui/ibgtopright");
            white = new Texture2D(bgleft.GraphicsDevice, 1, 1);
            Color[] colors = new Color[] { Color.White };
            white.SetData(colors);
        }

        public static void Update(MyGameTime gameTime)
        {
            if (currentMessage != null)
            {
                currentMessageTime += gameTime.ElapsedGameTime;
                // A message ends once its time passes or, for one created held, as soon as the
                // hold is off; a message that is still held never ends here.
                if ((currentMessageTime > currentMessage.totalShowTime || currentMessage.wasHeld) && !currentMessage.hold)
                {
                    currentMessage = null;
                }
            }
            else
            {
                if (queue.Count > 0)
                {
                    // A new message starts on the update after the previous one was dropped, with
                    // its clock reset to zero.
                    currentMessage = queue.Dequeue();
                    currentMessageTime = TimeSpan.Zero;
                }
            }
        }

        public static void ReleaseHold()
        {
            if (currentMessage != null)
            {
                currentMessage.hold = false;
            }
        }

        public static void Reset()
        {
            queue.Clear();
            // Unlike Clear, this keeps the prerendered list.
            currentMessage = null;
        }

        public static void Draw(SpriteBatch batch)
        {
            if (visible)
            {
                if (currentMessage != null)
                {
                    currentMessage.Draw(batch);
                }
            }
        }

        static List<Message> prerenderedMessages = new List<Message>();

        /// <summary>
        /// Prerenders a message. Returns its ID.
        /// </summary>
        public static int Prerender(Message m)
        {
            prerenderedMessages.Add(m);
            // The id is the message's index in the list.
            return prerenderedMessages.Count - 1;
        }

        public static void PostPre(int id)
        {
            // The same Message object can be queued many times; its render target is reused rather
            // than drawn again.
            queue.Enqueue(prerenderedMessages[id]);
        }

        public static void Post(Message m)
        {
            queue.Enqueue(m);
        }
    }
}
