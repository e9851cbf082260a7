/*
 * Builds the rider from a bike and a ragdoll joined by seven nearly rigid revolute joints, and
 * turns controller or keyboard input into bike motion, tricks and resets. It reads LevelManager's
 * public flags to decide which controls apply: throttle and brake on the ground, trick poses in
 * the air, and stick-driven impulses on the ragdoll after a crash. Update counts flips from the
 * chassis rotation and eases the shown score toward the final one. Explode removes the joints and
 * Reset with crashed true adds them back, so after a crash the two calls are paired.
 */
using System;
using System.Linq;
using MotoEngine;
using MotoEngine.ScreenManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MotoEngine.Utils;
using MotoEngine.Components._2D;

namespace MotoJump
{
    public class Player : MotoEngine.Component
    {
        #region Variables
        public Bike bike;
        public RagdollPlayer ragdoll;

        private float startingPosX;
        private ScoreDisplay scoreDisplay;
        private LevelManager levelManager;
        /// <summary>
        /// LevelManager also writes Score and FinalScore: it commits FinalScore into Score on each
        /// new level and cuts both on a crash, while Update moves DisplayScore toward FinalScore.
        /// </summary>
        private float score;
        public float Score
        {
            get { return score; }
            set { score = value; }
        }
        private float finalScore;
        public float FinalScore
        {
            get { return finalScore; }
            set { finalScore = value; }
        }
        private float displayScore;
        public float DisplayScore
        {
            get { return displayScore; }
            set { displayScore = value; }
        }
        /// <summary>
        /// Fraction that drives the DisplayScore easing; it grows by 1/180 per Update and goes back
        /// to 0 when the easing snaps.
        /// </summary>
        private float lerpTimer;

        /// <summary>
        /// Seven joints pin legs, arms and torso to the chassis; Explode removes them from the
        /// world and Reset adds them back after a crash.
        /// </summary>
        private FarseerPhysics.Dynamics.Joints.RevoluteJoint[] joints = new FarseerPhysics.Dynamics.Joints.RevoluteJoint[7];

        private const float PI_2 = (float)Math.PI * 2;

        /// <summary>
        /// Chassis rotations in radians that count the next front flip and back flip; they go back
        /// to ±π whenever the player is reset.
        /// </summary>
        private float nextRotationRight = MathHelper.Pi;
        private float nextRotationLeft = -MathHelper.Pi;

        /// <summary>
        /// True while a trick pose is shown instead of the ragdoll; LevelManager crashes the run if
        /// the rider lands in this state.
        /// </summary>
        public bool holdingTrick;
        public TrickSprite trickSprite;
        #endregion

        public Player(LevelManager levelManager, ScoreDisplay scoreDisplay, float startingPosX)
        {
            this.levelManager = levelManager;
            this.scoreDisplay = scoreDisplay;
            this.startingPosX = startingPosX;

            score = 0;
            finalScore = 0;
            displayScore = 0;
        }

