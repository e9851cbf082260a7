using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using MotoEngine.ScreenManagement;

namespace MotoEngine
{
    /// <summary>
    /// Manages a stack of screens: updates them top-down, passes the input to the active one on top,
    /// and draws them bottom-up. Holds what the screens share to draw with.
    /// </summary>
    public class ScreenManager
    {
        #region Fields

        /// <summary>
        /// Bottom screen first; the last entry is the top one.
        /// </summary>
        private readonly List<GameScreen> screens = new List<GameScreen>();
        /// <summary>
        /// A working copy refilled every Update. Screens are popped from its end, so the top screen
        /// goes first.
        /// </summary>
        private readonly List<GameScreen> screensToUpdate = new List<GameScreen>();

        /// <summary>
        /// The font of the game's texts.
        /// </summary>
        public SpriteFont gameFont;

        /// <summary>
        /// A 1x1 white texture, for drawing rectangles of any colour.
        /// </summary>
        public Texture2D blankTexture;

        #endregion

        #region Properties

        /// <summary>
        /// The game the screens run in.
        /// </summary>
        public Game Game { get; private set; }

        /// <summary>
        /// The graphics device the screens draw on.
        /// </summary>
        public GraphicsDevice GraphicsDevice
        {
            get { return Game.GraphicsDevice; }
        }

        /// <summary>
        /// The content manager (root "Content").
        /// </summary>
        public ContentManager Content { get; private set; }

        /// <summary>
        /// The sprite batch shared by all the screens.
        /// </summary>
        public SpriteBatch SpriteBatch { get; private set; }

        /// <summary>
        /// The font of the menus.
        /// </summary>
        public SpriteFont MenuFont { get; private set; }

        /// <summary>
        /// The keyboard and gamepad state, read once a frame.
        /// </summary>
        public Input Input { get; private set; }

        #endregion

        #region Initialization

        /// <summary>
        /// Creates the screen manager and loads what it draws with; the graphics device must exist.
        /// </summary>
        public ScreenManager(Game game)
        {
            Game = game;
            Input = new Input();
            Content = new ContentManager(game.Services, "Content");
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            MenuFont = Content.Load<SpriteFont>("ScreenManagement/Fonts/menufont");
            gameFont = Content.Load<SpriteFont>("ScreenManagement/Fonts/gamefont");
            blankTexture = new Texture2D(GraphicsDevice, 1, 1);
            blankTexture.SetData(new[] { Color.White });
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Reads the input, then updates the screens top-down and passes the input to the topmost active one.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            // Input is read once, before any screen updates, so every screen sees the same state
            // this frame.
            Input.Update();

            // Copy the list: screens may be added or removed while updating.
            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            // While the game window is inactive, no screen is handed input.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Only screens that are TransitionOn or Active can take input or cover the screens
                // below them.
                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    // The first active screen gets the input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(Input, gameTime);
                        otherScreenHasFocus = true;
                    }

                    // An active non-popup screen covers the ones below it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        /// <summary>
        /// Draws the visible screens bottom-up.
        /// </summary>
        public virtual void Draw(GameTime gameTime)
        {
            // Iterates over a copy, so a screen may add or remove screens from inside Draw.
            foreach (GameScreen screen in screens.ToArray())
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;
                screen.Draw(gameTime);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a screen on top and loads its content. A screen that was shown and exited before starts afresh.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            // `as` yields null when this manager is not a MotoEngine, and the screen's Engine is
            // then null.
            screen.Engine = this as MotoEngine;
            screen.ResetTransition();
            screen.LoadContent();

            // Remove before Add, so re-adding a screen already in the list moves it to the top
            // instead of listing it twice.
            screens.Remove(screen);
            screens.Add(screen);
        }

        /// <summary>
        /// Removes a screen at once and unloads its content; usually ExitScreen is better, as it transitions off first.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            screen.UnloadContent();
            screens.Remove(screen);
            // Also dropped from the working copy, so a screen removed during Update is not updated
            // later in the same frame.
            screensToUpdate.Remove(screen);
        }

        /// <summary>
        /// A copy of the screens, bottom first.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Draws a black rectangle over the whole screen with the given opacity, to fade screens in and out
        /// or darken the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(float alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;
            SpriteBatch.Begin();
            // Black scaled by alpha: 0 leaves the picture unchanged and 1 covers it fully.
            SpriteBatch.Draw(blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), Color.Black * alpha);
            SpriteBatch.End();
        }

        #endregion
    }
}
