/*
 * Runs one jump level after another. It builds the jump, landing, cliff and player components and
 * listens to their physics collisions to decide whether a run ended in a crash or a landing. After
 * each landing it moves on to a longer jump. Update works as a small state machine over the
 * crashed and landed flags: it resets the player once the crashed ragdoll sleeps, and waits three
 * seconds after a landing before calling nextLevel. ChangeCamera switches between player, jump and
 * level camera modes and swaps the ambient sounds to match. The landing bodies stay disabled until
 * the rider passes the jump ramp, and Crash enables every body again.
 */
using System;
using System.Linq;
using MotoEngine;
using MotoEngine.Components._2D;
using MotoJump.Screens;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using MotoEngine.ScreenManagement;
using MotoEngine.Utils;

namespace MotoJump
{
    /// <summary>
    /// Player reads the public flags crashed, landed, playerLeftRamp, cameraType and
    /// ControllingPlayerFound to decide which of its controls apply.
    /// </summary>
    public class LevelManager : MotoEngine.Component
    {
        #region Variables
        /// <summary>
        /// Seconds to wait after a landing before nextLevel runs, counted in currentTime.
        /// </summary>
        private const double RESET_TIME = 3;
        /// <summary>
        /// Lower bounds for the zooms that nextLevel shrinks every 50 feet; once the level zoom
        /// reaches its bound, the level preview also scrolls the camera.
        /// </summary>
        private const float LEVEL_CAMERA_ZOOM_MIN = 0.25f;
        private const float JUMP_CAMERA_ZOOM_MIN = 1;

        private float playerCameraZoom = 2;
        private float jumpCameraZoom = 1.25f;
        private float levelCameraZoom = 1;

        private Jump jump;
        private Landing landing;
        public Player player;
        private CliffBase cliffBase;
        public bool landed = false;
        public bool crashed = false;
        private int currentLevel = 0;
        /// <summary>
        /// World X the rider must pass to switch from the player camera to the jump camera; it
        /// moves 10 further left each level (-20, -30, -40 ...).
        /// </summary>
        private int jumpCameraTrigger = -20;
        /// <summary>
        /// Jump length shown on the info screens; it grows by 10 per level, so level n (counting
        /// from 0) is 10 + 10n feet.
        /// </summary>
        public int jumpFeet = 10;
        public float playerStartPosition;
        private float cameraMoveSpeed = 200f;
        private Sprite backgroundBack;
        private Sprite backgroundFront;
        /// <summary>
        /// jumpFeet value at which, in trial mode, the trial limit screen replaces the info screen;
        /// it is reached after ten landings.
        /// </summary>
        private int trialLimit = 110;


        private double currentTime = 0;

        private LevelInfoScreen infoScreen;
        private IntroScreen introScreen;
        private bool infoScreenShown = false;

        public ScoreDisplay scoreDisplay;

        public bool ControllingPlayerFound = false;

        /// <summary>
        /// Wheelie score item in progress; set when the front wheel lifts off, ended when the wheel
        /// touches again or the player crashes.
        /// </summary>
        public ScoreItem wheelieItem;
        public bool playerLeftRamp;
        public CameraType cameraType;
        private TrialLimitScreen trialLimitScreen;
        #endregion

