/*
 * Tracks one trick entry in the score display: its trick kind, a repeat count and an accumulated
 * score. HandleInput runs each frame. Superman, Lazyboy, RockSolid and CliffHanger add 0.4 per
 * call while their face button stays down. On release they mark the item dead, tell the player's
 * trick sprite to play in reverse, and add the truncated score to the display's comboScore. Update
 * then counts time only once the item is dead, and returns true after 1.5 seconds. Draw renders a
 * centred label on a dark backdrop for each trick kind.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MotoEngine.ScreenManagement;

namespace MotoJump
{
    public class ScoreItem
    {
        /// <summary>
        /// Seconds an item lingers after it stops being alive; Update compares currentTime against
        /// it.
        /// </summary>
        const float TIME_TO_LIVE = 1.5f;

        /// <summary>
        /// Only advances after alive turns false, so a held trick never expires while it is still
        /// scoring.
        /// </summary>
        public float currentTime = 0f;
        /// <summary>
        /// HandleInput clears this when a trick ends; for Wheelie this class never clears it.
        /// </summary>
        public bool alive = true;
        public Tricks trick;
        /// <summary>
        /// Appears only in the BackFlip and FrontFlip labels; this class never changes it from 1.
        /// </summary>
        public int trickCount = 1;
        /// <summary>
        /// Grows by 0.4 per scoring HandleInput call and is truncated, not rounded, wherever it is
        /// shown or banked; seven calls give about 2.8, which shows and banks as 2.
        /// </summary>
        public float score;

        Player player;
        ScoreDisplay scoreDisplay;

        public ScoreItem(Tricks trick, Player player, ScoreDisplay scoreDisplay)
        {
            this.trick = trick;
            this.player = player;
            this.scoreDisplay = scoreDisplay;
        }
        
        /// <summary>
        /// Returns true once the item has been dead for more than TIME_TO_LIVE seconds, and false
        /// on every call while alive. At 60 frames per second that is roughly 90 frames after
        /// death.
        /// </summary>
        public bool Update(GameTime gameTime)
        {
            if (!alive)
            {
                currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            if (currentTime > TIME_TO_LIVE)
                return true;

            return false;
        }

        /// <summary>
        /// Returns true only when a held trick or a live wheelie scored on this call; every other
        /// path returns false. For the held tricks, playerIndex must have a value, since it is cast
        /// to int to pick the gamepad state.
        /// </summary>
        public bool HandleInput(Input input, GameTime gameTime, PlayerIndex? playerIndex)
        {
            switch (trick)
            {
                // Instant tricks end on the first call; their labels show a fixed amount and they
                // add nothing to score here.
                case Tricks.BackFlip:
                    alive = false;
                    break;
                case Tricks.FrontFlip:
                    alive = false;
                    break;
                // Held with Y. The first call with Y up ends the trick, and comboScore is credited
                // exactly once. After that, alive is false and the whole block is skipped on later
                // calls.
                case Tricks.Superman:
                    if (alive)
                    {
                        if (input.CurrentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.Y))
                        {
                            score += 0.4f;
                            return true;
                        }
                        else
                        {
                            alive = false;
                            player.trickSprite.reverse = true;
                            scoreDisplay.comboScore += (int)score;
                        }
                    }
                    break;
                // Same held-trick pattern as Superman, using X.
                case Tricks.Lazyboy:
                    if (alive)
                    {
                        if (input.CurrentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.X))
                        {
                            score += 0.4f;
                            return true;
                        }
                        else
                        {
                            alive = false;
                            player.trickSprite.reverse = true;
                            scoreDisplay.comboScore += (int)score;
                        }
                    }
                    break;

                // Same held-trick pattern, using B.
                case Tricks.RockSolid:
                    if (alive)
                    {
                        if (input.CurrentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.B))
                        {
                            score += 0.4f;
                            return true;
                        }
                        else
                        {
                            alive = false;
                            player.trickSprite.reverse = true;
                            scoreDisplay.comboScore += (int)score;
                        }
                    }
                    break;

                // Same held-trick pattern, using A.
                case Tricks.CliffHanger:
                    if (alive)
                    {
                        if (input.CurrentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.A))
                        {
                            score += 0.4f;
                            return true;
                        }
                        else
                        {
                            alive = false;
                            player.trickSprite.reverse = true;
                            scoreDisplay.comboScore += (int)score;
                        }
                    }
                    break;
                // Ends at once, like the flips.
                case Tricks.RampBonus:
                    alive = false;
                    break;
                // Needs no button. While alive, it adds 0.4 both to its own score and to the
                // player's FinalScore on every call. Once alive is false, every call clears
                // player.holdingTrick.
                case Tricks.Wheelie:
                    if (alive)
                    {
                        score += 0.4f;
                        player.FinalScore += 0.4f;
                        return true;
                    }
                    else
                    {
                        player.holdingTrick = false;
                    }
                    break;
                // Ends at once; its label shows a fixed amount.
                case Tricks.Crash:
                    alive = false;
                    break;
            }
            return false;
        }

        /// <summary>
        /// Each case measures its label at scale 1, then builds a backdrop centred horizontally on
        /// the viewport and vertically on position.Y. The backdrop is 32 pixels wider on each side
        /// and 1 pixel taller above and below than the scaled text. The text is drawn with its
        /// origin at half its measured size, so it is centred on position; text and box line up
        /// horizontally only when position.X is the viewport's centre.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, SpriteFont font, Vector2 position, float scale, bool crashed)
        {
            // The crashed flag turns every label red except Crash, which uses its own colour.
            Color c = crashed ? Color.Red : Color.White;
            // Black at 70% opacity, drawn behind the text.
            Color backGroundColor = new Color(0f, 0f, 0f, 0.7f);
            Viewport v = player.Parent.Engine.GraphicsDevice.Viewport;
            Vector2 windowSizeVector = new Vector2(v.Width, v.Height);
            switch (trick)
            {
                case Tricks.BackFlip:
                    Vector2 backwardsSize = font.MeasureString("BackFlip" + trickCount + " - 50");
                    // In a 1280-wide viewport, a 200-pixel label at scale 1.5 is 300 wide, so the
                    // box starts at (1280 - 300) / 2 - 32 = 458 and is 364 wide.
                    Vector2 newBackwardsPos = new Vector2((windowSizeVector.X - backwardsSize.X * scale) / 2.0f, position.Y - backwardsSize.Y * scale / 2.0f);
                    Rectangle backShadowRect = new Rectangle((int)newBackwardsPos.X - 32, (int)newBackwardsPos.Y - 1, (int)(backwardsSize.X * scale) + 64, (int)(backwardsSize.Y * scale) + 2);
                    spriteBatch.Draw(player.Parent.Engine.blankTexture, backShadowRect, backGroundColor);
                    spriteBatch.DrawString(font, "BackFlip" + trickCount + " - 50", position, c, 0f, backwardsSize / 2, scale, SpriteEffects.None, 0f);
                    break;
                case Tricks.FrontFlip:
                    Vector2 forwardsSize = font.MeasureString("FrontFlip" + trickCount + " - 50");
                    Vector2 newForwardsPos = new Vector2((windowSizeVector.X - forwardsSize.X * scale) / 2.0f, position.Y - forwardsSize.Y * scale / 2.0f);
                    Rectangle frontShadowRect = new Rectangle((int)newForwardsPos.X - 32, (int)newForwardsPos.Y - 1, (int)(forwardsSize.X * scale) + 64, (int)(forwardsSize.Y * scale) + 2);
                    spriteBatch.Draw(player.Parent.Engine.blankTexture, frontShadowRect, backGroundColor);
                    spriteBatch.DrawString(font, "FrontFlip" + trickCount + " - 50", position, c, 0f, forwardsSize / 2, scale, SpriteEffects.None, 0f);
                    break;
                case Tricks.Superman:
                    // Held tricks show the live truncated score, so the label changes while the
                    // button is held.
                    Vector2 supermanSize = font.MeasureString("Superman - " + (int)score);
                    Vector2 newSupermanPos = new Vector2((windowSizeVector.X - supermanSize.X * scale) / 2.0f, position.Y - supermanSize.Y * scale / 2.0f);
                    Rectangle supermanShadowRect = new Rectangle((int)newSupermanPos.X - 32, (int)newSupermanPos.Y - 1, (int)(supermanSize.X * scale) + 64, (int)(supermanSize.Y * scale) + 2);
                    spriteBatch.Draw(player.Parent.Engine.blankTexture, supermanShadowRect, backGroundColor);
                    spriteBatch.DrawString(font, "Superman - " + (int)score, position, c, 0f, supermanSize / 2, scale, SpriteEffects.None, 0f);
                    break;
                case Tricks.Lazyboy:
                    Vector2 lazyboySize = font.MeasureString("Lazyboy - " + (int)score);
                    Vector2 newLazyboyPos = new Vector2((windowSizeVector.X - lazyboySize.X * scale) / 2.0f, position.Y - lazyboySize.Y * scale / 2.0f);
                    Rectangle lazyboyShadowRect = new Rectangle((int)newLazyboyPos.X - 32, (int)newLazyboyPos.Y - 1, (int)(lazyboySize.X * scale) + 64, (int)(lazyboySize.Y * scale) + 2);
                    spriteBatch.Draw(player.Parent.Engine.blankTexture, lazyboyShadowRect, backGroundColor);
                    spriteBatch.DrawString(font, "Lazyboy - " + (int)score, position, c, 0f, lazyboySize / 2, scale, SpriteEffects.None, 0f);
                    break;
                case Tricks.RockSolid:
                    Vector2 rockSolidSize = font.MeasureString("RockSolid - " + (int)score);
                    Vector2 newRockSolidPos = new Vector2((windowSizeVector.X - rockSolidSize.X * scale) / 2.0f, position.Y - rockSolidSize.Y * scale / 2.0f);
                    Rectangle rockSolidShadowRect = new Rectangle((int)newRockSolidPos.X - 32, (int)newRockSolidPos.Y - 1, (int)(rockSolidSize.X * scale) + 64, (int)(rockSolidSize.Y * scale) + 2);
                    spriteBatch.Draw(player.Parent.Engine.blankTexture, rockSolidShadowRect, backGroundColor);
                    spriteBatch.DrawString(font, "RockSolid - " + (int)score, position, c, 0f, rockSolidSize / 2, scale, SpriteEffects.None, 0f);
                    break;
                case Tricks.CliffHanger:
                    Vector2 cliffHangerSize = font.MeasureString("CliffHanger - " + (int)score);
                    Vector2 newCliffHangerPos = new Vector2((windowSizeVector.X - cliffHangerSize.X * scale) / 2.0f, position.Y - cliffHangerSize.Y * scale / 2.0f);
                    Rectangle cliffShadowRect = new Rectangle((int)newCliffHangerPos.X - 32, (int)newCliffHangerPos.Y - 1, (int)(cliffHangerSize.X * scale) + 64, (int)(cliffHangerSize.Y * scale) + 2);
                    spriteBatch.Draw(player.Parent.Engine.blankTexture, cliffShadowRect, backGroundColor);
                    spriteBatch.DrawString(font, "CliffHanger - " + (int)score, position, c, 0f, cliffHangerSize / 2, scale, SpriteEffects.None, 0f);
                    break;
                case Tricks.RampBonus:
                    // RampBonus and Crash always show fixed amounts, whatever score holds.
                    Vector2 rampSize = font.MeasureString("Ramp Bonus! - 500");
                    Vector2 newRampPos = new Vector2((windowSizeVector.X - rampSize.X * scale) / 2.0f, position.Y - rampSize.Y * scale / 2.0f);
                    Rectangle rampShadowRect = new Rectangle((int)newRampPos.X - 32, (int)newRampPos.Y - 1, (int)(rampSize.X * scale) + 64, (int)(rampSize.Y * scale) + 2);
                    spriteBatch.Draw(player.Parent.Engine.blankTexture, rampShadowRect, backGroundColor);
                    spriteBatch.DrawString(font, "Ramp Bonus! - 500", position, c, 0f, rampSize / 2, scale, SpriteEffects.None, 0f);
                    break;
                case Tricks.Wheelie:
                    Vector2 wheelieSize = font.MeasureString("Wheelie - " + (int)score);
                    Vector2 newWheeliePos = new Vector2((windowSizeVector.X - wheelieSize.X * scale) / 2.0f, position.Y - wheelieSize.Y * scale / 2.0f);
                    Rectangle wheelieShadowRect = new Rectangle((int)newWheeliePos.X - 32, (int)newWheeliePos.Y - 1, (int)(wheelieSize.X * scale) + 64, (int)(wheelieSize.Y * scale) + 2);
                    spriteBatch.Draw(player.Parent.Engine.blankTexture, wheelieShadowRect, backGroundColor);
                    spriteBatch.DrawString(font, "Wheelie - " + (int)score, position, c, 0f, wheelieSize / 2, scale, SpriteEffects.None, 0f);
                    break;
                case Tricks.Crash:
                    Vector2 crashSize = font.MeasureString("Crash - 500");
                    Vector2 newCrashPos = new Vector2((windowSizeVector.X - crashSize.X * scale) / 2.0f, position.Y - crashSize.Y * scale / 2.0f);
                    Rectangle crashShadowRect = new Rectangle((int)newCrashPos.X - 32, (int)newCrashPos.Y - 1, (int)(crashSize.X * scale) + 64, (int)(crashSize.Y * scale) + 2);
                    spriteBatch.Draw(player.Parent.Engine.blankTexture, crashShadowRect, backGroundColor);
                    // Ignores crashed and always draws in OrangeRed.
                    spriteBatch.DrawString(font, "Crash - 500", position, Color.OrangeRed, 0f, crashSize / 2, scale, SpriteEffects.None, 0f);
                    break;
            }
        }
    }
}
