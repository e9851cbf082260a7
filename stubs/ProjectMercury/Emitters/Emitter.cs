// Stand-in for the Mercury Particle Engine (not served by any package registry): the base emitter, a point that
// releases particles in all directions; its settings come from the effect's content file.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectMercury.Emitters
{
    /// <summary>
    /// How the particles of an emitter are blended with what is behind them.
    /// </summary>
    public enum EmitterBlendMode
    {
        /// <summary>Ordinary alpha blending (smoke, blood).</summary>
        Alpha,
        /// <summary>Additive blending (fire, sparks).</summary>
        Add
    }

    /// <summary>
    /// Releases particles from a point in all directions, then moves, ages and retires them.
    /// </summary>
    public class Emitter
    {
        #region Fields
        /// <summary>Random source shared by all emitters.</summary>
        protected static readonly Random random = new Random();

        private Particle[] particles;
        private int activeParticlesCount;
        private Texture2D particleTexture;
        #endregion

        #region Settings
        /// <summary>Name the effect's indexer finds the emitter by.</summary>
        public string Name { get; set; }

        /// <summary>Content asset name of the particle texture.</summary>
        public string ParticleTextureAssetName { get; set; }

        /// <summary>Most particles alive at once; releases beyond it are dropped.</summary>
        public int Budget { get; set; }

        /// <summary>Particles released per trigger.</summary>
        public int ReleaseQuantity { get; set; }

        /// <summary>Lowest release speed, display units per second.</summary>
        public float MinimumSpeed { get; set; }

        /// <summary>Highest release speed, display units per second.</summary>
        public float MaximumSpeed { get; set; }

        /// <summary>Lifetime of a particle in seconds.</summary>
        public float Term { get; set; }

        /// <summary>Acceleration of every particle, display units per second squared (+Y is down).</summary>
        public Vector2 Gravity { get; set; }

        /// <summary>Fraction of its velocity a particle loses per second.</summary>
        public float Drag { get; set; }

        /// <summary>Colour (RGB, 0..1) at release.</summary>
        public Vector3 StartColour { get; set; }

        /// <summary>Colour (RGB, 0..1) at the end of life.</summary>
        public Vector3 EndColour { get; set; }

        /// <summary>Opacity at release.</summary>
        public float StartOpacity { get; set; }

        /// <summary>Opacity at the end of life.</summary>
        public float EndOpacity { get; set; }

        /// <summary>Scale of the texture at release.</summary>
        public float StartScale { get; set; }

        /// <summary>Scale of the texture at the end of life.</summary>
        public float EndScale { get; set; }

        /// <summary>How the particles are blended when drawn.</summary>
        public EmitterBlendMode BlendMode { get; set; }
        #endregion

        #region Runtime state
        /// <summary>The particle texture, loaded by <see cref="LoadContent"/>.</summary>
        [ContentSerializerIgnore]
        public Texture2D ParticleTexture
        {
            get { return particleTexture; }
            set { particleTexture = value; }
        }

        /// <summary>Live particles occupy the first <see cref="ActiveParticlesCount"/> entries.</summary>
        [ContentSerializerIgnore]
        public Particle[] Particles
        {
            get { return particles; }
        }

        /// <summary>Number of live particles.</summary>
        [ContentSerializerIgnore]
        public int ActiveParticlesCount
        {
            get { return activeParticlesCount; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Makes an independent copy with the same settings and no live particles.
        /// </summary>
        public Emitter DeepCopy()
        {
            Emitter copy = (Emitter)MemberwiseClone();
            copy.particles = null;
            copy.activeParticlesCount = 0;
            return copy;
        }

        /// <summary>
        /// Loads the particle texture.
        /// </summary>
        public void LoadContent(ContentManager content)
        {
            particleTexture = content.Load<Texture2D>(ParticleTextureAssetName);
        }

        /// <summary>
        /// Releases <see cref="ReleaseQuantity"/> particles at the given position (display units), within the budget.
        /// </summary>
        public void Trigger(Vector2 position)
        {
            if (particles == null)
            {
                particles = new Particle[Math.Max(Budget, 0)];
            }
            for (int i = 0; i < ReleaseQuantity && activeParticlesCount < particles.Length; i++)
            {
                Vector2 offset;
                Vector2 direction;
                GenerateOffsetAndDirection(out offset, out direction);
                float speed = MathHelper.Lerp(MinimumSpeed, MaximumSpeed, (float)random.NextDouble());

                Particle particle = new Particle();
                particle.Position = position + offset;
                particle.Velocity = direction * speed;
                particles[activeParticlesCount++] = particle;
            }
        }

        /// <summary>
        /// Ages the live particles, retires those past their term and moves the rest.
        /// </summary>
        /// <param name="seconds">Elapsed time in seconds.</param>
        public void Update(float seconds)
        {
            float damping = Math.Max(0f, 1f - Drag * seconds);
            int i = 0;
            while (i < activeParticlesCount)
            {
                particles[i].Age += seconds;
                if (particles[i].Age >= Term)
                {
                    particles[i] = particles[--activeParticlesCount];
                    continue;
                }
                particles[i].Velocity = (particles[i].Velocity + Gravity * seconds) * damping;
                particles[i].Position += particles[i].Velocity * seconds;
                i++;
            }
        }

        /// <summary>
        /// Where, relative to the trigger position, a new particle starts, and its unit direction.
        /// The base emitter releases from the point itself in any direction.
        /// </summary>
        protected virtual void GenerateOffsetAndDirection(out Vector2 offset, out Vector2 direction)
        {
            offset = Vector2.Zero;
            float angle = (float)(random.NextDouble() * MathHelper.TwoPi);
            direction = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }
        #endregion
    }
}
