// Stand-in for Farseer Physics (not served by any package registry): a rod or spring between two points.

using System;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Joints
{
    /// <summary>
    /// Keeps two anchor points at a distance: rigid, or a spring when <see cref="Frequency"/> is above zero.
    /// </summary>
    public class DistanceJoint : Joint
    {
        #region Fields

        private Vector2 localAnchorA;
        private Vector2 localAnchorB;
        private Vector2 rA;
        private Vector2 rB;
        private Vector2 u;
        private float mass;
        private float gamma;
        private float bias;
        private float impulse;

        #endregion

        #region Constructor

        /// <summary>Joins <paramref name="localAnchorA"/> of A and <paramref name="localAnchorB"/> of B (each body's own coordinates).</summary>
        public DistanceJoint(Body bodyA, Body bodyB, Vector2 localAnchorA, Vector2 localAnchorB) : base(bodyA, bodyB)
        {
            this.localAnchorA = localAnchorA;
            this.localAnchorB = localAnchorB;
            Length = (bodyB.GetWorldPoint(localAnchorB) - bodyA.GetWorldPoint(localAnchorA)).Length();
        }

        #endregion

        #region Properties

        /// <summary>Rest length (m); defaults to the distance at creation.</summary>
        public float Length { get; set; }

        /// <summary>Spring frequency (Hz); 0 makes the joint rigid.</summary>
        public float Frequency { get; set; }

        /// <summary>Damping ratio of the spring (1 = critical).</summary>
        public float DampingRatio { get; set; }

        #endregion

        #region Solver

        internal override void InitVelocityConstraints(float h)
        {
            Body a = BodyA;
            Body b = BodyB;
            rA = a.xf.Rotate(localAnchorA - a.localCenter);
            rB = b.xf.Rotate(localAnchorB - b.localCenter);
            u = b.center + rB - a.center - rA;
            float length = u.Length();
            u = length > Settings.LinearSlop ? u / length : Vector2.Zero;

            float crA = MathUtils.Cross(rA, u);
            float crB = MathUtils.Cross(rB, u);
            float invMass = a.invMass + a.invI * crA * crA + b.invMass + b.invI * crB * crB;
            mass = invMass != 0 ? 1 / invMass : 0;

            float c = length - Length;
            if (Frequency > 0)
            {
                gamma = Soften(mass, Frequency, DampingRatio, c, h, out bias);
                invMass += gamma;
                mass = invMass != 0 ? 1 / invMass : 0;
            }
            else
            {
                gamma = 0;
                bias = Settings.Baumgarte / h * c;
            }

            Vector2 p = impulse * u;
            a.ApplyImpulse(-p, -MathUtils.Cross(rA, p));
            b.ApplyImpulse(p, MathUtils.Cross(rB, p));
        }

        internal override void SolveVelocityConstraints(float h)
        {
            Body a = BodyA;
            Body b = BodyB;
            Vector2 vpA = a.velocity + MathUtils.Cross(a.angularVelocity, rA);
            Vector2 vpB = b.velocity + MathUtils.Cross(b.angularVelocity, rB);
            float cdot = Vector2.Dot(u, vpB - vpA);
            float lambda = -mass * (cdot + bias + gamma * impulse);
            impulse += lambda;
            Vector2 p = lambda * u;
            a.ApplyImpulse(-p, -MathUtils.Cross(rA, p));
            b.ApplyImpulse(p, MathUtils.Cross(rB, p));
        }

        internal override void FinishStep(float h)
        {
            ReactionForce = Math.Abs(impulse) / h;
        }

        #endregion
    }
}
