/*
 * Builds a physics vehicle from one polygon chassis and two circular wheels, each added to the
 * parent screen as its own component, and ties the wheels to the chassis with sprung line joints
 * registered in the engine's world. Update turns the public acceleration value into the back
 * joint's motor speed each frame; the front joint's motor is created disabled. SetCollision gives
 * every fixture of all three bodies the same category and mask and tags it with its part name; the
 * constructor calls it only after all three bodies exist. Reset puts every part back at a chosen x
 * and clears its motion.
 */
using System;
using MotoEngine;
using Microsoft.Xna.Framework;
using MotoEngine.Components._2D;
using MotoEngine.Components._2D.Physics;
using MotoEngine.Utils;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Joints;

namespace MotoJump
{
    class Car : Component
    {
        #region Fields 

        public VerticesPhysicsSprite chassis;
        public CirclePhysicsSprite wheelBack;
        public CirclePhysicsSprite wheelFront;

        public LineJoint springBack;
        public LineJoint springFront;

        float maxSpeed;
        public float acceleration;

        #endregion Fields

        #region Constructor
        public Car(GameScreen Parent, Vector2 startingPosition)
        {
            // Eight outline points in physics units around the chassis body's origin, listed in
            // order around the shape.
            Vertices chassisVerts = new Vertices(8);
            chassisVerts.Add(new Vector2(-2.5f, 0.08f));      //back connector
            chassisVerts.Add(new Vector2(-2.375f, -0.46f));   //back rail
            chassisVerts.Add(new Vector2(-0.58f, -0.92f));    //seat
            chassisVerts.Add(new Vector2(0.46f, -0.92f));     //front rail
            chassisVerts.Add(new Vector2(2.5f, -0.17f));      //lower nose
            chassisVerts.Add(new Vector2(2.5f, 0.205f));      //upper nose
            chassisVerts.Add(new Vector2(2.3f, 0.33f));       //end of nose
            chassisVerts.Add(new Vector2(-2.25f, 0.35f));     //lower front

            chassis = new VerticesPhysicsSprite(chassisVerts, 2f,
                                                startingPosition + new Vector2(0, -1f), //move down so the origin is next to the back wheel
                                                "car");

            chassis.DrawOrder = 14;
            Parent.AddComponent(chassis);

            //wheels
            float wheelBackRadius = 0.5f;
            // The back wheel is denser and grips far harder than the front one (friction 0.9
            // against 0.2), matching the fact that only the back joint's motor is driven.
            float wheelBackDensity = 0.8f;
            float wheelBackFriction = 0.9f;

            float wheelFrontRadius = 0.5f;
            float wheelFrontDensity = 1.0f;
            float wheelFrontFriction = 0.2f;

            // Reset repeats these same offsets (-1.709, -0.78 and 1.54, -0.8, with y -1 for the
            // chassis) using absolute y values, so they only match when startingPosition.Y is 0,
            // and both places must change together.
            wheelBack = new CirclePhysicsSprite(wheelBackRadius, wheelBackDensity, wheelBackFriction, 1f,
                                                startingPosition + new Vector2(-1.709f, -0.78f), 0f, "wheel");

            wheelBack.DrawOrder = 15;
            Parent.AddComponent(wheelBack);

            wheelFront = new CirclePhysicsSprite(wheelFrontRadius, wheelFrontDensity, wheelFrontFriction, 1f,
                                                startingPosition + new Vector2(1.54f, -0.8f), 0f, "wheel");

            wheelFront.DrawOrder = 16;
            Parent.AddComponent(wheelFront);

            // The back spring is stiffer (10 against 8.5), while both springs share the same
            // damping ratio.
            float frequencyFront = 8.5f;
            float frequencyBack = 10;
            float damping = 0.85f;

            // This vector, -4.8/4 = -1.2 on y, is handed to both joints after the wheel's current
            // position.
            Vector2 springAnchor = new Vector2(0, -4.8f/4);

            #region SpringBack

            springBack = new LineJoint(chassis.Body, wheelBack.Body, wheelBack.Position, springAnchor);
            springBack.MotorSpeed = 0;
            // Caps the torque the back motor can apply, whether it is driving or holding the
            // wheel.
            springBack.MaxMotorTorque = 40f;
            springBack.MotorEnabled = true;
            springBack.Frequency = frequencyBack;  
            springBack.DampingRatio = damping;
            Parent.Engine.World.AddJoint(springBack);

            #endregion

            #region SpringFront

            springFront = new LineJoint(chassis.Body, wheelFront.Body, wheelFront.Position, springAnchor);
            springFront.MotorSpeed = 0;
            springFront.MaxMotorTorque = 20f;
            // The front torque is set, but with the motor disabled the front wheel rolls freely
            // unless something enables it.
            springFront.MotorEnabled = false;
            springFront.Frequency = frequencyFront; 
            springFront.DampingRatio = damping;
            Parent.Engine.World.AddJoint(springFront);

            #endregion

            //Default collisions
            SetCollision(Category.Cat10, Category.All & ~(Category.Cat2 | Category.Cat3 | Category.Cat4 | Category.Cat5 | Category.Cat6 | Category.Cat10));

            maxSpeed = 500f;
        }
        #endregion constructor

