// Stand-in for Farseer Physics (not served by any package registry): a contact between two fixtures.

using System;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Contacts
{
    /// <summary>
    /// A touching point of a contact, with its solver state.
    /// </summary>
    internal struct ContactPoint
    {
        public Vector2 Point;
        public float Separation;
        public int Id;
        public Vector2 RA;
        public Vector2 RB;
        public float NormalImpulse;
        public float TangentImpulse;
        public float NormalMass;
        public float TangentMass;
        public float Bias;
    }

    /// <summary>
    /// Two fixtures whose bounds overlap; touching when their shapes meet.
    /// </summary>
    public class Contact
    {
        #region Fields

        internal ContactPoint[] points = new ContactPoint[2];
        internal int pointCount;
        internal Vector2 normal;
        internal bool touching;
        internal bool visited;
        internal float friction;

        #endregion

        #region Constructor

        internal Contact(Fixture fixtureA, Fixture fixtureB)
        {
            FixtureA = fixtureA;
            FixtureB = fixtureB;
            Enabled = true;
            friction = (float)Math.Sqrt(fixtureA.Friction * fixtureB.Friction);
        }

        #endregion

        #region Properties

        /// <summary>First fixture.</summary>
        public Fixture FixtureA { get; private set; }

        /// <summary>Second fixture.</summary>
        public Fixture FixtureB { get; private set; }

        /// <summary>False: the fixtures pass through each other (until they stop touching).</summary>
        public bool Enabled { get; set; }

        #endregion

        #region Internals

        /// <summary>Recomputes the manifold; keeps the impulses of points with the same feature for warm starting.</summary>
        internal void Update()
        {
            friction = (float)Math.Sqrt(FixtureA.Friction * FixtureB.Friction);
            ContactPoint[] old = points;
            int oldCount = pointCount;
            points = new ContactPoint[2];
            FarseerPhysics.Collision.Narrowphase.Collide(FixtureA, FixtureB, this);
            for (int i = 0; i < pointCount; i++)
            {
                for (int j = 0; j < oldCount; j++)
                {
                    if (old[j].Id == points[i].Id)
                    {
                        points[i].NormalImpulse = old[j].NormalImpulse;
                        points[i].TangentImpulse = old[j].TangentImpulse;
                    }
                }
            }
        }

        #endregion
    }
}
