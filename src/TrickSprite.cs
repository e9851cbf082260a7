/*
 * Animated sprite for the held-trick poses drawn over the player's bike. Load adds four
 * non-looping animations named after the held tricks, each offset 28 pixels upward. Update plays
 * the current animation forward and holds its last frame. When reverse is set, it plays back to
 * frame 0, then hides itself, shows the player's ragdoll again and clears holdingTrick. Every
 * frame, it also tracks the chassis position and rotation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MotoEngine;
using MotoEngine.Components._2D;

namespace MotoJump
{
    public class TrickSprite : AnimatedSprite
    {
        Player player;
        public TrickSprite(Player player)
            : base(player.ragdoll.Body.Position, "Sprites//Player//Tricks//SupermanAnimSprites_5", 5, 4)
        {
            this.player = player;
        }

        /// <summary>
        /// Built without a player, reverse must stay false, because finishing a reverse play uses
        /// player.
        /// </summary>
        public TrickSprite(Vector2 position)
            : base(position, "Sprites//Player//Tricks//SupermanAnimSprites_2", 5, 1)
        {
            player = null;
        }

        protected override void Load()
        {
            base.Load();

            AddAnimation("Superman", 1, 5, new SpriteAnimationInfo() { isLooping = false, Offset = new Vector2(0, -28) });
            AddAnimation("RockSolid", 2, 5, new SpriteAnimationInfo() { isLooping = false, Offset = new Vector2(0, -28) });
            AddAnimation("LazyBoy", 3, 5, new SpriteAnimationInfo() { isLooping = false, Offset = new Vector2(0, -28) });
            AddAnimation("CliffHanger", 4, 5, new SpriteAnimationInfo() { isLooping = false, Offset = new Vector2(0, -28) });

            Origin = new Vector2(FrameWidth / 2, FrameHeight / 2);
        }

        public override void Update(GameTime gameTime)
        {
            if (IsVisible)
            {
                timeElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (timeElapsed > timeToUpdate)
                {
                    // Subtracting instead of zeroing carries leftover time into the next frame
                    // step.
                    timeElapsed -= timeToUpdate;
                    if (!reverse)
                    {
                        if (FrameIndex < Animations[Animation].Rectangles.Length - 1)
                        {
                            ++FrameIndex;
                        }
                        else if (Animations[Animation].isLooping)
                        {
                            FrameIndex = 0;
                        }
                    }
                    else
                    {
                        if (FrameIndex > 0)
                        {
                            --FrameIndex;
                        }
                        else
                        {
                            finished = true;
                            player.ragdoll.SetDrawPlayer(true);
                            player.holdingTrick = false;
                            IsVisible = false;
                            reverse = false;
                        }
                    }
                }
            }

            // Always follow the guy!
            if (player != null)
            {
                Rotation = player.bike.chassis.Rotation;
                // The offset is rotated with the chassis so it stays above the bike in the bike's
                // own frame; at 90 degrees, (0, -28) becomes (28, 0).
                Position = Vector2.Transform(Animations[Animation].Offset, Matrix.CreateRotationZ(Rotation)) + player.bike.chassis.DrawPosition;
            }
        }
    }
}
