// Stand-in for the Mercury Particle Engine (not served by any package registry): a live particle of an emitter.
using Microsoft.Xna.Framework;

namespace ProjectMercury
{
    /// <summary>
    /// One live particle: where it is, how it moves and how long it has lived.
    /// </summary>
    public struct Particle
    {
        /// <summary>Position in display units.</summary>
        public Vector2 Position;

        /// <summary>Velocity in display units per second.</summary>
        public Vector2 Velocity;

        /// <summary>Seconds since the particle was released.</summary>
        public float Age;
    }
}
