/*
 * Shows a popup of game instructions centred on the screen, with controller button icons drawn
 * into gaps left in the text, and closes when a menu-select button is pressed. LoadContent loads
 * the icon textures and fixes their pixel positions. Draw renders the darkened background, the
 * text and the icons, all faded by the transition alpha. HandleInput raises OnExit with the index
 * of the player who pressed, then calls ExitScreen.
 */
using System;
using MotoEngine;
using MotoEngine.ScreenManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Text;

namespace MotoJump.Screens
{
    public class IntroScreen : GameScreen
    {
        // Buttons
        Texture2D aButton;
        Texture2D xButton;
        Texture2D yButton;
        Texture2D bButton;
        Texture2D lsButton;

        Vector2 aPosition;
        Vector2 aPosition2;
        Vector2 xPosition;
        Vector2 yPosition;
        Vector2 bPosition;
        Vector2 bPosition2;
        Vector2 lsPosition;

        /// <summary>
        /// Raised once the player confirms, carrying the index of the pad that pressed the button.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> OnExit;

        StringBuilder message;

        public IntroScreen()
        {
            // Create our message.
            message = new StringBuilder();
            message.AppendLine("Welcome to MotoJump!");
            message.AppendLine();
            message.AppendLine("The goal of the game is to jump as many feet as");
            message.AppendLine("possible while doing tricks to build up your score!");
            // The runs of spaces in this line and the next are gaps that the icons drawn in Draw
            // fill.
            message.AppendLine("Use   to accelerate,   to brake,   to rotate and");
            message.AppendLine("use   ,   ,   ,   to perform tricks in the air!");
            message.AppendLine("How far can you jump?");
            message.AppendLine();
            message.AppendLine("Press Start to continue");

            // Flag that there is no need for the game to transition
            // off when the pause menu is on top of it.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void LoadContent()
        {
            aButton = Engine.Content.Load<Texture2D>("ScreenManagement//Buttons//A");
            xButton = Engine.Content.Load<Texture2D>("ScreenManagement//Buttons//X");
            yButton = Engine.Content.Load<Texture2D>("ScreenManagement//Buttons//Y");
            bButton = Engine.Content.Load<Texture2D>("ScreenManagement//Buttons//B");
            lsButton = Engine.Content.Load<Texture2D>("ScreenManagement//Buttons//LS");

            // Fixed pixel positions that line up with the text gaps only while the centred message
            // lands where these values expect; a change of font, message or viewport size means
            // moving them as well.
            aPosition = new Vector2(340, 335);
            bPosition = new Vector2(582, 335);
            aPosition2 = new Vector2(338, 362);
            xPosition = new Vector2(378, 362);
            yPosition = new Vector2(418, 362);
            bPosition2 = new Vector2(453, 362);
            lsPosition = new Vector2(745, 335);
            base.LoadContent();

        }

        public override void HandleInput(Input input, GameTime gameTime)
        {
            // We accept input from any player.
            PlayerIndex playerIndex;

            // Menu selection happens on any of the "Ok" or "Cancel" buttons.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // OnExit is raised before ExitScreen, so its handlers run before the popup starts
                // leaving.
                if (OnExit != null)
                    OnExit(this, new PlayerIndexEventArgs(playerIndex));

                // Exit the message popup.
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager screenManager = Engine;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.gameFont;

            Viewport viewport = Engine.GraphicsDevice.Viewport;

            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            Vector2 textSize = font.MeasureString(message);
            // Centres the text: for example, a 600x200 message in a 1280x720 viewport starts at
            // (340, 260), and the background below becomes (308, 244, 664, 232), padded 32 px at
            // the sides and 16 px at top and bottom.
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // Place the semi-transparent background behind the message text.
            Rectangle backgroundRectangle = new Rectangle(
                (int)textPosition.X - 32,
                (int)textPosition.Y - 16,
                (int)textSize.X + 64,
                (int)textSize.Y + 32);

            // Fade the popup alpha during transitions.
            Color color = new Color(0.0f, 0.0f, 0.0f, TransitionAlpha * 2.0f / 3);

            // Scaling white by TransitionAlpha fades the text and icons together; the background
            // alpha is two thirds of it, reaching about 0.67 when the popup is fully shown.
            Color fontAlpha = Color.White * TransitionAlpha;

            spriteBatch.Begin();

            spriteBatch.Draw(Engine.blankTexture, backgroundRectangle, color);
            spriteBatch.DrawString(font, message, textPosition, fontAlpha);

            // Each icon is drawn at 0.3 scale from its top-left corner; A and B are drawn twice
            // because the message uses them on both control lines.
            spriteBatch.Draw(aButton, aPosition,
                null, fontAlpha, 0,
                Vector2.Zero, 0.300f, SpriteEffects.None, 0);
            spriteBatch.Draw(aButton, aPosition2,
                null, fontAlpha, 0,
                Vector2.Zero, 0.300f, SpriteEffects.None, 0);
            spriteBatch.Draw(xButton, xPosition,
                null, fontAlpha, 0,
                Vector2.Zero, 0.300f, SpriteEffects.None, 0);
            spriteBatch.Draw(bButton, bPosition,
                null, fontAlpha, 0,
                Vector2.Zero, 0.300f, SpriteEffects.None, 0);
            spriteBatch.Draw(yButton, yPosition,
                null, fontAlpha, 0,
                Vector2.Zero, 0.300f, SpriteEffects.None, 0);
            spriteBatch.Draw(bButton, bPosition2,
                null, fontAlpha, 0,
                Vector2.Zero, 0.300f, SpriteEffects.None, 0);
            spriteBatch.Draw(lsButton, lsPosition,
                null, fontAlpha, 0,
                Vector2.Zero, 0.300f, SpriteEffects.None, 0);

            spriteBatch.End();
        }
    }
}
