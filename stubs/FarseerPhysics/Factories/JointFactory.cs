// Stand-in for Farseer Physics (not served by any package registry): helpers that create joints.

using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Factories
{
    /// <summary>
    /// Creates joints.
    /// </summary>
    public static class JointFactory
    {
        /// <summary>A revolute joint at <paramref name="anchorB"/> (body B's coordinates), added to the world.</summary>
        public static RevoluteJoint CreateRevoluteJoint(World world, Body bodyA, Body bodyB, Vector2 anchorB)
        {
            RevoluteJoint joint = CreateRevoluteJoint(bodyA, bodyB, anchorB);
            world.AddJoint(joint);
            return joint;
        }

        /// <summary>A revolute joint at <paramref name="anchorB"/> (body B's coordinates), not added to any world.</summary>
        public static RevoluteJoint CreateRevoluteJoint(Body bodyA, Body bodyB, Vector2 anchorB)
        {
            return new RevoluteJoint(bodyA, bodyB, anchorB);
        }
    }
}
