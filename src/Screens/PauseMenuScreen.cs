/*
 * Pause menu opened during play with the current score and distance, offering resume, high scores,
 * a message to friends, credits and quitting. LoadContent builds the five entries in display order
 * and wires each to its handler, then loads the background. Draw paints that background first so
 * the base menu's entries appear on top. Quitting asks for confirmation first. Only on acceptance
 * is the score recorded, the engine cleaned up, ambient audio stopped, and the main menu loaded
 * through a loading screen.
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
using MotoJump;

namespace MotoJump.Screens
{
    class PauseMenuScreen : MenuScreen
    {

        /// <summary>
        /// These are set once in the constructor. They are used in the friend message and in the
        /// high score submission.
        /// </summary>
        private int playerScore, playerFeet;
        private Texture2D background;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen(int playerScore, int feet)
            : base("Paused")
        {
            this.playerScore = playerScore;
            this.playerFeet = feet;
        }

        /// <summary>
        /// Load graphics content for the menu.
        /// </summary>
        public override void LoadContent()
        {
            // Create entries to be added to the menu
            MenuEntry resumeMenuEntry = new MenuEntry(Engine, "Resume Game");
            MenuEntry highScoresMenuEntry = new MenuEntry(Engine, "HighScores");
            MenuEntry tellAFriendEntry = new MenuEntry(Engine, "Tell A Friend");
            MenuEntry creditsMenuEntry = new MenuEntry(Engine, "Credits");
            MenuEntry quitGameMenuEntry = new MenuEntry(Engine, "Submit Score and Quit");

            // Hook up onto the Selected event style
            resumeMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(OnCancel);
            highScoresMenuEntry.Selected += HighScoresMenuEntrySelected;
            tellAFriendEntry.Selected += TellAFriendMenuEntrySelected;
            creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            // Add the entries to the menu
            MenuEntries.Add(resumeMenuEntry);
            MenuEntries.Add(highScoresMenuEntry);
            MenuEntries.Add(tellAFriendEntry);
            MenuEntries.Add(creditsMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);

            base.LoadContent();

            // This load happens after base.LoadContent, so the entries exist before the background
            // does.
            background = Engine.Content.Load<Texture2D>("ScreenManagement//Start Menu");

            Engine.ClearColor = Color.Black;
        }

        /// <summary>
        /// Allows the screen to draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The background is drawn at the origin at its own size, in its own batch, before the
            // entries.
            Engine.SpriteBatch.Begin();
            Engine.SpriteBatch.Draw(background, Vector2.Zero, Color.White);
            Engine.SpriteBatch.End();
            
            base.Draw(gameTime);
        }

        #region Handle Input

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            base.OnCancel(playerIndex);
        }

        private void HighScoresMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Engine.HighscoreManager.Initialize(e.PlayerIndex);
            Engine.AddScreen(new HighScoreScreen(), e.PlayerIndex);
        }

        private void TellAFriendMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The indexer gives null when no profile is signed in for that player index.
            SignedInGamer gamer = Gamer.SignedInGamers[e.PlayerIndex];

            // The Guide shows one dialog at a time, so nothing happens while it is already open.
            if (Guide.IsVisible == false)
            {
                try
                {
                    if (gamer != null)
                    {
                        Guide.ShowComposeMessage(e.PlayerIndex, ("I jumped " + playerFeet + " feet with a score of " + playerScore + " in MotoJump!"), gamer.GetFriends());
                    }
                    else Guide.ShowSignIn(1, false);
                }
                catch (Exception ex)
                {
                    // Any exception from the Guide calls is written to the console, and the menu
                    // stays open.
                    Console.WriteLine(ex.Message);
                }
            }
        }

        private void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Unlike the high scores entry, this does not initialise HighscoreManager first.
            Engine.AddScreen(new CreditsScreen(), e.PlayerIndex);
        }

        private void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure you want to quit this game?");

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            // The confirmation box belongs to ControllingPlayer, not to the player who chose the
            // entry.
            Engine.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }

        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // The score is submitted before CleanUp so it is recorded before the engine resets.
            Engine.HighscoreManager.AddHighScore(playerScore, playerFeet);

            Engine.CleanUp();

            AudioManager.StopAmbientSound(AmbientAudio.All);

            // A BackgroundScreen and a new MainMenuScreen are loaded through LoadingScreen, with
            // no controlling player passed.
            LoadingScreen.Load(Engine, false, null, new BackgroundScreen("ScreenManagement//Main Menu"), new MainMenuScreen());
        }

        #endregion

    }

}
