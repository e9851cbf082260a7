// Stand-in for Farseer Physics (not served by any package registry): helpers that create bodies.

using System.Collections.Generic;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Factories
{
    /// <summary>
    /// Creates bodies.
    /// </summary>
    public static class BodyFactory
    {
        /// <summary>One body with a fixture per convex piece (a two-point piece becomes a segment).</summary>
        public static Body CreateCompoundPolygon(World world, List<Vertices> list, float density, BodyType type)
        {
            Body body = new Body(world);
            foreach (Vertices piece in list)
            {
                if (piece.Count >= 2)
                {
                    FixtureFactory.AttachPolygon(piece, density, body);
                }
            }
            body.BodyType = type;
            return body;
        }
    }
}
