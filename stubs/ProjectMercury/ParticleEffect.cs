// Stand-in for the Mercury Particle Engine (not served by any package registry): an effect is a named set of
// emitters, loaded from content as XNA intermediate XML; triggering it releases particles from every emitter.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using ProjectMercury.Emitters;

namespace ProjectMercury
{
    /// <summary>
    /// A particle effect: a list of emitters that are triggered, updated and drawn together.
    /// </summary>
    public class ParticleEffect
    {
        #region Properties
        /// <summary>Name of the effect.</summary>
        public string Name { get; set; }

        /// <summary>The emitters of the effect, drawn in this order.</summary>
        public List<Emitter> Emitters { get; set; }

        /// <summary>
        /// Gets the emitter with the given name, or null if there is none.
        /// </summary>
        public Emitter this[string name]
        {
            get
            {
                foreach (Emitter emitter in Emitters)
                {
                    if (emitter.Name == name)
                    {
                        return emitter;
                    }
                }
                return null;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Creates an empty effect.
        /// </summary>
        public ParticleEffect()
        {
            Emitters = new List<Emitter>();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Makes an independent copy of this effect with the same emitter settings and no live particles.
        /// </summary>
        public ParticleEffect DeepCopy()
        {
            ParticleEffect copy = new ParticleEffect();
            copy.Name = Name;
            foreach (Emitter emitter in Emitters)
            {
                copy.Emitters.Add(emitter.DeepCopy());
            }
            return copy;
        }

        /// <summary>
        /// Loads the particle texture of every emitter.
        /// </summary>
        public void LoadContent(ContentManager content)
        {
            foreach (Emitter emitter in Emitters)
            {
                emitter.LoadContent(content);
            }
        }

        /// <summary>
        /// Releases particles from every emitter at the given position (display units).
        /// </summary>
        public void Trigger(Vector2 position)
        {
            foreach (Emitter emitter in Emitters)
            {
                emitter.Trigger(position);
            }
        }

        /// <summary>
        /// Moves and ages the live particles of every emitter.
        /// </summary>
        /// <param name="seconds">Elapsed time in seconds.</param>
        public void Update(float seconds)
        {
            foreach (Emitter emitter in Emitters)
            {
                emitter.Update(seconds);
            }
        }
        #endregion
    }
}
