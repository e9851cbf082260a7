using Microsoft.Xna.Framework;

namespace MotoEngine.Utils
{
    /// <summary>
    /// Converts between display units (pixels) and simulation units (metres).
    /// </summary>
    public static class ConvertUnits
    {
        #region Fields
        private static float displayUnitsToSimUnitsRatio = 24f;
        #endregion Fields

        #region Methods
        /// <summary>
        /// Sets how many display units (pixels) make one simulation unit (metre).
        /// </summary>
        public static void SetDisplayUnitToSimUnitRatio(float displayUnitsPerSimUnit)
        {
            displayUnitsToSimUnitsRatio = displayUnitsPerSimUnit;
        }

        /// <summary>
        /// Converts a length in simulation units to display units.
        /// </summary>
        public static float ToDisplayUnits(float simUnits)
        {
            return simUnits * displayUnitsToSimUnitsRatio;
        }

        /// <summary>
        /// Converts a vector in simulation units to display units.
        /// </summary>
        public static Vector2 ToDisplayUnits(Vector2 simUnits)
        {
            return simUnits * displayUnitsToSimUnitsRatio;
        }
        #endregion Methods
    }
}
