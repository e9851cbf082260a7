using Microsoft.Xna.Framework;
using MotoEngine.ScreenManagement;

namespace MotoEngine
{
    /// <summary>
    /// A part of a screen (or of the whole engine) that loads once, updates, takes input and draws.
    /// </summary>
    public class Component
    {
        #region Fields

        private bool isLoaded;

        #endregion

        #region Properties

        /// <summary>
        /// The screen the component was added to (null for an engine-wide component).
        /// </summary>
        public GameScreen Parent { get; internal set; }

        /// <summary>
        /// The name the screen knows the component by: type name and running number, e.g. "Player1".
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Components are drawn in ascending DrawOrder.
        /// </summary>
        public int DrawOrder { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Runs Load the first time only.
        /// </summary>
        internal void EnsureLoaded()
        {
            if (isLoaded)
                return;
            isLoaded = true;
            Load();
        }

        /// <summary>
        /// Loads the component's content; runs once, when the component is added to a screen that has its engine.
        /// </summary>
        protected virtual void Load()
        {
        }

        /// <summary>
        /// Updates the component.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Draws the component.
        /// </summary>
        public virtual void Draw(GameTime gameTime)
        {
        }

        /// <summary>
        /// Lets the component respond to input; called while its screen has the input.
        /// </summary>
        public virtual void HandleInput(Input input, GameTime gameTime)
        {
        }

        #endregion
    }
}
