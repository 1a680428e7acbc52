/*
 * Moves platforms along linked waypoint chains and manages their looping sound. Each
 * MovingPlatform registers one cue with PlatformSoundManager when it is built and keeps the
 * returned index. While moving, it reports its position every update so the manager can refresh
 * that cue's distance and pause or resume it. PlatformSoundManager.Update ranks the playing cues
 * and lets at most the two nearest keep sounding. A platform moves while activated through setOn,
 * bouncing or forced, and a counterweight moves at all times, forward when active and backward
 * when not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Tilesets;
using Microsoft.Xna.Framework.Graphics;
using Talmevik;
using Microsoft.Xna.Framework.Audio;

namespace DorreLio
{
    static class PlatformSoundManager
    {
        /// <summary>
        /// Pairs a cue with its last computed player distance so Update can rank cues without
        /// recomputing distances.
        /// </summary>
        class WrappedCue
        {
            public Cue cue;
            public float distToPlayer;

            /// <summary>
            /// Lets a WrappedCue be passed wherever a Cue is expected.
            /// </summary>
            public static implicit operator Cue(WrappedCue c) { return c.cue; }

            public WrappedCue(Cue c)
            {
                cue = c;
            }
        }

        /// <summary>
        /// Number of slots in playCues, i.e. how many platform sounds may play at once.
        /// </summary>
        const int maxCues = 2;
        static List<WrappedCue> cues;
        /// <summary>
        /// Indices into cues, nearest first; -1 marks an empty slot. It is rebuilt on every Update.
        /// </summary>
        static int[] playCues;

        /// <summary>
        /// Slots start at -1 because the int default of 0 would make cue 0 look selected before the
        /// first Update.
        /// </summary>
        static PlatformSoundManager()
        {
            cues = new List<WrappedCue>();
            playCues = new int[maxCues];
            for (int i = 0; i < playCues.Length; i++)
                playCues[i] = -1;
        }

        /// <summary>
        /// Registers a moving platform as being able to make a sound.
        /// Returns the index of the registered sound
        /// </summary>
        public static int RegisterPlatform(Vector2 pos)
        {
            // The sound is started and stopped at once only to obtain a Cue object; a null result
            // yields -1, and every method taking an index returns early on a negative one.
            Cue cue = MusicManager.PlaySound("Moving Platform");
            if (cue == null)
                return -1;
            cue.Stop(AudioStopOptions.Immediate);
            WrappedCue wc = new WrappedCue(cue);
            // Distance is scaled down by 50 and clamped, e.g. 1200 gives 24 and 6000 gives 120,
            // clamped to 99.
            wc.distToPlayer = MathHelper.Clamp(Global.gameState.player.getDistanceToPlayer(pos) / 50, 0, 99);
            cue.SetVariable("DistanceFromPlayer", wc.distToPlayer);
            cues.Add(wc);
            // The index is the cue's position in the list; entries are never removed one by one,
            // only all together by ClearCues.
            return cues.Count - 1;
        }

        public static void ClearCues()
        {
            // Every cue is stopped and disposed, the slots are emptied and the list is cleared, so
            // registration starts again from index 0.
            for (int i = 0; i < cues.Count; i++)
            {
                cues[i].cue.Stop(AudioStopOptions.Immediate);
                cues[i].cue.Dispose();
            }
            for (int i = 0; i < playCues.Length; i++)
                playCues[i] = -1;
            cues.Clear();
        }

        /// <summary>
        /// Pauses all sounds made by moving platforms.
        /// </summary>
        public static void PauseAll()
        {
            for (int i = 0; i < cues.Count; i++)
                Pause(i);
        }

        /// <summary>
        /// Unpauses all sounds made by moving platforms.
        /// </summary>
        public static void UnpauseAll()
        {
            for (int i = 0; i < cues.Count; i++)
                Unpause(i);
        }

        /// <summary>
        /// Provides a moving platform with the distance it is from the player, whether it is moving, and where it is.
        /// </summary>
        public static void UpdatePlatform(int index, Vector2 pos)
        {
            if (index < 0)
                return;

            // The distance is refreshed even for unselected cues, so the next Update ranks this
            // cue with current data.
            cues[index].distToPlayer = MathHelper.Clamp(Global.gameState.player.getDistanceToPlayer(pos) / 50, 0, 99);
            // Only cues chosen by the last Update get their distance pushed to the sound and are
            // resumed; any other playing cue is paused.
            if (playCues.Contains(index))
            {
                cues[index].cue.SetVariable("DistanceFromPlayer", cues[index].distToPlayer);
                if (cues[index].cue.IsPaused)
                    cues[index].cue.Resume();
            }
            else if (cues[index].cue.IsPlaying)
                cues[index].cue.Pause();
        }

        /// <summary>
        /// Go over all of the sounds and play the appropriate ones.
        /// </summary>
        public static void Update()
        {
            // Slots are cleared so the selection is rebuilt from scratch on each call.
            for (int i = 0; i < playCues.Length; i++)
                playCues[i] = -1;
            for (int i = 0; i < cues.Count; i++)
            {
                if (cues[i].cue.IsPlaying)
                {
                    // 3 platforms are playing, only interested in the closest 2.
                    for (int j = 0; j < playCues.Length; j++)
                    {
                        // Insertion into a sorted array: the first slot that is empty or holds a
                        // farther cue takes this one, and the rest shift down. E.g. slots [4, -1]
                        // and a nearer cue 7 give [7, 4]; then cue 2, between them, gives [7, 2]
                        // and 4 drops out. Ties keep the earlier cue first.
                        if (playCues[j] < 0 || cues[i].distToPlayer < cues[playCues[j]].distToPlayer)
                        {
                            int temp = i;
                            // temp carries each displaced index into the next slot; whatever is
                            // displaced from the last slot is discarded.
                            for (int k = j; k < playCues.Length; k++)
                            {
                                int tmp = playCues[k];
                                playCues[k] = temp;
                                temp = tmp;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resume a platform's sound.
        /// </summary>
        public static void Unpause(int index)
        {
            if (index < 0)
                return;
            if (cues[index].cue.IsPaused)
                cues[index].cue.Resume();
        }

        /// <summary>
        /// Pause a platform's sound.
        /// </summary>
        public static void Pause(int index)
        {
            if (index < 0)
                return;
            if (cues[index].cue.IsPlaying)
                cues[index].cue.Pause();
        }

        /// <summary>
        /// Have the sound fade out after a certain time.
        /// </summary>
        public static void Stop(int index)
        {
            if (index < 0)
                return;
            // AsAuthored lets the cue end the way it was authored rather than cutting off.
            if (cues[index].cue.IsPlaying)
                cues[index].cue.Stop(AudioStopOptions.AsAuthored);
        }

        /// <summary>
        /// Stop the sound immediately.
        /// </summary>
        public static void StopImmediate(int index)
        {
            if (index < 0)
                return;
            if (cues[index].cue.IsPlaying)
                cues[index].cue.Stop(AudioStopOptions.Immediate);
        }

        /// <summary>
        /// Start the sound.
        /// </summary>
        public static void Start(int index)
        {
            if (index < 0)
                return;

            // Starting always replaces the cue with a freshly played one that carries the stored
            // distance; the old cue is stopped and disposed first.
            Stop(index);
            cues[index].cue.Dispose();

            cues[index].cue = MusicManager.PlaySound("Moving Platform");
            cues[index].cue.SetVariable("DistanceFromPlayer", cues[index].distToPlayer);
        }
    }

    class MovingPlatform : Target
    {
        /// <summary>
        /// -1 when registration got no cue, which makes every sound call for this platform do
        /// nothing.
        /// </summary>
        int cueIndex;

        public Vector2 position;
        /// <summary>
        /// Position taken from the tile bounds at construction, before SetFirst moves the platform
        /// to its first waypoint; getEditorOffset measures from it.
        /// </summary>
        public Vector2 editorPosition;

        PlatformWaypoint first;
        PlatformWaypoint current;

        /// <summary>
        /// A counterweight at rest heads to the previous waypoint, so it slides back along the
        /// chain, while any platform that is moving heads to the next one. Null until SetFirst sets
        /// current.
        /// </summary>
        PlatformWaypoint next
        {
            get
            {
                if (current != null)
                {
                    if (counterweight && !isMoving)
                        return current.previous;
                    return current.next;
                }
                else
                    return null;
            }
        }

        public bool counterweight;

        public int thisN;
        public int firstN;

        /// <summary>
        /// Counts how many actuators are activating it.
        /// </summary>
        private int onRefs;

        /// <summary>
        /// Set by bounce and cleared on reaching a waypoint or by setOff, so a bounce carries the
        /// platform over one leg only.
        /// </summary>
        private bool isBouncing;
        private bool forceMoving;

        /// <remarks>
        /// Do not scale it beyond the size of the platform
        /// </remarks>
        public TileGroup shape;

        public Vector2 velocity
        {
            get
            {
                // Direction to the next waypoint times the current waypoint's speed, in pixels per
                // second. E.g. from (0, 0) toward (0, 128) at speed 64 it gives (0, 64). It is
                // zero when already at the target, which avoids normalizing a zero vector.
                if ((isMoving || counterweight) && next != null && next.position != position)
                    return Vector2.Normalize(next.position - position) * current.velocity;
                return Vector2.Zero;
            }
        }

        public bool isMoving
        {
            get
            {
                return (onRefs > 0 || isBouncing || forceMoving);
            }
        }

        private Rectangle platformRect
        {
            get
            {
                // Shape bounds are in tiles; multiplying by 64 gives pixels.
                return new Rectangle(shape.bounds.X * 64, shape.bounds.Y * 64,
                    shape.bounds.Width * 64, shape.bounds.Height * 64);
            }
        }

        /// <summary>
        /// Waypoint positions used by drawPath, built in SetFirst.
        /// </summary>
        List<Vector2> platformEndpoints = new List<Vector2>();

        public bool doDrawPath = true;

        public MovingPlatform(TileGroup shape, int firstN)
        {
            this.shape = shape;
            this.firstN = firstN;
            this.position = new Vector2(shape.bounds.X * 64, shape.bounds.Y * 64);
            editorPosition = position;
            cueIndex = PlatformSoundManager.RegisterPlatform(position);
        }

        public void SetCounterweight(bool cw)
        {
            counterweight = cw;
        }

        /// <summary>
        /// Ignored while the current waypoint has speed 0. Switching off leaves a counterweight's
        /// sound alone, since counterweights keep moving.
        /// </summary>
        public void SetForceMovement(bool isMoving)
        {
            if ((current != null && current.velocity == 0))
                return;
            if (isMoving)
            {
                PlatformSoundManager.Start(cueIndex);
            }
            else if (!counterweight)
            {
                PlatformSoundManager.Stop(cueIndex);
            }
            forceMoving = isMoving;
        }

        public void SetFirst(PlatformWaypoint first)
        {
            this.first = first;
            this.current = first;

            // Platform isn't actually created at the first waypoint, since it can change dynamically.
            this.position = first.position;

            // Get drawing information for drawing platform paths.
            if (doDrawPath)
            {
                platformEndpoints = new List<Vector2>();
                PlatformWaypoint after = null;
                PlatformWaypoint w = first;
                List<PlatformWaypoint> wptsUsed = new List<PlatformWaypoint>();
                if (w != null)
                    after = w.next;
                // Walks the next links, recording each position; wptsUsed ends the walk on a loop.
                // For A→B→C→A it records A, B and C, then stops when A comes round again, and the
                // final add appends A so the track closes. A lone waypoint yields just its own
                // position.
                while (after != null && !wptsUsed.Contains(w))
                {
                    platformEndpoints.Add(w.position);
                    wptsUsed.Add(w);
                    w = after;
                    after = after.next;
                }
                platformEndpoints.Add(w.position);
            }
        }

        /// <summary>
        /// Gets the platform's rectangle for collision detection.
        /// </summary>
        public Rectangle getBox()
        {
            // Only the pixel size comes from the shape; the location is the platform's live
            // position.
            return new Rectangle((int)position.X, (int)position.Y, platformRect.Width, platformRect.Height);
        }

        /// <summary>
        /// Gets the difference between where the platform is and where it was designed to be.
        /// </summary>
        public Vector2 getOffset()
        {
            // Needs SetFirst to have been called, since first is read directly.
            return position - first.position;
        }

        /// <summary>
        /// Gets the difference between where the platform currently is in the editor and its original position.
        /// </summary>
        public Vector2 getEditorOffset()
        {
            return position - editorPosition;
        }

        public void update(MyGameTime gameTime)
        {
            // Counterweights step every frame whether or not they are activated; next picks their
            // direction.
            if (isMoving || counterweight)
            {
                if (next != null)
                {
                    PlatformSoundManager.UpdatePlatform(cueIndex, position);
                    Vector2 last = position;
                    position += velocity * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    // Arrival test: if the remaining distance on either axis changes sign over
                    // this step, the target was reached or passed, so the platform snaps to it.
                    // E.g. target X 100, last X 96, new X 104 gives signs 1 and -1. A negative
                    // speed on the current waypoint snaps at once.
                    if (current.velocity < 0 ||
                        Math.Sign(next.position.X - last.X) != Math.Sign(next.position.X - position.X)
                        || Math.Sign(next.position.Y - last.Y) != Math.Sign(next.position.Y - position.Y))
                    {
                        position = next.position;
                        current = next;
                        // After advancing, next refers to the waypoint after the new current; if
                        // there is none, the chain has ended and the sound stops.
                        if (next == null)
                            PlatformSoundManager.Stop(cueIndex);

                        // non-counterweight platform has stopped moving.
                        if (isBouncing)
                        {
                            isBouncing = false;
                            // After its one leg the bounce is over, and the sound stops unless the
                            // platform is still activated or is a counterweight.
                            if (!isMoving && !counterweight)
                                PlatformSoundManager.Stop(cueIndex);
                        }
                    }
                    // Keeps the tile group's position in step with the platform.
                    shape.position = position;
                }
            }
        }

        public void reset()
        {
            // check for null for the first tutorial level
            if (first != null)
            {
                position = first.position;
                current = first;
                shape.position = position;
            }
            else
            {
                // With no waypoint chain, the platform stays wherever its tile group is.
                position = shape.position;
            }

            // forceMoving survives a reset, so a forced platform's sound restarts; otherwise it is
            // cut off at once.
            if (forceMoving)
                PlatformSoundManager.Start(cueIndex);
            else
                PlatformSoundManager.StopImmediate(cueIndex);
            // Activation counts and bounce state are dropped on reset.
            onRefs = 0;
            isBouncing = false;
        }

        public void saveCheckpoint(Checkpoint checkpoint)
        {
            MovingPlatform_CheckpointData data = new MovingPlatform_CheckpointData();
            data.position = this.position;
            // current is stored as a waypoint reference; forceMoving and counterweight are not
            // saved.
            data.current = this.current;
            data.onRefs = this.onRefs;
            // isBouncing is saved under stopAtNextWaypoint, which matches its meaning.
            data.stopAtNextWaypoint = this.isBouncing;

            checkpoint.saveMovingPlatform(data);
        }

        public void loadCheckpoint(Checkpoint checkpoint)
        {
            MovingPlatform_CheckpointData data = checkpoint.loadMovingPlatform();

            position = data.position;
            shape.position = position;
            current = data.current;
            onRefs = data.onRefs;
            isBouncing = data.stopAtNextWaypoint;
        }

        public void setOn()
        {
            // Only the 0 to 1 transition acts. A counterweight at rest is heading to
            // current.previous; making that its current means, once onRefs rises, next is the old
            // current, so it reverses along the segment it is on. E.g. between waypoints 2 and 1
            // heading to 1, it turns back toward 2 at waypoint 1's speed.
            if (onRefs == 0)
            {
                if (!counterweight)
                {
                    PlatformSoundManager.Start(cueIndex);
                }
                else if (next != null)
                    current = next;
            }
            onRefs++;
        }

        public void setOff()
        {
            // Only the 1 to 0 transition acts; next is read while onRefs is still 1, so it is
            // current.next, and after the decrement the counterweight heads to current.previous,
            // i.e. back along the same segment.
            if (onRefs == 1)
            {
                if (!counterweight)
                {
                    PlatformSoundManager.Stop(cueIndex);
                }
                else if (next != null)
                    current = next;
            }
            onRefs--;
            // Turning an actuator off also cancels any bounce in progress.
            isBouncing = false;
        }

        public void bounce()
        {
            // A bounce needs somewhere to go; the sound starts only if the platform was not
            // already moving and is not a counterweight.
            if (next != null)
            {
                if (!isMoving && !counterweight)
                    PlatformSoundManager.Start(cueIndex);
                isBouncing = true;
            }
        }

        public void drawPath(SpriteBatch spriteBatch)
        {
            if (!doDrawPath)
                return;

            // Half the platform's pixel size, so the track runs through the platform's center
            // rather than its corner.
            Vector2 offset = new Vector2(shape.Width * 64 / 2, shape.Height * 64 / 2);

            for (int i = 0; i < platformEndpoints.Count - 1; i++)
            {
                Vector2 ep = platformEndpoints[i];
                // End caps are centered on every endpoint except the last.
                spriteBatch.Draw(MapManager.track_end, ep + offset, null,
                    MapManager.background.TileAmbientColor, 0,
                    new Vector2(MapManager.track_end.Width / 2, MapManager.track_end.Height / 2), 1, SpriteEffects.None, 1);
            }

            for (int i = 1; i < platformEndpoints.Count; i++)
            {
                // knit endpoints together.
                Vector2 a = platformEndpoints[i - 1];
                Vector2 b = platformEndpoints[i];
                Vector2 v = Vector2.Normalize(b - a);
                Vector2 n = new Vector2(a.X, a.Y);
                float ang = (float)Math.Atan2(v.Y, v.X);
                // Steps from a toward b in track_mid widths until n has passed b on both axes.
                // E.g. a=(0,0), b=(100,0), width 32 draws at 0, 32, 64 and 96, then stops at 128;
                // the piece at 96 is cropped to 4 pixels.
                while (Math.Sign(n.X - b.X) != Math.Sign(v.X) ||
                    Math.Sign(n.Y - b.Y) != Math.Sign(v.Y))
                {

                    // Each piece is rotated to the segment angle about its left middle, so it runs
                    // along the line from n.
                    spriteBatch.Draw(MapManager.track_mid,
                        n + offset,
                            new Rectangle(0, 0, (int)Math.Min(Vector2.Distance(b, n), MapManager.track_mid.Width), MapManager.track_mid.Height),
                            MapManager.background.TileAmbientColor, ang,
                        new Vector2(0, MapManager.track_mid.Height / 2), 1, SpriteEffects.None, 1);

                    n += v * MapManager.track_mid.Width;
                }
            }
        }

        public void draw(SpriteBatch spriteBatch)
        {
            shape.Draw(spriteBatch, position, Vector2.Zero, 1, MapManager.background.TileAmbientColor, false);
        }
    }

    class PlatformWaypoint
    {
        public Vector2 position;
        /// <summary>
        /// Speed in pixels per second for the leg that starts here; a negative value makes update
        /// snap straight to the next waypoint.
        /// </summary>
        public float velocity;
        public PlatformWaypoint next;
        public PlatformWaypoint previous;
        /// <summary>
        /// next and previous are not set here; nextN is only stored.
        /// </summary>
        public int nextN;

        public PlatformWaypoint(Vector2 position, int nextN, int velocity)
        {
            this.position = position;
            this.nextN = nextN;
            this.velocity = velocity;
        }
    }
}
