using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotoEngine;

namespace MotoJump.Screens
{
    /// <summary>
    /// Screen that draws one texture as a backdrop behind other screens.
    /// </summary>
    class BackgroundScreen : GameScreen
    {
        #region Fields
        String filepath;
        Texture2D background;

        #endregion Fields
        #region Properties
        #endregion Properties
        #region Initialization
        public BackgroundScreen(String filepath)
        {
            this.filepath = filepath;
            // Half-second transition in each direction.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        #region Static Methods
        #endregion Static Methods

        public override void LoadContent()
        {
            // The texture is loaded only here, and Draw assumes it is set, so LoadContent must run
            // before the first Draw.
            background = Engine.Content.Load<Texture2D>(filepath);
        }

        public override void UnloadContent()
        {
            
        }
        #endregion Initialization

        #region Update and Draw

        
        // Updates the background screen. Unlike most screens, this should not
        // transition off even if it has been covered by another screen: it is
        // supposed to be covered, after all! This overload forces the
        // coveredByOtherScreen parameter to false in order to stop the base
        // Update method wanting to transition off.
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);
        }


        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Engine.SpriteBatch.Begin();

            // Drawn at the top-left at the texture's own size; it is not stretched to fit the
            // viewport.
            Engine.SpriteBatch.Draw(background, Vector2.Zero, Color.White);

            Engine.SpriteBatch.End();
        }

        #region Input Handling
        #endregion Input Handling
        #endregion Update and Draw
    }
}
