// Stand-in for Farseer Physics (not served by any package registry): narrow-phase collision between shapes.

using System;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision
{
    /// <summary>
    /// Contact manifolds of circles and convex polygons (edges are two-vertex polygons), in world coordinates.
    /// </summary>
    internal static class Narrowphase
    {
        /// <summary>Fills the contact's normal (A to B) and touching points.</summary>
        public static void Collide(Fixture fixtureA, Fixture fixtureB, Contact contact)
        {
            // Results go straight into the contact as a world normal and world points, unlike
            // Farseer, which fills a Manifold of local points with a manifold type and builds
            // world points later through WorldManifold.
            contact.pointCount = 0;
            Shape a = fixtureA.Shape;
            Shape b = fixtureB.Shape;
            Transform xfA = fixtureA.Body.xf;
            Transform xfB = fixtureB.Body.xf;
            CircleShape circleA = a as CircleShape;
            CircleShape circleB = b as CircleShape;
            if (circleA != null && circleB != null)
            {
                CollideCircles(circleA, ref xfA, circleB, ref xfB, contact, false);
            }
            else if (circleB != null)
            {
                // Edges reach this path and the polygon-polygon path as two-vertex polygons, so
                // they collide on both sides and ignore neighbouring edges; Farseer instead sends
                // edges to their own edge routines, which can use the adjacent ghost vertices.
                CollidePolygonCircle((PolygonShape)a, ref xfA, circleB, ref xfB, contact, false);
            }
            else if (circleA != null)
            {
                CollidePolygonCircle((PolygonShape)b, ref xfB, circleA, ref xfA, contact, true);
            }
            else
            {
                CollidePolygons((PolygonShape)a, ref xfA, (PolygonShape)b, ref xfB, contact);
            }
        }

        #region Pairs

        private static void AddPoint(Contact contact, Vector2 onA, Vector2 onB, float separation, int id)
        {
            ContactPoint p = new ContactPoint();
            p.Point = 0.5f * (onA + onB);
            p.Separation = separation;
            p.Id = id;
            contact.points[contact.pointCount++] = p;
        }

        private static void CollideCircles(CircleShape a, ref Transform xfA, CircleShape b, ref Transform xfB, Contact contact, bool flip)
        {
            Vector2 pA = xfA.Apply(a.Position);
            Vector2 pB = xfB.Apply(b.Position);
            Vector2 d = pB - pA;
            float radius = a.Radius + b.Radius;
            float distSq = d.LengthSquared();
            if (distSq > radius * radius)
            {
                return;
            }
            float dist = (float)Math.Sqrt(distSq);
            // Centres that coincide get the normal (0, 1) in this stub, while Farseer's
            // WorldManifold keeps (1, 0) in that case.
            Vector2 n = dist > 1e-6f ? d / dist : new Vector2(0, 1);
            contact.normal = n;
            AddPoint(contact, pA + a.Radius * n, pB - b.Radius * n, dist - radius, 0);
        }

        /// <summary>Polygon (or edge) against circle; <paramref name="flip"/> when the circle is fixture A.</summary>
        private static void CollidePolygonCircle(PolygonShape poly, ref Transform xfP, CircleShape circle, ref Transform xfC, Contact contact, bool flip)
        {
            Vector2 c = xfP.Invert(xfC.Apply(circle.Position));
            float radius = poly.Radius + circle.Radius;
            Vector2[] v = poly.vertices;
            Vector2[] normals = poly.normals;
            int count = v.Length;
            int normalIndex = 0;
            float separation = float.MinValue;
            for (int i = 0; i < count; i++)
            {
                float s = Vector2.Dot(normals[i], c - v[i]);
                if (s > radius)
                {
                    return;
                }
                if (s > separation)
                {
                    separation = s;
                    normalIndex = i;
                }
            }
            Vector2 v1 = v[normalIndex];
            Vector2 v2 = v[(normalIndex + 1) % count];
            Vector2 normal;
            Vector2 onPoly;
            float distance;
            int id;
            float u1 = Vector2.Dot(c - v1, v2 - v1);
            float u2 = Vector2.Dot(c - v2, v1 - v2);
            if (u1 <= 0 && separation > 0)
            {
                if (Vector2.DistanceSquared(c, v1) > radius * radius)
                {
                    return;
                }
                normal = c - v1;
                distance = normal.Length();
                normal = distance > 1e-6f ? normal / distance : normals[normalIndex];
                onPoly = v1;
                id = 100 + normalIndex;
            }
            else if (u2 <= 0 && separation > 0)
            {
                int index = (normalIndex + 1) % count;
                if (Vector2.DistanceSquared(c, v2) > radius * radius)
                {
                    return;
                }
                normal = c - v2;
                distance = normal.Length();
                normal = distance > 1e-6f ? normal / distance : normals[normalIndex];
                onPoly = v2;
                id = 100 + index;
            }
            else
            {
                normal = normals[normalIndex];
                distance = separation;
                onPoly = c - distance * normal;
                id = normalIndex;
            }
            Vector2 worldNormal = xfP.Rotate(normal);
            Vector2 pointP = xfP.Apply(onPoly) + poly.Radius * worldNormal;
            Vector2 pointC = xfP.Apply(c) - circle.Radius * worldNormal;
            float sep = distance - radius;
            if (flip)
            {
                contact.normal = -worldNormal;
                AddPoint(contact, pointC, pointP, sep, id);
            }
            else
            {
                contact.normal = worldNormal;
                AddPoint(contact, pointP, pointC, sep, id);
            }
        }

        /// <summary>Largest separation of poly2 from the faces of poly1, and the face.</summary>
        private static float FindMaxSeparation(out int edgeIndex, PolygonShape poly1, ref Transform xf1, PolygonShape poly2, ref Transform xf2)
        {
            float maxSeparation = float.MinValue;
            edgeIndex = 0;
            Vector2[] v1s = poly1.vertices;
            Vector2[] v2s = poly2.vertices;
            for (int i = 0; i < v1s.Length; i++)
            {
                Vector2 n = xf1.Rotate(poly1.normals[i]);
                Vector2 v1 = xf1.Apply(v1s[i]);
                float si = float.MaxValue;
                for (int j = 0; j < v2s.Length; j++)
                {
                    float sij = Vector2.Dot(n, xf2.Apply(v2s[j]) - v1);
                    if (sij < si)
                    {
                        si = sij;
                    }
                }
                if (si > maxSeparation)
                {
                    maxSeparation = si;
                    edgeIndex = i;
                }
            }
            return maxSeparation;
        }

        private static void CollidePolygons(PolygonShape polyA, ref Transform xfA, PolygonShape polyB, ref Transform xfB, Contact contact)
        {
            float totalRadius = polyA.Radius + polyB.Radius;
            float separationA = FindMaxSeparation(out int edgeA, polyA, ref xfA, polyB, ref xfB);
            if (separationA > totalRadius)
            {
                return;
            }
            float separationB = FindMaxSeparation(out int edgeB, polyB, ref xfB, polyA, ref xfA);
            if (separationB > totalRadius)
            {
                return;
            }

            PolygonShape poly1, poly2;
            Transform xf1, xf2;
            int edge1;
            bool flip;
            if (separationB > separationA + 0.1f * Settings.LinearSlop)
            {
                poly1 = polyB; poly2 = polyA; xf1 = xfB; xf2 = xfA; edge1 = edgeB; flip = true;
            }
            else
            {
                poly1 = polyA; poly2 = polyB; xf1 = xfA; xf2 = xfB; edge1 = edgeA; flip = false;
            }

            // Incident edge: the face of poly2 most anti-parallel to the reference normal.
            Vector2 refNormal = xf1.Rotate(poly1.normals[edge1]);
            int incident = 0;
            float minDot = float.MaxValue;
            for (int i = 0; i < poly2.normals.Length; i++)
            {
                float dot = Vector2.Dot(refNormal, xf2.Rotate(poly2.normals[i]));
                if (dot < minDot)
                {
                    minDot = dot;
                    incident = i;
                }
            }
            int i1 = incident;
            int i2 = (incident + 1) % poly2.vertices.Length;
            Vector2 c0 = xf2.Apply(poly2.vertices[i1]);
            Vector2 c1 = xf2.Apply(poly2.vertices[i2]);
            int id0 = i1, id1 = i2;

            int count1 = poly1.vertices.Length;
            Vector2 v11 = xf1.Apply(poly1.vertices[edge1]);
            Vector2 v12 = xf1.Apply(poly1.vertices[(edge1 + 1) % count1]);
            Vector2 tangent = v12 - v11;
            tangent.Normalize();
            Vector2 normal = new Vector2(tangent.Y, -tangent.X);
            float frontOffset = Vector2.Dot(normal, v11);
            float sideOffset1 = -Vector2.Dot(tangent, v11) + totalRadius;
            float sideOffset2 = Vector2.Dot(tangent, v12) + totalRadius;

            if (!Clip(ref c0, ref c1, ref id0, ref id1, -tangent, sideOffset1, 1000))
            {
                return;
            }
            if (!Clip(ref c0, ref c1, ref id0, ref id1, tangent, sideOffset2, 2000))
            {
                return;
            }

            contact.normal = flip ? -normal : normal;
            Vector2[] clipped = { c0, c1 };
            int[] ids = { id0, id1 };
            for (int i = 0; i < 2; i++)
            {
                float separation = Vector2.Dot(normal, clipped[i]) - frontOffset;
                if (separation > totalRadius)
                {
                    continue;
                }
                Vector2 on1 = clipped[i] + (poly1.Radius - separation) * normal;
                Vector2 on2 = clipped[i] - poly2.Radius * normal;
                // Ids here are plain integers built from index offsets, while Farseer's ContactID
                // packs a ContactFeature of indices and feature types, so these ids do not match
                // Farseer's.
                int id = ids[i] + 10 * edge1 + (flip ? 100000 : 0);
                if (flip)
                {
                    AddPoint(contact, on2, on1, separation - totalRadius, id);
                }
                else
                {
                    AddPoint(contact, on1, on2, separation - totalRadius, id);
                }
            }
        }

        /// <summary>Clips the segment c0-c1 to the half plane dot(n, p) &lt;= offset; false when nothing is left.</summary>
        private static bool Clip(ref Vector2 c0, ref Vector2 c1, ref int id0, ref int id1, Vector2 n, float offset, int clipId)
        {
            float d0 = Vector2.Dot(n, c0) - offset;
            float d1 = Vector2.Dot(n, c1) - offset;
            if (d0 > 0 && d1 > 0)
            {
                return false;
            }
            if (d0 > 0)
            {
                c0 = c0 + d0 / (d0 - d1) * (c1 - c0);
                id0 = clipId + id1;
            }
            else if (d1 > 0)
            {
                c1 = c0 + d0 / (d0 - d1) * (c1 - c0);
                id1 = clipId + id0;
            }
            return true;
        }

        #endregion
    }
}
