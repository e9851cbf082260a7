using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ProjectMercury;
using ProjectMercury.Renderers;

namespace MotoEngine
{
    /// <summary>
    /// Engine-wide component that holds the particle effects by name, updates them every frame and draws
    /// them in world space through the camera.
    /// </summary>
    public class ParticleEffectManager : Component
    {
        #region Fields
        private MotoEngine engine;
        private Dictionary<string, ParticleEffect> effects;
        private SpriteBatchRenderer renderer;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates an empty manager for the given engine.
        /// </summary>
        public ParticleEffectManager(MotoEngine engine)
        {
            this.engine = engine;
            effects = new Dictionary<string, ParticleEffect>();
        }
        #endregion

        #region Effects
        /// <summary>
        /// Adds the effect of a content asset under the asset's own name.
        /// </summary>
        public ParticleEffect AddEffect(string asset)
        {
            return AddEffect(asset, asset);
        }

        /// <summary>
        /// Adds a copy of the effect of a content asset under the given name; each name has its own copy.
        /// A name already added returns the existing effect.
        /// </summary>
        public ParticleEffect AddEffect(string name, string asset)
        {
            ParticleEffect effect;
            if (!effects.TryGetValue(name, out effect))
            {
                effect = engine.Content.Load<ParticleEffect>(asset).DeepCopy();
                effect.LoadContent(engine.Content);
                effects.Add(name, effect);
            }
            return effect;
        }

        /// <summary>
        /// Gets the effect added under the given name, or null if there is none.
        /// </summary>
        public ParticleEffect GetEffect(string name)
        {
            ParticleEffect effect;
            effects.TryGetValue(name, out effect);
            return effect;
        }

        /// <summary>
        /// Releases particles of the named effect at a position in display units.
        /// </summary>
        public void Trigger(string name, Vector2 position)
        {
            effects[name].Trigger(position);
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Creates the renderer.
        /// </summary>
        protected override void Load()
        {
            renderer = new SpriteBatchRenderer(engine.SpriteBatch);
            base.Load();
        }

        /// <summary>
        /// Moves and ages the particles of every effect.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            foreach (ParticleEffect effect in effects.Values)
            {
                effect.Update(seconds);
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws every effect in world space through the camera.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Matrix view = engine.Camera.View;
            foreach (ParticleEffect effect in effects.Values)
            {
                renderer.RenderEffect(effect, view);
            }
            base.Draw(gameTime);
        }
        #endregion
    }
}
