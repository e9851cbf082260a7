// Stand-in for Farseer Physics (not served by any package registry): a pin joint with angle limits.

using System;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Joints
{
    /// <summary>
    /// Holds a point of body A and a point of body B together; the bodies turn about it, optionally within limits.
    /// </summary>
    public class RevoluteJoint : Joint
    {
        #region Fields

        private Vector2 localAnchorA;
        private Vector2 localAnchorB;
        private Vector2 rA;
        private Vector2 rB;
        private float k11, k12, k22;
        private Vector2 bias;
        private Vector2 impulse;
        private float lowerImpulse;
        private float upperImpulse;
        private float axialMass;

        #endregion

        #region Constructor

        /// <summary>
        /// Joins the point <paramref name="anchorB"/> of body B (its own coordinates) with the same world point taken on A.
        /// The reference angle is the relative angle now.
        /// </summary>
        public RevoluteJoint(Body bodyA, Body bodyB, Vector2 anchorB) : base(bodyA, bodyB)
        {
            localAnchorB = anchorB;
            localAnchorA = bodyA.GetLocalPoint(bodyB.GetWorldPoint(anchorB));
            ReferenceAngle = bodyB.Rotation - bodyA.Rotation;
        }

        #endregion

        #region Properties

        /// <summary>Lowest allowed <see cref="JointAngle"/> (radians).</summary>
        public float LowerLimit { get; set; }

        /// <summary>Highest allowed <see cref="JointAngle"/> (radians).</summary>
        public float UpperLimit { get; set; }

        /// <summary>Whether the angle limits act.</summary>
        public bool LimitEnabled { get; set; }

        /// <summary>Relative angle of B to A at creation.</summary>
        public float ReferenceAngle { get; set; }

        /// <summary>Angle of B relative to A, less the reference angle.</summary>
        public float JointAngle
        {
            get { return BodyB.angle - BodyA.angle - ReferenceAngle; }
        }

        #endregion

        #region Solver

        internal override void InitVelocityConstraints(float h)
        {
            Body a = BodyA;
            Body b = BodyB;
            rA = a.xf.Rotate(localAnchorA - a.localCenter);
            rB = b.xf.Rotate(localAnchorB - b.localCenter);
            float mA = a.invMass, mB = b.invMass, iA = a.invI, iB = b.invI;

            k11 = mA + mB + iA * rA.Y * rA.Y + iB * rB.Y * rB.Y;
            k12 = -iA * rA.X * rA.Y - iB * rB.X * rB.Y;
            k22 = mA + mB + iA * rA.X * rA.X + iB * rB.X * rB.X;
            axialMass = iA + iB > 0 ? 1 / (iA + iB) : 0;

            Vector2 c = (b.center + rB) - (a.center + rA);
            bias = Settings.Baumgarte / h * c;

            if (!LimitEnabled)
            {
                lowerImpulse = upperImpulse = 0;
            }

            // Warm start with the last impulses.
            float angular = lowerImpulse - upperImpulse;
            a.ApplyImpulse(-impulse, -(MathUtils.Cross(rA, impulse) + angular));
            b.ApplyImpulse(impulse, MathUtils.Cross(rB, impulse) + angular);
        }

        internal override void SolveVelocityConstraints(float h)
        {
            Body a = BodyA;
            Body b = BodyB;
            float iA = a.invI, iB = b.invI;

            if (LimitEnabled && axialMass > 0)
            {
                float angle = JointAngle;
                // Lower limit.
                {
                    float c = angle - LowerLimit;
                    float cdot = b.angularVelocity - a.angularVelocity;
                    float bias = c > 0 ? c / h : Settings.Baumgarte / h * c;
                    float lambda = -axialMass * (cdot + bias);
                    float old = lowerImpulse;
                    lowerImpulse = Math.Max(old + lambda, 0);
                    lambda = lowerImpulse - old;
                    a.angularVelocity -= iA * lambda;
                    b.angularVelocity += iB * lambda;
                }
                // Upper limit.
                {
                    float c = UpperLimit - angle;
                    float cdot = a.angularVelocity - b.angularVelocity;
                    float bias = c > 0 ? c / h : Settings.Baumgarte / h * c;
                    float lambda = -axialMass * (cdot + bias);
                    float old = upperImpulse;
                    upperImpulse = Math.Max(old + lambda, 0);
                    lambda = upperImpulse - old;
                    a.angularVelocity += iA * lambda;
                    b.angularVelocity -= iB * lambda;
                }
            }

            Vector2 cdotP = b.velocity + MathUtils.Cross(b.angularVelocity, rB) - a.velocity - MathUtils.Cross(a.angularVelocity, rA);
            Vector2 rhs = -(cdotP + bias);
            float det = k11 * k22 - k12 * k12;
            if (det != 0)
            {
                det = 1 / det;
            }
            Vector2 p = new Vector2(det * (k22 * rhs.X - k12 * rhs.Y), det * (k11 * rhs.Y - k12 * rhs.X));
            impulse += p;
            a.ApplyImpulse(-p, -MathUtils.Cross(rA, p));
            b.ApplyImpulse(p, MathUtils.Cross(rB, p));
        }

        internal override void FinishStep(float h)
        {
            ReactionForce = impulse.Length() / h;
        }

        #endregion
    }
}
