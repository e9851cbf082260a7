// Stand-in for Farseer Physics (not served by any package registry): helpers that attach fixtures to bodies.

using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Factories
{
    /// <summary>
    /// Attaches shapes to bodies.
    /// </summary>
    public static class FixtureFactory
    {
        /// <summary>Attaches a segment (body coordinates).</summary>
        public static Fixture AttachEdge(Vector2 start, Vector2 end, Body body)
        {
            return body.CreateFixture(new EdgeShape(start, end), 0);
        }

        /// <summary>Attaches a circle centred on the body origin.</summary>
        public static Fixture AttachCircle(float radius, float density, Body body)
        {
            return AttachCircle(radius, density, body, Vector2.Zero);
        }

        /// <summary>Attaches a circle centred at <paramref name="offset"/> (body coordinates).</summary>
        public static Fixture AttachCircle(float radius, float density, Body body, Vector2 offset)
        {
            return body.CreateFixture(new CircleShape(radius, offset), density);
        }

        /// <summary>Attaches a convex polygon (body coordinates); two points make a segment.</summary>
        public static Fixture AttachPolygon(Vertices vertices, float density, Body body)
        {
            if (vertices.Count == 2)
            {
                return body.CreateFixture(new EdgeShape(vertices[0], vertices[1]), density);
            }
            return body.CreateFixture(new PolygonShape(vertices), density);
        }
    }
}
