// Stand-in for Farseer Physics (not served by any package registry): a list of polygon vertices.

using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common
{
    /// <summary>
    /// A polygon outline (or a segment when it holds two points).
    /// </summary>
    public class Vertices : List<Vector2>
    {
        #region Constructors

        /// <summary>An empty outline.</summary>
        public Vertices()
        {
        }

        /// <summary>An empty outline with room for <paramref name="capacity"/> points.</summary>
        public Vertices(int capacity) : base(capacity)
        {
        }

        /// <summary>An outline holding the given points.</summary>
        public Vertices(IEnumerable<Vector2> vertices) : base(vertices)
        {
        }

        #endregion

        #region Geometry

        /// <summary>
        /// Signed area: positive when the points turn clockwise on screen (counter-clockwise in y-up maths).
        /// </summary>
        public float GetSignedArea()
        {
            float area = 0;
            for (int i = 0; i < Count; i++)
            {
                Vector2 a = this[i];
                Vector2 b = this[(i + 1) % Count];
                area += a.X * b.Y - a.Y * b.X;
            }
            return area * 0.5f;
        }

        /// <summary>Makes the winding positive (see <see cref="GetSignedArea"/>).</summary>
        public void ForceCounterClockWise()
        {
            if (GetSignedArea() < 0)
            {
                Reverse();
            }
        }

        #endregion
    }
}
