// Stand-in for the Mercury Particle Engine (not served by any package registry): an emitter that releases
// particles from random points along a line centred on the trigger position.
using System;
using Microsoft.Xna.Framework;

namespace ProjectMercury.Emitters
{
    /// <summary>
    /// Releases particles along a line of <see cref="Length"/> at <see cref="Angle"/>, in any direction.
    /// </summary>
    public class LineEmitter : Emitter
    {
        #region Properties
        /// <summary>Length of the line in display units.</summary>
        public float Length { get; set; }

        /// <summary>Orientation of the line in radians (0 = along +X).</summary>
        public float Angle { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Releases from a random point on the line, in any direction.
        /// </summary>
        protected override void GenerateOffsetAndDirection(out Vector2 offset, out Vector2 direction)
        {
            base.GenerateOffsetAndDirection(out offset, out direction);
            float along = ((float)random.NextDouble() - 0.5f) * Length;
            offset = new Vector2((float)Math.Cos(Angle), (float)Math.Sin(Angle)) * along;
        }
        #endregion
    }
}
