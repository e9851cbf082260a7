/*
 * Shows a popup after a jump with the distance and a notice about the trial limit. In trial mode,
 * B saves the high score, cleans up the engine and loads the main menu behind a loading screen,
 * while X opens the marketplace or a sign-in prompt for the controlling player. Outside trial
 * mode, X raises OnExit and closes the popup. Draw centres a dark panel and text lines whose alpha
 * follows the screen transition, and picks the prompts with the same trial-mode check. LoadContent
 * must run before Draw so the button textures exist.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using MotoEngine;
using MotoEngine.ScreenManagement;

namespace MotoJump.Screens
{
    class TrialLimitScreen : GameScreen
    {
        #region Event Handling

        /// <summary>
        /// Raised only when X is pressed outside trial mode, carrying the index of the player who
        /// pressed it.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> OnExit;

        #endregion Event Handling

        string message;
        string noticeMessage;
        string buyMessage;
        string returnMessage;
        string continueMessage;

        int feet;
        /// <summary>
        /// The setter rebuilds message, so the shown text always matches feet; the constructor does
        /// the same by hand.
        /// </summary>
        public int Feet
        {
            set
            {
                message = "Jump: " + value + " feet!";
                feet = value;
            }
            get
            {
                return feet;
            }
        }

        /// <summary>
        /// Not set in this class; it is passed with feet to AddHighScore when B is pressed.
        /// </summary>
        public int Score;

        Texture2D xButton;
        Texture2D bButton;

        public TrialLimitScreen(int feet)
        {
            this.feet = feet;
            message = "Jump: " + feet + " feet!";

            noticeMessage = "You've reached the limit for the trial version\n  Buy the full game to unlock infinite levels!";
            // The runs of spaces leave room for the button icons that Draw places 92 pixels into
            // each line at 0.325 scale.
            buyMessage = "Press     to purchase!";
            returnMessage = "Press     to return!";
            continueMessage = "Press     to continue!";

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void LoadContent()
        {
            xButton = Engine.Content.Load<Texture2D>("ScreenManagement//Buttons//X");
            bButton = Engine.Content.Load<Texture2D>("ScreenManagement//Buttons//B");

            base.LoadContent();
        }

        public override void HandleInput(Input input, GameTime gameTime)
        {
            PlayerIndex player;

            /*
             * BACK FUNCTION
             */
            if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out player) && Guide.IsTrialMode)
            {
                Engine.HighscoreManager.AddHighScore(Score, feet);
                Engine.CleanUp();
                AudioManager.StopAmbientSound(AmbientAudio.All);
                MotoEngine.LoadingScreen.Load(Engine, false, null,
                                                new BackgroundScreen("ScreenManagement//Main Menu"),
                                                new MainMenuScreen());
            }

            /*
             * PURCHASE / CONTINUE FUNCTION
             */
            if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out player))
            {
                // With no controlling player, X does nothing at all, including raising OnExit.
                if (ControllingPlayer != null)
                {
                    if (Guide.IsTrialMode)
                    {
                        // Any exception from the gamer or Guide calls is swallowed, so the press
                        // simply has no effect.
                        try
                        {
                            // Looks up the signed-in profile by the controlling player's index;
                            // null means no one is signed in there.
                            SignedInGamer signedIn = Gamer.SignedInGamers[ControllingPlayer.Value];
                            if (signedIn != null)
                            {
                                // Check if we can purchase the game.
                                if (signedIn.Privileges.AllowPurchaseContent)
                                {
                                    // Calling a Guide method while the Guide is already shown
                                    // throws, hence this check before every Guide call.
                                    if (!Guide.IsVisible)
                                    {
                                        Guide.ShowMarketplace((PlayerIndex)ControllingPlayer);
                                    }
                                }
                                else
                                {
                                    if (!Guide.IsVisible)
                                    {
                                        // Opens the sign-in panel with one pane, without requiring
                                        // online profiles.
                                        Guide.ShowSignIn(1, false);
                                    }
                                }
                            }
                            else
                            {
                                if (!Guide.IsVisible)
                                {
                                    Guide.ShowSignIn(1, false);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        if (OnExit != null)
                        {
                            // player holds the X press's index, because the X check's out argument
                            // overwrites whatever the B check wrote.
                            OnExit(this, new PlayerIndexEventArgs(player));
                        }
                        ExitScreen();
                    }
                }
            }

        }

        /// <summary>
        /// Nothing is drawn while another screen makes this one inactive.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Only draw the notice while the screen is active.
            if (IsActive)
            {
                SpriteBatch spriteBatch = Engine.SpriteBatch;
                SpriteFont font = Engine.gameFont;
                Viewport viewport = Engine.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

                // Measure output messages
                Vector2 titleSize = font.MeasureString(message);
                Vector2 noticeMessageSize = font.MeasureString(noticeMessage);
                Vector2 buyMessageSize = font.MeasureString(buyMessage);
                Vector2 continueMessageSize = font.MeasureString(continueMessage);

                // Calculate overall text block size
                Vector2 textSize = new Vector2(noticeMessageSize.X, titleSize.Y + noticeMessageSize.Y + continueMessageSize.Y + buyMessageSize.Y * 2);

                // Calculate the position
                Vector2 titlePosition = (viewportSize - titleSize) / 2;
                // The notice is centred, then pushed two line spacings down, below the title.
                Vector2 noticeMessagePosition = (viewportSize - noticeMessageSize) / 2;
                noticeMessagePosition.Y += font.LineSpacing * 2;

                Vector2 continueMessagePosition = (viewportSize - continueMessageSize) / 2;
                // The first prompt sits three line spacings below the notice, and the return
                // prompt one more below it.
                continueMessagePosition.Y = noticeMessagePosition.Y + font.LineSpacing * 3;

                // The return prompt shares the first prompt's x, so both icons line up at the same
                // offset.
                Vector2 returnMessagePosition = new Vector2(continueMessagePosition.X, continueMessagePosition.Y + font.LineSpacing);

                // The panel is centred on the notice's width, which serves as the text block
                // width, and starts at the title's top.
                Vector2 position = new Vector2((viewportSize.X - textSize.X) / 2, titlePosition.Y);

                // Any transparancy and lack of labels gives it a warning effect
                Rectangle rect = new Rectangle((int)position.X - 32, (int)position.Y - 16,
                                    (int)textSize.X + 64, (int)textSize.Y + 32);
                // The panel's alpha is half of the text's at every point of the transition.
                Color rectColor = new Color(0, 0, 0, TransitionAlpha / 2);
                Color messageColor = Color.White * TransitionAlpha;

                // Draw the notice and finish
                spriteBatch.Begin();
                spriteBatch.Draw(Engine.blankTexture, rect, rectColor);
                spriteBatch.DrawString(font, message, titlePosition, messageColor);
                spriteBatch.DrawString(font, noticeMessage, noticeMessagePosition, messageColor);
                // Trial mode shows both the purchase and the return prompts; otherwise only the
                // continue prompt is shown, with the X icon.
                if (Guide.IsTrialMode)
                {
                    spriteBatch.DrawString(font, buyMessage, continueMessagePosition, messageColor);
                    spriteBatch.Draw(xButton, continueMessagePosition + new Vector2(92, 2), null, messageColor, 0, Vector2.Zero, .325f, SpriteEffects.None, 0);
                    spriteBatch.DrawString(font, returnMessage, returnMessagePosition, messageColor);
                    spriteBatch.Draw(bButton, returnMessagePosition + new Vector2(92, 2), null, messageColor, 0, Vector2.Zero, .325f, SpriteEffects.None, 0);
                }
                else
                {
                    spriteBatch.DrawString(font, continueMessage, continueMessagePosition, messageColor);
                    spriteBatch.Draw(xButton, continueMessagePosition + new Vector2(92, 2), null, messageColor, 0, Vector2.Zero, .325f, SpriteEffects.None, 0);
                }
                spriteBatch.End();
            }
        }
    }
}