        public LevelManager(ScoreDisplay scoreDisplay)
        {
            this.scoreDisplay = scoreDisplay;
        }
        protected override void Load()
        {
            // The jump, landing and cliff bodies get their collision handlers below; one cliff
            // handler serves three cliff bodies, and the jump ground and ramp share a handler that
            // only reacts to the head.
            Parent.AddComponent(jump = new Jump(-10000, 0.5f));
            Parent.AddComponent(landing = new Landing(10, new Vector2(1.5f, 0.75f)));
            Parent.AddComponent(cliffBase = new CliffBase());
            Parent.AddComponent(new Background());
            Parent.AddComponent(new Foreground());
            Parent.AddComponent(new RespawnHUD(this));

            landing.groundBody.OnCollision += new OnCollisionEventHandler(landing_OnCollision);
            landing.cliffBody.OnCollision += new OnCollisionEventHandler(cliffBody_OnCollision);
            jump.cliffBody.OnCollision += new OnCollisionEventHandler(cliffBody_OnCollision);
            landing.rampBody.OnCollision += new OnCollisionEventHandler(landingRamp_OnCollision);
            jump.groundBody.OnCollision += new OnCollisionEventHandler(JumpBody_OnCollision);
            jump.rampBody.OnCollision += new OnCollisionEventHandler(JumpBody_OnCollision);
            cliffBase.Body.OnCollision += new OnCollisionEventHandler(cliffBody_OnCollision);

            // playerStartPosition is assigned inline, so Player's first placement and later resets
            // start from the same X, -40.
            Parent.AddComponent(player = new Player(this, scoreDisplay, playerStartPosition = -40f));
            infoScreen = new LevelInfoScreen(jumpFeet);
            infoScreen.OnExit += new EventHandler<PlayerIndexEventArgs>(infoScreen_OnExit);
            introScreen = new IntroScreen();
            introScreen.OnExit += new EventHandler<PlayerIndexEventArgs>(introScreen_OnExit);
            trialLimitScreen = new TrialLimitScreen(jumpFeet);
            // The trial limit screen shares the info screen's exit handler, so leaving either one
            // starts the run in the same way.
            trialLimitScreen.OnExit += new EventHandler<PlayerIndexEventArgs>(infoScreen_OnExit);

            // A snapping bike spring counts as a crash; Update sets the spring breakpoints once
            // the rider is in the air.
            player.bike.springBack.Broke += new Action<Joint, float>(Joint_Broke);
            player.bike.springFront.Broke += new Action<Joint, float>(Joint_Broke);

            player.bike.wheelFront.Body.OnSeparation += new OnSeparationEventHandler(FrontWheel_OnSeparation);
            player.bike.wheelFront.Body.OnCollision += new OnCollisionEventHandler(FrontWheel_OnCollision);

            // Landing bodies start disabled so the rider can only hit the jump side; Update
            // enables them once the rider is past the jump ramp.
            landing.cliffBody.Enabled = false;
            landing.rampBody.Enabled = false;
            landing.groundBody.Enabled = false;

            base.Load();
        }

        private bool JumpBody_OnCollision(Fixture fixtureA, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            // Only the rider's head touching the jump ground or ramp is a crash; wheels and other
            // parts are ignored.
            if ((fixtureB.UserData as string) == "Head")
            {
                if (!crashed)
                {
                    Crash();
                }
            }
            // Returning true keeps the contact, so the physics still resolves it.
            return true;
        }

        private bool FrontWheel_OnCollision(Fixture fixtureA, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            // The front wheel touching anything ends the wheelie item that is running.
            if (wheelieItem != null)
            {
                wheelieItem.alive = false;
                wheelieItem = null;
            }
            return true;
        }

        private void FrontWheel_OnSeparation(Fixture fixtureA, Fixture fixtureB)
        {
            // A wheelie is only scored while riding under the player camera, and not after
            // crashing or landing.
            if (cameraType == CameraType.Player && !crashed && !landed)
                wheelieItem = scoreDisplay.AddTrick(player, Tricks.Wheelie);
        }

        private void introScreen_OnExit(object sender, PlayerIndexEventArgs e)
        {
            // The intro screen's exit names the controller in use. Player.HandleInput ignores all
            // input until ControllingPlayerFound is set here, and the highscore manager is started
            // for that same controller.
            Parent.ControllingPlayer = e.PlayerIndex;
            infoScreen.ControllingPlayer = e.PlayerIndex;
            trialLimitScreen.ControllingPlayer = e.PlayerIndex;
            ControllingPlayerFound = true;
            Parent.Engine.HighscoreManager.Initialize(e.PlayerIndex);
        }

        private void Joint_Broke(Joint arg1, float arg2)
        {
            if (!crashed)
                Crash();
        }

        private void infoScreen_OnExit(object sender, PlayerIndexEventArgs e)
        {
            // Leaving an info or trial screen starts the run: the idle engine sound plays, the
            // player camera snaps to the rider and physics is turned on.
            AudioManager.PlayAmbientSound(AmbientAudio.BikeIdle);

            ChangeCamera(CameraType.Player, true);
            Parent.Engine.PhysicsEnabled = true;
        }

