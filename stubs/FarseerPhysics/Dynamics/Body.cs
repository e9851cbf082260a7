// Stand-in for Farseer Physics (not served by any package registry): rigid bodies.

using System;
using System.Collections.Generic;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// How a body moves: not at all, or under gravity and contacts.
    /// </summary>
    public enum BodyType
    {
        Static,
        Dynamic
    }

    /// <summary>
    /// A rigid body: a transform, velocities, mass and the fixtures attached to it.
    /// </summary>
    public class Body
    {
        #region Fields

        internal Transform xf;
        internal float angle;
        /// <summary>World position of the centre of mass.</summary>
        internal Vector2 center;
        internal Vector2 localCenter;
        internal Vector2 velocity;
        internal float angularVelocity;
        internal float mass;
        internal float invMass;
        /// <summary>Rotational inertia about the centre of mass.</summary>
        internal float inertia;
        internal float invI;
        internal float sleepTime;
        internal int islandIndex;
        internal Vector2 aabbLower;
        internal Vector2 aabbUpper;
        internal List<Joint> joints = new List<Joint>();

        private BodyType bodyType;
        private bool awake = true;
        private bool enabled = true;
        private List<Body> ignored;

        #endregion

        #region Constructors

        /// <summary>A static body at the origin without fixtures, added to the world.</summary>
        public Body(World world)
        {
            World = world;
            FixtureList = new List<Fixture>();
            bodyType = BodyType.Static;
            xf = new Transform(Vector2.Zero, 0);
            world.AddBody(this);
        }

        #endregion

        #region Events

        /// <summary>Raised when one of this body's fixtures begins to touch another fixture.</summary>
        public event OnCollisionEventHandler OnCollision;

        /// <summary>Raised when one of this body's fixtures stops touching another fixture.</summary>
        public event OnSeparationEventHandler OnSeparation;

        #endregion

        #region Properties

        /// <summary>The world holding the body.</summary>
        public World World { get; private set; }

        /// <summary>The fixtures attached to the body.</summary>
        public List<Fixture> FixtureList { get; private set; }

        /// <summary>Kept for the callers; continuous collision is done by substepping for every body.</summary>
        public bool IgnoreCCD { get; set; }

        /// <summary>Angular damping (1/s).</summary>
        public float AngularDamping { get; set; }

        /// <summary>World position of the body origin; setting it keeps the rotation.</summary>
        public Vector2 Position
        {
            get { return xf.P; }
            set { SetTransform(value, angle); }
        }

        /// <summary>Rotation in radians; setting it turns the body about its origin.</summary>
        public float Rotation
        {
            get { return angle; }
            set { SetTransform(xf.P, value); }
        }

        /// <summary>Velocity of the centre of mass (m/s).</summary>
        public Vector2 LinearVelocity
        {
            get { return velocity; }
            set
            {
                if (bodyType == BodyType.Static)
                {
                    return;
                }
                if (value.LengthSquared() > 0)
                {
                    Awake = true;
                }
                velocity = value;
            }
        }

        /// <summary>Angular velocity (rad/s).</summary>
        public float AngularVelocity
        {
            get { return angularVelocity; }
            set
            {
                if (bodyType == BodyType.Static)
                {
                    return;
                }
                if (value != 0)
                {
                    Awake = true;
                }
                angularVelocity = value;
            }
        }

        /// <summary>Mass (kg); setting it scales the body's density so the mass is the value, keeping its shape.</summary>
        public float Mass
        {
            get { return mass; }
            set
            {
                if (value <= 0 || bodyType != BodyType.Dynamic)
                {
                    return;
                }
                float scale = mass > 0 ? value / mass : 1;
                mass = value;
                invMass = 1 / value;
                if (inertia > 0)
                {
                    inertia *= scale;
                    invI = 1 / inertia;
                }
            }
        }

        /// <summary>Rotational inertia about the centre of mass; values &lt;= 0 are ignored.</summary>
        public float Inertia
        {
            get { return inertia; }
            set
            {
                if (value <= 0 || bodyType != BodyType.Dynamic)
                {
                    return;
                }
                inertia = value;
                invI = 1 / value;
            }
        }

        /// <summary>Centre of mass in body coordinates; setting it moves the centre of mass, not the body.</summary>
        public Vector2 LocalCenter
        {
            get { return localCenter; }
            set
            {
                if (bodyType != BodyType.Dynamic)
                {
                    return;
                }
                Vector2 oldCenter = center;
                localCenter = value;
                center = xf.Apply(localCenter);
                velocity += MathUtils.Cross(angularVelocity, center - oldCenter);
            }
        }

        /// <summary>Static or dynamic; becoming dynamic computes the mass from the fixtures' density.</summary>
        public BodyType BodyType
        {
            get { return bodyType; }
            set
            {
                if (bodyType == value)
                {
                    return;
                }
                bodyType = value;
                ResetMassData();
                if (bodyType == BodyType.Static)
                {
                    velocity = Vector2.Zero;
                    angularVelocity = 0;
                }
                Awake = true;
                World.ForgetContacts(this);
            }
        }

        /// <summary>Friction of the first fixture; setting it sets every fixture's.</summary>
        public float Friction
        {
            get { return FixtureList.Count > 0 ? FixtureList[0].Friction : 0; }
            set
            {
                foreach (Fixture f in FixtureList)
                {
                    f.Friction = value;
                }
            }
        }

        /// <summary>Categories of the first fixture; setting it sets every fixture's.</summary>
        public Category CollisionCategories
        {
            get { return FixtureList.Count > 0 ? FixtureList[0].CollisionCategories : Category.Cat1; }
            set
            {
                foreach (Fixture f in FixtureList)
                {
                    f.CollisionCategories = value;
                }
            }
        }

        /// <summary>Collision mask of the first fixture; setting it sets every fixture's.</summary>
        public Category CollidesWith
        {
            get { return FixtureList.Count > 0 ? FixtureList[0].CollidesWith : Category.All; }
            set
            {
                foreach (Fixture f in FixtureList)
                {
                    f.CollidesWith = value;
                }
            }
        }

        /// <summary>A disabled body takes no part in the simulation (no contacts, no joints act on it).</summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled == value)
                {
                    return;
                }
                enabled = value;
                if (enabled)
                {
                    Awake = true;
                }
                else
                {
                    World.ForgetContacts(this);
                }
            }
        }

        /// <summary>False while the body sleeps; setting true wakes it (an awake body keeps resting), false puts it to sleep.</summary>
        public bool Awake
        {
            get { return awake; }
            set
            {
                if (value)
                {
                    if (!awake)
                    {
                        sleepTime = 0;
                    }
                    awake = true;
                }
                else
                {
                    awake = false;
                    sleepTime = 0;
                    velocity = Vector2.Zero;
                    angularVelocity = 0;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>Never let this body collide with <paramref name="other"/>.</summary>
        public void IgnoreCollisionWith(Body other)
        {
            if (ignored == null)
            {
                ignored = new List<Body>();
            }
            if (!ignored.Contains(other))
            {
                ignored.Add(other);
            }
            World.ForgetContacts(this, other);
        }

        /// <summary>Moves the body origin to <paramref name="position"/> with the given rotation, and wakes it.</summary>
        public void SetTransform(Vector2 position, float rotation)
        {
            xf = new Transform(position, rotation);
            angle = rotation;
            center = xf.Apply(localCenter);
            Awake = true;
        }

        /// <summary>Applies an angular impulse (changes the angular velocity by impulse / inertia).</summary>
        public void ApplyAngularImpulse(float impulse)
        {
            if (bodyType != BodyType.Dynamic)
            {
                return;
            }
            Awake = true;
            angularVelocity += invI * impulse;
        }

        /// <summary>Applies an impulse at the centre of mass.</summary>
        public void ApplyLinearImpulse(Vector2 impulse)
        {
            if (bodyType != BodyType.Dynamic)
            {
                return;
            }
            Awake = true;
            velocity += invMass * impulse;
        }

        /// <summary>Changes the velocities by a linear impulse at the centre of mass and an angular one; the solvers' step.</summary>
        internal void ApplyImpulse(Vector2 linear, float angular)
        {
            velocity += invMass * linear;
            angularVelocity += invI * angular;
        }

        /// <summary>Body point to world point.</summary>
        public Vector2 GetWorldPoint(Vector2 localPoint)
        {
            return xf.Apply(localPoint);
        }

        /// <summary>World point to body point.</summary>
        public Vector2 GetLocalPoint(Vector2 worldPoint)
        {
            return xf.Invert(worldPoint);
        }

        /// <summary>World vector to body vector.</summary>
        public Vector2 GetLocalVector(Vector2 worldVector)
        {
            return xf.InvRotate(worldVector);
        }

        #endregion

        #region Internals

        internal Fixture CreateFixture(Shape shape, float density)
        {
            Fixture fixture = new Fixture(this, shape, density);
            FixtureList.Add(fixture);
            fixture.UpdateAABB(ref xf);
            ResetMassData();
            return fixture;
        }

        /// <summary>Recomputes mass, centre of mass and inertia from the fixtures.</summary>
        internal void ResetMassData()
        {
            mass = invMass = inertia = invI = 0;
            localCenter = Vector2.Zero;
            if (bodyType != BodyType.Dynamic)
            {
                center = xf.P;
                return;
            }
            Vector2 c = Vector2.Zero;
            float I = 0;
            foreach (Fixture f in FixtureList)
            {
                if (f.Density == 0)
                {
                    continue;
                }
                f.Shape.ComputeMass(f.Density, out float m, out Vector2 fc, out float fi);
                mass += m;
                c += m * fc;
                I += fi;
            }
            if (mass > 0)
            {
                c /= mass;
                inertia = I - mass * c.LengthSquared();
            }
            else
            {
                mass = 1;
                inertia = 1;
            }
            if (inertia <= 0)
            {
                inertia = 1;
            }
            invMass = 1 / mass;
            invI = 1 / inertia;
            localCenter = c;
            center = xf.Apply(localCenter);
        }

        /// <summary>Whether contacts between this body and <paramref name="other"/> are allowed.</summary>
        internal bool ShouldCollide(Body other)
        {
            if (bodyType != BodyType.Dynamic && other.bodyType != BodyType.Dynamic)
            {
                return false;
            }
            if ((ignored != null && ignored.Contains(other)) || (other.ignored != null && other.ignored.Contains(this)))
            {
                return false;
            }
            foreach (Joint j in joints)
            {
                if (!j.CollideConnected && j.Enabled && j.InWorld && (j.BodyA == other || j.BodyB == other))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Updates the transform from the centre of mass and the angle.</summary>
        internal void SynchronizeTransform()
        {
            xf = new Transform(Vector2.Zero, angle);
            xf.P = center - xf.Rotate(localCenter);
        }

        internal bool RaiseOnCollision(Fixture own, Fixture other, Contacts.Contact contact)
        {
            bool result = true;
            if (OnCollision != null)
            {
                foreach (OnCollisionEventHandler handler in OnCollision.GetInvocationList())
                {
                    result = handler(own, other, contact) && result;
                }
            }
            return result;
        }

        internal void RaiseOnSeparation(Fixture own, Fixture other)
        {
            if (OnSeparation != null)
            {
                OnSeparation(own, other);
            }
        }

        #endregion
    }
}
