// Stand-in for Farseer Physics (not served by any package registry): fixtures, collision categories and the
// collision event delegates.

using System;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// Collision categories: a fixture is in some categories and collides with others.
    /// </summary>
    [Flags]
    public enum Category
    {
        None = 0,
        All = int.MaxValue,
        Cat1 = 1,
        Cat2 = 1 << 1,
        Cat3 = 1 << 2,
        Cat4 = 1 << 3,
        Cat5 = 1 << 4,
        Cat6 = 1 << 5,
        Cat7 = 1 << 6,
        Cat8 = 1 << 7,
        Cat9 = 1 << 8,
        Cat10 = 1 << 9,
        Cat11 = 1 << 10,
        Cat12 = 1 << 11,
        Cat13 = 1 << 12,
        Cat14 = 1 << 13,
        Cat15 = 1 << 14,
        Cat16 = 1 << 15,
        Cat17 = 1 << 16,
        Cat18 = 1 << 17,
        Cat19 = 1 << 18,
        Cat20 = 1 << 19,
        Cat21 = 1 << 20,
        Cat22 = 1 << 21,
        Cat23 = 1 << 22,
        Cat24 = 1 << 23,
        Cat25 = 1 << 24,
        Cat26 = 1 << 25,
        Cat27 = 1 << 26,
        Cat28 = 1 << 27,
        Cat29 = 1 << 28,
        Cat30 = 1 << 29,
        Cat31 = 1 << 30
    }

    /// <summary>
    /// Raised when two fixtures begin to touch: the body's own fixture, the other fixture, the contact.
    /// Returning false lets them pass through each other until they separate.
    /// </summary>
    public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

    /// <summary>
    /// Raised when two fixtures stop touching: the body's own fixture, then the other.
    /// </summary>
    public delegate void OnSeparationEventHandler(Fixture fixtureA, Fixture fixtureB);

    /// <summary>
    /// A shape attached to a body, with its material and collision filter.
    /// </summary>
    public class Fixture
    {
        #region Fields

        private float density;

        /// <summary>World bounds at the last collision pass.</summary>
        internal Vector2 aabbLower;
        internal Vector2 aabbUpper;

        /// <summary>Number unique in the world (orders contact pairs).</summary>
        internal int id;

        #endregion

        #region Constructor

        internal Fixture(Body body, Shape shape, float density)
        {
            Body = body;
            Shape = shape;
            id = body.World.NextFixtureId();
            this.density = density;
            CollisionCategories = Category.Cat1;
            CollidesWith = Category.All;
            Friction = 0.2f;
        }

        #endregion

        #region Properties

        /// <summary>The body the fixture is attached to.</summary>
        public Body Body { get; private set; }

        /// <summary>The shape in body coordinates.</summary>
        public Shape Shape { get; private set; }

        /// <summary>Categories this fixture is in (default Cat1).</summary>
        public Category CollisionCategories { get; set; }

        /// <summary>Categories this fixture collides with (default All).</summary>
        public Category CollidesWith { get; set; }

        /// <summary>Free slot for the game.</summary>
        public object UserData { get; set; }

        /// <summary>Friction coefficient (default 0.2); mixed with the other fixture's as sqrt(a * b).</summary>
        public float Friction { get; set; }

        /// <summary>Density (kg/m²); the body's mass is recomputed when it changes.</summary>
        public float Density
        {
            get { return density; }
            set
            {
                density = value;
                Body.ResetMassData();
            }
        }

        #endregion

        #region Internals

        internal void UpdateAABB(ref Transform xf)
        {
            Shape.ComputeAABB(ref xf, out aabbLower, out aabbUpper);
        }

        /// <summary>Whether the two fixtures' filters let them collide.</summary>
        internal bool ShouldCollide(Fixture other)
        {
            return (CollisionCategories & other.CollidesWith) != 0 && (other.CollisionCategories & CollidesWith) != 0;
        }

        #endregion
    }
}