        private bool cliffBody_OnCollision(Fixture fixtureA, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            if (!crashed)
            {
                Crash();
            }
            return true;
        }
        public override void Update(GameTime gameTime)
        {
            // On the first Update only, the level info screen is queued and the intro screen is
            // added after it.
            if (!infoScreenShown)
            {
                infoScreenShown = true;
                ShowLevelInfo(false, false);
                Parent.Engine.AddScreen(introScreen, null);
            }

            // After a crash the camera is forced back to the player. Once the ragdoll body falls
            // asleep, the player is rebuilt at the start position and the camera snaps there.
            // Pressing X in Player.HandleInput does the same reset earlier.
            if (crashed)
            {
                if (cameraType != CameraType.Player)
                    ChangeCamera(CameraType.Player, false);
                if (!player.ragdoll.Body.Awake)
                {
                    player.Reset(playerStartPosition, true);
                    Parent.Engine.Camera.Position = player.ragdoll.torso.DrawPosition;
                    Parent.Engine.Camera.Jump2Target();
                    crashed = false;
                }
            }
            else if (landed)
            {
                // After a landing, elapsed time is added up each frame; once it passes RESET_TIME
                // (3 s) the next level starts and the landed state is cleared.
                if (cameraType == CameraType.Jump)
                    ChangeCamera(CameraType.Player, false);

                currentTime += gameTime.ElapsedGameTime.TotalSeconds;

                if (currentTime > RESET_TIME)
                {
                    nextLevel();
                    landed = false;
                    currentTime = 0;
                }
            }

            // camera movement
            if (cameraType == CameraType.Player && player.ragdoll.Body.Position.X > jumpCameraTrigger && !crashed && !landed)
            {
                // Crossing jumpCameraTrigger to the right swaps to the wider jump camera, and
                // moving back left of it returns to the player camera; both happen only while the
                // run is still live.
                ChangeCamera(CameraType.Jump, false);
            }
            else if (cameraType == CameraType.Jump && player.ragdoll.Body.Position.X < jumpCameraTrigger && !crashed && !landed)
            {
                ChangeCamera(CameraType.Player, false);
            }
            // trigger landing ramp
            if (playerLeftRamp = (player.ragdoll.Body.Position.X > jump.rampBody.Position.X + 5 && !crashed))
            {
                // playerLeftRamp is reassigned every frame and is true only while the rider is
                // more than 5 units past the jump ramp and not crashed. While it is true, the jump
                // bodies are switched off and the landing bodies on, so the rider no longer
                // collides with the jump side behind them.
                jump.cliffBody.Enabled = false;
                jump.rampBody.Enabled = false;
                jump.groundBody.Enabled = false;

                landing.cliffBody.Enabled = true;
                landing.rampBody.Enabled = true;
                landing.groundBody.Enabled = true;
            }
            if (cameraType == CameraType.Jump && player.ragdoll.Body.Position.X > 0 && !crashed && !landed)
            {
                // Beyond X 0 under the jump camera the springs get a breakpoint that rises by 20
                // per level; level 3, for example, gives 6060 for the back spring and 5060 for the
                // front. A harder hit snaps a spring and Joint_Broke crashes the run;
                // landingRamp_OnCollision raises both to float.MaxValue on a wheel landing.
                player.bike.springBack.Breakpoint = 6000 + currentLevel * 20;
                player.bike.springFront.Breakpoint = 5000 + currentLevel * 20;
            }

            base.Update(gameTime);
        }

        public override void HandleInput(Input input, GameTime gameTime)
        {
            base.HandleInput(input, gameTime);
        }
        #region Event Handling

        private bool landing_OnCollision(Fixture fixtureA, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            // A head contact crashes first; because Crash sets crashed, the landing check below is
            // then skipped.
            if ((fixtureB.UserData as string) == "Head")
            {
                if (!crashed)
                    Crash();
            }
            // Any other first contact with the landing ground ends the run: holding a trick pose
            // is a crash, otherwise it is a landing without the ramp bonus.
            if (!landed && !crashed)
            {
                if (player.holdingTrick)
                {
                    Crash();
                }
                else
                {
                    landed = true;
                }
            }
            return true;
        }

