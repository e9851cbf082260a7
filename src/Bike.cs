/*
 * Builds a motorbike from a chassis and two wheel physics sprites joined by sprung line joints,
 * then drives it each frame. The constructor needs a screen to add the sprites and joints to. Load
 * must run before Update, because Update reads the level manager and smoke emitters that Load
 * fetches. Update turns the public acceleration value into a motor speed on the rear joint, turns
 * that motor off while the level manager reports the bike airborne, and emits normal or damaged
 * smoke depending on its crashed flag. Explode frees the wheels by disabling both joints, and
 * Reset restores the starting pose and re-enables the joints after a crash.
 */
using System;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Common;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotoEngine;
using MotoEngine.Components._2D;
using MotoEngine.Components._2D.Physics;
using MotoEngine.Utils;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Renderers;

namespace MotoJump
{
    public class Bike : Component
    {
        public PhysicsSprite chassis;
        public CirclePhysicsSprite wheelBack;
        public CirclePhysicsSprite wheelFront;

        public LineJoint springBack;
        public LineJoint springFront;

        /// <summary>
        /// Throttle read by Update: its sign picks the wheel's spin direction, and its magnitude,
        /// clamped to 0..1 by SmoothStep, picks how close to maxSpeed the motor runs.
        /// </summary>
        public float acceleration;
        float maxSpeed;

        ParticleEffect smokeEffect;
        ParticleEffect smokeDamagedEffect;
        ConeEmitter smokeEmitter;
        ConeEmitter smokeDamagedEmitter;
        LevelManager levelManager;

        public Bike(MotoEngine.GameScreen Parent, Vector2 startingPosition) : base()
        {
            //Chassis
            chassis = new AutoVerticesPhysicsSprite(startingPosition + new Vector2(0, -1.1f), 0.0f, 0.1f, 300f, "Sprites//Bike//Chopper//ChopperFrame");

            Parent.AddComponent(chassis);
            chassis.DrawOrder = 16;
            chassis.LinearScale = .1f;
            // Moves the chassis centre of mass half a unit along local X, toward the side the
            // front wheel is mounted on (+2 in X).
            chassis.Body.LocalCenter += new Vector2(.5f, 0);

            //Back Wheel
            wheelBack = new CirclePhysicsSprite(.5f, 1, 1, 1, (startingPosition + new Vector2(-1.45f, -.6f)), 0f, "Sprites//Bike//Chopper//ChopperBackWheel");
            wheelBack.LinearScale = 0.1f;
            wheelBack.DrawOrder = 14;
            Parent.AddComponent(wheelBack);

            //Front Wheel
            wheelFront = new CirclePhysicsSprite(.6f, 1, 1, 1, (startingPosition + new Vector2(2f, -.7f)), 0f, "Sprites//Bike//Chopper//ChopperFrontWheel");
            wheelFront.LinearScale = 0.1f;
            wheelFront.DrawOrder = 15;
            Parent.AddComponent(wheelFront);




            #region Springs
            
            //Connect wheel to the Chassis

            float frontspringFrequency = 8.5f;
            float backspringFrequency = 10;
            float dampRatio = 1f;
            Vector2 lineJointNormal = new Vector2(0, 1.2f);

            // Anchored at the wheel's centre, the joint lets the wheel travel along
            // lineJointNormal, and Frequency with DampingRatio make that travel a spring; Update
            // drives the bike through this joint's motor.
            springBack = new LineJoint(chassis.Body, wheelBack.Body, wheelBack.Position, lineJointNormal);
            springBack.MotorSpeed = 0f;
            springBack.MaxMotorTorque = 60f;
            springBack.MotorEnabled = true;
            springBack.Frequency = backspringFrequency;
            springBack.DampingRatio = dampRatio;
            // Farseer breaks the joint once its reaction force passes this value; Reset later
            // raises it to float.MaxValue.
            springBack.Breakpoint = 5000f;
            Parent.Engine.World.AddJoint(springBack);

            springFront = new LineJoint(chassis.Body, wheelFront.Body, wheelFront.Position, lineJointNormal);
            springFront.MotorSpeed = 0f;
            springFront.MaxMotorTorque = 30f;
            // The front motor stays off, so the front wheel rolls freely.
            springFront.MotorEnabled = false;
            springFront.Frequency = frontspringFrequency;
            springFront.DampingRatio = dampRatio;
            springFront.Breakpoint = 5000.0f;
            Parent.Engine.World.AddJoint(springFront);
            #endregion

            #region Collision

            //Set the collision category for the bike so things can ignore it
            SetCollision(Category.Cat10, Category.All & ~(Category.Cat2 | Category.Cat3 | Category.Cat4 | Category.Cat5 | Category.Cat6 | Category.Cat10));
            //Don't collide with each other, but do with the world
            wheelFront.Body.IgnoreCollisionWith(wheelBack.Body);
            // Besides the category mask, which already keeps Cat10 from colliding with Cat10, each
            // pair of parts is also told to ignore the other, in both directions.
            wheelFront.Body.IgnoreCollisionWith(chassis.Body);
            wheelBack.Body.IgnoreCollisionWith(wheelFront.Body);
            wheelBack.Body.IgnoreCollisionWith(chassis.Body);
            chassis.Body.IgnoreCollisionWith(wheelBack.Body);
            chassis.Body.IgnoreCollisionWith(wheelFront.Body);
            #endregion
            maxSpeed = 1000;
        }

