// Stand-in for the Mercury Particle Engine (not served by any package registry): an emitter that releases
// particles within a cone around a direction the game sets every frame.
using System;
using Microsoft.Xna.Framework;

namespace ProjectMercury.Emitters
{
    /// <summary>
    /// Releases particles from a point within <see cref="ConeAngle"/> around <see cref="Direction"/>.
    /// </summary>
    public class ConeEmitter : Emitter
    {
        #region Properties
        /// <summary>Direction of the cone's axis in radians (0 = +X, Pi/2 = +Y, which is down on screen).</summary>
        public float Direction { get; set; }

        /// <summary>Full opening angle of the cone in radians.</summary>
        public float ConeAngle { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Releases from the point itself, in a direction within the cone.
        /// </summary>
        protected override void GenerateOffsetAndDirection(out Vector2 offset, out Vector2 direction)
        {
            offset = Vector2.Zero;
            float angle = Direction + ((float)random.NextDouble() - 0.5f) * ConeAngle;
            direction = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }
        #endregion
    }
}