        public override void Update(GameTime gameTime)
        {
            /*
             * controls
             * 
             */

            springBack.MotorSpeed = Math.Sign(acceleration) * MathHelper.SmoothStep(0, maxSpeed, Math.Abs(acceleration));
            // SmoothStep clamps |acceleration| to 0..1 and eases it, with the sign restored
            // afterwards. For example, acceleration 0.5 gives 250. Acceleration 0.1 gives 500 ×
            // (0.03 − 0.002) = 14, which is below the 30 threshold, so the motor turns off.
            // Otherwise a near-zero motor speed would hold the back wheel like a brake.
            if (Math.Abs(springBack.MotorSpeed) < maxSpeed * 0.06f)
            {
                springBack.MotorEnabled = false;
            }
            else
                springBack.MotorEnabled = true;

            base.Update(gameTime);
        }

        /// <summary>
        /// Overwrites category, mask and tag on every fixture, so each call fully replaces the
        /// previous collision setup.
        /// </summary>
        public void SetCollision(Category category, Category collidesWith)
        {
            foreach (Fixture f in chassis.Body.FixtureList)
            {
                f.CollisionCategories = category;
                f.CollidesWith = collidesWith;
                f.UserData = "chassis";

            }

            foreach (Fixture f in wheelBack.Body.FixtureList)
            {
                f.CollisionCategories = category;
                f.CollidesWith = collidesWith;
                f.UserData = "wheelBack";
            }

            foreach (Fixture f in wheelFront.Body.FixtureList)
            {
                f.CollisionCategories = category;
                f.CollidesWith = collidesWith;
                f.UserData = "wheelFront";
            }

        }

        /// <summary>
        /// Also zeroes acceleration and the back motor speed. MotorEnabled is left as it is until
        /// the next Update recomputes it.
        /// </summary>
        public void Reset(float positionX)
        {
            chassis.Position = new Vector2(positionX, -1f);
            chassis.Body.LinearVelocity = Vector2.Zero;
            chassis.Body.AngularVelocity = 0;
            chassis.Rotation = 0;

            wheelBack.Position = new Vector2(positionX + -1.709f, -0.78f);
            wheelBack.Body.LinearVelocity = Vector2.Zero;
            wheelBack.Body.AngularVelocity = 0;
            wheelBack.Rotation = 0;

            wheelFront.Position = new Vector2(positionX + 1.54f, -0.8f);
            wheelFront.Body.LinearVelocity = Vector2.Zero;
            wheelFront.Body.AngularVelocity = 0;
            wheelFront.Rotation = 0;

            acceleration = 0;
            springBack.MotorSpeed = 0;

        }
    }
}
