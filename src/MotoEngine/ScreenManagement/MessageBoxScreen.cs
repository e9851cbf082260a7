using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MotoEngine.ScreenManagement
{
    /// <summary>
    /// A popup message box for confirmations: select raises Accepted and closes the box,
    /// cancel only closes it. The message says which buttons do what.
    /// </summary>
    public class MessageBoxScreen : GameScreen
    {
        #region Fields

        private const string UsageText = "\nA button, Space, Enter = ok" +
                                         "\nB button, Esc = cancel";

        private readonly string message;

        #endregion

        #region Events

        /// <summary>
        /// Raised when the player accepts the message.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Accepted;

        #endregion

        #region Initialization

        /// <summary>
        /// Creates a message box showing the message and the buttons to answer it with.
        /// </summary>
        public MessageBoxScreen(string message)
        {
            this.message = message + UsageText;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Accepts or cancels the message box.
        /// </summary>
        public override void HandleInput(Input input, GameTime gameTime)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
                ExitScreen();
        }

        #endregion

        #region Draw

        /// <summary>
        /// Darkens the screens below and draws the message in a box in the middle.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = Engine.SpriteBatch;
            SpriteFont font = Engine.MenuFont;

            Engine.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Viewport viewport = Engine.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            const int hPad = 32;
            const int vPad = 16;
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad, (int)textPosition.Y - vPad,
                                                          (int)textSize.X + hPad * 2, (int)textSize.Y + vPad * 2);

            spriteBatch.Begin();
            spriteBatch.Draw(Engine.blankTexture, backgroundRectangle, new Color(32, 32, 48) * TransitionAlpha);
            spriteBatch.DrawString(font, message, textPosition, Color.White * TransitionAlpha);
            spriteBatch.End();
        }

        #endregion
    }
}
