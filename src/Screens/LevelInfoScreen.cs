/*
 * A popup screen showing the jump distance in feet with a prompt to press X to continue, plus, in
 * trial mode, a second prompt to press B to buy. HandleInput raises OnExit with the pressing
 * player's index and then exits; in trial mode B opens the Marketplace or a sign-in prompt through
 * Guide, depending on the signed-in gamer's privileges. Draw centres a translucent backdrop sized
 * to the text lines and places button icons into gaps left in the prompt strings. LoadContent must
 * run before Draw, which uses the two button textures.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using MotoEngine.ScreenManagement;
using MotoEngine;

namespace MotoJump.Screens
{
    public class LevelInfoScreen : GameScreen
    {
        /// <summary>
        /// message is rebuilt whenever the distance changes, so it always matches feet.
        /// </summary>
        string message, continueMsg, buyMessage;
        int feet;
        Texture2D xButton, bButton;

        // Raised when the player dismisses the screen to continue.
        public event EventHandler<PlayerIndexEventArgs> OnExit;

        public int Feet
        {
            get { return feet; }
            // For example, setting 120 produces "Jump: 120 feet!".
            set {
                message = "Jump: " + value + " feet!";
                feet = value;
            }
        }

        public LevelInfoScreen(int feet)
        {
            this.feet = feet;
            message = "Jump: " + feet + " feet!";
            // The run of spaces after "Press" leaves room for the button icon that Draw places at
            // an offset of 92 pixels.
            continueMsg = "Press     to continue!";
            buyMessage = "Press     to purchase!";
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void LoadContent()
        {
            xButton = Engine.Content.Load<Texture2D>(@"ScreenManagement//Buttons//X");
            bButton = Engine.Content.Load<Texture2D>(@"ScreenManagement//Buttons//B");
            base.LoadContent();
        }

        public override void HandleInput(Input input, GameTime gameTime)
        {
            PlayerIndex index;
            // OnExit fires before ExitScreen begins the 0.2 second transition off.
            if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out index))
            {
                if (OnExit != null)
                {
                    OnExit(this, new PlayerIndexEventArgs(index));
                }
                this.ExitScreen();
            }

            // B is handled only in trial mode and only with a controlling player, because the
            // signed-in gamer is looked up by that player's index.
            if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out index) && Guide.IsTrialMode)
            {
                if (ControllingPlayer != null)
                {
                    try
                    {
                        // The entry is null when no profile is signed in on that controller, which
                        // leads to the sign-in prompt below.
                        SignedInGamer signedIn = SignedInGamer.SignedInGamers[ControllingPlayer.Value];

                        if (signedIn != null)
                        {
                            // Check to see if they are allowed to view the Marketplace
                            if (signedIn.Privileges.AllowPurchaseContent)
                            {
                                // Guide methods cannot open while the Guide is already visible, so
                                // each call is guarded, and the catch swallows anything that still
                                // throws.
                                if (!Guide.IsVisible)
                                {
                                    // Launch the Xbox Dashboard to show the Marketplace
                                    Guide.ShowMarketplace(ControllingPlayer.Value);
                                }
                            }
                            else
                            {
                                // Not allowed to purchase, prompt for sign in
                                if (!Guide.IsVisible)
                                {
                                    // Requests a single sign-in pane and does not require online
                                    // profiles.
                                    Guide.ShowSignIn(1, false);
                                }
                            }
                        }
                        else
                        {
                            // If it is guest signed in
                            if (!Guide.IsVisible)
                            {
                                Guide.ShowSignIn(1, false);
                            }
                        }
                    }
                    catch
                    {
                        // Intentionally eat any exceptions
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (IsActive)
            {
                SpriteBatch spriteBatch = Engine.SpriteBatch;
                SpriteFont font = Engine.gameFont;
                Viewport viewport = Engine.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

                // The background includes a border somewhat larger than the text itself.
                Vector2 textSize = font.MeasureString(message);
                Vector2 msgSize = font.MeasureString(continueMsg);
                Vector2 buySize;

                if (Guide.IsTrialMode)
                {
                    // The backdrop height covers the title plus one prompt line, or two in trial
                    // mode; for example, with a prompt height of 30 and a title height of 40, it
                    // is 100 in trial mode and 70 otherwise. The width is taken from the continue
                    // prompt.
                    buySize = new Vector2(msgSize.X, msgSize.Y * 2 + textSize.Y);
                }
                else
                {
                    buySize = new Vector2(msgSize.X, msgSize.Y + textSize.Y);
                }

                // Title and prompt are both centred, then the prompt is moved down one
                // LineSpacing.
                Vector2 textPosition = (viewportSize - textSize) / 2;
                Vector2 msgPosition = (viewportSize - msgSize) / 2;
                msgPosition.Y += font.LineSpacing;

                // The box starts at the title's top edge and is padded 32 pixels on each side and
                // 16 above and below; a 300x100 block at (490, 310) yields the rectangle (458,
                // 294, 364, 132).
                Vector2 buyTextPos = new Vector2((viewportSize.X - buySize.X) / 2, textPosition.Y);
                Rectangle background = new Rectangle((int)buyTextPos.X - 32,
                                                      (int)buyTextPos.Y - 16,
                                                      (int)buySize.X + 64,
                                                      (int)buySize.Y + 32);

                // The backdrop fades in at half the transition opacity while the text uses the
                // full value.
                Color backgroundColor = new Color(0, 0, 0, TransitionAlpha / 2);
                Color fontColor = Color.White * TransitionAlpha;

                spriteBatch.Begin();

                spriteBatch.Draw(Engine.blankTexture, background, backgroundColor);
                spriteBatch.DrawString(font, message, textPosition, fontColor);

                spriteBatch.DrawString(font, continueMsg, msgPosition, fontColor);
                // The icon is scaled to 0.325 and offset 92 pixels right and 2 down so that it
                // sits in the gap in the prompt text.
                spriteBatch.Draw(xButton, msgPosition + new Vector2(92f, 2f), null, fontColor, 0f, Vector2.Zero, 0.325f, SpriteEffects.None, 0f);

                if (Guide.IsTrialMode)
                {
                    // The buy prompt goes one further line below the continue prompt, inside the
                    // taller trial-mode backdrop.
                    msgPosition.Y += font.LineSpacing;
                    spriteBatch.DrawString(font, buyMessage, msgPosition, fontColor);
                    spriteBatch.Draw(bButton, msgPosition + new Vector2(92f, 2f), null, fontColor, 0f, Vector2.Zero, 0.325f, SpriteEffects.None, 0f);
                }
                spriteBatch.End();
            }
        }

    }
}
