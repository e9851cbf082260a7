// Stand-in for Farseer Physics (not served by any package registry): a wheel suspension joint.

using System;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Joints
{
    /// <summary>
    /// Wheel suspension: B's anchor stays on the line through A's anchor along the axis (fixed in A), a spring acts
    /// along the axis, and a motor drives the rotation of B relative to A; B turns freely otherwise.
    /// </summary>
    public class LineJoint : Joint
    {
        #region Fields

        private Vector2 localAnchorA;
        private Vector2 localAnchorB;
        private Vector2 localXAxis;
        private Vector2 localYAxis;
        private Vector2 ax, ay;
        private float sAx, sBx, sAy, sBy;
        private float mass;
        private float perpBias;
        private float impulse;
        private float springMass;
        private float springImpulse;
        private float springBias;
        private float gamma;
        private float motorMass;
        private float motorImpulse;

        #endregion

        #region Constructor

        /// <summary>A suspension at the world point <paramref name="anchor"/> along the world direction <paramref name="axis"/>.</summary>
        public LineJoint(Body bodyA, Body bodyB, Vector2 anchor, Vector2 axis) : base(bodyA, bodyB)
        {
            localAnchorA = bodyA.GetLocalPoint(anchor);
            localAnchorB = bodyB.GetLocalPoint(anchor);
            Vector2 n = axis;
            if (n.LengthSquared() > 0)
            {
                n.Normalize();
            }
            localXAxis = bodyA.GetLocalVector(n);
            localYAxis = new Vector2(-localXAxis.Y, localXAxis.X);
        }

        #endregion

        #region Properties

        private float motorSpeed;
        private bool motorEnabled;

        /// <summary>Target speed of B's rotation relative to A (rad/s).</summary>
        public float MotorSpeed
        {
            get { return motorSpeed; }
            set { if (value != motorSpeed) { motorSpeed = value; WakeBodies(); } }
        }

        /// <summary>Largest torque the motor applies (N·m).</summary>
        public float MaxMotorTorque { get; set; }

        /// <summary>Whether the motor acts.</summary>
        public bool MotorEnabled
        {
            get { return motorEnabled; }
            set { if (value != motorEnabled) { motorEnabled = value; WakeBodies(); } }
        }

        /// <summary>Spring frequency along the axis (Hz); 0 makes the axis rigid.</summary>
        public float Frequency { get; set; }

        /// <summary>Damping ratio of the spring.</summary>
        public float DampingRatio { get; set; }

        #endregion

        #region Solver

        internal override void InitVelocityConstraints(float h)
        {
            Body a = BodyA;
            Body b = BodyB;
            float mA = a.invMass, mB = b.invMass, iA = a.invI, iB = b.invI;
            Vector2 rA = a.xf.Rotate(localAnchorA - a.localCenter);
            Vector2 rB = b.xf.Rotate(localAnchorB - b.localCenter);
            Vector2 d = b.center + rB - a.center - rA;

            // Point on the line.
            ay = a.xf.Rotate(localYAxis);
            sAy = MathUtils.Cross(d + rA, ay);
            sBy = MathUtils.Cross(rB, ay);
            float k = mA + mB + iA * sAy * sAy + iB * sBy * sBy;
            mass = k > 0 ? 1 / k : 0;
            perpBias = Settings.Baumgarte / h * Vector2.Dot(d, ay);

            // Spring along the axis.
            ax = a.xf.Rotate(localXAxis);
            sAx = MathUtils.Cross(d + rA, ax);
            sBx = MathUtils.Cross(rB, ax);
            float invMass = mA + mB + iA * sAx * sAx + iB * sBx * sBx;
            springMass = 0;
            springBias = 0;
            gamma = 0;
            if (Frequency > 0 && invMass > 0)
            {
                gamma = Soften(1 / invMass, Frequency, DampingRatio, Vector2.Dot(d, ax), h, out springBias);
                springMass = 1 / (invMass + gamma);
            }
            else
            {
                springImpulse = 0;
            }

            motorMass = iA + iB > 0 ? 1 / (iA + iB) : 0;
            if (!MotorEnabled)
            {
                motorImpulse = 0;
            }

            Vector2 p = impulse * ay + springImpulse * ax;
            float lA = impulse * sAy + springImpulse * sAx + motorImpulse;
            float lB = impulse * sBy + springImpulse * sBx + motorImpulse;
            a.ApplyImpulse(-p, -lA);
            b.ApplyImpulse(p, lB);
        }

        internal override void SolveVelocityConstraints(float h)
        {
            Body a = BodyA;
            Body b = BodyB;
            float iA = a.invI, iB = b.invI;

            // Spring.
            if (springMass > 0)
            {
                float cdot = Vector2.Dot(ax, b.velocity - a.velocity) + sBx * b.angularVelocity - sAx * a.angularVelocity;
                float lambda = -springMass * (cdot + springBias + gamma * springImpulse);
                springImpulse += lambda;
                Vector2 p = lambda * ax;
                a.ApplyImpulse(-p, -lambda * sAx);
                b.ApplyImpulse(p, lambda * sBx);
            }

            // Motor.
            if (MotorEnabled && motorMass > 0)
            {
                float cdot = b.angularVelocity - a.angularVelocity - MotorSpeed;
                float lambda = -motorMass * cdot;
                float old = motorImpulse;
                float max = h * MaxMotorTorque;
                motorImpulse = MathHelper.Clamp(old + lambda, -max, max);
                lambda = motorImpulse - old;
                a.angularVelocity -= iA * lambda;
                b.angularVelocity += iB * lambda;
            }

            // Point on the line.
            {
                float cdot = Vector2.Dot(ay, b.velocity - a.velocity) + sBy * b.angularVelocity - sAy * a.angularVelocity;
                float lambda = -mass * (cdot + perpBias);
                impulse += lambda;
                Vector2 p = lambda * ay;
                a.ApplyImpulse(-p, -lambda * sAy);
                b.ApplyImpulse(p, lambda * sBy);
            }
        }

        internal override void FinishStep(float h)
        {
            ReactionForce = (impulse * ay + springImpulse * ax).Length() / h;
        }

        #endregion
    }
}
