#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MotoEngine;
using MotoJump.Screens;
using MotoEngine.ScreenManagement;

#endregion

namespace MotoJump.Screens
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    public class MainMenuScreen : MenuScreen
    {
        #region Initialisation

        /// <summary>
        /// Constructor.
        /// </summary>
        public MainMenuScreen() : base("MainMenu")
        {
        }

        /// <summary>
        /// Load graphics content for the menu.
        /// </summary>
        public override void LoadContent()
        {
            // Create entries to be added to the menu
            MenuEntry playGameMenuEntry = new MenuEntry(Engine, "Play Game");
            MenuEntry highScoresMenuEntry = new MenuEntry(Engine, "HighScores");
            MenuEntry creditsMenuEntry = new MenuEntry(Engine, "Credits");
            MenuEntry exitMenuEntry = new MenuEntry(Engine, "Exit");

            // Hook up onto the Selected event style
            playGameMenuEntry.Selected += PressStartMenuEntrySelected;
            highScoresMenuEntry.Selected += HighScoresMenuEntrySelected;
            creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            // Exit reuses OnCancel, so choosing Exit and pressing cancel both lead to the same
            // confirmation box.
            exitMenuEntry.Selected += OnCancel;

            // Add the entries to the menu
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(highScoresMenuEntry);
            MenuEntries.Add(creditsMenuEntry);
            MenuEntries.Add(exitMenuEntry);

            base.LoadContent();
        }

        #endregion

        #region Draw

        /// <summary>
        /// Allows the screen to draw, should one be needed.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Exit menu entry is selected.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Cancelling the main menu asks for confirmation instead of leaving at once.
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Are you sure you want to Exit?");
            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
            // The box is owned by ControllingPlayer, not by the player who pressed Exit.
            Engine.AddScreen(confirmExitMessageBox, ControllingPlayer);
  
        }

        /// <summary>
        /// Play Game Menu Entry is selected
        /// </summary>
        private void PressStartMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Engine.HighscoreManager.Initialize(e.PlayerIndex); // the gamertag may have been not available because of the action of PressAnyKeyScreen
            // The gameplay screen goes through the loading screen for the player who made the
            // choice.
            LoadingScreen.Load(Engine, true, e.PlayerIndex, new GameplayScreen());
        }

        /// <summary>
        /// Highscore Menu Entry is selected
        /// </summary>
        private void HighScoresMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Engine.HighscoreManager.Initialize(e.PlayerIndex); // the gamertag may have been not available because of the action of PressAnyKeyScreen
            // The high-score screen is stacked on the menu rather than replacing it.
            Engine.AddScreen(new HighScoreScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Credits Menu Entry is selected
        /// </summary>
        private void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Engine.HighscoreManager.Initialize(e.PlayerIndex); // the gamertag may have been not available because of the action of PressAnyKeyScreen
            Engine.AddScreen(new CreditsScreen(), e.PlayerIndex);        
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Reached only when the exit confirmation is accepted.
            Engine.Exit();
        }

        #endregion
    }
}