        private bool landingRamp_OnCollision(Fixture fixtureA, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            // A wheel touching the landing ramp before a landing makes both springs unbreakable,
            // so the landing impact cannot snap them. It then scores a ramp bonus, unless a trick
            // is still held, which crashes instead.
            if ((fixtureB.UserData as string) == "wheelBack" || (fixtureB.UserData as string) == "wheelFront")
            {
                if (!landed )
                {
                    player.bike.springFront.Breakpoint = float.MaxValue;
                    player.bike.springBack.Breakpoint = float.MaxValue;

                    if (!crashed)
                    {
                        if (player.holdingTrick)
                        {
                            Crash();
                        }
                        else
                        {
                            landed = true;
                            scoreDisplay.AddTrick(player, Tricks.RampBonus);
                        }
                    }
                }
            }
            else if ((fixtureB.UserData as string) == "Head")
            {
                if (!crashed)
                    Crash();
            }
            return true;
        }

        #endregion

        private void nextLevel()
        {
            // FinalScore from the finished level becomes the base score for the next one.
            player.Score = player.FinalScore;

            landing.Move(5);
            jump.Move(5);
            // Each level adds 10 feet and moves the start 30 units further left (-40, -70, -100
            // ...).
            jumpFeet += 10;
            playerStartPosition            -= 30;

            player.Reset(playerStartPosition, false);
            currentLevel++;

            jumpCameraTrigger -= 10;

            Parent.Engine.Camera.Zoom = playerCameraZoom;

            cameraMoveSpeed += 2;

            scoreDisplay.noBackFlips = 0;
            scoreDisplay.noFrontFlips = 0;

            // every 50 feet, change the camera
            if (jumpFeet % 50 == 0)
            {
                // The zooms shrink by 2/currentLevel and 1/currentLevel, floored at their
                // minimums. At 50 feet currentLevel is 4, so the level zoom goes from 1 to 0.5 and
                // the jump zoom from 1.25 to 1. At 100 feet (level 9) the level zoom becomes about
                // 0.28, and at 150 feet (level 14) it hits the 0.25 floor. The back spring motor
                // also gains one unit of torque.
                levelCameraZoom = Math.Max(levelCameraZoom -= 2.0f/currentLevel, LEVEL_CAMERA_ZOOM_MIN);
                jumpCameraZoom = Math.Max(jumpCameraZoom -= 1.0f/currentLevel, JUMP_CAMERA_ZOOM_MIN);
                player.bike.springBack.MaxMotorTorque += 1;
            }

            // Once the level zoom is at its floor, the preview scrolls from the jump ramp to the
            // landing ramp; at exactly 110 feet the trial screen may be shown instead.
            ShowLevelInfo(levelCameraZoom == LEVEL_CAMERA_ZOOM_MIN, jumpFeet == trialLimit);

            // Restores the jump side for the new run and hides the landing side again, matching
            // the state after Load.
            jump.cliffBody.Enabled = true;
            jump.rampBody.Enabled = true;
            jump.groundBody.Enabled = true;

            landing.cliffBody.Enabled = false;
            landing.rampBody.Enabled = false;
            landing.groundBody.Enabled = false;
        }

