// Stand-in for Farseer Physics (not served by any package registry): the world that steps bodies, contacts and joints.

using System;
using System.Collections.Generic;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// Holds bodies and joints and advances them in time.
    /// </summary>
    public class World
    {
        #region Fields

        private Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
        private List<Contact> began = new List<Contact>();
        private List<Contact> ended = new List<Contact>();
        private List<Contact> pendingSeparations = new List<Contact>();
        private List<Joint> solverJoints = new List<Joint>();
        private List<Contact> solverContacts = new List<Contact>();
        private int nextFixtureId;

        #endregion

        #region Constructor

        /// <summary>A world with the given gravity (m/s²).</summary>
        public World(Vector2 gravity)
        {
            Gravity = gravity;
            BodyList = new List<Body>();
            JointList = new List<Joint>();
        }

        #endregion

        #region Properties

        /// <summary>Gravity (m/s²).</summary>
        public Vector2 Gravity { get; set; }

        /// <summary>The bodies.</summary>
        public List<Body> BodyList { get; private set; }

        /// <summary>The joints that act.</summary>
        public List<Joint> JointList { get; private set; }

        #endregion

        #region Methods

        /// <summary>Adds a joint (nothing happens when it is already in the world).</summary>
        public void AddJoint(Joint joint)
        {
            if (joint.InWorld)
            {
                return;
            }
            joint.InWorld = true;
            JointList.Add(joint);
            joint.BodyA.joints.Add(joint);
            joint.BodyB.joints.Add(joint);
            joint.BodyA.Awake = true;
            joint.BodyB.Awake = true;
        }

        /// <summary>Takes a joint out of the world.</summary>
        public void RemoveJoint(Joint joint)
        {
            if (!joint.InWorld)
            {
                return;
            }
            joint.InWorld = false;
            JointList.Remove(joint);
            joint.BodyA.joints.Remove(joint);
            joint.BodyB.joints.Remove(joint);
            joint.BodyA.Awake = true;
            joint.BodyB.Awake = true;
        }

        /// <summary>Advances the world by <paramref name="dt"/> seconds.</summary>
        public void Step(float dt)
        {
            // A dt of zero or less returns here without doing anything. Farseer, like Box2D, still
            // updates contacts and raises their events on such a step and skips only the solving.
            if (dt <= 0)
            {
                return;
            }
            FlushSeparations();

            // Split the step so that no body travels further than a fraction of a wheel per substep.
            float maxSpeed = 0;
            foreach (Body b in BodyList)
            {
                if (b.Enabled && b.Awake && b.BodyType != BodyType.Static)
                {
                    maxSpeed = Math.Max(maxSpeed, b.velocity.Length());
                }
            }
            // Farseer takes one solver step per call and uses a position correction pass and
            // continuous collision against tunnelling. This stub has neither and splits dt into 1
            // to Settings.MaxSubsteps equal substeps by the fastest awake non-static body. For
            // example, 30 m/s over 1/60 s with a limit of 0.1 m per substep gives ceil(5) = 5
            // substeps of 1/300 s each.
            int substeps = (int)Math.Ceiling(maxSpeed * dt / Settings.MaxTravelPerSubstep);
            substeps = Math.Max(1, Math.Min(Settings.MaxSubsteps, substeps));
            float h = dt / substeps;
            for (int i = 0; i < substeps; i++)
            {
                SubStep(h);
            }
            UpdateSleep(dt);
        }

        #endregion

        #region Internals

        internal int NextFixtureId()
        {
            return nextFixtureId++;
        }

        internal void AddBody(Body body)
        {
            BodyList.Add(body);
        }

        /// <summary>Drops every contact of the body (touching ones report their separation).</summary>
        internal void ForgetContacts(Body body)
        {
            RemoveContacts(delegate(Contact c) { return c.FixtureA.Body == body || c.FixtureB.Body == body; });
        }

        /// <summary>Drops the contacts between two bodies.</summary>
        internal void ForgetContacts(Body a, Body b)
        {
            RemoveContacts(delegate(Contact c)
            {
                return (c.FixtureA.Body == a && c.FixtureB.Body == b) || (c.FixtureA.Body == b && c.FixtureB.Body == a);
            });
        }

        private void RemoveContacts(Predicate<Contact> match)
        {
            List<long> keys = new List<long>();
            foreach (KeyValuePair<long, Contact> pair in contacts)
            {
                if (match(pair.Value))
                {
                    keys.Add(pair.Key);
                }
            }
            foreach (long key in keys)
            {
                Contact c = contacts[key];
                contacts.Remove(key);
                if (c.touching)
                {
                    c.touching = false;
                    pendingSeparations.Add(c);
                }
            }
        }

        /// <summary>Raises OnSeparation for contacts dropped outside the contact update.</summary>
        private void FlushSeparations()
        {
            if (pendingSeparations.Count == 0)
            {
                return;
            }
            List<Contact> list = new List<Contact>(pendingSeparations);
            pendingSeparations.Clear();
            foreach (Contact c in list)
            {
                c.FixtureA.Body.RaiseOnSeparation(c.FixtureA, c.FixtureB);
                c.FixtureB.Body.RaiseOnSeparation(c.FixtureB, c.FixtureA);
            }
        }

        private static bool IsMoving(Body b)
        {
            return b.Enabled && b.Awake && b.BodyType == BodyType.Dynamic;
        }

        private static long Key(Fixture a, Fixture b)
        {
            return ((long)a.id << 32) | (uint)b.id;
        }

        /// <summary>Finds overlapping fixtures, updates manifolds and raises the collision events.</summary>
        private void UpdateContacts()
        {
            foreach (Body b in BodyList)
            {
                if (!b.Enabled)
                {
                    continue;
                }
                b.aabbLower = new Vector2(float.MaxValue);
                b.aabbUpper = new Vector2(float.MinValue);
                foreach (Fixture f in b.FixtureList)
                {
                    f.UpdateAABB(ref b.xf);
                    b.aabbLower = Vector2.Min(b.aabbLower, f.aabbLower);
                    b.aabbUpper = Vector2.Max(b.aabbUpper, f.aabbUpper);
                }
            }
            foreach (Contact c in contacts.Values)
            {
                c.visited = false;
            }
            began.Clear();
            ended.Clear();

            int count = BodyList.Count;
            for (int i = 0; i < count; i++)
            {
                Body a = BodyList[i];
                if (!IsMoving(a) || a.FixtureList.Count == 0)
                {
                    continue;
                }
                for (int j = 0; j < count; j++)
                {
                    Body b = BodyList[j];
                    if (b == a || !b.Enabled || (IsMoving(b) && j < i) || !Overlap(a.aabbLower, a.aabbUpper, b.aabbLower, b.aabbUpper))
                    {
                        continue;
                    }
                    if (!a.ShouldCollide(b))
                    {
                        continue;
                    }
                    foreach (Fixture fa in a.FixtureList)
                    {
                        if (!Overlap(fa.aabbLower, fa.aabbUpper, b.aabbLower, b.aabbUpper))
                        {
                            continue;
                        }
                        foreach (Fixture fb in b.FixtureList)
                        {
                            if (!fa.ShouldCollide(fb) || !Overlap(fa.aabbLower, fa.aabbUpper, fb.aabbLower, fb.aabbUpper))
                            {
                                continue;
                            }
                            Fixture f1 = fa.id < fb.id ? fa : fb;
                            Fixture f2 = fa.id < fb.id ? fb : fa;
                            long key = Key(f1, f2);
                            Contact c;
                            if (!contacts.TryGetValue(key, out c))
                            {
                                c = new Contact(f1, f2);
                                contacts.Add(key, c);
                            }
                            c.visited = true;
                            bool wasTouching = c.touching;
                            c.Update();
                            c.touching = c.pointCount > 0;
                            if (c.touching && !wasTouching)
                            {
                                began.Add(c);
                            }
                            else if (!c.touching && wasTouching)
                            {
                                ended.Add(c);
                            }
                        }
                    }
                }
            }

            // Contacts not seen: gone, unless both bodies are resting (then they are kept as they are).
            List<long> stale = null;
            foreach (KeyValuePair<long, Contact> pair in contacts)
            {
                Contact c = pair.Value;
                if (c.visited)
                {
                    continue;
                }
                Body a = c.FixtureA.Body;
                Body b = c.FixtureB.Body;
                if (a.Enabled && b.Enabled && !IsMoving(a) && !IsMoving(b))
                {
                    continue;
                }
                if (stale == null)
                {
                    stale = new List<long>();
                }
                stale.Add(pair.Key);
            }
            if (stale != null)
            {
                foreach (long key in stale)
                {
                    Contact c = contacts[key];
                    contacts.Remove(key);
                    if (c.touching)
                    {
                        c.touching = false;
                        ended.Add(c);
                    }
                }
            }

            // Events (handlers may change the world: they run on copies, after the update).
            foreach (Contact c in began.ToArray())
            {
                bool enabledA = c.FixtureA.Body.RaiseOnCollision(c.FixtureA, c.FixtureB, c);
                bool enabledB = c.FixtureB.Body.RaiseOnCollision(c.FixtureB, c.FixtureA, c);
                c.Enabled = enabledA && enabledB;
            }
            foreach (Contact c in ended.ToArray())
            {
                c.Enabled = true;
                c.FixtureA.Body.RaiseOnSeparation(c.FixtureA, c.FixtureB);
                c.FixtureB.Body.RaiseOnSeparation(c.FixtureB, c.FixtureA);
            }
            FlushSeparations();
        }

        private static bool Overlap(Vector2 lowerA, Vector2 upperA, Vector2 lowerB, Vector2 upperB)
        {
            return lowerA.X <= upperB.X && lowerB.X <= upperA.X && lowerA.Y <= upperB.Y && lowerB.Y <= upperA.Y;
        }

        private static bool Acts(Joint j)
        {
            return j.Enabled && j.BodyA.Enabled && j.BodyB.Enabled && (IsMoving(j.BodyA) || IsMoving(j.BodyB));
        }

        /// <summary>One substep: contacts, forces, constraint solving, integration and breaking joints.</summary>
        private void SubStep(float h)
        {
            UpdateContacts();

            // Integrate velocities.
            foreach (Body b in BodyList)
            {
                if (!IsMoving(b))
                {
                    continue;
                }
                // Farseer also adds each body's accumulated force and torque here and applies its
                // linear damping. This stub adds only gravity to the linear velocity and damps
                // only the angular one.
                b.velocity += h * Gravity;
                b.angularVelocity *= 1 / (1 + h * b.AngularDamping);
            }

            // Gather the constraints that act.
            solverJoints.Clear();
            foreach (Joint j in JointList)
            {
                if (Acts(j))
                {
                    solverJoints.Add(j);
                }
            }
            solverContacts.Clear();
            foreach (Contact c in contacts.Values)
            {
                if (c.touching && c.Enabled && (IsMoving(c.FixtureA.Body) || IsMoving(c.FixtureB.Body)))
                {
                    solverContacts.Add(c);
                }
            }

            foreach (Joint j in solverJoints)
            {
                j.InitVelocityConstraints(h);
            }
            foreach (Contact c in solverContacts)
            {
                ContactSolver.Init(c, h);
            }
            for (int it = 0; it < Settings.VelocityIterations; it++)
            {
                foreach (Joint j in solverJoints)
                {
                    j.SolveVelocityConstraints(h);
                }
                foreach (Contact c in solverContacts)
                {
                    ContactSolver.Solve(c);
                }
            }

            // Integrate positions.
            foreach (Body b in BodyList)
            {
                if (!b.Enabled || !b.Awake || b.BodyType == BodyType.Static)
                {
                    continue;
                }
                b.center += h * b.velocity;
                b.angle += h * b.angularVelocity;
                b.SynchronizeTransform();
            }

            // Break overloaded joints.
            List<Joint> broken = null;
            foreach (Joint j in solverJoints)
            {
                j.FinishStep(h);
                if (j.ReactionForce > j.Breakpoint)
                {
                    j.Enabled = false;
                    if (broken == null)
                    {
                        broken = new List<Joint>();
                    }
                    broken.Add(j);
                }
            }
            if (broken != null)
            {
                foreach (Joint j in broken)
                {
                    j.RaiseBroke(j.ReactionForce);
                }
            }
        }

        /// <summary>Puts islands of bodies to sleep once all of them have rested long enough; wakes whole islands.</summary>
        private void UpdateSleep(float dt)
        {
            List<Body> bodies = new List<Body>();
            foreach (Body b in BodyList)
            {
                b.islandIndex = -1;
                if (!b.Enabled || b.BodyType != BodyType.Dynamic)
                {
                    continue;
                }
                b.islandIndex = bodies.Count;
                bodies.Add(b);
                if (!b.Awake)
                {
                    continue;
                }
                if (b.velocity.LengthSquared() > Settings.LinearSleepTolerance * Settings.LinearSleepTolerance ||
                    b.angularVelocity * b.angularVelocity > Settings.AngularSleepTolerance * Settings.AngularSleepTolerance)
                {
                    b.sleepTime = 0;
                }
                else
                {
                    b.sleepTime += dt;
                }
            }

            int[] parent = new int[bodies.Count];
            for (int i = 0; i < parent.Length; i++)
            {
                parent[i] = i;
            }
            foreach (Joint j in JointList)
            {
                if (j.Enabled)
                {
                    Union(parent, j.BodyA.islandIndex, j.BodyB.islandIndex);
                }
            }
            foreach (Contact c in contacts.Values)
            {
                if (c.touching && c.Enabled)
                {
                    Union(parent, c.FixtureA.Body.islandIndex, c.FixtureB.Body.islandIndex);
                }
            }

            // Per island: is anything awake, and the shortest rest of its awake bodies.
            bool[] anyAwake = new bool[bodies.Count];
            float[] minRest = new float[bodies.Count];
            for (int i = 0; i < bodies.Count; i++)
            {
                minRest[i] = float.MaxValue;
            }
            for (int i = 0; i < bodies.Count; i++)
            {
                Body b = bodies[i];
                int root = Find(parent, i);
                if (b.Awake)
                {
                    anyAwake[root] = true;
                    minRest[root] = Math.Min(minRest[root], b.sleepTime);
                }
            }
            for (int i = 0; i < bodies.Count; i++)
            {
                Body b = bodies[i];
                int root = Find(parent, i);
                if (!anyAwake[root])
                {
                    continue;
                }
                if (minRest[root] >= Settings.TimeToSleep)
                {
                    b.Awake = false;
                }
                else if (!b.Awake)
                {
                    b.Awake = true;
                }
            }
        }

        private static int Find(int[] parent, int i)
        {
            while (parent[i] != i)
            {
                parent[i] = parent[parent[i]];
                i = parent[i];
            }
            return i;
        }

        private static void Union(int[] parent, int a, int b)
        {
            if (a < 0 || b < 0)
            {
                return;
            }
            parent[Find(parent, a)] = Find(parent, b);
        }

        #endregion
    }
}
