/*
 * Runs a computer-controlled character that, once Start triggers it, holds right, reads the tile
 * grid around its feet to decide when to jump and where to land, and picks the ending cutscene by
 * whether the player reaches the finish first and whether playerHasFlashed is set. reset puts it
 * 170 px right of the first AI waypoint with all state cleared, and Start sets triggered and endX.
 * After that, handleMovement rewrites the inherited control flags each frame, calling
 * FindJumpTarget for the jumpTarget and farTarget that govern jump length and steering.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Tilesets;
namespace DorreLio
{
    class Charles : Player
    {
        protected override float AIRACC { get { return 18.0f; } }
        protected override float GROUNDACC { get { return 45.0f; } }
        protected override float airDecceleration { get { return 0.0f; } }
        protected override float playerDecceleration { get { return GROUNDACC; } }
        /// <summary>
        /// Top speed rises from 3.66 to 5.1 once playerHasFlashed is set, since SpedUp just returns
        /// that flag.
        /// </summary>
        protected override float MAX_VELOCITY { get { return (SpedUp ? 5.1f : 3.66f); } }

        public bool triggered { get; private set; }

        private bool SpedUp { get { return playerHasFlashed; } }

        private bool jumpOn;
        private bool jumped;
        private Vector2 jumpTarget = new Vector2(-1);
        private Vector2 farTarget = new Vector2(-1);
        private Vector2 hackPosition { get { return position + new Vector2(Width / 2, Height); } }
        protected override Vector2 mygravity() { return new Vector2(0, 11.0f); }

        /// <summary>
        /// Tiles are 64 px. With feet at (700, 720): X = floor(10.94) - 1 = 9, and Y = ceil(11.25 -
        /// 0.5) - 1 = 10.
        /// </summary>
        Point gridPos { get { return new Point((int)Math.Floor(hackPosition.X / 64f) - 1, (int)Math.Ceiling((hackPosition.Y / 64f) - 0.5f) - 1); } }

        float endX;

        public bool ended { get; private set; }
        public bool playerHasFlashed;
        public bool won { get; private set; }

        private bool cutscened;

        public Charles()
        {
            sprites = Global.gameProperties.content.Load<Sprites.SpriteSheet>("lover_frames");

            sprites.LoadContent(Global.gameProperties.content);
            sprite = new Sprites.Sprite(sprites);
        }

        public void GoHatless()
        {
            sprites = Global.gameProperties.content.Load<Sprites.SpriteSheet>("nohatlover_frames");
            sprites.LoadContent(Global.gameProperties.content);
            sprite = new Sprites.Sprite(sprites);
        }

        public override void reset()
        {
            base.reset();
            sprites = Global.gameProperties.content.Load<Sprites.SpriteSheet>("lover_frames");

            sprites.LoadContent(Global.gameProperties.content);
            sprite = new Sprites.Sprite(sprites);
            currentWaypoint = 0; position = Global.gameState.level.currentMap.aiWaypoints[currentWaypoint] + new Vector2(170, 0); triggered = false; jumpOn = false;
            jumpTarget = new Vector2(-1); farTarget = new Vector2(-1); jumped = false; ended = false; playerHasFlashed = false; cutscened = false; won = false; endX = 0f;
        }

        /// <summary>
        /// Instead of dying, Charles moves to the last AI waypoint, the same point endX comes from,
        /// so the next handleMovement treats him as having reached the finish.
        /// </summary>
        public override void killPlayer() { position = Global.gameState.level.currentMap.aiWaypoints[Global.gameState.level.currentMap.aiWaypoints.Count - 1]; }

        public void Start()
        {
            jumpOn = false;
            triggered = true;
            ctrlRIGHT = true;

            MapManager.TriggerChaseMusic();
            // Set zoom higher
            Global.gameState.camera.setZoom(0.8f);
            endX = Global.gameState.level.currentMap.aiWaypoints[Global.gameState.level.currentMap.aiWaypoints.Count - 1].X;
        }

        int currentWaypoint = 0;

        protected override void handleMovement()
        {
            // Don't move if not triggered
            if (!triggered)
            {
                resetControls();
                // Before the chase, the intro cutscene starts once the player comes within a
                // quarter of the virtual width to Charles's left (320 px at width 1280). The
                // CutsceneActive check stops it from re-entering every frame.
                if (Global.gameState.player.position.X > position.X - Global.gameProperties.VIRTUALWIDTH/4 && !Cutscene.CutsceneActive)
                {
                    Cutscene.Enter(1);
                    Global.gameState.player.velocity.X = 0;
                }
                return;
            }

            if (!cutscened)
            {
                // The player counts as arriving 320 px before endX. If Charles has not ended yet,
                // the player wins the race; if he already has, cutscene 3 plays directly.
                if (Global.gameState.player.position.X > endX - 320)
                {
                    if (!Global.gameState.game_win) Global.gameState.player.velocity.X = 0;
                    if (!ended)
                    {
                        won = true;

                        // Hack: Move Charles to platform
                        if (position.X < 25220)
                        {
                            position.X = 25220;
                            position.Y = 720;
                            velocity.Y = 0;
                        }

                        Global.gameState.player.flip = true;
                    }
                    else
                    {
                        Cutscene.Enter(3);
                        cutscened = true;
                    }
                }
                // This runs once per chase because ended latches. The win cutscene is 3 if the
                // player flashed and 2 otherwise; when won is false, no cutscene is entered here.
                if (position.X >= endX)
                {
                    if (!ended)
                    {
                        ended = true;
                        flip = true;
                        if (won)
                        {
                            if (playerHasFlashed) Cutscene.Enter(3);
                            else Cutscene.Enter(2);
                            cutscened = true;
                        }
                    }
                }
            }

            ctrlLEFT = false;
            if (!ended) ctrlRIGHT = true;
            bool jump = false;
            int count;
            // Scans four tiles in Charles's row, starting one column behind his feet. A solid tile
            // requests a jump, but a slope tile stops the scan, so only solid tiles before it
            // count.
            for (count = gridPos.X; count <= gridPos.X + 3; count ++)
            {
                Tile target = Global.gameState.level.currentMap.GetTile(count, gridPos.Y);
                if (target != null && target.tileset != null && target.tileset.isTriangle) { break; }
                if (target != null && target.tileset != null && !jumpOn) jump = true;
            }

            bool movedown = false;
            // The inner loop runs once per column and checks the tile one row lower for each
            // column ahead, a down-right diagonal. If all three are empty, there is a drop ahead
            // and Charles jumps.
            for (int x = gridPos.X + 1; x <= gridPos.X + 3; x ++)
            {
                for (int y = gridPos.Y + (x - gridPos.X); y <= gridPos.Y + (x - gridPos.X); y++)
                {
                    Tile target = Global.gameState.level.currentMap.GetTile(x, y);
                    if (target != null && target.tileset != null) movedown = true;
                }
            }
            if (!movedown && !jumpOn) jump = true;
            if (landed && jumped) { jumpTarget = new Vector2(-1); farTarget = new Vector2(-1); jumpOn = false; }
            if (jumpTarget.Y != -1 && jumpTarget.Y < hackPosition.Y && velocity.X < 0.5) jump = true;
            if (jump && landed) { FindJumpTarget(gridPos); jumpOn = true; }
            if (jumpOn)
            {
                if (jumpTarget.X != -1)
                {
                    // Predicts feet Y on reaching the target column with a quadratic in time, with
                    // velocity and gravity scaled by 100; a target 200 px ahead at velocity.X 4
                    // gives dt 0.5.
                    var dt = (jumpTarget.X - hackPosition.X) / (velocity.X * 100);
                    var a = useGravity.Y * 100;
                    var b = velocity.Y * 100;
                    int someCrazyY = (int) (a * dt * dt + b * dt + hackPosition.Y);
                    // Screen Y grows downward, so a prediction at or above the target ends jumpOn;
                    // ctrlJUMP is still set on this frame.
                    if (someCrazyY <= jumpTarget.Y) jumpOn = false;
                }
                jumped = true; ctrlJUMP = true;
            }

            if (farTarget.X > -1)
            {
                var dt = (farTarget.X - hackPosition.X) / (velocity.X * 100);
                var a = useGravity.Y * 100;
                var b = velocity.Y * 100;
                int someCrazyY = (int)(a * dt * dt + b * dt + hackPosition.Y);
                // If the arc would still be above the platform's far end, Charles steers left so
                // he does not overshoot the landing.
                if (someCrazyY < farTarget.Y)
                {
                    ctrlRIGHT = false;
                    ctrlLEFT = true;
                }
            }

        }

        public override void draw(SpriteBatch spriteBatch)
        {
            base.draw(spriteBatch);
        }

        private void FindJumpTarget(Point gridPos)
        {
            jumpTarget = new Vector2(-1);
            // Searches columns 2 to 10 ahead, from 2 rows above down to min(distance, 4) rows
            // below. The first solid tile wins, except a slope tile on the row 4 below.
            for (int x = gridPos.X + 2; x <= gridPos.X + 10; x++)
            {
                for (int y = gridPos.Y - 2; y <= gridPos.Y + Math.Min(x - gridPos.X, 4); y ++)
                {
                    Tile target = Global.gameState.level.currentMap.GetTile(x, y);
                    if (target != null && target.tileset != null && (y != gridPos.Y + 4 || !target.tileset.isTriangle))
                    {
                        int end;
                        // Walks right along row y until it meets an empty tile or a solid tile
                        // directly above, which gives the usable end of the platform.
                        for (end = x; end < Global.gameState.level.currentMap.width; end++)
                        {
                            if (Global.gameState.level.currentMap.GetTile(end, y) == null
                                || Global.gameState.level.currentMap.GetTile(end, y).tileset == null
                                || Global.gameState.level.currentMap.GetTile(end, y - 1) != null && Global.gameState.level.currentMap.GetTile(end, y - 1).tileset != null) break;
                        }
                        // Targets sit 14 px inside each end. A run from column 12 to end 15 on row
                        // 9 gives jumpTarget (782, 576) and farTarget (946, 576).
                        jumpTarget = new Vector2(x * 64 + 14, y * 64);
                        farTarget = new Vector2(end * 64 - 14, y * 64);
                        return;
                    }
                }
            }
        }
    }
}