        /// <summary>
        /// Sets the camera mode and its matching ambient sound; scrollCamera only matters for the
        /// level mode.
        /// </summary>
        private void ChangeCamera(CameraType type, bool scrollCamera)
        {
            switch (type)
            {
                case CameraType.Player:
                    // Player mode tracks the ragdoll body and snaps straight to the torso, so
                    // there is no pan from the previous view.
                    cameraType = CameraType.Player;
                    Parent.Engine.Camera.Zoom = playerCameraZoom;
                    Parent.Engine.Camera.TrackingBody = player.ragdoll.Body;
                    Parent.Engine.Camera.EnablePositionTracking = true;
                    Parent.Engine.Camera.MoveSpeed = cameraMoveSpeed;
                    Parent.Engine.Camera.Position = player.ragdoll.torso.DrawPosition;
                    Parent.Engine.Camera.Jump2Target();

                    AudioManager.StopAmbientSound(AmbientAudio.Wind);
                    AudioManager.PlayAmbientSound(AmbientAudio.Traffic);
                    break;
                case CameraType.Jump:
                    // Jump mode aims at the origin with tracking left on and TrackingBody
                    // unchanged from the previous mode; unlike the other modes, it does not call
                    // Jump2Target.
                    cameraType = CameraType.Jump;
                    Parent.Engine.Camera.Zoom = jumpCameraZoom;
                    Parent.Engine.Camera.Position = new Vector2(0, 0);
                    Parent.Engine.Camera.EnablePositionTracking = true;
                    Parent.Engine.Camera.MoveSpeed = cameraMoveSpeed;

                    AudioManager.StopAmbientSound(AmbientAudio.Traffic);
                    AudioManager.PlayAmbientSound(AmbientAudio.Wind);
                    break;
                case CameraType.Level:
                    // Level mode turns tracking off and snaps to the origin with the level zoom.
                    // With scrollCamera it instead snaps to the jump ramp, converted from physics
                    // to display units, then tracks the landing ramp at MoveSpeed 100, which pans
                    // across the gap.
                    cameraType = CameraType.Level;
                    Parent.Engine.Camera.EnablePositionTracking = false;
                    Parent.Engine.Camera.Zoom = levelCameraZoom;
                    Parent.Engine.Camera.Position = new Vector2(0, 0);
                    Parent.Engine.Camera.MoveSpeed = 100;
                    Parent.Engine.Camera.Jump2Target();
                    if (scrollCamera)
                    {
                        Parent.Engine.Camera.Position = ConvertUnits.ToDisplayUnits(jump.rampBody.Position);
                        Parent.Engine.Camera.Jump2Target();
                        Parent.Engine.Camera.TrackingBody = landing.rampBody;
                        Parent.Engine.Camera.EnablePositionTracking = true;
                    }
                    AudioManager.StopAmbientSound(AmbientAudio.Traffic);
                    AudioManager.PlayAmbientSound(AmbientAudio.Wind);
                    break;
            }
        }

        private void ShowLevelInfo(bool scrollCamera, bool trialLimitReached)
        {
            // Both bike idle loops are stopped so no engine sound plays behind the screen.
            AudioManager.StopAmbientSound(AmbientAudio.BikeIdle);
            AudioManager.StopAmbientSound(AmbientAudio.BikeIdle3000);

            if (scrollCamera)
            {
                Parent.Engine.Camera.Position = new Vector2(0, 0);
            }
            ChangeCamera(CameraType.Level, scrollCamera);

            // The trial screen appears only when the 110-foot limit is reached and
            // Guide.IsTrialMode reports trial mode; otherwise the normal info screen shows the new
            // jump length.
            if (trialLimitReached && Guide.IsTrialMode)
            {
                trialLimitScreen.Feet = jumpFeet;
                trialLimitScreen.Score = (int)player.FinalScore;

                Parent.Engine.AddScreen(trialLimitScreen, Parent.ControllingPlayer);
            }
            else
            {
                infoScreen.Feet = jumpFeet;
                Parent.Engine.AddScreen(infoScreen, Parent.ControllingPlayer);
            }
        }

        /// <summary>
        /// Every caller in this file reaches Crash only while crashed is false.
        /// </summary>
        public void Crash()
        {
            AudioManager.PlaySoundEffect(SoundEffects.Explosion);

            player.Explode();
            crashed = true;
            landed = false;
            currentTime = 0;

            if (wheelieItem != null)
            {
                wheelieItem.alive = false;
                wheelieItem = null;
            }

            if (player.holdingTrick)
            {
                player.holdingTrick = false;
                player.trickSprite.IsVisible = false;
                player.ragdoll.SetDrawPlayer(true);
            }

            // All jump and landing bodies are enabled, so every surface collides with the falling
            // parts.
            jump.cliffBody.Enabled = true;
            jump.rampBody.Enabled = true;
            jump.groundBody.Enabled = true;

            landing.cliffBody.Enabled = true;
            landing.rampBody.Enabled = true;
            landing.groundBody.Enabled = true;

            // A crash costs 500 points, floored at 0 (1200 becomes 700, 300 becomes 0), and
            // FinalScore is set to match so the shown score drops too.
            player.Score = Math.Max(player.Score - 500, 0);
            player.FinalScore = player.Score;
        }
    }
}
