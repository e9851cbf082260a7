// Stand-in for the Mercury Particle Engine (not served by any package registry): draws the live particles of an
// effect with a SpriteBatch, colour, opacity and scale going from their start to their end values over each life.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury.Emitters;

namespace ProjectMercury.Renderers
{
    /// <summary>
    /// Draws particle effects with a SpriteBatch, one batch per emitter with the emitter's blend mode.
    /// </summary>
    public class SpriteBatchRenderer
    {
        #region Fields
        private SpriteBatch spriteBatch;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a renderer that draws with the given SpriteBatch (not begun by the caller).
        /// </summary>
        public SpriteBatchRenderer(SpriteBatch spriteBatch)
        {
            this.spriteBatch = spriteBatch;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Draws the live particles of an effect through the given transform (e.g. a camera's view).
        /// </summary>
        public void RenderEffect(ParticleEffect effect, Matrix transform)
        {
            foreach (Emitter emitter in effect.Emitters)
            {
                if (emitter.ActiveParticlesCount == 0 || emitter.ParticleTexture == null)
                {
                    continue;
                }
                BlendState blend = emitter.BlendMode == EmitterBlendMode.Add ? BlendState.Additive : BlendState.AlphaBlend;
                Texture2D texture = emitter.ParticleTexture;
                Vector2 origin = new Vector2(texture.Width / 2f, texture.Height / 2f);

                spriteBatch.Begin(SpriteSortMode.Deferred, blend, null, null, null, null, transform);
                Particle[] particles = emitter.Particles;
                for (int i = 0; i < emitter.ActiveParticlesCount; i++)
                {
                    float life = particles[i].Age / emitter.Term;
                    Color colour = new Color(Vector3.Lerp(emitter.StartColour, emitter.EndColour, life));
                    float opacity = MathHelper.Lerp(emitter.StartOpacity, emitter.EndOpacity, life);
                    float scale = MathHelper.Lerp(emitter.StartScale, emitter.EndScale, life);
                    spriteBatch.Draw(texture, particles[i].Position, null, colour * opacity, 0f, origin, scale,
                        SpriteEffects.None, 0f);
                }
                spriteBatch.End();
            }
        }
        #endregion
    }
}
