// Stand-in for Farseer Physics (not served by any package registry): collision shapes of fixtures.

using System;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision.Shapes
{
    /// <summary>
    /// A convex shape in body coordinates.
    /// </summary>
    public abstract class Shape
    {
        /// <summary>Radius: of the circle, or the skin of polygons and edges.</summary>
        public float Radius { get; protected set; }

        /// <summary>Mass, centre of mass and inertia about the body origin for the given density.</summary>
        internal abstract void ComputeMass(float density, out float mass, out Vector2 center, out float inertia);

        /// <summary>World bounds of the shape under the transform.</summary>
        internal abstract void ComputeAABB(ref Transform xf, out Vector2 lower, out Vector2 upper);
    }

    /// <summary>
    /// A circle.
    /// </summary>
    public class CircleShape : Shape
    {
        /// <summary>A circle of the given radius centred at <paramref name="position"/> (body coordinates).</summary>
        public CircleShape(float radius, Vector2 position)
        {
            Radius = radius;
            Position = position;
        }

        /// <summary>Centre in body coordinates.</summary>
        public Vector2 Position { get; private set; }

        internal override void ComputeMass(float density, out float mass, out Vector2 center, out float inertia)
        {
            mass = density * MathHelper.Pi * Radius * Radius;
            center = Position;
            inertia = mass * (0.5f * Radius * Radius + Position.LengthSquared());
        }

        internal override void ComputeAABB(ref Transform xf, out Vector2 lower, out Vector2 upper)
        {
            Vector2 p = xf.Apply(Position);
            lower = new Vector2(p.X - Radius, p.Y - Radius);
            upper = new Vector2(p.X + Radius, p.Y + Radius);
        }
    }

    /// <summary>
    /// A convex polygon; with two vertices it is a segment (see <see cref="EdgeShape"/>).
    /// </summary>
    public class PolygonShape : Shape
    {
        internal Vector2[] vertices;
        internal Vector2[] normals;

        /// <summary>A convex polygon from its outline (either winding) in body coordinates.</summary>
        public PolygonShape(Vertices outline)
        {
            Radius = Settings.PolygonRadius;
            Vertices v = new Vertices(outline);
            if (v.Count > 2)
            {
                v.ForceCounterClockWise();
            }
            Set(v);
        }

        protected PolygonShape()
        {
            Radius = Settings.PolygonRadius;
        }

        protected void Set(Vertices v)
        {
            int n = v.Count;
            vertices = v.ToArray();
            normals = new Vector2[n];
            for (int i = 0; i < n; i++)
            {
                Vector2 edge = vertices[(i + 1) % n] - vertices[i];
                // Outward normal of a positively wound outline (y down: clockwise on screen).
                Vector2 normal = new Vector2(edge.Y, -edge.X);
                if (normal.LengthSquared() > 1e-12f)
                {
                    normal.Normalize();
                }
                normals[i] = normal;
            }
        }

        internal override void ComputeMass(float density, out float mass, out Vector2 center, out float inertia)
        {
            mass = 0;
            center = Vector2.Zero;
            inertia = 0;
            if (vertices.Length < 3)
            {
                center = vertices.Length == 2 ? 0.5f * (vertices[0] + vertices[1]) : Vector2.Zero;
                return;
            }
            Vector2 s = vertices[0];
            float area = 0;
            float I = 0;
            Vector2 c = Vector2.Zero;
            for (int i = 1; i < vertices.Length - 1; i++)
            {
                Vector2 e1 = vertices[i] - s;
                Vector2 e2 = vertices[i + 1] - s;
                float d = MathUtils.Cross(e1, e2);
                float triArea = 0.5f * d;
                area += triArea;
                c += triArea * (e1 + e2) / 3f;
                float intx2 = e1.X * e1.X + e2.X * e1.X + e2.X * e2.X;
                float inty2 = e1.Y * e1.Y + e2.Y * e1.Y + e2.Y * e2.Y;
                I += (0.25f / 3f * d) * (intx2 + inty2);
            }
            mass = density * area;
            c /= area;
            center = c + s;
            // Inertia about s, moved to the centroid, then to the body origin.
            inertia = density * I + mass * (center.LengthSquared() - c.LengthSquared());
        }

        internal override void ComputeAABB(ref Transform xf, out Vector2 lower, out Vector2 upper)
        {
            lower = upper = xf.Apply(vertices[0]);
            for (int i = 1; i < vertices.Length; i++)
            {
                Vector2 p = xf.Apply(vertices[i]);
                lower = Vector2.Min(lower, p);
                upper = Vector2.Max(upper, p);
            }
            Vector2 r = new Vector2(Radius, Radius);
            lower -= r;
            upper += r;
        }
    }

    /// <summary>
    /// A segment between two points (collides on both sides; no mass).
    /// </summary>
    public class EdgeShape : PolygonShape
    {
        /// <summary>A segment from <paramref name="start"/> to <paramref name="end"/> in body coordinates.</summary>
        public EdgeShape(Vector2 start, Vector2 end)
        {
            Vertices v = new Vertices(2);
            v.Add(start);
            v.Add(end);
            Set(v);
        }
    }
}
