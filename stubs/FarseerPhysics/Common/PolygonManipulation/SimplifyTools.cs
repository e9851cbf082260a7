// Stand-in for Farseer Physics (not served by any package registry): outline clean-up before decomposition.

using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common.PolygonManipulation
{
    /// <summary>
    /// Simplifies polygon outlines.
    /// </summary>
    public static class SimplifyTools
    {
        /// <summary>The outline without repeated points and points on a straight line between their neighbours.</summary>
        public static Vertices CollinearSimplify(Vertices vertices)
        {
            if (vertices.Count < 3)
            {
                return new Vertices(vertices);
            }
            Vertices result = new Vertices(vertices.Count);
            for (int i = 0; i < vertices.Count; i++)
            {
                Vector2 prev = vertices[(i + vertices.Count - 1) % vertices.Count];
                Vector2 current = vertices[i];
                Vector2 next = vertices[(i + 1) % vertices.Count];
                float cross = MathUtils.Cross(current - prev, next - current);
                if (cross * cross > 1e-10f * (current - prev).LengthSquared() * (next - current).LengthSquared() && (current - prev).LengthSquared() > 1e-12f)
                {
                    result.Add(current);
                }
            }
            return result;
        }
    }
}
