// Stand-in for Farseer Physics (not served by any package registry): the velocity solver of contacts.

using System;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Contacts
{
    /// <summary>
    /// Sequential impulses on contact points: non-penetration with a position bias, Coulomb friction.
    /// </summary>
    internal static class ContactSolver
    {
        /// <summary>Prepares the points of a touching contact and applies last step's impulses.</summary>
        public static void Init(Contact c, float h)
        {
            Body a = c.FixtureA.Body;
            Body b = c.FixtureB.Body;
            Vector2 n = c.normal;
            Vector2 t = new Vector2(n.Y, -n.X);
            float mA = a.invMass, mB = b.invMass, iA = a.invI, iB = b.invI;
            for (int i = 0; i < c.pointCount; i++)
            {
                ContactPoint p = c.points[i];
                p.RA = p.Point - a.center;
                p.RB = p.Point - b.center;
                float rnA = MathUtils.Cross(p.RA, n);
                float rnB = MathUtils.Cross(p.RB, n);
                float kn = mA + mB + iA * rnA * rnA + iB * rnB * rnB;
                p.NormalMass = kn > 0 ? 1 / kn : 0;
                float rtA = MathUtils.Cross(p.RA, t);
                float rtB = MathUtils.Cross(p.RB, t);
                float kt = mA + mB + iA * rtA * rtA + iB * rtB * rtB;
                p.TangentMass = kt > 0 ? 1 / kt : 0;

                float penetration = -p.Separation - Settings.LinearSlop;
                // Penetration is pushed out by this bias inside the velocity solve, while the
                // library corrects positions in a separate position pass; restitution is not
                // applied here, unlike the library.
                p.Bias = penetration > 0 ? Settings.Baumgarte / h * penetration : 0;

                Vector2 impulse = p.NormalImpulse * n + p.TangentImpulse * t;
                a.ApplyImpulse(-impulse, -MathUtils.Cross(p.RA, impulse));
                b.ApplyImpulse(impulse, MathUtils.Cross(p.RB, impulse));
                c.points[i] = p;
            }
        }

        /// <summary>One velocity iteration over the points of a contact.</summary>
        public static void Solve(Contact c)
        {
            Body a = c.FixtureA.Body;
            Body b = c.FixtureB.Body;
            Vector2 n = c.normal;
            Vector2 t = new Vector2(n.Y, -n.X);

            // Friction first: it is less important than non-penetration.
            for (int i = 0; i < c.pointCount; i++)
            {
                ContactPoint p = c.points[i];
                Vector2 dv = b.velocity + MathUtils.Cross(b.angularVelocity, p.RB) - a.velocity - MathUtils.Cross(a.angularVelocity, p.RA);
                float lambda = -p.TangentMass * Vector2.Dot(dv, t);
                float max = c.friction * p.NormalImpulse;
                float old = p.TangentImpulse;
                p.TangentImpulse = MathHelper.Clamp(old + lambda, -max, max);
                lambda = p.TangentImpulse - old;
                Vector2 impulse = lambda * t;
                a.ApplyImpulse(-impulse, -MathUtils.Cross(p.RA, impulse));
                b.ApplyImpulse(impulse, MathUtils.Cross(p.RB, impulse));
                c.points[i] = p;
            }

            // Each point gets its normal impulse on its own, whereas the library solves two-point
            // manifolds together with a block solver.
            for (int i = 0; i < c.pointCount; i++)
            {
                ContactPoint p = c.points[i];
                Vector2 dv = b.velocity + MathUtils.Cross(b.angularVelocity, p.RB) - a.velocity - MathUtils.Cross(a.angularVelocity, p.RA);
                float lambda = -p.NormalMass * (Vector2.Dot(dv, n) - p.Bias);
                float old = p.NormalImpulse;
                p.NormalImpulse = Math.Max(old + lambda, 0);
                lambda = p.NormalImpulse - old;
                Vector2 impulse = lambda * n;
                a.ApplyImpulse(-impulse, -MathUtils.Cross(p.RA, impulse));
                b.ApplyImpulse(impulse, MathUtils.Cross(p.RB, impulse));
                c.points[i] = p;
            }
        }
    }
}