        protected override void Load()
        {
            // The ragdoll is placed 0.65 left of and 2.4 above the bike start, the same offset
            // Reset uses.
            bike = new Bike(this.Parent, new Vector2(startingPosX,0));
            Parent.AddComponent(bike);

            ragdoll = new RagdollPlayer(new Vector2(startingPosX - 0.65f, -2.4f), 0.5f);
            Parent.AddComponent(ragdoll);

            joints[0] = FarseerPhysics.Factories.JointFactory.CreateRevoluteJoint(Parent.Engine.World, ragdoll.lowerLeftLeg.Body, bike.chassis.Body, new Vector2(0.1f, 0.5f));
            joints[1] = FarseerPhysics.Factories.JointFactory.CreateRevoluteJoint(Parent.Engine.World, ragdoll.lowerRightLeg.Body, bike.chassis.Body, new Vector2(0.1f, 0.5f));
            joints[2] = FarseerPhysics.Factories.JointFactory.CreateRevoluteJoint(Parent.Engine.World, ragdoll.lowerRightArm.Body, bike.chassis.Body, new Vector2(0.1f, -0.5f));
            joints[3] = FarseerPhysics.Factories.JointFactory.CreateRevoluteJoint(Parent.Engine.World, ragdoll.lowerLeftArm.Body, bike.chassis.Body, new Vector2(0.1f, -0.5f));
            joints[4] = FarseerPhysics.Factories.JointFactory.CreateRevoluteJoint(Parent.Engine.World, ragdoll.upperRightLeg.Body, bike.chassis.Body, new Vector2(-0.9f, -0.1f));
            joints[5] = FarseerPhysics.Factories.JointFactory.CreateRevoluteJoint(Parent.Engine.World, ragdoll.upperLeftLeg.Body, bike.chassis.Body, new Vector2(-0.9f, -0.1f));
            joints[6] = FarseerPhysics.Factories.JointFactory.CreateRevoluteJoint(Parent.Engine.World, ragdoll.torso.Body, bike.chassis.Body, new Vector2(-0.9f, -0.1f));

            // A limit range of 0 to 0.01 radians lets each joint barely turn, which holds the
            // rider on the bike; CollideConnected keeps the joined bodies colliding with each
            // other.
            for(int i = 0; i < joints.Length; i++)
            {
                joints[i].CollideConnected = true;
                joints[i].LowerLimit = 0;
                joints[i].UpperLimit = 0.01f;
                joints[i].LimitEnabled = true;
            }

            Parent.Engine.Camera.EnablePositionTracking = true;
            Parent.Engine.Camera.TrackingBody = ragdoll.Body;
            Parent.Engine.Camera.TargetPositionOffset = new Vector2(2f, 0f);

            // The trick sprite starts hidden with the Superman animation at draw order 20, and is
            // shown only when a trick is started.
            trickSprite = new TrickSprite(this);
            trickSprite.Animation = "Superman";
            Parent.AddComponent(trickSprite);
            trickSprite.DrawOrder = 20;
            trickSprite.FramesPerSecond = 20;
            trickSprite.IsVisible = false;

            base.Load();
        }
        public override void Update(GameTime gameTime)
        {
            if (Parent.IsActive)
            {
                // Flips are counted by rotation thresholds. From rotation 0 the thresholds are π
                // and -π, so the first front flip counts after half a turn. At that moment, say
                // rotation 3.2, they move to about 9.48 and -3.08, so each further flip needs a
                // full turn either way. Flips after a crash or landing move the thresholds but
                // score nothing.
                if (bike.chassis.Body.Rotation > nextRotationRight)
                {
                    if (!levelManager.crashed && !levelManager.landed)
                        scoreDisplay.AddTrick(this, Tricks.FrontFlip);
                    nextRotationRight = bike.chassis.Body.Rotation + PI_2;
                    nextRotationLeft = bike.chassis.Body.Rotation - PI_2;
                }
                else if (bike.chassis.Body.Rotation < nextRotationLeft)
                {
                    if (!levelManager.crashed && !levelManager.landed)
                        scoreDisplay.AddTrick(this, Tricks.BackFlip);
                    nextRotationRight = bike.chassis.Body.Rotation + PI_2;
                    nextRotationLeft = bike.chassis.Body.Rotation - PI_2;
                }

                // Each Update lerps DisplayScore toward FinalScore by a growing fraction; after
                // about 163 calls the fraction passes 0.9 and the value snaps to FinalScore. The
                // step is per call and is not scaled by elapsed time.
                if (FinalScore != DisplayScore)
                {
                    lerpTimer += 1.0f / 180.0f;
                    DisplayScore = MathHelper.Lerp(DisplayScore, FinalScore, lerpTimer);

                    if (lerpTimer > 0.9f)
                    {
                        lerpTimer = 0;
                        DisplayScore = FinalScore;
                    }
                }
            }
            base.Update(gameTime);
        }
        public override void HandleInput(Input input, GameTime gameTime)
        {
            PlayerIndex currentPlayer;

            // No input is read until the intro screen has named the controlling player, and only
            // while the parent is active; that player's index selects the gamepad and keyboard
            // state.
            if (levelManager.ControllingPlayerFound && Parent.IsActive)
            {
                // We check to see if Left thumbstick to right or 
                // right key is pressed
                if (input.CurrentGamePadStates[(int)Parent.ControllingPlayer].ThumbSticks.Left.X > 0.5f || input.CurrentKeyboardStates[(int)Parent.ControllingPlayer].IsKeyDown(Keys.Right))
                {
                    // Right and left (stick past ±0.5, or the arrow keys) spin the chassis with an
                    // angular impulse of ±1.5 per frame, on the ground or in the air, unless
                    // crashed.
                    if (!levelManager.crashed)
                    {
                        bike.chassis.Body.ApplyAngularImpulse(1.5f);
                    }
                }

                // We check to see if Left thumbstick to left or 
                // left key is pressed
                if (input.CurrentGamePadStates[(int)Parent.ControllingPlayer].ThumbSticks.Left.X < -0.5f || input.CurrentKeyboardStates[(int)Parent.ControllingPlayer].IsKeyDown(Keys.Left))
                {
                    if (!levelManager.crashed)
                    {
                        bike.chassis.Body.ApplyAngularImpulse(-1.5f);
                    }
                }
                // Ground controls apply before leaving the ramp or under the player camera;
                // otherwise the rider is airborne under another camera and the trick branch below
                // runs instead.
                if (!levelManager.playerLeftRamp || levelManager.cameraType == CameraType.Player)
                {
                    if (input.CurrentGamePadStates[(int)Parent.ControllingPlayer].Buttons.A == ButtonState.Pressed || input.CurrentKeyboardStates[(int)Parent.ControllingPlayer].IsKeyDown(Keys.Space))
                    {
                        // Throttle raises acceleration by 2 per second up to 1, so from 0 it
                        // reaches full in half a second, and switches to the revving engine loop.
                        if (!levelManager.crashed)
                        {
                            AudioManager.StopAmbientSound(AmbientAudio.BikeIdle);
                            AudioManager.PlayAmbientSound(AmbientAudio.BikeIdle3000);
                            bike.acceleration = Math.Min(bike.acceleration+(float)(2*gameTime.ElapsedGameTime.TotalSeconds), 1);
                        }
                    }
                    else if (input.CurrentGamePadStates[(int)Parent.ControllingPlayer].Buttons.B == ButtonState.Pressed || input.CurrentKeyboardStates[(int)Parent.ControllingPlayer].IsKeyDown(Keys.RightShift))
                    {
                        if (!levelManager.crashed)
                        {
                            AudioManager.StopAmbientSound(AmbientAudio.BikeIdle3000);
                            AudioManager.PlayAmbientSound(AmbientAudio.BikeIdle);

                            // Braking while accelerating or moving forward lowers acceleration
                            // toward -1 at the same rate and plays the tyre screech effects; when
                            // already stopped or rolling back it sets acceleration to 0.
                            if (bike.acceleration>0 || bike.wheelBack.Body.LinearVelocity.X>0)
                            {
                                AudioManager.PlaySoundEffect(SoundEffects.TyreScreech01);
                                AudioManager.PlaySoundEffect(SoundEffects.TyreScreech02);
                                AudioManager.PlaySoundEffect(SoundEffects.TyreScreech03);
                                AudioManager.PlaySoundEffect(SoundEffects.TyreScreech04);
                                bike.acceleration = Math.Max(bike.acceleration - (float)(2 * gameTime.ElapsedGameTime.TotalSeconds), -1);
                            }
                            else
                                bike.acceleration = 0;
                        }
                    }
                    else
                    {
                        AudioManager.StopAmbientSound(AmbientAudio.BikeIdle3000);
                        AudioManager.PlayAmbientSound(AmbientAudio.BikeIdle);

                        // With no pedal pressed, acceleration moves toward zero by 2 per second;
                        // rolling backwards stops the back motor and clears acceleration.
                        bike.acceleration -= Math.Sign(bike.acceleration) * (float)(2 * gameTime.ElapsedGameTime.TotalSeconds);

                        if (bike.wheelBack.Body.LinearVelocity.X < 0)
                        {
                            bike.springBack.MotorSpeed = 0;
                            bike.acceleration = 0;
                        }
                    }

                    if (input.IsNewButtonPress(Buttons.X, Parent.ControllingPlayer, out currentPlayer) ||
                        input.IsNewKeyPress(Keys.X, Parent.ControllingPlayer, out currentPlayer))
                    {
                        // X after a crash resets the rider at once instead of waiting for
                        // LevelManager to see the ragdoll sleep; ScoreDisplay is told of the crash
                        // and the camera snaps to the torso.
                        if (levelManager.crashed)
                        {
                            Reset(levelManager.playerStartPosition, true);
                            scoreDisplay.Crashed(this);

                            levelManager.crashed = false;
                            Parent.Engine.Camera.Position = ragdoll.torso.DrawPosition;
                            Parent.Engine.Camera.Jump2Target();
                        }
                    }
                }
                else if (levelManager.playerLeftRamp)
                {
                    if (input.IsNewButtonPress(Buttons.X, Parent.ControllingPlayer, out currentPlayer) ||
                        input.IsNewKeyPress(Keys.X, Parent.ControllingPlayer, out currentPlayer))
                    {
                        // Each button starts its own trick pose while airborne: the ragdoll is
                        // hidden, the trick sprite plays the named animation forward, the trick is
                        // scored and holdingTrick is set.
                        if (!levelManager.landed && !levelManager.crashed)
                        {
                            ragdoll.SetDrawPlayer(false);
                            trickSprite.IsVisible = true;
                            trickSprite.reverse = false;
                            trickSprite.Animation = "LazyBoy";
                            scoreDisplay.AddTrick(this, Tricks.Lazyboy);
                            holdingTrick = true;
                        }
                    }
                    // The same steps repeat for Y, B and A. Pressing another button while one pose
                    // is held switches the animation and scores the new trick as well.
                    if (input.IsNewButtonPress(Buttons.Y, Parent.ControllingPlayer, out currentPlayer) ||
                        input.IsNewKeyPress(Keys.Y, Parent.ControllingPlayer, out currentPlayer))
                    {
                        if (!levelManager.landed && !levelManager.crashed)
                        {
                            ragdoll.SetDrawPlayer(false);
                            trickSprite.IsVisible = true;
                            trickSprite.reverse = false;
                            trickSprite.Animation = "Superman";
                            scoreDisplay.AddTrick(this, Tricks.Superman);
                            holdingTrick = true;
                        }
                    }
                    if (input.IsNewButtonPress(Buttons.B, Parent.ControllingPlayer, out currentPlayer) ||
                        input.IsNewKeyPress(Keys.B, Parent.ControllingPlayer, out currentPlayer))
                    {
                        if (!levelManager.landed && !levelManager.crashed)
                        {
                            ragdoll.SetDrawPlayer(false);
                            trickSprite.IsVisible = true;
                            trickSprite.reverse = false;
                            trickSprite.Animation = "RockSolid";
                            scoreDisplay.AddTrick(this, Tricks.RockSolid);
                            holdingTrick = true;
                        }
                    }
                    if (input.IsNewButtonPress(Buttons.A, Parent.ControllingPlayer, out currentPlayer) ||
                        input.IsNewKeyPress(Keys.A, Parent.ControllingPlayer, out currentPlayer))
                    {
                        if (!levelManager.landed && !levelManager.crashed)
                        {
                            ragdoll.SetDrawPlayer(false);
                            trickSprite.IsVisible = true;
                            trickSprite.reverse = false;
                            trickSprite.Animation = "CliffHanger";
                            scoreDisplay.AddTrick(this, Tricks.CliffHanger);
                            holdingTrick = true;
                        }
                    }
                }
                if (levelManager.crashed)
                {
                    // While crashed, the left stick pushes the ragdoll with an impulse of twice
                    // the stick value, with Y negated; this runs whichever branch above was taken.
                    ragdoll.Body.ApplyLinearImpulse(new Vector2(input.CurrentGamePadStates[(int)Parent.ControllingPlayer].ThumbSticks.Left.X * 2, input.CurrentGamePadStates[(int)Parent.ControllingPlayer].ThumbSticks.Left.Y * -2));
                }
            }

            base.HandleInput(input, gameTime);
        }

        public void Explode()
        {
            // Removing the joints frees the ragdoll from the bike before both are exploded; Reset
            // with crashed true attaches them again.
            for (int i = 0; i < joints.Length; i++ )
            {
                Parent.Engine.World.RemoveJoint(joints[i]);
            }
            bike.Explode();
            ragdoll.Crash();
        }

        public void Reset(float positionX, bool crashed)
        {
            // Rebuilds bike and ragdoll at positionX with the same 0.65 and 2.4 offsets as Load.
            // The joints are added back only when crashed is true, matching an earlier Explode;
            // nextLevel passes false, since a landing never removes them.
            bike.Reset(positionX, crashed);
            ragdoll.Reset(new Vector2(positionX - 0.65f, -2.4f));

            if(crashed)
            {
                for (int i = 0; i < joints.Length; i++)
                {
                    joints[i].Enabled = true;
                    Parent.Engine.World.AddJoint(joints[i]);
                }
            }
            // Flip thresholds go back to ±π so flips are counted from the new start.
            nextRotationRight = MathHelper.Pi;
            nextRotationLeft = -MathHelper.Pi;
        }

    }
}