        protected override void Load()
        {
            // Register particle effects
            Parent.Engine.ParticleEffectManager.AddEffect("Particles//BikeSmoke");

            Parent.Engine.ParticleEffectManager.AddEffect("Particles//BikeSmokeDamaged");

            Parent.Engine.ParticleEffectManager.AddEffect("Particles//BikeFire");
            Parent.Engine.ParticleEffectManager.AddEffect("Particles//Explosion");

            smokeEffect = Parent.Engine.ParticleEffectManager.GetEffect("Particles//BikeSmoke");
            // Update sets Direction on these emitters without a check, so each effect must contain
            // a ConeEmitter named Smoke 1.
            smokeEmitter = smokeEffect["Smoke 1"] as ConeEmitter;
            smokeDamagedEffect = Parent.Engine.ParticleEffectManager.GetEffect("Particles//BikeSmokeDamaged");
            smokeDamagedEmitter = smokeDamagedEffect["Smoke 1"] as ConeEmitter;
            base.Load();
            // Looked up by name after base.Load. Update dereferences it every frame, so the parent
            // screen must hold a component registered as LevelManager1.
            levelManager = this.Parent["LevelManager1"] as LevelManager;
        }


        /// <summary>
        /// Updates the state of this component.
        /// </summary>
        /// <param name="gameTime">The current game time.</param>
        public override void Update(GameTime gameTime)
        {
            // SmoothStep clamps the magnitude to 0..1 and eases it, and the sign restores the
            // direction: 0.5 gives 500, -1 gives -1000, and 0.05 gives 1000*(3*0.0025-2*0.000125)
            // = 7.25.
            springBack.MotorSpeed = Math.Sign(acceleration) * MathHelper.SmoothStep(0, maxSpeed, Math.Abs(acceleration));

            // Speeds under 1% of maxSpeed (10) turn the motor off, so a near-zero speed does not
            // act on the wheel; a throttle of 0.05, giving 7.25, falls below this.
            if (Math.Abs(springBack.MotorSpeed) < maxSpeed * .01f)
            {
                springBack.MotorEnabled = false;
            }
            else // I just accelerated!
            {
                springBack.MotorEnabled = true;

            }

            // All wheels must be able to spin if the player has taken off
            if (levelManager.playerLeftRamp && !levelManager.crashed && !levelManager.landed)
            {
                // Runs every frame while airborne, after the throttle logic, so it overrides the
                // motor state that was just set.
                AudioManager.StopAmbientSound(AmbientAudio.BikeIdle3000);
                AudioManager.PlayAmbientSound(AmbientAudio.BikeIdle);
                springBack.MotorEnabled = false;
            }

            if (levelManager.crashed)
            {
                // When crashed, damaged smoke points opposite the chassis rotation, and fire is
                // triggered at the same point every frame.
                smokeDamagedEmitter.Direction = chassis.Rotation + MathHelper.Pi;

                Vector2 SmokePoint = new Vector2(-0.2f, 0.3f);
                // The local offset is rotated with the chassis and scaled by 24 before being added
                // to the draw position, so the emitter keeps its place on the frame as the bike
                // tilts.
                Vector2 SmokePointTransform = Vector2.Transform(SmokePoint, Matrix.CreateRotationZ(chassis.Rotation));

                Vector2 SmokePointWorld = Vector2.Add(chassis.DrawPosition, SmokePointTransform * 24);



                smokeDamagedEffect.Trigger(SmokePointWorld);
                Parent.Engine.ParticleEffectManager.Trigger("Particles//BikeFire", SmokePointWorld);

            }
            else
            {
                smokeEmitter.Direction = chassis.Rotation + MathHelper.Pi;

                // Normal exhaust comes from a point further back (x -0.9 instead of -0.2) and uses
                // the same rotate-and-scale steps.
                Vector2 SmokePoint = new Vector2(-0.9f, 0.4f);
                Vector2 SmokePointTransform = Vector2.Transform(SmokePoint, Matrix.CreateRotationZ(chassis.Rotation));

                Vector2 SmokePointWorld = Vector2.Add(chassis.DrawPosition, SmokePointTransform * 24);

                smokeEffect.Trigger(SmokePointWorld);
            }


            base.Update(gameTime);
        }

