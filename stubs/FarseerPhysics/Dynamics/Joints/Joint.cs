// Stand-in for Farseer Physics (not served by any package registry): the base of joints.

using System;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// A constraint between two bodies. Only enabled joints that are in a world act.
    /// </summary>
    public abstract class Joint
    {
        #region Constructor

        protected Joint(Body bodyA, Body bodyB)
        {
            BodyA = bodyA;
            BodyB = bodyB;
            Enabled = true;
            Breakpoint = float.MaxValue;
            CollideConnected = false;
        }

        #endregion

        #region Events

        /// <summary>Raised once when the reaction force passes <see cref="Breakpoint"/>: the joint and the force.</summary>
        public event Action<Joint, float> Broke;

        #endregion

        #region Properties

        /// <summary>First body.</summary>
        public Body BodyA { get; private set; }

        /// <summary>Second body.</summary>
        public Body BodyB { get; private set; }

        /// <summary>False: the joint does not act (set when it breaks).</summary>
        public bool Enabled { get; set; }

        /// <summary>Reaction force (N) above which the joint breaks (default float.MaxValue).</summary>
        public float Breakpoint { get; set; }

        /// <summary>Whether the two bodies still collide with each other (default false).</summary>
        public bool CollideConnected { get; set; }

        /// <summary>Free slot for the game.</summary>
        public object UserData { get; set; }

        /// <summary>True while the joint is in a world's joint list.</summary>
        internal bool InWorld { get; set; }

        /// <summary>Reaction force of the last solve (N).</summary>
        internal float ReactionForce { get; set; }

        #endregion

        #region Solver

        /// <summary>Prepares the constraint for a (sub)step of length h and applies the last impulses.</summary>
        internal abstract void InitVelocityConstraints(float h);

        /// <summary>One velocity iteration.</summary>
        internal abstract void SolveVelocityConstraints(float h);

        /// <summary>Records the reaction force of the (sub)step.</summary>
        internal abstract void FinishStep(float h);

        /// <summary>
        /// The softness (gamma) of a spring of the frequency (Hz) and damping ratio acting on the mass over a (sub)step h,
        /// and the bias that pulls the position error c back.
        /// </summary>
        protected static float Soften(float mass, float frequency, float dampingRatio, float c, float h, out float bias)
        {
            float omega = 2 * MathHelper.Pi * frequency;
            float stiffness = mass * omega * omega;
            float gamma = h * (2 * mass * dampingRatio * omega + h * stiffness);
            gamma = gamma > 0 ? 1 / gamma : 0;
            bias = c * h * stiffness * gamma;
            return gamma;
        }

        internal void RaiseBroke(float force)
        {
            if (Broke != null)
            {
                Broke(this, force);
            }
        }

        #endregion

        /// <summary>Wakes both bodies: a change to the joint's drive must reach resting bodies.</summary>
        protected void WakeBodies()
        {
            BodyA.Awake = true;
            BodyB.Awake = true;
        }
    }
}
