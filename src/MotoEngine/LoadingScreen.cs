using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MotoEngine
{
    /// <summary>
    /// Moves between screens: Load tells every screen to transition off and adds a loading screen, which
    /// waits until the other screens are gone, then adds the new ones. When the loading is slow it shows
    /// "Loading..." meanwhile.
    /// </summary>
    public class LoadingScreen : GameScreen
    {
        #region Fields

        private readonly bool loadingIsSlow;
        private readonly GameScreen[] screensToLoad;
        private bool otherScreensAreGone;

        #endregion

        #region Initialization

        /// <summary>
        /// Made through Load only.
        /// </summary>
        private LoadingScreen(bool loadingIsSlow, GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Exits every screen and loads the given screens once they are gone.
        /// </summary>
        public static void Load(MotoEngine engine, bool loadingIsSlow, PlayerIndex? controllingPlayer,
                                params GameScreen[] screensToLoad)
        {
            foreach (GameScreen screen in engine.GetScreens())
                screen.ExitScreen();

            engine.AddScreen(new LoadingScreen(loadingIsSlow, screensToLoad), controllingPlayer);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Once the other screens are gone, removes itself and adds the new screens.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (otherScreensAreGone)
            {
                Engine.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    if (screen != null)
                        Engine.AddScreen(screen, ControllingPlayer);
                }

                // The loading took a while: don't let the game try to catch up.
                Engine.Game.ResetElapsedTime();
            }
        }

        /// <summary>
        /// Notes when it is the only screen left (so the message was drawn once before a slow load)
        /// and draws "Loading..." when the loading is slow.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (ScreenState == ScreenState.Active && Engine.GetScreens().Length == 1)
                otherScreensAreGone = true;

            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = Engine.SpriteBatch;
                SpriteFont font = Engine.MenuFont;
                const string message = "Loading...";

                Viewport viewport = Engine.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 textSize = font.MeasureString(message);
                Vector2 textPosition = (viewportSize - textSize) / 2;
                Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - 32, (int)textPosition.Y - 16,
                                                              (int)textSize.X + 64, (int)textSize.Y + 32);

                spriteBatch.Begin();
                spriteBatch.Draw(Engine.blankTexture, backgroundRectangle, Color.Black * (TransitionAlpha * 2 / 3));
                spriteBatch.DrawString(font, message, textPosition, Color.White * TransitionAlpha);
                spriteBatch.End();
            }
        }

        #endregion
    }
}
