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

        /// <summary>Area of the outline.</summary>
        public float GetArea()
        {
            float area = GetSignedArea();
            return area < 0 ? -area : area;
        }

        /// <summary>Centre of area of the outline (the mean of the points for fewer than three).</summary>
        public Vector2 GetCentroid()
        {
            if (Count < 3)
            {
                Vector2 sum = Vector2.Zero;
                foreach (Vector2 v in this)
                {
                    sum += v;
                }
                return Count == 0 ? sum : sum / Count;
            }
            Vector2 c = Vector2.Zero;
            float area = 0;
            Vector2 origin = this[0];
            for (int i = 1; i < Count - 1; i++)
            {
                Vector2 e1 = this[i] - origin;
                Vector2 e2 = this[i + 1] - origin;
                float a = 0.5f * (e1.X * e2.Y - e1.Y * e2.X);
                area += a;
                c += a * (origin + (e1 + e2) / 3f);
            }
            return area == 0 ? origin : c / area;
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
