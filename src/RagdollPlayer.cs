/*
 * Builds a ten-part physics ragdoll for a rider, holds it together with joints, and sprays blood
 * particles from parts whose joints break after a crash. Load spawns the part sprites into the
 * parent, joins them, and registers one particle effect per part. The joints start in a ridden
 * state, with only the head and upper arms pinned to the torso. Crash enables the remaining spring
 * joints and gives each part a collision category that its mask was built around. From then on
 * Joint_Broke records each broken joint and maps it to a blood effect, which Update triggers every
 * frame until Reset rebuilds the pose and reattaches the broken joints.
 */
using System.Collections.Generic;
using MotoEngine;
using MotoEngine.Components;
using MotoEngine.Components._2D;
using MotoEngine.Components._2D.Physics;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace MotoJump
{
    /// <summary>
    /// Calls are expected in the order constructor, Load (Parent and its Engine must already
    /// exist), then any number of Crash and Reset cycles; Update and Joint_Broke rely on the fields
    /// Load fills.
    /// </summary>
    public class RagdollPlayer: Component
    {
        /// <summary>
        /// Used only as an angle in degrees: the three revolute joints are limited to plus or minus
        /// 10 degrees around their rest angle.
        /// </summary>
        const float ArmDensity = 10;
        const float LegDensity = 15;
        /// <summary>
        /// Applied to every part except the torso, so the limbs and head stop spinning quickly
        /// while the torso turns freely.
        /// </summary>
        const float LimbAngularDamping = 7;
        /// <summary>
        /// Read only by Load; later placements come from the position passed to Reset.
        /// </summary>
        Vector2 startingPosition;
        /// <summary>
        /// Multiplies the vertical offsets of the parts from the start position and some joint
        /// anchors; horizontal offsets stay fixed whatever the scale.
        /// </summary>
        float scale;
        public PhysicsSprite head;
        public PhysicsSprite torso;
        public PhysicsSprite lowerLeftArm;
        public PhysicsSprite upperLeftArm;
        public PhysicsSprite lowerLeftLeg;
        public PhysicsSprite upperLeftLeg;
        public PhysicsSprite lowerRightArm;
        public PhysicsSprite upperRightArm;
        public PhysicsSprite lowerRightLeg;
        public PhysicsSprite upperRightLeg;
        RevoluteJoint jHeadBody;
        RevoluteJoint jRightArmBody;
        RevoluteJoint jLeftArmBody;
        DistanceJoint jRightArm;
        DistanceJoint jLeftArm;
        DistanceJoint jRightLegBody;
        DistanceJoint jLeftLegBody;
        DistanceJoint jRightLeg;
        DistanceJoint jLeftLeg;
        ProjectMercury.ParticleEffect headBlood;
        ProjectMercury.ParticleEffect lowerLeftArmBlood;
        ProjectMercury.ParticleEffect upperLeftArmBlood;
        ProjectMercury.ParticleEffect lowerLeftLegBlood;
        ProjectMercury.ParticleEffect upperLeftLegBlood;
        ProjectMercury.ParticleEffect lowerRightArmBlood;
        ProjectMercury.ParticleEffect upperRightArmBlood;
        ProjectMercury.ParticleEffect lowerRightLegBlood;
        ProjectMercury.ParticleEffect upperRightLegBlood;
        ProjectMercury.ParticleEffect headFire;
        /// <summary>
        /// All ten parts in creation order (head, torso, then arms and legs); Reset and
        /// SetDrawPlayer walk this list, so any new part must be added here to be reset and hidden.
        /// </summary>
        List<PhysicsSprite> physicsSprites;
        /// <summary>
        /// Joints that broke and were taken out of the world; Reset adds them back and empties the
        /// list.
        /// </summary>
        List<Joint> jointsToAdd;
        /// <summary>
        /// Keyed by the broken joint's UserData string; while a key is present, Update fires the
        /// matching effect on every frame, so each broken joint bleeds continuously until Reset.
        /// </summary>
        Dictionary<string, ProjectMercury.ParticleEffect> effects;
        /// <summary>
        /// Scratch reference reused by Update for each emitter it aims; it holds no state between
        /// frames.
        /// </summary>
        ProjectMercury.Emitters.ConeEmitter coneEmitter;
        ProjectMercury.Emitters.LineEmitter lineEmitter;
        /// <summary>
        /// Set by Crash and cleared by Reset; joints that break while it is false are still removed
        /// and queued, but produce no blood.
        /// </summary>
        bool crashed;
        /// <summary>
        /// Only stores the inputs and allocates the collections; bodies need Parent.Engine.World,
        /// which is used in Load.
        /// </summary>
        public RagdollPlayer(Vector2 position, float scale)
        {
            startingPosition = position;
            this.scale = scale;
            this.physicsSprites = new List<PhysicsSprite>(10);
            this.jointsToAdd = new List<Joint>(6);
            this.effects = new Dictionary<string, ProjectMercury.ParticleEffect>();
        }
        protected override void Load()
        {
            // CreateBody must run first because CreateJoints reads the Body of every part it fills
            // in.
            CreateBody(Parent.Engine.World, startingPosition);
            CreateJoints(Parent.Engine.World);

            // Each part gets its own effect instance; Joint_Broke later stores these same
            // instances in effects, so the emitter aimed through a field in Update is the one that
            // effects[blood] triggers.
            headBlood = Parent.Engine.ParticleEffectManager.AddEffect("Head",
                "Particles//Blood");
            headFire = Parent.Engine.ParticleEffectManager.AddEffect("HeadFire",
                "Particles//PlayerHelmetFire");
            lowerLeftArmBlood = Parent.Engine.ParticleEffectManager.AddEffect("LeftArm",
                "Particles//Blood");
            upperLeftArmBlood = Parent.Engine.ParticleEffectManager.AddEffect("LeftArmBody",
                "Particles//Blood");
            lowerLeftLegBlood = Parent.Engine.ParticleEffectManager.AddEffect("LeftLeg",
                "Particles//Blood");
            upperLeftLegBlood = Parent.Engine.ParticleEffectManager.AddEffect("LeftLegBody",
                "Particles//Blood");
            lowerRightArmBlood = Parent.Engine.ParticleEffectManager.AddEffect("RightArm",
                "Particles//Blood");
            upperRightArmBlood = Parent.Engine.ParticleEffectManager.AddEffect("RightArmBody",
                "Particles//Blood");
            lowerRightLegBlood = Parent.Engine.ParticleEffectManager.AddEffect("RightLeg",
                "Particles//Blood");
            upperRightLegBlood = Parent.Engine.ParticleEffectManager.AddEffect("RightLegBody",
                "Particles//Blood");
            base.Load();
        }
        /// <summary>
        /// The torso body, handed out as the ragdoll's main body.
        /// </summary>
        public Body Body { get { return torso.Body; } }
        /// <summary>
        /// Every part follows the same steps: create the sprite, add it to the parent, make it
        /// dynamic, set its mass, place it relative to position, set its draw order, then set
        /// collision filters and a name tag on each fixture.
        /// </summary>
        private void CreateBody(World world, Vector2 position)
        {
            AssetCreator assetCreator = Parent.Engine.AssetCreator;

            // Head
            head = new AutoVerticesPhysicsSprite(Vector2.Zero, 0, 0.1f, 200,
                "Sprites//Player//RiderRelaxedHelmet");
            Parent.AddComponent(head);
            // Without Dynamic the part would not respond to gravity, joints or impacts.
            head.Body.BodyType = BodyType.Dynamic;
            head.Body.AngularDamping = LimbAngularDamping;
            // Setting Mass after the body is built gives every part the same mass of 1, whatever
            // the size of its sprite.
            head.Body.Mass = 1;
            // The head offset is not multiplied by scale on either axis, unlike the torso below
            // it.
            head.Position = position + new Vector2(0.42f, 0.16f);
            // Left-side parts get draw orders 10 to 13 and right-side parts 19 to 22, with the
            // head at 17 and the torso at 18, so the two sides are layered on opposite sides of
            // the body.
            head.DrawOrder = 17;
            // Before Crash every part except the upper right arm sits in Cat10, and every part's
            // mask leaves out Cat10, so the ragdoll's own parts do not push against each other
            // while riding.
            foreach (Fixture fixture in head.Body.FixtureList)
            {
                fixture.CollisionCategories = Category.Cat10;
                fixture.CollidesWith = Category.All & ~Category.Cat2
                & ~Category.Cat10;
                // Tags the fixture with the part name so collision handlers can tell which part
                // was hit.
                fixture.UserData = "Head";
            }
            physicsSprites.Add(head);
            // Torso
            torso = new AutoVerticesPhysicsSprite(Vector2.Zero, 0, 0.1f, 80,
                "Sprites//Player//RiderRelaxedTorso");
            Parent.AddComponent(torso);
            torso.Body.BodyType = BodyType.Dynamic;
            torso.Body.Mass = 1;
            // The torso starts tilted 20 degrees; Reset places it back at angle 0.
            torso.Rotation = MathHelper.ToRadians(20f);
            torso.Position = position + new Vector2(0, 1.5f*scale);
            torso.DrawOrder = 18;
            foreach (Fixture fixture in torso.Body.FixtureList)
            {
                fixture.CollisionCategories = Category.Cat10;
                // An empty mask means the torso collides with nothing, since a contact needs each
                // fixture's category to be in the other's mask.
                fixture.CollidesWith = Category.None;
                fixture.UserData = "Torso";
            }
            physicsSprites.Add(torso);
            // Upper Right Arm
            upperRightArm = new AutoVerticesPhysicsSprite(Vector2.Zero,
                0, 0.1f, 150, "Sprites//Player//RiderUpperArm");
            Parent.AddComponent(upperRightArm);
            upperRightArm.Body.BodyType = BodyType.Dynamic;
            upperRightArm.Body.AngularDamping = LimbAngularDamping;
            upperRightArm.Body.Mass = 1;
            upperRightArm.Position = position + new Vector2(0.2f, 1f * scale);
            upperRightArm.DrawOrder = 20;
            foreach (Fixture fixture in upperRightArm.Body.FixtureList)
            {
                // The only part put in Cat2 at load; the head's mask leaves out Cat2, so the head
                // and this arm never collide before Crash.
                fixture.CollisionCategories = Category.Cat2;
                // Leaving out Cat3 and Cat4 means that after Crash this arm ignores the torso
                // (Cat3) and the other upper arm (Cat4).
                fixture.CollidesWith = Category.All & ~Category.Cat3
                & ~Category.Cat4 & ~Category.Cat10;
                fixture.UserData = "UpperRightArm";
            }
            physicsSprites.Add(upperRightArm);
            // Upper Left Arm
            upperLeftArm = new AutoVerticesPhysicsSprite(Vector2.Zero,
                0, 0.1f, 150, "Sprites//Player//RiderUpperArm");
            Parent.AddComponent(upperLeftArm);
            upperLeftArm.Body.BodyType = BodyType.Dynamic;
            upperLeftArm.Body.AngularDamping = LimbAngularDamping;
            upperLeftArm.Body.Mass = 1;
            upperLeftArm.Position = position + new Vector2(0.2f, 1f * scale);
            upperLeftArm.DrawOrder = 11;
            foreach (Fixture fixture in upperLeftArm.Body.FixtureList)
            {
                fixture.CollisionCategories = Category.Cat10;
                fixture.CollidesWith = Category.All & ~Category.Cat3
                & ~Category.Cat4 & ~Category.Cat10;
                fixture.UserData = "UpperLeftArm";
            }
            physicsSprites.Add(upperLeftArm);
            // Lower Right Arm
            lowerRightArm = new AutoVerticesPhysicsSprite(Vector2.Zero, 0, 0.1f,
            200, "Sprites//Player//RiderLowerArm");
            Parent.AddComponent(lowerRightArm);
            lowerRightArm.Body.BodyType = BodyType.Dynamic;
            lowerRightArm.Body.AngularDamping = LimbAngularDamping;
            lowerRightArm.Body.Mass = 1;
            lowerRightArm.Position = position + new Vector2(0.55f, 1.6f * scale);
            lowerRightArm.DrawOrder = 19;
            foreach (Fixture fixture in lowerRightArm.Body.FixtureList)
            {
                fixture.CollisionCategories = Category.Cat10;
                // Lower arms leave out Cat5, which is the category Crash gives both of them, so
                // the two forearms pass through each other.
                fixture.CollidesWith = Category.All & ~Category.Cat5
                & ~Category.Cat10;
                fixture.UserData = "LowerRightArm";
            }
            physicsSprites.Add(lowerRightArm);
            // Lower Left Arm
            lowerLeftArm = new AutoVerticesPhysicsSprite(Vector2.Zero,
                0, 0.1f, 200, "Sprites//Player//RiderLowerArm");
            Parent.AddComponent(lowerLeftArm);
            lowerLeftArm.Body.BodyType = BodyType.Dynamic;
            lowerLeftArm.Body.AngularDamping = LimbAngularDamping;
            lowerLeftArm.Body.Mass = 1;
            lowerLeftArm.Position = position + new Vector2(0.55f, 1.6f * scale);
            lowerLeftArm.DrawOrder = 10;
            foreach (Fixture fixture in lowerLeftArm.Body.FixtureList)
            {
                fixture.CollisionCategories = Category.Cat10;
                fixture.CollidesWith = Category.All & ~Category.Cat5
                & ~Category.Cat10;
                fixture.UserData = "LowerLeftArm";
            }
            physicsSprites.Add(lowerLeftArm);
            // Upper Right Leg
            upperRightLeg = new AutoVerticesPhysicsSprite(Vector2.Zero, 0, 0.1f,
            200, "Sprites//Player//RiderUpperLeg");
            Parent.AddComponent(upperRightLeg);
            upperRightLeg.Body.BodyType = BodyType.Dynamic;
            upperRightLeg.Body.AngularDamping = LimbAngularDamping;
            upperRightLeg.Body.Mass = 1;
            // Both legs use the same offsets, 2.4 times scale below the start position, so at
            // scale 1 they start 2.4 units down and overlap exactly.
            upperRightLeg.Position = position + new Vector2(0.1f, 2.4f * scale);
            upperRightLeg.DrawOrder = 22;
            foreach (Fixture fixture in upperRightLeg.Body.FixtureList)
            {
                fixture.CollisionCategories = Category.Cat10;
                // After Crash the upper legs are Cat6, so leaving out Cat3 and Cat6 lets them pass
                // through the torso and through each other.
                fixture.CollidesWith = Category.All & ~Category.Cat3
                & ~Category.Cat6 & ~Category.Cat10;
                fixture.UserData = "UpperRightLeg";
            }
            physicsSprites.Add(upperRightLeg);
            // Upper Left Leg
            upperLeftLeg = new AutoVerticesPhysicsSprite(Vector2.Zero, 0, 0.1f,
            200, "Sprites//Player//RiderUpperLeg");
            Parent.AddComponent(upperLeftLeg);
            upperLeftLeg.Body.BodyType = BodyType.Dynamic;
            upperLeftLeg.Body.AngularDamping = LimbAngularDamping;
            upperLeftLeg.Body.Mass = 1;
            upperLeftLeg.Position = position + new Vector2(0.1f, 2.4f * scale);
            upperLeftLeg.DrawOrder = 13;
            foreach (Fixture fixture in upperLeftLeg.Body.FixtureList)
            {
                fixture.CollisionCategories = Category.Cat10;
                fixture.CollidesWith = Category.All & ~Category.Cat3
                & ~Category.Cat6 & ~Category.Cat10;
                fixture.UserData = "UpperLeftLeg";
            }
            physicsSprites.Add(upperLeftLeg);
            // Lower Right Leg
            lowerRightLeg = new AutoVerticesPhysicsSprite(Vector2.Zero,
                0, 0.1f, 100, "Sprites//Player//RidderLowerLeg");
            Parent.AddComponent(lowerRightLeg);
            lowerRightLeg.Body.BodyType = BodyType.Dynamic;
            lowerRightLeg.Body.AngularDamping = LimbAngularDamping;
            lowerRightLeg.Body.Mass = 1;
            lowerRightLeg.Position = position + new Vector2(0.6f, 3.3f * scale);
            lowerRightLeg.DrawOrder = 21;
            foreach (Fixture fixture in lowerRightLeg.Body.FixtureList)
            {
                fixture.CollisionCategories = Category.Cat10;
                // After Crash the lower legs share Cat7, which this mask leaves out, so the shins
                // ignore each other but still hit the other parts.
                fixture.CollidesWith = Category.All & ~Category.Cat7
                & ~Category.Cat10;
                fixture.UserData = "LowerRightLeg";
            }
            physicsSprites.Add(lowerRightLeg);
            // Lower Left Leg
            lowerLeftLeg = new AutoVerticesPhysicsSprite(Vector2.Zero,
                0, 0.1f, 100, "Sprites//Player//RidderLowerLeg");
            Parent.AddComponent(lowerLeftLeg);
            lowerLeftLeg.Body.BodyType = BodyType.Dynamic;
            lowerLeftLeg.Body.AngularDamping = LimbAngularDamping;
            lowerLeftLeg.Body.Mass = 1;
            lowerLeftLeg.Position = position + new Vector2(0.6f, 3.3f * scale);
            lowerLeftLeg.DrawOrder = 12;
            foreach (Fixture fixture in lowerLeftLeg.Body.FixtureList)
            {
                fixture.CollisionCategories = Category.Cat10;
                fixture.CollidesWith = Category.All & ~Category.Cat7
                & ~Category.Cat10;
                fixture.UserData = "LowerLeftLeg";
            }
            physicsSprites.Add(lowerLeftLeg);
        }
        /// <summary>
        /// Builds nine joints: three revolute joints that hold the head and upper arms to the torso
        /// from the start, and six distance springs for the forearms and legs that stay disabled
        /// until Crash. Every joint gets a breakpoint, the shared Joint_Broke handler and a
        /// UserData name that Joint_Broke and Update use as a key.
        /// </summary>
        private void CreateJoints(World world)
        {
            // Revolute Joints
            jHeadBody = JointFactory.CreateRevoluteJoint(head.Body,
                torso.Body, new Vector2(0f, -0.4f));
            jHeadBody.CollideConnected = true;
            // With ArmDensity at 10 the range is about -0.1745 to 0.1745 radians, a total swing of
            // 20 degrees.
            jHeadBody.LowerLimit = -MathHelper.ToRadians(ArmDensity);
            jHeadBody.UpperLimit = MathHelper.ToRadians(ArmDensity);
            jHeadBody.LimitEnabled = true;
            // Once the joint error passes this value the joint breaks and Broke fires; the
            // revolute joints use 10000, far higher than the springs, so the head and upper arms
            // come off last.
            jHeadBody.Breakpoint = 10000f;
            // All nine joints share this handler, which tells them apart only by UserData.
            jHeadBody.Broke += Joint_Broke;
            // Must match a case label in Update and a check in Joint_Broke exactly, or a break
            // here will produce no blood.
            jHeadBody.UserData = "HeadBody";
            world.AddJoint(jHeadBody);
            jRightArmBody = JointFactory.CreateRevoluteJoint(upperRightArm.Body,
                torso.Body, new Vector2(0, -0.4f));
            jRightArmBody.CollideConnected = true;
            jRightArmBody.LowerLimit = -MathHelper.ToRadians(ArmDensity);
            jRightArmBody.UpperLimit = MathHelper.ToRadians(ArmDensity);
            jRightArmBody.LimitEnabled = true;
            jRightArmBody.Breakpoint = 10000;
            jRightArmBody.Broke += Joint_Broke;
            jRightArmBody.UserData = "RightArmBody";
            world.AddJoint(jRightArmBody);
            jLeftArmBody = JointFactory.CreateRevoluteJoint(upperLeftArm.Body,
                torso.Body, new Vector2(0, -0.4f));
            jLeftArmBody.CollideConnected = true;
            jLeftArmBody.LowerLimit = -MathHelper.ToRadians(ArmDensity);
            jLeftArmBody.UpperLimit = MathHelper.ToRadians(ArmDensity);
            jLeftArmBody.LimitEnabled = true;
            jLeftArmBody.Breakpoint = 10000;
            jLeftArmBody.Broke += Joint_Broke;
            jLeftArmBody.UserData = "LeftArmBody";
            world.AddJoint(jLeftArmBody);
            // Distance Joints
            jRightArm = new DistanceJoint(lowerRightArm.Body,
                upperRightArm.Body, new Vector2(-0.25f, 0.1f),
                new Vector2(0, 0.1f));
            jRightArm.CollideConnected = true;
            // A damping ratio of 1 is critical damping, so with a 25 Hz frequency the spring pulls
            // the parts back together without bouncing.
            jRightArm.DampingRatio = 1;
            jRightArm.Frequency = 25;
            jRightArm.Length = 0.1f;
            jRightArm.Breakpoint = 1000f;
            jRightArm.Broke += Joint_Broke;
            jRightArm.UserData = "RightArm";
            // Disabled so the arm hangs free while riding; Crash turns it on.
            jRightArm.Enabled = false;
            world.AddJoint(jRightArm);
            // The left arm anchors differ from the right ones, and only the left upper-arm anchor
            // scales, so a change to scale moves the two elbows differently.
            jLeftArm = new DistanceJoint(lowerLeftArm.Body,
                upperLeftArm.Body, new Vector2(-0.3f, 0),
                new Vector2(0, 0.5f * scale));
            jLeftArm.CollideConnected = true;
            jLeftArm.DampingRatio = 1;
            jLeftArm.Frequency = 25;
            jLeftArm.Length = 0.1f;
            jLeftArm.Breakpoint = 1000f;
            jLeftArm.Broke += Joint_Broke;
            jLeftArm.UserData = "LeftArm";
            jLeftArm.Enabled = false;
            world.AddJoint(jLeftArm);
            // Ties each upper leg to the torso at 0.95 times scale below its origin; a breakpoint
            // of 2000 makes hips twice as hard to break as knees and elbows.
            jRightLegBody = new DistanceJoint(upperRightLeg.Body,
                torso.Body, new Vector2(-0.2f, 0),
                new Vector2(0, 0.95f * scale));
            jRightLegBody.CollideConnected = true;
            jRightLegBody.DampingRatio = 1;
            jRightLegBody.Frequency = 25;
            jRightLegBody.Length = 0.01f;
            jRightLegBody.Breakpoint = 2000f;
            jRightLegBody.Broke += Joint_Broke;
            jRightLegBody.UserData = "RightLegBody";
            jRightLegBody.Enabled = false;
            world.AddJoint(jRightLegBody);
            jLeftLegBody = new DistanceJoint(upperLeftLeg.Body,
                torso.Body, new Vector2(-0.2f, 0),
                new Vector2(0, 0.95f * scale));
            jLeftLegBody.CollideConnected = true;
            jLeftLegBody.DampingRatio = 1;
            jLeftLegBody.Frequency = 25;
            jLeftLegBody.Length = 0.01f;
            jLeftLegBody.Breakpoint = 2000f;
            jLeftLegBody.Broke += Joint_Broke;
            jLeftLegBody.UserData = "LeftLegBody";
            jLeftLegBody.Enabled = false;
            world.AddJoint(jLeftLegBody);
            // The lower-leg anchor's vertical part scales while the upper-leg anchor does not, so
            // the knee point moves with scale only on the shin.
            jRightLeg = new DistanceJoint(lowerRightLeg.Body,
                upperRightLeg.Body, new Vector2(-0.15f, -0.55f * scale),
                new Vector2(0.20f, 0));
            jRightLeg.CollideConnected = true;
            jRightLeg.DampingRatio = 1;
            jRightLeg.Frequency = 25;
            jRightLeg.Length = 0.02f;
            jRightLeg.Breakpoint = 1000f;
            jRightLeg.Broke += Joint_Broke;
            jRightLeg.UserData = "RightLeg";
            jRightLeg.Enabled = false;
            world.AddJoint(jRightLeg);
            jLeftLeg = new DistanceJoint(lowerLeftLeg.Body,
                upperLeftLeg.Body, new Vector2(-0.15f, -0.55f * scale),
                new Vector2(0.20f, 0));
            jLeftLeg.CollideConnected = true;
            jLeftLeg.DampingRatio = 1;
            jLeftLeg.Frequency = 25;
            jLeftLeg.Length = 0.02f;
            jLeftLeg.Breakpoint = 1000f;
            jLeftLeg.Broke += Joint_Broke;
            jLeftLeg.UserData = "LeftLeg";
            jLeftLeg.Enabled = false;
            world.AddJoint(jLeftLeg);
        }
        /// <summary>
        /// For each broken joint recorded in effects, aims the two cone emitters of that part's
        /// blood effect from the part's current rotation and triggers it at the part's draw
        /// position, so the spray follows the limb while it tumbles.
        /// </summary>
        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            // The effects dictionary changes only in Joint_Broke and Reset, not inside this loop.
            foreach (string blood in effects.Keys)
            {
                switch (blood)
                {
                    case "HeadBody":
                        // Both emitters are looked up by name in the effect loaded from
                        // Particles//Blood and must be cone emitters for Direction to be set.
                        coneEmitter = headBlood["Copy of Mist"] as
                        ProjectMercury.Emitters.ConeEmitter;
                        // The head sprays at its rotation plus 120 degrees; for a head rotation of
                        // 0.5 rad the direction is 0.5 + 2.094 = 2.594 rad.
                        coneEmitter.Direction = head.Rotation +
                            MathHelper.ToRadians(120);
                        coneEmitter = headBlood["Copy of Spray"] as
                        ProjectMercury.Emitters.ConeEmitter;
                        coneEmitter.Direction = head.Rotation +
                            MathHelper.ToRadians(120);
                        // DrawPosition places the particles where the sprite is drawn, rather than
                        // at the body's physics position.
                        effects[blood].Trigger(head.DrawPosition);
                        break;
                    case "RightArmBody":
                        coneEmitter = upperRightArmBlood["Copy of Mist"] as
                        ProjectMercury.Emitters.ConeEmitter;
                        // Upper arms spray at their rotation minus 90 degrees, across the shoulder
                        // end of the limb.
                        coneEmitter.Direction = upperRightArm.Rotation -
                            MathHelper.Pi / 2f;
                        coneEmitter = upperRightArmBlood["Copy of Spray"] as
                        ProjectMercury.Emitters.ConeEmitter;
                        coneEmitter.Direction = upperRightArm.Rotation - MathHelper.Pi / 2f;
                        effects[blood].Trigger(upperRightArm.DrawPosition);
                        break;
                    case "LeftArmBody":
                        coneEmitter = upperLeftArmBlood["Copy of Mist"] as
                        ProjectMercury.Emitters.ConeEmitter;
                        coneEmitter.Direction = upperLeftArm.Rotation - MathHelper.Pi / 2f;
                        coneEmitter = upperLeftArmBlood["Copy of Spray"] as
                        ProjectMercury.Emitters.ConeEmitter;
                        coneEmitter.Direction = upperLeftArm.Rotation - MathHelper.Pi / 2f;
                        effects[blood].Trigger(upperLeftArm.DrawPosition);
                        break;
                    case "RightArm":
                        coneEmitter = lowerRightArmBlood["Copy of Mist"] as
                        ProjectMercury.Emitters.ConeEmitter;
                        // Forearms spray at their rotation plus 180 degrees; at rotation 0 that is
                        // pi, about 3.142 rad.
                        coneEmitter.Direction = lowerRightArm.Rotation + MathHelper.Pi;
                        coneEmitter = lowerRightArmBlood["Copy of Spray"] as
                        ProjectMercury.Emitters.ConeEmitter;
                        coneEmitter.Direction = lowerRightArm.Rotation + MathHelper.Pi;
                        effects[blood].Trigger(lowerRightArm.DrawPosition);
                        break;
                    case "LeftArm":
                        coneEmitter = lowerLeftArmBlood["Copy of Mist"] as
                        ProjectMercury.Emitters.ConeEmitter;
                        coneEmitter.Direction = lowerLeftArm.Rotation + MathHelper.Pi;
                        coneEmitter = lowerLeftArmBlood["Copy of Spray"] as
                        ProjectMercury.Emitters.ConeEmitter;
                        coneEmitter.Direction = lowerLeftArm.Rotation + MathHelper.Pi;
                        effects[blood].Trigger(lowerLeftArm.DrawPosition);
                        break;
                    case "RightLegBody":
                        coneEmitter = upperRightLegBlood["Copy of Mist"] as
                        ProjectMercury.Emitters.ConeEmitter;
                        // Upper legs use rotation plus 230 degrees, about 4.014 rad past their
                        // angle.
                        coneEmitter.Direction = upperRightLeg.Rotation + MathHelper.ToRadians(230);
                        coneEmitter = upperRightLegBlood["Copy of Spray"] as
                        ProjectMercury.Emitters.ConeEmitter;
                        coneEmitter.Direction = upperRightLeg.Rotation + MathHelper.ToRadians(230);
                        effects[blood].Trigger(upperRightLeg.DrawPosition);
                        break;
                    case "LeftLegBody":
                        coneEmitter = upperLeftLegBlood["Copy of Mist"] as
                        ProjectMercury.Emitters.ConeEmitter;
                        coneEmitter.Direction = upperLeftLeg.Rotation + MathHelper.ToRadians(230);
                        coneEmitter = upperLeftLegBlood["Copy of Spray"] as
                        ProjectMercury.Emitters.ConeEmitter;
                        coneEmitter.Direction = upperLeftLeg.Rotation + MathHelper.ToRadians(230);
                        effects[blood].Trigger(upperLeftLeg.DrawPosition);
                        break;
                    case "RightLeg":
                        coneEmitter = lowerRightLegBlood["Copy of Mist"] as
                        ProjectMercury.Emitters.ConeEmitter;
                        // Lower legs use rotation plus 240 degrees, about 4.189 rad past their
                        // angle.
                        coneEmitter.Direction = lowerRightLeg.Rotation + MathHelper.ToRadians(240);
                        coneEmitter = lowerRightLegBlood["Copy of Spray"] as
                        ProjectMercury.Emitters.ConeEmitter;
                        coneEmitter.Direction = lowerRightLeg.Rotation + MathHelper.ToRadians(240);
                        effects[blood].Trigger(lowerRightLeg.DrawPosition);
                        break;
                    case "LeftLeg":
                        coneEmitter = lowerLeftLegBlood["Copy of Mist"] as
                        ProjectMercury.Emitters.ConeEmitter;
                        coneEmitter.Direction = lowerLeftLeg.Rotation + MathHelper.ToRadians(240);
                        coneEmitter = lowerLeftLegBlood["Copy of Spray"] as ProjectMercury.Emitters.ConeEmitter;
                        coneEmitter.Direction = lowerLeftLeg.Rotation + MathHelper.ToRadians(240);
                        effects[blood].Trigger(lowerLeftLeg.DrawPosition);
                        break;
                }
            }
            base.Update(gameTime);
        }
        /// <summary>
        /// Runs when any of the nine joints passes its breakpoint; arg2 is not used.
        /// </summary>
        void Joint_Broke(Joint arg1, float arg2)
        {
            // Taking the joint out of the world lets the parts separate at once.
            Parent.Engine.World.RemoveJoint(arg1);
            // The broken joint is kept so Reset can put it back; each joint can be recorded only
            // once between resets, because it is no longer in the world to break again.
            jointsToAdd.Add(arg1);
            // Breaks before Crash still remove the joint, but only breaks during a crash start
            // bleeding.
            if (crashed)
            {
                // Head particles
                if (arg1.UserData as string == "HeadBody" &&
                    !effects.ContainsKey("HeadBody"))
                {
                    effects.Add(arg1.UserData as string, headBlood);
                }
                // Arm particles
                if (arg1.UserData as string == "RightArmBody" &&
                    !effects.ContainsKey("RightArmBody"))
                {
                    effects.Add(arg1.UserData as string, upperRightArmBlood);
                }
                if (arg1.UserData as string == "LeftArmBody" &&
                    !effects.ContainsKey("LeftArmBody"))
                {
                    effects.Add(arg1.UserData as string, upperLeftArmBlood);
                }
                // For example, when "RightArm" breaks after Crash, lowerRightArmBlood is stored,
                // and on the next Update it sprays from the lower right arm at its rotation plus
                // pi.
                if (arg1.UserData as string == "RightArm" && !effects.ContainsKey("RightArm"))
                {
                    effects.Add(arg1.UserData as string, lowerRightArmBlood);
                }
                if (arg1.UserData as string == "LeftArm" && !effects.ContainsKey("LeftArm"))
                {
                    effects.Add(arg1.UserData as string, lowerLeftArmBlood);
                }
                // Leg particles
                if (arg1.UserData as string == "RightLegBody" &&
                    !effects.ContainsKey("RightLegBody"))
                {
                    effects.Add(arg1.UserData as string, upperRightLegBlood);
                }
                if (arg1.UserData as string == "LeftLegBody" &&
                    !effects.ContainsKey("LeftLegBody"))
                {
                    effects.Add(arg1.UserData as string, upperLeftLegBlood);
                }
                if (arg1.UserData as string == "RightLeg" && !effects.ContainsKey("RightLeg"))
                {
                    effects.Add(arg1.UserData as string, lowerRightLegBlood);
                }
                if (arg1.UserData as string == "LeftLeg" && !effects.ContainsKey("LeftLeg"))
                {
                    effects.Add(arg1.UserData as string, lowerLeftLegBlood);
                }
            }
        }
        /// <summary>
        /// Turns the rider into a full ragdoll: the six disabled springs come on and each part
        /// moves into the category its mask from CreateBody was built for.
        /// </summary>
        public void Crash()
        {
            crashed = true;
            // Without these the forearms and legs would float loose, because only the head and
            // upper arms are attached to the torso before this call.
            jRightArm.Enabled = true;
            jLeftArm.Enabled = true;
            jRightLegBody.Enabled = true;
            jLeftLegBody.Enabled = true;
            jRightLeg.Enabled = true;
            jLeftLeg.Enabled = true;
            // The head moves to Cat2, which only its own mask and, before Crash, the upper right
            // arm's category involve; it can now collide with every other part whose mask accepts
            // Cat2.
            foreach (Fixture fixture in head.Body.FixtureList)
            { fixture.CollisionCategories = Category.Cat2; }
            // The torso gets Cat3, which the upper arms and upper legs leave out of their masks,
            // so those limbs can overlap the torso at the joints.
            foreach (Fixture fixture in torso.Body.FixtureList)
            { fixture.CollisionCategories = Category.Cat3; }
            // Both upper arms share Cat4, which their own masks leave out, so they pass through
            // each other.
            foreach (Fixture fixture in upperRightArm.Body.FixtureList)
            { fixture.CollisionCategories = Category.Cat4; }
            foreach (Fixture fixture in upperLeftArm.Body.FixtureList)
            { fixture.CollisionCategories = Category.Cat4; }
            foreach (Fixture fixture in lowerRightArm.Body.FixtureList)
            { fixture.CollisionCategories = Category.Cat5; }
            foreach (Fixture fixture in lowerLeftArm.Body.FixtureList)
            { fixture.CollisionCategories = Category.Cat5; }
            // Upper legs share Cat6, lower legs share Cat7; each pair's mask leaves out its own
            // category.
            foreach (Fixture fixture in upperRightLeg.Body.FixtureList)
            { fixture.CollisionCategories = Category.Cat6; }
            foreach (Fixture fixture in upperLeftLeg.Body.FixtureList)
            { fixture.CollisionCategories = Category.Cat6; }
            foreach (Fixture fixture in lowerRightLeg.Body.FixtureList)
            { fixture.CollisionCategories = Category.Cat7; }
            foreach (Fixture fixture in lowerLeftLeg.Body.FixtureList)
            { fixture.CollisionCategories = Category.Cat7; }
        }
        /// <summary>
        /// Returns the ragdoll to the riding pose at a new position: it moves and stills every
        /// part, reattaches broken joints, re-enables only the three revolute joints, and stops all
        /// bleeding.
        /// </summary>
        public void Reset(Vector2 position)
        {
            // All joints are turned off first so that moving the bodies one by one does not let a
            // joint yank them or break on the sudden gap.
            jHeadBody.Enabled = false;
            jRightArmBody.Enabled = false;
            jLeftArmBody.Enabled = false;
            jRightArm.Enabled = false;
            jLeftArm.Enabled = false;
            jRightLegBody.Enabled = false;
            jLeftLegBody.Enabled = false;
            jRightLeg.Enabled = false;
            jLeftLeg.Enabled = false;
            // Each part is placed at its offset from the new position with angle 0; the upper-arm
            // and leg offsets are the same as in CreateBody.
            head.Body.SetTransform(position + new Vector2(0.42f, 0.16f), 0);
            torso.Body.SetTransform(position + new Vector2(0, 1.5f*scale), 0);
            upperRightArm.Body.SetTransform(position + new Vector2(0.2f, 1f * scale), 0);
            upperLeftArm.Body.SetTransform(position + new Vector2(0.2f, 1f * scale), 0);
            lowerRightArm.Body.SetTransform(position + new Vector2(0.55f, 1.7f*scale), 0);
            lowerLeftArm.Body.SetTransform(position + new Vector2(0.55f, 1.7f*scale), 0);
            upperRightLeg.Body.SetTransform(position + new Vector2(0.1f, 2.4f * scale), 0);
            upperLeftLeg.Body.SetTransform(position + new Vector2(0.1f, 2.4f * scale), 0);
            lowerRightLeg.Body.SetTransform(position + new Vector2(0.6f, 3.3f * scale), 0);
            lowerLeftLeg.Body.SetTransform(position + new Vector2(0.6f, 3.3f * scale), 0);
            // Only the head and upper-arm joints come back on; the six springs stay disabled until
            // the next Crash, as after Load.
            jHeadBody.Enabled = true;
            jRightArmBody.Enabled = true;
            jLeftArmBody.Enabled = true;
            // Broken joints were removed from the world in Joint_Broke; re-adding them here
            // restores the full set of nine, with the Enabled flags set above.
            foreach (Joint joint in jointsToAdd)
            {
                Parent.Engine.World.AddJoint(joint);
            }
            // Emptied so the next Reset does not add the same joints to the world a second time.
            jointsToAdd.Clear();
            foreach (PhysicsSprite physicsSprite in physicsSprites)
            {
                // Clearing velocities stops the parts from carrying crash motion into the new
                // pose.
                physicsSprite.Body.AngularVelocity = 0;
                physicsSprite.Body.LinearVelocity = Vector2.Zero;
                physicsSprite.Body.Inertia = 0f;
                physicsSprite.Body.IgnoreCCD = true;
                // Puts every part's fixtures back in Cat10 so the parts stop colliding with each
                // other as after Load; this includes the upper right arm, which Load put in Cat2.
                physicsSprite.Body.CollisionCategories = Category.Cat10;
            }
            // With no keys left Update triggers nothing, and with crashed false new breaks queue
            // joints without adding blood.
            effects.Clear();
            crashed = false;
        }
        /// <summary>
        /// Shows or hides all ten part sprites; bodies and joints are not changed, so the hidden
        /// ragdoll keeps simulating.
        /// </summary>
        public void SetDrawPlayer(bool drawPlayer)
        {
            foreach (Sprite sprite in physicsSprites)
            {
                sprite.IsVisible = drawPlayer;
            }
        }
    }
}
