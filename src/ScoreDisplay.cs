/*
 * Tracks the current trick combo and draws a queue of trick popups, the running score and the
 * combo multiplier. AddTrick is called for each trick: it adds to comboScore, creates or reuses a
 * ScoreItem, records a held trick in HoldingTrick, raises comboCount and restarts the combo timer.
 * Update advances the front popup, slides the next one in, and once two seconds pass with no trick
 * held it adds the combo to the player's FinalScore. HandleInput passes input to the held trick
 * and restarts the timer when that trick ends. Crashed clears the combo and the queue and then
 * queues a Crash item.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotoEngine;
using System.Collections.Generic;
using MotoEngine.ScreenManagement;
using FarseerPhysics.Common;

namespace MotoJump
{
    public class ScoreDisplay : Component
    {
        private SpriteFont font;
        /// <summary>
        /// The popup at the front of the queue slides from startPosition, 20 pixels lower, up to
        /// endPosition; Load sets both at half the back buffer width.
        /// </summary>
        private Vector2 endPosition;
        private Vector2 startPosition;
        private Vector2 drawPosition;
        /// <summary>
        /// Seconds spent in the current slide-in, running from 0 to just over 1.
        /// </summary>
        private float lerpTimer;
        private float endScale;
        private float startScale;
        private float drawScale;
        private bool transitioning;

        private List<ScoreItem> scoreItems;
        private LevelManager levelManager;

        /// <summary>
        /// Seconds since the last trick or timer reset. Draw also uses it as the scale of the
        /// multiplier text once it passes 1.
        /// </summary>
        private float currentTime;
        /// <summary>
        /// comboDying is true while the reset timer runs; comboDead is true when no combo is active
        /// and starts true.
        /// </summary>
        public  bool comboDying;
        public  bool comboDead = true;
        /// <summary>
        /// Sum of the per-trick multipliers added in AddTrick; shown as "X" followed by the value
        /// once it is above 1.
        /// </summary>
        public  float comboCount;
        public  float comboScore;
        public  int noFrontFlips;
        public  int noBackFlips;
        /// <summary>
        /// The popup of the trick being held right now; while it is set, the combo timer stays
        /// paused.
        /// </summary>
        public  ScoreItem HoldingTrick = null;

        private const float COMBO_RESET_TIME = 2.0f;

        /// <summary>
        /// Constructor of the score sprite
        /// </summary>
        public ScoreDisplay()
        {
            scoreItems = new List<ScoreItem>();
        }

        /// <summary>
        /// Loads the content needed and sets up properties
        /// </summary>
        protected override void Load()
        {
            font = Parent.Engine.Content.Load<SpriteFont>(@"ScreenManagement/Fonts/scorefont");
            endPosition = new Vector2(Parent.Engine.GraphicsDevice.PresentationParameters.BackBufferWidth / 2, 100);
            startPosition = new Vector2(Parent.Engine.GraphicsDevice.PresentationParameters.BackBufferWidth / 2, 120);
            startScale = 0.75f;
            endScale = 1f;
            currentTime = 0f;
            base.Load();
        }

        /// <summary>
        /// Updates the sprite
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            if (levelManager == null)
            {
                // Looked up by name on the first Update, because Load does not set it.
                levelManager = Parent["LevelManager1"] as LevelManager;
            }

            //updates the current score item
            if (scoreItems.Count > 0)
            {
                // A true result means the front item has finished, so it is removed and the next
                // one slides in from startPosition at startScale.
                if (scoreItems[0].Update(gameTime) == true)
                {
                    //Item has finished, transition to next score item
                    drawPosition = startPosition;
                    drawScale = startScale;
                    scoreItems.RemoveAt(0);
                    transitioning = true;

                    // After a crash, the first popup to finish takes the whole queue with it.
                    if (levelManager.crashed == true)
                    {
                        //remove all scoreItems
                        scoreItems.Clear();
                    }
                }
                else if (levelManager.crashed == true && levelManager.player.holdingTrick == true)
                {
                    //remove all scoreItems
                    scoreItems.Clear();
                }
            }

            if (transitioning == true)
            {
                //Perform the lerping
                lerpTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.001f;
                drawPosition = Vector2.Lerp(startPosition, endPosition, lerpTimer);
                drawScale = MathHelper.Lerp(startScale, endScale, lerpTimer);
                if (lerpTimer > 1f)
                {
                    lerpTimer = 0f;
                    transitioning = false;
                }
            }
            else
            {
                drawPosition = endPosition;
                drawScale = endScale;
            }

            //Start combo lose timer if the player is not holding a trick
            if (comboDying == true && HoldingTrick == null && !comboDead)
            {
                currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
              
                //If combo time is over lets lose the combo
                if (currentTime > COMBO_RESET_TIME)
                {
                    if (!levelManager.crashed)
                    {
                        // Adds the combo with a bonus of a tenth of comboScore per multiplier
                        // point: comboScore 150 and comboCount 2.6 add 150 + 39 = 189. After a
                        // crash the combo is reset without being added.
                        levelManager.player.FinalScore += comboScore + comboScore * (comboCount / 10);
                    }
                    currentTime = 0f;
                    comboCount = 0f;
                    comboDead = true;
                    comboDying = false;
                    comboScore = 0f;
                }
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Handles int put for checking if the player wants to retrick
        /// </summary>
        /// <param name="input"></param>
        /// <param name="gameTime"></param>
        public override void HandleInput(Input input, GameTime gameTime)
        {
            //If in the middle of competing a holding trick pass in the input
            if (HoldingTrick != null)
            {
                // A false result means the held trick has ended. The timer restarts so the
                // two-second window counts from the release.
                if (HoldingTrick.HandleInput(input, gameTime, Parent.ControllingPlayer) == false)
                {
                    ResetComboTimer();
                    HoldingTrick = null;
                }
            }

            base.HandleInput(input, gameTime);
        }

        /// <summary>
        /// Draws the score guage to a spritebatch
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            Parent.Engine.SpriteBatch.Begin();

            // Draws at most three popups. Update assigns drawScale and drawPosition on every
            // frame, so the changes below do not build up across frames. With endScale 1 the
            // popups are drawn at scales 1, 0.75 and 0.5, and each one is moved down by (10 +
            // LineSpacing) times the reduced scale.
            for (int i = 0; i < (scoreItems.Count < 3 ? scoreItems.Count : 3); i++)
            {
                scoreItems[i].Draw(gameTime, Parent.Engine.SpriteBatch,
                    font, drawPosition, drawScale, levelManager.crashed);
                drawScale -= .25f;
                drawPosition.Y += (10 * drawScale) + (font.LineSpacing * drawScale);
            }

            // The cast to int drops the fraction of DisplayScore.
            string scoreStr = "Score: " + (int)(Parent["Player1"] as Player).DisplayScore;


            int startX = Parent.Engine.GraphicsDevice.Viewport.TitleSafeArea.Left;
            int startY = Parent.Engine.GraphicsDevice.Viewport.TitleSafeArea.Top;

            Vector2 scoreSize = font.MeasureString(scoreStr);
            Vector2 comboSize = font.MeasureString("X" + Math.Round(comboCount, 2));
            Viewport viewport = Parent.Engine.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            // The panel covers the score text, a 24-pixel gap and the combo text. The rectangle
            // adds 16 pixels on each side and 8 above and below.
            Vector2 backgroundSize = new Vector2(scoreSize.X + comboSize.X + (8 * 3), scoreSize.Y);
            Vector2 backgroundPos = new Vector2(startX, startY);
            Rectangle backgroundRect = new Rectangle((int)backgroundPos.X - 8 * 2, (int)backgroundPos.Y - 8, (int)backgroundSize.X + (8 * 4), (int)backgroundSize.Y + (8 * 2));
            // Black at two-thirds opacity.
            Color backgroundColor = new Color(0f, 0f, 0f, 0.6666667f);

            Parent.Engine.SpriteBatch.Draw(Parent.Engine.blankTexture, backgroundRect, backgroundColor);
            if (levelManager != null)
            {
                if (levelManager.crashed == false)
                {
                    Parent.Engine.SpriteBatch.DrawString(font, scoreStr,
                       new Vector2(startX, startY), Color.White);
                }
                else
                {
                    // The score turns red while the level manager reports a crash.
                    Parent.Engine.SpriteBatch.DrawString(font, scoreStr,
                       new Vector2(startX, startY), Color.Red);
                }
            }
            if (comboCount > 1)
            {
                float currentScale;
                // Once more than a second has passed, the multiplier grows with the timer: it is
                // scale 1.5 at 1.5 seconds and near 2 just before the combo resets. The origin is
                // half the text size, so the text scales around its centre.
                if (currentTime > 1)
                {
                    currentScale = currentTime;
                }
                else
                {
                    currentScale = 1;
                }
                Parent.Engine.SpriteBatch.DrawString(font, "X" + Math.Round(comboCount, 2),
                    new Vector2(startX + scoreSize.X + (8*3) + comboSize.X / 2, startY + (comboSize.Y / 2)), Color.White, 0, comboSize / 2, currentScale, SpriteEffects.None, 0);
                         
            }

            Parent.Engine.SpriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// This is called to signal child classes that a trick has been added
        /// </summary>
        /// <param name="player"></param>
        /// <param name="trick"></param>
        /// <returns></returns>
        public ScoreItem AddTrick(Player player, Tricks trick)
        {
            bool holding = false; 
            // Both flips add 50 at once and are not held. Superman, Lazyboy, RockSolid and
            // CliffHanger are held. If another trick is already held, that trick is ended, the
            // trick sprite is reversed, and its score, cut to an int, is added to the combo.
            // Wheelie is held without adding score, RampBonus adds 500, and any other trick, Crash
            // included, adds nothing and is not held.
            switch (trick)
            {
                case Tricks.BackFlip:
                    comboScore += 50f;
                    holding = false;
                    break;

                case Tricks.FrontFlip:
                    comboScore += 50f;
                    holding = false;
                    break;
                case Tricks.Superman:
                    if (HoldingTrick != null)
                    {
                        HoldingTrick.alive = false;
                        player.trickSprite.reverse = true;
                        comboScore += (int)HoldingTrick.score;
                        holding = true;
                    }
                    else
                    {
                        holding = true;
                    }
                    break;
                case Tricks.Lazyboy:
                    if (HoldingTrick != null)
                    {
                        HoldingTrick.alive = false;
                        player.trickSprite.reverse = true;
                        comboScore += (int)HoldingTrick.score;
                        holding = true;
                    }
                    else
                    {
                        holding = true;
                    }
                    break;
                case Tricks.RockSolid:
                    if (HoldingTrick != null)
                    {
                        HoldingTrick.alive = false;
                        player.trickSprite.reverse = true;
                        comboScore += (int)HoldingTrick.score;
                        holding = true;
                    }
                    else
                    {
                        holding = true;
                    }
                    break;
                case Tricks.CliffHanger:
                    if (HoldingTrick != null)
                    {
                        HoldingTrick.alive = false;
                        player.trickSprite.reverse = true;
                        comboScore += (int)HoldingTrick.score;
                        holding = true;
                    }
                    else
                    {
                        holding = true;
                    }
                    break;
                case Tricks.RampBonus:
                    comboScore += 500f;
                    break;
                case Tricks.Wheelie:
                    holding = true;
                    break;
                default:
                    break;
            }

            ScoreItem item = new ScoreItem(trick, player, this);

            ScoreItem repeatTrick = null;
            float scoreMultiplier = 1f;
            // Each earlier queued popup of the same trick lowers the multiplier by 0.2, and the
            // check below keeps it at 0.2 or more. Two earlier back flips give 0.6, and five or
            // more give 0.2. repeatTrick ends up as the last match in the queue.
            foreach(ScoreItem i in this.scoreItems)
            {
                if(i.trick == item.trick)
                {
                    repeatTrick = i;
                    scoreMultiplier -= .2f;
                }
            }

            if(trick == Tricks.BackFlip)
            {
                // Flip counters number the flips in the popup. Crashed sets them back to 0.
                item.trickCount = ++this.noBackFlips;
            }
            else if(trick == Tricks.FrontFlip)
            {
                item.trickCount = ++this.noFrontFlips;
            }
            if(scoreMultiplier < .2)
            {
                scoreMultiplier = .2f;
            }
            if (repeatTrick != null)
            {
                // A repeated Wheelie revives the queued item and restarts its time instead of
                // adding a new one. Any other repeat adds a new popup.
                if (trick == Tricks.Wheelie)
                {
                    repeatTrick.alive = true;
                    repeatTrick.currentTime = 0;
                    item = repeatTrick;
                }
                else
                {
                    this.scoreItems.Add(item);
                }
            }
            else
            {
                this.scoreItems.Add(item);
            }

            if(holding)
            {
                HoldingTrick = item;
            }
            else
            {
                // A popup for a trick that is not held is marked not alive at once. A held trick's
                // item stays as HoldingTrick until input or the next held trick ends it.
                item.alive = false;
            }

            // Every trick restarts the timer, the Crash item queued by Crashed included, so the
            // timer runs again after a crash with comboScore at 0.
            ResetComboTimer();

            if (trick != Tricks.Wheelie && trick != Tricks.Crash)
            {
                // Wheelie and Crash do not raise the multiplier.
                comboCount += scoreMultiplier;
            }

            return item;
       }

        /// <summary>
        /// Starts or restarts the two-second window and marks the combo alive.
        /// </summary>
        public void ResetComboTimer()
        {
            currentTime = 0f;
            comboDead = false;
            comboDying = true;
        }

        /// <summary>
        /// This will cease scoring as the player has crashed
        /// </summary>
        /// <param name="player"></param>
        public void Crashed(Player player)
        {
            comboDead = true;
            comboDying = false;
            currentTime = 0f;
            comboCount = 0f;
            comboScore = 0f;
            noBackFlips = 0;
            noFrontFlips = 0;

            if (HoldingTrick != null)
                HoldingTrick = null;

            player.holdingTrick = false;
            // The queue and the counters are cleared before the Crash item is added, so Crash is
            // the only popup and its multiplier is not lowered by earlier items.
            scoreItems.Clear();
            AddTrick(player, Tricks.Crash);
        }
    }
}
