// Stand-in for Farseer Physics (not served by any package registry): splits concave polygons into convex pieces.

using System.Collections.Generic;
using FarseerPhysics.Common.PolygonManipulation;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common
{
    /// <summary>
    /// Polygon decomposition, reached as <c>Decomposition.BayazitDecomposer</c> from code that imports FarseerPhysics.Common.
    /// </summary>
    public static class Decomposition
    {
        /// <summary>
        /// Convex partition of a simple polygon (ear-clipping triangulation, then merging neighbours while convex).
        /// </summary>
        public static class BayazitDecomposer
        {
            /// <summary>Convex pieces of a simple polygon of either winding; fewer than three points come back as they are.</summary>
            public static List<Vertices> ConvexPartition(Vertices vertices)
            {
                List<Vertices> result = new List<Vertices>();
                if (vertices.Count < 3)
                {
                    result.Add(new Vertices(vertices));
                    return result;
                }
                // A convex outline is returned whole, with any number of vertices, whereas
                // Farseer's own decomposer splits pieces that have more than
                // Settings.MaxPolygonVertices.
                Vertices outline = SimplifyTools.CollinearSimplify(vertices);
                outline.ForceCounterClockWise();
                if (IsConvex(outline))
                {
                    result.Add(outline);
                    return result;
                }

                // Ear clipping.
                List<Vertices> pieces = new List<Vertices>();
                // The stub clips ears instead of splitting at reflex vertices as the library does,
                // so the same polygon can come back as differently shaped pieces.
                List<Vector2> remaining = new List<Vector2>(outline);
                int guard = remaining.Count * remaining.Count;
                while (remaining.Count > 3 && guard-- > 0)
                {
                    int n = remaining.Count;
                    bool clipped = false;
                    for (int i = 0; i < n; i++)
                    {
                        Vector2 prev = remaining[(i + n - 1) % n];
                        Vector2 cur = remaining[i];
                        Vector2 next = remaining[(i + 1) % n];
                        if (MathUtils.Cross(cur - prev, next - cur) <= 0 || AnyInside(remaining, prev, cur, next))
                        {
                            continue;
                        }
                        pieces.Add(new Vertices(new[] { prev, cur, next }));
                        remaining.RemoveAt(i);
                        clipped = true;
                        break;
                    }
                    if (!clipped)
                    {
                        break;
                    }
                }
                pieces.Add(new Vertices(remaining));

                // Merge neighbours that share an edge while the union stays convex.
                bool merged = true;
                // Merging has no vertex cap, so a piece can grow beyond
                // Settings.MaxPolygonVertices, a limit the library keeps.
                while (merged)
                {
                    merged = false;
                    for (int i = 0; i < pieces.Count && !merged; i++)
                    {
                        for (int j = i + 1; j < pieces.Count && !merged; j++)
                        {
                            Vertices union = Merge(pieces[i], pieces[j]);
                            if (union != null && IsConvex(union))
                            {
                                pieces[i] = union;
                                pieces.RemoveAt(j);
                                merged = true;
                            }
                        }
                    }
                }
                return pieces;
            }

            private static bool IsConvex(Vertices v)
            {
                for (int i = 0; i < v.Count; i++)
                {
                    Vector2 prev = v[(i + v.Count - 1) % v.Count];
                    Vector2 next = v[(i + 1) % v.Count];
                    if (MathUtils.Cross(v[i] - prev, next - v[i]) < -1e-6f)
                    {
                        return false;
                    }
                }
                return true;
            }

            private static bool AnyInside(List<Vector2> points, Vector2 a, Vector2 b, Vector2 c)
            {
                foreach (Vector2 p in points)
                {
                    if (p == a || p == b || p == c)
                    {
                        continue;
                    }
                    if (MathUtils.Cross(b - a, p - a) >= 0 && MathUtils.Cross(c - b, p - b) >= 0 && MathUtils.Cross(a - c, p - c) >= 0)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>The union of two counter-clockwise pieces sharing an edge, or null.</summary>
            private static Vertices Merge(Vertices a, Vertices b)
            {
                for (int i = 0; i < a.Count; i++)
                {
                    Vector2 p = a[i];
                    Vector2 q = a[(i + 1) % a.Count];
                    for (int j = 0; j < b.Count; j++)
                    {
                        if (b[j] != q || b[(j + 1) % b.Count] != p)
                        {
                            continue;
                        }
                        // Walk a from q round to p, then b from p (exclusive) round to q (exclusive).
                        Vertices union = new Vertices(a.Count + b.Count - 2);
                        for (int k = 0; k < a.Count; k++)
                        {
                            union.Add(a[(i + 1 + k) % a.Count]);
                        }
                        for (int k = 2; k < b.Count; k++)
                        {
                            union.Add(b[(j + k) % b.Count]);
                        }
                        return union;
                    }
                }
                return null;
            }
        }
    }
}
