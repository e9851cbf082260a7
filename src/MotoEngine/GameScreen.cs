using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using MotoEngine.ScreenManagement;

namespace MotoEngine
{
    /// <summary>
    /// Describes the screen transition state.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }

    /// <summary>
    /// A screen is a single layer that has update and draw logic, and which can be combined with
    /// other layers to build up a complex menu system. It holds components, which it updates,
    /// passes input to and draws by DrawOrder.
    /// </summary>
    public abstract class GameScreen
    {
        #region Fields

        private readonly List<Component> components = new List<Component>();
        private readonly Dictionary<string, Component> componentsByName = new Dictionary<string, Component>();
        private readonly Dictionary<Type, int> componentCounts = new Dictionary<Type, int>();
        private bool otherScreenHasFocus;

        #endregion

        #region Properties

        /// <summary>
        /// Whether the screen is only a small popup, so the screens below it stay visible and need not transition off.
        /// </summary>
        public bool IsPopup { get; protected set; }

        /// <summary>
        /// How long the screen takes to transition on when it is activated.
        /// </summary>
        public TimeSpan TransitionOnTime { get; protected set; }

        /// <summary>
        /// How long the screen takes to transition off when it is deactivated.
        /// </summary>
        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// The position of the screen transition, from zero (fully active, no transition) to one (transitioned fully off).
        /// </summary>
        public float TransitionPosition { get; protected set; }

        /// <summary>
        /// The alpha of the screen transition, from 1 (fully active) to 0 (transitioned fully off).
        /// </summary>
        public float TransitionAlpha
        {
            get { return 1f - TransitionPosition; }
        }

        /// <summary>
        /// The current transition state.
        /// </summary>
        public ScreenState ScreenState { get; protected set; }

        /// <summary>
        /// Whether the screen is going away for good (it is removed once it has transitioned off).
        /// </summary>
        internal bool IsExiting { get; private set; }

        /// <summary>
        /// Whether the screen is active and can respond to user input.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active);
            }
        }

        /// <summary>
        /// The engine the screen belongs to (set when the screen is added).
        /// </summary>
        public MotoEngine Engine { get; internal set; }

        /// <summary>
        /// The player controlling the screen, or null to accept input from any player.
        /// </summary>
        public PlayerIndex? ControllingPlayer { get; set; }

        /// <summary>
        /// The component of this screen with the given name ("LevelManager1"), or null.
        /// </summary>
        public Component this[string name]
        {
            get
            {
                Component component;
                componentsByName.TryGetValue(name, out component);
                return component;
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Creates a screen that starts transitioning on.
        /// </summary>
        protected GameScreen()
        {
            TransitionPosition = 1;
            ScreenState = ScreenState.TransitionOn;
        }

        /// <summary>
        /// Makes the screen start afresh when it is added again after it was exited.
        /// </summary>
        internal void ResetTransition()
        {
            IsExiting = false;
            TransitionPosition = 1;
            ScreenState = ScreenState.TransitionOn;
        }

        /// <summary>
        /// Loads the content of the screen: loads the components added before the screen had its engine.
        /// </summary>
        public virtual void LoadContent()
        {
            // Components loaded here may add more, which load at once.
            for (int i = 0; i < components.Count; i++)
                components[i].EnsureLoaded();
        }

        /// <summary>
        /// Unloads the content of the screen.
        /// </summary>
        public virtual void UnloadContent()
        {
        }

        /// <summary>
        /// Adds a component, names it (type name + running number within this screen) and, if the screen
        /// has its engine, loads it at once.
        /// </summary>
        public void AddComponent(Component component)
        {
            Type type = component.GetType();
            int count;
            componentCounts.TryGetValue(type, out count);
            componentCounts[type] = ++count;

            component.Parent = this;
            component.Name = type.Name + count;
            components.Add(component);
            componentsByName[component.Name] = component;

            if (Engine != null)
                component.EnsureLoaded();
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Runs the transition logic, then updates the components while the screen is transitioning on or
        /// active. Unlike HandleInput, this is called whether or not the screen has the input.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                // The screen is going away to die: transition off, then remove it.
                ScreenState = ScreenState.TransitionOff;
                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                    Engine.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                // Another screen is covering this one: transition off.
                ScreenState = UpdateTransition(gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                // Transition on and become active.
                ScreenState = UpdateTransition(gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
            }

            if (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active)
            {
                // Components may add components while updating.
                foreach (Component component in components.ToArray())
                    component.Update(gameTime);
            }
        }

        /// <summary>
        /// Moves the transition position; returns false once the transition has finished.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta;
            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            TransitionPosition += transitionDelta * direction;

            if ((direction < 0 && TransitionPosition <= 0) || (direction > 0 && TransitionPosition >= 1))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lets the screen handle input; only called while the screen is the active one on top.
        /// Passes the input to the components.
        /// </summary>
        public virtual void HandleInput(Input input, GameTime gameTime)
        {
            foreach (Component component in components.ToArray())
                component.HandleInput(input, gameTime);
        }

        /// <summary>
        /// Draws the screen's components together with the engine-wide ones, by DrawOrder
        /// (equal DrawOrders keep the order they were added in). A screen without components draws nothing here.
        /// </summary>
        public virtual void Draw(GameTime gameTime)
        {
            if (components.Count == 0)
                return;

            IEnumerable<Component> toDraw = components.Concat(Engine.Components).OrderBy(c => c.DrawOrder).ToArray();
            foreach (Component component in toDraw)
                component.Draw(gameTime);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Tells the screen to go away. Unlike removing it at once, this lets it transition off first.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
                Engine.RemoveScreen(this);
            else
                IsExiting = true;
        }

        #endregion
    }
}