        /// <summary>
        /// Gives every fixture of all three bodies one category and one mask, and tags each
        /// fixture's UserData with its part's name. The constructor passes Cat10 and a mask that
        /// excludes Cat2 to Cat6 and Cat10.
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
        /// Triggers one explosion per part, the chassis one a unit right of its draw position, and
        /// disables both joints so the wheels separate from the frame; Reset with crashed true
        /// re-enables them.
        /// </summary>
        public void Explode()
        {
            Parent.Engine.ParticleEffectManager.Trigger("Particles//Explosion", chassis.DrawPosition + Vector2.UnitX);
            Parent.Engine.ParticleEffectManager.Trigger("Particles//Explosion", wheelFront.DrawPosition);
            Parent.Engine.ParticleEffectManager.Trigger("Particles//Explosion", wheelBack.DrawPosition);

            springBack.Enabled = false;
            springFront.Enabled = false;

        }

        /// <summary>
        /// Restores the constructor's layout at a new X with fixed Y values, zeroes all motion and
        /// the throttle, and lifts both breakpoints to float.MaxValue so the joints no longer
        /// break.
        /// </summary>
        public void Reset(float positionX, bool crashed)
        {
            chassis.Body.SetTransform(new Vector2(positionX, -1.1f), 0.0f);
            chassis.Body.Inertia = 0.0f;
            chassis.Body.LinearVelocity = Vector2.Zero;
            chassis.Body.AngularVelocity = 0;
            chassis.Rotation = 0.0f;

            wheelBack.Body.SetTransform(new Vector2(positionX + -1.45f, -.65f), 0.0f);
            wheelBack.Body.Inertia = 0;
            wheelBack.Body.LinearVelocity = Vector2.Zero;
            wheelBack.Body.AngularVelocity = 0;
            wheelBack.Rotation = 0.0f;

            wheelFront.Body.SetTransform(new Vector2(positionX + 2f, -0.7f), 0.0f);
            wheelFront.Body.Inertia = 0;
            wheelFront.Body.LinearVelocity = Vector2.Zero;
            wheelFront.Body.AngularVelocity = 0;
            wheelFront.Rotation = 0.0f;


            acceleration = 0;
            springBack.MotorSpeed = 0f;
            springFront.Breakpoint = float.MaxValue;
            springBack.Breakpoint = float.MaxValue;

            // Only needed after Explode has disabled the joints; otherwise their enabled state is
            // left as it is.
            if(crashed)
            {
                springFront.Enabled = true;
                springBack.Enabled = true;
            }
        }

    }
}
