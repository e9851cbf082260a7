/*
 * Plays the game's jobs on the one shared GameRunner that xUnit's class fixture gives every test.
 * WrittenOrder sorts the tests by metadata token. The last test leaves the game stopped, so it has
 * to stay at the end. Each test starts from NewLevel or Begin, drives the virtual pad or the real
 * keyboard, waits in game time, and reads state through Get or directly. The helpers read
 * AudioManager's private sound tables and screen fields by reflection. Jump, FlyLevel,
 * LandOnTheRamp and CrashLanding chain pad holds into whole rides. State outside the level, such
 * as saved high scores and Guide.IsTrialMode, carries from one test to the next, so the tests that
 * change it restore it in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using MotoEngine;
using MotoJump.Screens;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace MotoJump.Tests
{
    /// <summary>Runs the tests of a class in the order they are written (the last one ends the program).</summary>
    public class WrittenOrder : ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase
        {
            // Metadata tokens rise in the order the methods are declared, which keeps
            // Quit_saves_the_score_and_the_main_menu_plays_a_new_game_or_exits last.
            return testCases.OrderBy(t => t.TestMethod.Method.ToRuntimeMethod().MetadataToken);
        }
    }

    /// <summary>
    /// One test a job of the game, played through the virtual controller on the real game. The machine takes one
    /// game a process, so the tests share it and each starts from a fresh level, as the game itself builds one.
    /// </summary>
    [TestCaseOrderer("MotoJump.Tests.WrittenOrder", "MotoJump.Tests")]
    public class JobTests : IClassFixture<GameRunner>
    {
        private readonly GameRunner game;

        public JobTests(GameRunner game)
        {
            this.game = game;
        }

        #region Helpers

        private string TopName
        {
            get { return game.Top.GetType().Name; }
        }

        private static SoundState Ambient(AmbientAudio sound)
        {
            // Reads AudioManager's private static table by reflection; a sound missing from it
            // throws KeyNotFoundException.
            var library = (Dictionary<AmbientAudio, SoundEffectInstance>)typeof(AudioManager)
                .GetField("ambientAudioLibrary", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return library[sound].State;
        }

        private static SoundState Effect(SoundEffects sound)
        {
            var library = (Dictionary<SoundEffects, SoundEffectInstance>)typeof(AudioManager)
                .GetField("soundFxLibrary", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return library[sound].State;
        }

        private ScoreDisplay Score
        {
            get { return game.Gameplay["ScoreDisplay1"] as ScoreDisplay; }
        }

        private int Particles(string effect)
        {
            // Adds up the live particles of every emitter of the named effect; the sum is 0 when
            // none are alive.
            return game.Engine.ParticleEffectManager.GetEffect(effect).Emitters.Sum(e => e.ActiveParticlesCount);
        }

        /// <summary>What the game prints while the action runs (the Xbox LIVE stand-in's lines).</summary>
        private static string Printed(Action action)
        {
            // Console.SetOut is process-wide, so lines the game thread writes during the action
            // land in this writer. The old writer is restored even when the action throws.
            var console = new StringWriter();
            TextWriter output = Console.Out;
            Console.SetOut(console);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(output);
            }
            return console.ToString();
        }

        /// <summary>Presses ("keydown") or releases ("keyup") a key of the X display the game runs on.</summary>
        private static void Key(string action, string key)
        {
            // xdotool sends a real key event to the X display, so it reaches the game through its
            // window as a user's key would, unlike Pad.Press. WaitForExit lets the event go out
            // before the test goes on.
            System.Diagnostics.Process.Start("xdotool", action + " " + key).WaitForExit();
        }

        /// <summary>Full throttle until the chassis passes throttleUntilX, then on until the bike has left the ramp.</summary>
        private void Jump(float throttleUntilX)
        {
            // Throttle has 15 game seconds to carry the chassis past the given X, then the bike
            // has 10 more to leave the ramp.
            game.Hold(Buttons.A, () => game.Player.bike.chassis.Position.X > throttleUntilX, 15);
            game.WaitUntil(() => game.Level.playerLeftRamp, 10);
        }

        /// <summary>Keeps the bike level with the stick, as a player does, until the condition holds or it crashes.</summary>
        private void FlyLevel(Func<bool> until)
        {
            game.WaitUntil(() =>
            {
                float rotation = game.Player.bike.chassis.Body.Rotation;
                // Runs on the game thread each update. A rotation below -0.1 pushes the stick
                // right, above 0.1 left, and in between centres it; a rotation of -0.3 gives (1,
                // 0).
                game.Pad.SetLeftStick(new Vector2(rotation < -0.1f ? 1 : rotation > 0.1f ? -1 : 0, 0));
                // A crash also ends the wait, so the wait passes and the caller's asserts report
                // what happened.
                return until() || game.Level.crashed;
            }, 15);
            game.Do(() => game.Pad.SetLeftStick(Vector2.Zero));
        }

        /// <summary>Throttle until short of the lip, then a level flight down onto the landing ramp.</summary>
        private void LandOnTheRamp(Func<bool> until)
        {
            // Throttle is cut at -20 here, against -12 for tricks and crashes and -35 for falling
            // short.
            Jump(-20);
            FlyLevel(until);
        }

        /// <summary>Comes down still holding a trick: a crash.</summary>
        private void CrashLanding()
        {
            Jump(-12);
            // Y stays held, keeping a trick up until the landing crashes, within 10 game seconds.
            game.Hold(Buttons.Y, () => game.Level.crashed, 10);
        }

        #endregion

        [Fact]
        public void Start_builds_the_level_under_the_intro_and_plays_the_ambient_loops()
        {
            game.NewLevel();
            // The viewport is read on the game thread; the back buffer should be 1280 by 720.
            Assert.Equal(new Point(1280, 720), game.Get(() => new Point(game.Engine.GraphicsDevice.Viewport.Width, game.Engine.GraphicsDevice.Viewport.Height)));
            Assert.Equal("IntroScreen", TopName);
            // Each of these components is looked up by name on the gameplay screen.
            foreach (string name in new[] { "Jump1", "Landing1", "CliffBase1", "Background1", "Foreground1", "RespawnHUD1",
                                            "Player1", "Bike1", "RagdollPlayer1", "TrickSprite1", "ScoreDisplay1" })
                Assert.NotNull(game.Gameplay[name]);
            Assert.Equal(SoundState.Playing, Ambient(AmbientAudio.Wind));
            // Physics stays off while the intro is up.
            Assert.False(game.Engine.PhysicsEnabled);
        }

        [Fact]
        public void Start_on_the_intro_takes_the_player_and_shows_the_level_info()
        {
            game.NewLevel();
            game.Tap(Buttons.Start);
            game.WaitUntil(() => TopName == "LevelInfoScreen", 2);
            // The virtual pad is attached as player one, so Start from it makes player one the
            // controlling player.
            Assert.Equal(PlayerIndex.One, game.Gameplay.ControllingPlayer);
            Assert.True(game.Level.ControllingPlayerFound);
            // A fresh level starts at 10 feet.
            Assert.Equal(10, ((LevelInfoScreen)game.Top).Feet);
            Assert.True(Guide.IsTrialMode);
        }

        [Fact]
        public void Level_info_B_asks_to_sign_in_and_X_starts_the_ride()
        {
            game.NewLevel();
            game.Tap(Buttons.Start);
            game.WaitUntil(() => TopName == "LevelInfoScreen", 2);
            // B in trial mode only prints a sign-in line: the trial goes on and the screen stays.
            Assert.Contains("sign", Printed(() => game.Tap(Buttons.B)), StringComparison.OrdinalIgnoreCase);
            Assert.True(Guide.IsTrialMode);
            Assert.Equal("LevelInfoScreen", TopName);

            game.Tap(Buttons.X);
            game.WaitUntil(() => game.Top == game.Gameplay, 2);
            Assert.True(game.Engine.PhysicsEnabled);
            Assert.Equal(CameraType.Player, game.Level.cameraType);
            Assert.Equal(SoundState.Playing, Ambient(AmbientAudio.BikeIdle));
        }

        [Fact]
        public void Throttle_rides_the_bike_forward_with_smoke_and_the_camera_follows()
        {
            game.Begin();
            float start = game.Get(() => game.Player.bike.chassis.Position.X);
            // Throttle until the chassis has moved 8 units and the 3000 idle loop plays, within 5
            // game seconds.
            game.Hold(Buttons.A, () => game.Player.bike.chassis.Position.X > start + 8 && Ambient(AmbientAudio.BikeIdle3000) == SoundState.Playing, 5);
            Assert.True(game.Get(() => Particles("Particles//BikeSmoke")) > 0);
            // The camera should be within 200 units of the rider's torso.
            Assert.InRange(game.Get(() => Vector2.Distance(game.Engine.Camera.Position, game.Player.ragdoll.torso.DrawPosition)), 0, 200);

            // Holding B brakes until the bike's acceleration turns negative.
            game.Do(() => game.Pad.Press(Buttons.B));
            game.WaitUntil(() => game.Player.bike.acceleration < 0, 1);
            game.Do(() => game.Pad.Release(Buttons.B));
        }

        [Fact]
        public void A_held_trick_in_the_air_shows_its_sprite_and_scores_into_the_combo()
        {
            game.Begin();
            Jump(-12);
            game.Do(() => game.Pad.Press(Buttons.Y));
            // Y in the air starts the held trick, and its sprite must show within a game second.
            game.WaitUntil(() => game.Player.holdingTrick && game.Player.trickSprite.IsVisible, 1);
            game.Frames(30);
            ScoreDisplay score = game.Gameplay["ScoreDisplay1"] as ScoreDisplay;
            Assert.Equal(Tricks.Superman, game.Get(() => score.HoldingTrick.trick));
            Assert.True(game.Get(() => score.HoldingTrick.score) > 5);
            // The rider's head is hidden while the trick sprite shows.
            Assert.False(game.Get(() => game.Player.ragdoll.head.IsVisible));
            game.Do(() => game.Pad.Release(Buttons.Y));
            // Releasing Y banks the held trick into the combo as its first trick.
            game.WaitUntil(() => score.HoldingTrick == null && score.comboScore > 5, 1);
            Assert.Equal(1, game.Get(() => score.comboCount));
        }

        [Fact]
        public void Landing_makes_the_next_level_ten_feet_longer()
        {
            game.Begin();
            // The landing ramp's position before the jump, to compare with the next level's.
            Vector2 landing = game.Get(() => ((Landing)game.Gameplay["Landing1"]).rampBody.Position);
            LandOnTheRamp(() => game.Level.landed);
            Assert.True(game.Level.landed);
            Assert.True(game.Get(() => Score.comboScore) >= 500, "no ramp bonus");
            // Flight is held level until the level advances to 20 feet, which puts LevelInfoScreen
            // on top.
            FlyLevel(() => game.Level.jumpFeet == 20);
            Assert.Equal("LevelInfoScreen", TopName);
            Assert.Equal(20, ((LevelInfoScreen)game.Top).Feet);
            // The next landing ramp sits 5 units further on, compared to three decimal places.
            Assert.Equal(landing.X + 5, game.Get(() => ((Landing)game.Gameplay["Landing1"]).rampBody.Position.X), 3);
            Assert.Equal(-70, game.Level.playerStartPosition);
            Assert.True(game.Player.FinalScore >= 500);
        }

        [Fact]
        public void A_crash_explodes_costs_points_and_X_respawns_at_the_start()
        {
            game.Begin();
            game.Do(() =>
            {
                game.Player.Score = game.Player.FinalScore = 300;
                // A score of 300 shows the crash's cost. The first distance joint gets a
                // breakpoint of 1, so the crash breaks it.
                game.Engine.World.JointList.OfType<DistanceJoint>().First().Breakpoint = 1;
            });
            CrashLanding();
            // After the crash an enabled distance joint must remain in the world.
            Assert.Contains(game.Get(() => game.Engine.World.JointList.ToArray()), j => j is DistanceJoint && j.Enabled);
            Assert.Equal(0, game.Player.Score);
            Assert.Equal(SoundState.Playing, Effect(SoundEffects.Explosion));
            Assert.True(game.Get(() => Particles("Particles//Explosion")) > 0);
            game.Frames(30);
            Assert.True(game.Get(() => Particles("Particles//BikeFire") + Particles("Particles//BikeSmokeDamaged")) > 0);
            game.WaitUntil(() => !game.Level.crashed, 15);
            // With no X pressed, the rider is brought back by itself to X = -40, compared to whole
            // units.
            Assert.Equal(-40, game.Get(() => game.Player.bike.chassis.Position.X), 0);

            CrashLanding();
            // X respawns at once: the crash flag clears and six distance joints are back.
            game.Tap(Buttons.X);
            Assert.False(game.Level.crashed);
            Assert.Equal(-40, game.Get(() => game.Player.bike.chassis.Position.X), 0);
            Assert.Equal(6, game.Get(() => game.Engine.World.JointList.OfType<DistanceJoint>().Count()));
        }

        [Fact]
        public void The_trial_stops_at_110_feet_and_B_submits_the_score_and_returns_to_the_menu()
        {
            game.Begin();
            // From 100 feet the next jump reaches 110, where the trial stops.
            game.Do(() => game.Level.jumpFeet = 100);
            Jump(-12);
            FlyLevel(() => TopName == "TrialLimitScreen");
            Assert.Equal("TrialLimitScreen", TopName);
            // X on the trial limit only prints a sign-in line and the screen stays.
            Assert.Contains("sign", Printed(() => game.Tap(Buttons.X)), StringComparison.OrdinalIgnoreCase);
            Assert.True(Guide.IsTrialMode);
            Assert.Equal("TrialLimitScreen", TopName);
            game.Do(() => game.Player.FinalScore = 1234);
            game.Tap(Buttons.B);
            game.WaitUntil(() => TopName == "MainMenuScreen", 5);
            // B saves the score, and the saved list must hold an entry at 110 feet.
            Assert.Contains(game.Get(() => game.Engine.HighscoreManager.GetLocalHighscores(100, 0)), e => e != null && e.Feet == 110);
        }

        [Fact]
        public void Start_pauses_the_game_and_Resume_goes_on()
        {
            game.Begin();
            game.Tap(Buttons.Start);
            game.WaitUntil(() => TopName == "PauseMenuScreen", 2);
            Assert.False(game.Engine.PhysicsEnabled);
            // The traffic loop stops while the game is paused.
            Assert.Equal(SoundState.Stopped, Ambient(AmbientAudio.Traffic));
            // Two steps down reach an entry that only prints a sign-in line; two steps up return
            // to the first entry, which resumes.
            game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.DPadDown);
            Assert.Contains("sign", Printed(() => game.Tap(Buttons.A)), StringComparison.OrdinalIgnoreCase);
            game.Tap(Buttons.DPadUp);
            game.Tap(Buttons.DPadUp);
            game.Tap(Buttons.A);
            game.WaitUntil(() => game.Top == game.Gameplay && game.Engine.PhysicsEnabled, 2);

            // Unplugging the pad mid-ride brings up the pause menu. Plugging it back in keeps
            // player one's pad for the tests that follow.
            game.Do(() => game.Pad.Detach());
            game.WaitUntil(() => TopName == "PauseMenuScreen", 2);
            game.Do(() => game.Pad.Attach());
        }

        [Fact]
        public void High_scores_list_the_saved_entries_best_first_and_a_new_start_reads_them_back()
        {
            game.NewLevel();
            game.Tap(Buttons.Start);
            game.Do(() =>
            {
                // Two scores are saved; a new HighscoreManager reads them back from storage, best
                // first.
                game.Engine.HighscoreManager.AddHighScore(100, 10);
                game.Engine.HighscoreManager.AddHighScore(900, 30);
            });
            game.Do(() => game.Engine.AddScreen(new HighScoreScreen(), PlayerIndex.One));
            game.WaitUntil(() => TopName == "HighScoreScreen", 2);
            var best = new MotoEngine.HighScores.HighscoreManager().GetLocalHighscores(10, 0);
            Assert.True(best[0].Score >= 900);
            Assert.Equal("Player 1", best[0].Gamertag);
            game.Tap(Buttons.A);
            Assert.Contains("sign", Printed(() => game.Tap(Buttons.X)), StringComparison.OrdinalIgnoreCase);
            // B leads back to the level info, since Start was tapped on the intro before the
            // screen was added.
            game.Tap(Buttons.B);
            game.WaitUntil(() => TopName == "LevelInfoScreen", 2);
        }

        [Fact]
        public void Credits_show_the_team_and_A_returns()
        {
            game.Begin();
            game.Tap(Buttons.Start);
            game.WaitUntil(() => TopName == "PauseMenuScreen", 2);
            // Three steps down reach the credits.
            for (int i = 0; i < 3; i++)
                game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.A);
            game.WaitUntil(() => TopName == "CreditsScreen", 2);
            game.Tap(Buttons.A);
            game.WaitUntil(() => TopName == "PauseMenuScreen", 2);
        }

        [Fact]
        public void Sound_loops_follow_the_throttle_and_the_camera_and_the_brake_screeches()
        {
            game.Begin();
            Assert.Equal(SoundState.Playing, Ambient(AmbientAudio.Traffic));
            game.Do(() =>
            {
                // Turning audio off and on again must leave the traffic loop playing.
                AudioManager.Enabled = false;
                AudioManager.Enabled = true;
            });
            Assert.Equal(SoundState.Playing, Ambient(AmbientAudio.Traffic));
            // Throttle moves the engine sound from the idle loop to the 3000 loop, within 5 game
            // seconds.
            game.Hold(Buttons.A, () => Ambient(AmbientAudio.BikeIdle3000) == SoundState.Playing && Ambient(AmbientAudio.BikeIdle) == SoundState.Stopped
                                       && game.Player.bike.chassis.Body.LinearVelocity.X > 3, 5);
            // Braking screeches the tyres and moves the sound back to the idle loop.
            game.Hold(Buttons.B, () => Effect(SoundEffects.TyreScreech01) == SoundState.Playing && Ambient(AmbientAudio.BikeIdle) == SoundState.Playing
                                       && Ambient(AmbientAudio.BikeIdle3000) == SoundState.Stopped, 1);
            Jump(-12);
            // In the air the wind plays and the traffic stops.
            Assert.Equal(SoundState.Playing, Ambient(AmbientAudio.Wind));
            Assert.Equal(SoundState.Stopped, Ambient(AmbientAudio.Traffic));
        }

        #region The rules the jobs rest on

        [Fact]
        public void Leaning_back_half_a_turn_in_the_air_scores_a_back_flip()
        {
            game.Begin();
            Jump(-12);
            // The stick held left leans the bike back until one back flip is counted.
            game.Do(() => game.Pad.SetLeftStick(new Vector2(-1, 0)));
            game.WaitUntil(() => Score.noBackFlips == 1, 3);
            game.Do(() => game.Pad.SetLeftStick(Vector2.Zero));
            Assert.Equal(1, Score.comboCount);
            Assert.Equal(50, Score.comboScore);
        }

        [Fact]
        public void Combo_counts_repeats_for_less_and_pays_out_when_it_dies_unless_crashed()
        {
            game.NewLevel();
            ScoreItem second = game.Get(() =>
            {
                // Two back flips are added in one update on the game thread; the second returns
                // the entry of the repeat.
                Score.AddTrick(game.Player, Tricks.BackFlip);
                return Score.AddTrick(game.Player, Tricks.BackFlip);
            });
            Assert.Equal(2, second.trickCount);
            // The repeat adds 0.8 to the combo count, so it stands at 1.8, and the score at 100.
            Assert.Equal(1.8f, Score.comboCount, 3);
            Assert.Equal(100, Score.comboScore);
            game.WaitUntil(() => Score.comboDead, 3);
            // When the combo dies its 100 pays out 118 into the final score, compared to one
            // decimal place.
            Assert.Equal(118, game.Player.FinalScore, 1);
            Assert.Equal(0, Score.comboCount);

            game.Do(() =>
            {
                Score.AddTrick(game.Player, Tricks.FrontFlip);
                // A combo that dies while crashed pays nothing, so the final score stays at 118.
                game.Level.crashed = true;
            });
            game.WaitUntil(() => Score.comboDead, 3);
            Assert.Equal(118, game.Player.FinalScore, 1);

            ScoreItem wheelie = game.Get(() => Score.AddTrick(game.Player, Tricks.Wheelie));
            // A repeated wheelie returns the same entry and adds nothing to the combo count.
            Assert.Same(wheelie, game.Get(() => Score.AddTrick(game.Player, Tricks.Wheelie)));
            Assert.Equal(0, Score.comboCount);
        }

        [Fact]
        public void A_held_trick_scores_while_its_button_is_down_and_a_new_one_banks_it()
        {
            game.Begin();
            game.Do(() => game.Pad.Press(Buttons.X));
            game.Frames(4);
            // Lazyboy is added while X is held, so it goes on scoring for the 30 updates that
            // follow.
            game.Do(() => Score.AddTrick(game.Player, Tricks.Lazyboy));
            game.Frames(30);
            game.Do(() => game.Pad.Press(Buttons.Y));
            game.Frames(4);
            float lazyboy = game.Get(() =>
            {
                float held = Score.HoldingTrick.score;
                // Adding Superman while Lazyboy is held banks Lazyboy's score into the combo and
                // makes Superman the held trick.
                Score.AddTrick(game.Player, Tricks.Superman);
                return held;
            });
            Assert.True(lazyboy > 10);
            Assert.Equal((int)lazyboy, Score.comboScore, 0);
            Assert.Equal(Tricks.Superman, Score.HoldingTrick.trick);
            game.Frames(10);
            game.Do(() => game.Pad.Release(Buttons.X | Buttons.Y));
            game.WaitUntil(() => Score.HoldingTrick == null, 1);
            // Releasing both buttons banks Superman too, so the combo grows past Lazyboy's share
            // and counts two tricks.
            Assert.True(Score.comboScore > lazyboy + 3);
            Assert.Equal(2, Score.comboCount);
        }

        [Fact]
        public void A_broken_suspension_or_falling_short_onto_the_cliff_crashes()
        {
            game.Begin();
            // Throttle cut at -35 falls short, and the crash must come before the chassis passes X
            // = 5.
            Jump(-35);
            game.WaitUntil(() => game.Level.crashed, 10);
            Assert.True(game.Player.bike.chassis.Position.X < 5, "crashed past the gap");

            game.Tap(Buttons.X);
            // X respawns the rider. A breakpoint of 1 on the front spring breaks it, which counts
            // as a crash within 2 game seconds.
            game.Do(() => game.Player.bike.springFront.Breakpoint = 1);
            game.WaitUntil(() => game.Level.crashed, 2);
            Assert.False(game.Player.bike.springFront.Enabled);
        }

        [Fact]
        public void Fifty_feet_zooms_the_level_camera_out_and_a_bought_game_passes_the_trial_limit()
        {
            game.Begin();
            // From 40 feet a landing reaches 50, where the camera zooms out to 0.25 and the rear
            // spring's motor torque is 61.
            game.Do(() => game.Level.jumpFeet = 40);
            LandOnTheRamp(() => game.Level.jumpFeet == 50);
            Assert.Equal(0.25f, game.Engine.Camera.Zoom);
            Assert.Equal(61, game.Player.bike.springBack.MaxMotorTorque);

            game.Begin();
            game.Do(() =>
            {
                game.Level.jumpFeet = 100;
                // Guide.IsTrialMode is static and shared by all tests, so finally restores it.
                Guide.IsTrialMode = false;
            });
            try
            {
                LandOnTheRamp(() => game.Level.jumpFeet == 110);
                Assert.Equal("LevelInfoScreen", TopName);
                Assert.Equal(110, ((LevelInfoScreen)game.Top).Feet);
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }

        [Fact]
        public void High_scores_rank_more_feet_first_on_a_tie_page_and_find_the_gamer()
        {
            game.NewLevel();
            game.Do(() =>
            {
                // Scores 99001 at 10 feet, 99002 at 5 and 99001 at 30 are saved. Higher score
                // ranks first; the tied 99001 entries put 30 feet before 10 feet.
                game.Engine.HighscoreManager.AddHighScore(99001, 10);
                game.Engine.HighscoreManager.AddHighScore(99002, 5);
                game.Engine.HighscoreManager.AddHighScore(99001, 30);
            });
            var saved = new MotoEngine.HighScores.HighscoreManager();
            var first = saved.GetLocalHighscores(2, 0);
            // With two entries a page, page 1 begins with the 10-foot entry, and a page far past
            // the end holds a null first entry.
            var second = saved.GetLocalHighscores(2, 1);
            Assert.Equal(new[] { 99002, 99001 }, first.Select(e => e.Score));
            Assert.Equal(30, first[1].Feet);
            Assert.Equal(10, second[0].Feet);
            Assert.Null(saved.GetLocalHighscores(2, 1000)[0]);
            Assert.Equal(99002, saved.GetGlobalHighscoresPageWithGamertag(2)[0].Score);
            Assert.Equal(0, MotoEngine.HighScores.TopScoreList.indexOfGamerTagGlobal);
        }

        [Fact]
        public void Space_and_right_shift_ride_and_brake_from_the_keyboard()
        {
            game.Begin();
            float start = game.Get(() => game.Player.bike.chassis.Position.X);
            Key("keydown", "space");
            game.WaitUntil(() => game.Player.bike.chassis.Position.X > start + 3, 5);
            Key("keyup", "space");
            Key("keydown", "Shift_R");
            game.WaitUntil(() => game.Player.bike.acceleration < 0, 1);
            Key("keyup", "Shift_R");
        }

        [Fact]
        public void A_bought_game_pages_the_global_scores_and_Y_finds_the_gamers_page()
        {
            game.NewLevel();
            game.Tap(Buttons.Start);
            var scores = game.Engine.HighscoreManager;
            game.Do(() =>
            {
                // Eleven scores go to the scores of the current player. Scores are then switched
                // to player two, who gets a score of -1 at 0 feet, and the trial is lifted.
                for (int i = 0; i < 11; i++)
                    scores.AddHighScore(i, 1);
                scores.Initialize(PlayerIndex.Two);
                scores.AddHighScore(-1, 0);
                Guide.IsTrialMode = false;
            });
            try
            {
                game.Do(() => game.Engine.AddScreen(new HighScoreScreen(), PlayerIndex.One));
                game.WaitUntil(() => TopName == "HighScoreScreen", 2);
                // The screen's private page index is read by reflection from the top screen.
                FieldInfo page = typeof(HighScoreScreen).GetField("pageIndex", BindingFlags.NonPublic | BindingFlags.Instance);
                game.Tap(Buttons.A);
                game.Tap(Buttons.DPadDown);
                Assert.Equal(1, page.GetValue(game.Top));
                game.Tap(Buttons.DPadUp);
                Assert.Equal(0, page.GetValue(game.Top));
                game.Tap(Buttons.Y);
                // Y jumps to the page given by this count; with ten entries a page, a count of 12
                // gives (12 - 1) / 10 = 1.
                Assert.Equal((scores.GetCount(1) - 1) / 10, page.GetValue(game.Top));
                game.Tap(Buttons.B);
            }
            finally
            {
                Guide.IsTrialMode = true;
                // The trial and player one's scores are restored, as later tests expect.
                scores.Initialize(PlayerIndex.One);
            }
        }

        [Fact]
        public void A_held_button_moves_a_menu_once_and_the_menu_wraps_around()
        {
            game.Begin();
            game.Tap(Buttons.Start);
            game.WaitUntil(() => TopName == "PauseMenuScreen", 2);
            // DPadDown held for 20 updates moves the menu one entry only, onto the high scores.
            game.Do(() => game.Pad.Press(Buttons.DPadDown));
            game.Frames(20);
            game.Do(() => game.Pad.Release(Buttons.DPadDown));
            game.Tap(Buttons.A);
            game.WaitUntil(() => TopName == "HighScoreScreen", 2);
            game.Tap(Buttons.B);
            game.WaitUntil(() => TopName == "PauseMenuScreen", 2);

            // Two steps up from the second entry pass the first and wrap to the last, which opens
            // a message box; B closes the box, and B again closes the menu.
            game.Tap(Buttons.DPadUp);
            game.Tap(Buttons.DPadUp);
            game.Tap(Buttons.A);
            game.WaitUntil(() => TopName == "MessageBoxScreen", 2);
            game.Tap(Buttons.B);
            game.WaitUntil(() => TopName == "PauseMenuScreen", 2);
            game.Tap(Buttons.B);
            game.WaitUntil(() => game.Top == game.Gameplay && game.Engine.PhysicsEnabled, 2);
        }

        #endregion

        [Fact]
        public void Quit_saves_the_score_and_the_main_menu_plays_a_new_game_or_exits()
        {
            game.Begin();
            game.Do(() => game.Player.FinalScore = 4321);
            game.Tap(Buttons.Start);
            game.WaitUntil(() => TopName == "PauseMenuScreen", 2);
            // Four steps down reach the entry that opens a confirmation box; A there saves the
            // score and goes to the main menu.
            for (int i = 0; i < 4; i++)
                game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.A);
            game.WaitUntil(() => TopName == "MessageBoxScreen", 2);
            game.Tap(Buttons.A);
            game.WaitUntil(() => TopName == "MainMenuScreen", 5);
            Assert.Contains(game.Get(() => game.Engine.HighscoreManager.GetLocalHighscores(100, 0)), e => e != null && e.Score == 4321);
            Assert.Contains(game.Screens, s => s.GetType().Name == "BackgroundScreen");

            // A on the main menu starts a new game back at 10 feet.
            game.Tap(Buttons.A);
            game.WaitUntil(() => game.Gameplay != null && TopName == "IntroScreen", 10);
            Assert.Equal(10, game.Level.jumpFeet);

            // Start on the intro, X on the level info, then Start again pauses the ride.
            game.Tap(Buttons.Start);
            game.Tap(Buttons.X);
            game.Tap(Buttons.Start);
            game.WaitUntil(() => TopName == "PauseMenuScreen", 2);
            for (int i = 0; i < 4; i++)
                game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.A);
            game.Tap(Buttons.A);
            game.WaitUntil(() => TopName == "MainMenuScreen", 5);
            for (int i = 0; i < 3; i++)
                game.Tap(Buttons.DPadDown);
            game.Tap(Buttons.A);
            game.WaitUntil(() => TopName == "MessageBoxScreen", 2);
            // The exit is confirmed with a plain press rather than Tap, since Tap's Frames steps
            // would throw once the game has stopped; the loop waits up to 10 real seconds for the
            // thread to end.
            game.Do(() => game.Pad.Press(Buttons.A));
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!game.Exited && DateTime.Now < end)
                System.Threading.Thread.Sleep(50);
            Assert.True(game.Exited);
        }
    }
}
