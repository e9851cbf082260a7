using System;
using System.Collections.Generic;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using MotoEngine.HighScores;

namespace MotoEngine
{
    /// <summary>
    /// The game's engine: the screen manager plus the physics world, the camera, the engine-wide
    /// components (the particle manager), the high scores and the clear colour.
    /// </summary>
    public class MotoEngine : ScreenManager
    {
        #region Fields

        private readonly List<Component> components = new List<Component>();

        #endregion

        #region Properties

        /// <summary>
        /// The game's services.
        /// </summary>
        public IServiceProvider Services
        {
            get { return Game.Services; }
        }

        /// <summary>
        /// The physics world (sim units, gravity down: +Y).
        /// </summary>
        public World World { get; private set; }

        /// <summary>
        /// While true, Update steps the physics world.
        /// </summary>
        public bool PhysicsEnabled { get; set; }

        /// <summary>
        /// The colour the back buffer is cleared with before the screens draw.
        /// </summary>
        public Color ClearColor { get; set; }

        /// <summary>
        /// The world camera, updated once a frame.
        /// </summary>
        public Camera Camera { get; private set; }

        /// <summary>
        /// The particle effects of the level.
        /// </summary>
        public ParticleEffectManager ParticleEffectManager { get; set; }

        /// <summary>
        /// The local and global high score lists.
        /// </summary>
        public HighscoreManager HighscoreManager { get; private set; }

        /// <summary>
        /// The asset creator (holds the graphics device).
        /// </summary>
        public AssetCreator AssetCreator { get; private set; }

        /// <summary>
        /// The engine-wide components: updated by the engine, drawn with the components of the screens.
        /// </summary>
        internal IList<Component> Components
        {
            get { return components; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Creates the engine and loads its content; call it once the graphics device exists (LoadContent).
        /// </summary>
        public MotoEngine(Game game, GraphicsDeviceManager graphics)
            : base(game)
        {
            World = new World(new Vector2(0, 9.81f));
            ClearColor = Color.White;
            Camera = new Camera(GraphicsDevice);
            HighscoreManager = new HighscoreManager();
            AssetCreator = new AssetCreator(GraphicsDevice);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the screens, then steps the physics while enabled, then updates the camera and the
        /// engine-wide components.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (PhysicsEnabled)
                World.Step(1 / 60f);

            Camera.Update(gameTime);

            foreach (Component component in components.ToArray())
                component.Update(gameTime);
        }

        /// <summary>
        /// Clears with ClearColor and draws the screens.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(ClearColor);
            base.Draw(gameTime);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds an engine-wide component and loads it at once.
        /// </summary>
        public void AddComponent(Component component)
        {
            components.Add(component);
            component.EnsureLoaded();
        }

        /// <summary>
        /// Empties the physics world and the engine-wide components and stops the physics,
        /// so that the next level is built afresh.
        /// </summary>
        public void CleanUp()
        {
            World = new World(new Vector2(0, 9.81f));
            components.Clear();
            ParticleEffectManager = null;
            PhysicsEnabled = false;
        }

        /// <summary>
        /// Ends the game.
        /// </summary>
        public void Exit()
        {
            Game.Exit();
        }

        #endregion
    }
}
