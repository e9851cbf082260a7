// Stand-in for Farseer Physics (not served by any package registry): a small 2D rigid-body simulation written
// from what the game calls. This file holds the tuning constants of the solver.

namespace FarseerPhysics
{
    /// <summary>
    /// Tuning constants of the simulation.
    /// </summary>
    public static class Settings
    {
        /// <summary>Velocity iterations of the constraint solver per (sub)step.</summary>
        public const int VelocityIterations = 10;

        /// <summary>Allowed overlap (m) before contacts push bodies apart.</summary>
        public const float LinearSlop = 0.005f;

        /// <summary>Fraction of a contact's or joint's position error corrected per (sub)step.</summary>
        public const float Baumgarte = 0.2f;

        /// <summary>Largest distance (m) a body may travel in one substep; faster bodies make the step split.</summary>
        public const float MaxTravelPerSubstep = 0.2f;

        /// <summary>Most substeps per step.</summary>
        public const int MaxSubsteps = 8;

        /// <summary>Skin radius (m) of polygons and edges.</summary>
        public const float PolygonRadius = 0.01f;

        /// <summary>Speed (m/s) below which a body may sleep.</summary>
        public const float LinearSleepTolerance = 0.08f;

        /// <summary>Angular speed (rad/s) below which a body may sleep.</summary>
        public const float AngularSleepTolerance = 0.2f;

        /// <summary>Time (s) an island must rest before it sleeps.</summary>
        public const float TimeToSleep = 0.5f;
    }
}
