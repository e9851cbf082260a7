/*
 * Runs the real Game1 on a thread of its own, with the virtual pad and a Driver component added,
 * and lets test code run closures on that thread between updates. The constructor empties a
 * temporary data directory and points XDG_DATA_HOME at it before the game starts, then blocks
 * until a GameplayScreen exists with the IntroScreen on top. Step queues a closure that Driver
 * calls once per update until it returns true or its frame budget runs out, while the test thread
 * polls a flag against a real-time deadline. Get, Do, Frames, WaitUntil, Hold and Tap are built on
 * Step. The state properties read the engine's private field by reflection and find screens by
 * type name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MotoEngine;
using MotoJump.VirtualController;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MotoJump.Tests
{
    /// <summary>
    /// Starts the real Game1 as Program does, with the virtual controller plugged in as player one, on a thread of its
    /// own, and runs the test's steps on the game's thread between two updates.
    /// </summary>
    public sealed class GameRunner : IDisposable
    {
        #region Fields

        private readonly Thread thread;
        /// <summary>
        /// Shared by the test thread, which enqueues, and the game thread, which runs the head;
        /// both lock the queue itself.
        /// </summary>
        private readonly Queue<Func<bool>> steps = new Queue<Func<bool>>();
        /// <summary>
        /// The exception that ended Game.Run; Step passes it on as the inner exception once the
        /// game has stopped, and it is null after a normal exit.
        /// </summary>
        private Exception failure;
        /// <summary>
        /// Set on the game thread once Run returns or throws, and polled from the test thread.
        /// </summary>
        private bool exited;

        /// <summary>
        /// Assigned on the game thread; the constructor returns only after a step has run there, so
        /// both are set by then.
        /// </summary>
        public Game1 Game;
        public VirtualGamePad Pad;

        #endregion

        public GameRunner()
        {
            // A fresh, empty directory for each run, so whatever the game saves under
            // XDG_DATA_HOME starts empty; the variable is set before the thread starts so Game1
            // sees it.
            string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "MotoJump.Tests");
            if (System.IO.Directory.Exists(data))
                System.IO.Directory.Delete(data, true);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            // Driver is added after the pad, and from then on every update runs the head of the
            // step queue.
            thread = new Thread(() =>
            {
                try
                {
                    Game = new Game1();
                    Pad = new VirtualGamePad(Game);
                    Game.Components.Add(Pad);
                    Game.Components.Add(new Driver(Game, this));
                    Game.Run();

                }
                catch (Exception e)
                {
                    // An unhandled exception would end the whole test process from this thread;
                    // here it is kept for Step to rethrow on the test thread.
                    failure = e;
                }
                // Reached after a normal exit and after a failure alike.
                exited = true;
            });
            thread.Start();
            // Twenty game seconds gives the step a budget of 1200 updates.
            WaitUntil(() => Gameplay != null && Top.GetType().Name == "IntroScreen", 20);
        }

        #region The game's state

        public MotoEngine.MotoEngine Engine
        {
            // Reads Game1's private engine field on every access; GetField returns null if the
            // field is missing, and that surfaces as a NullReferenceException.
            get { return (MotoEngine.MotoEngine)typeof(Game1).GetField("engine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game); }
        }

        public GameScreen[] Screens
        {
            // Before the engine exists this returns an empty array, so Top and Gameplay give null
            // instead of throwing.
            get { return Engine == null ? new GameScreen[0] : Engine.GetScreens(); }
        }

        public GameScreen Top
        {
            // Screens sliding away are skipped, so a closing screen is not taken for the top one;
            // this is null when no screen qualifies.
            get { return Screens.LastOrDefault(s => s.ScreenState != ScreenState.TransitionOff); }
        }

        public GameScreen Gameplay
        {
            // The first screen whose type is named GameplayScreen, or null.
            get { return Screens.FirstOrDefault(s => s.GetType().Name == "GameplayScreen"); }
        }

        public LevelManager Level
        {
            // Throws when Gameplay is null, and gives null when the named component is not a
            // LevelManager.
            get { return Gameplay["LevelManager1"] as LevelManager; }
        }

        public Player Player
        {
            get { return Level.player; }
        }

        public bool Exited
        {
            get { return exited; }
        }

        #endregion

        #region Steps

        /// <summary>Runs a step on the game's thread each frame until it returns true.</summary>
        private void Step(Func<bool> step, double gameSeconds)
        {
            // Counts the updates on which the step returned false; the limit turns game seconds
            // into updates at 60 a second.
            int frames = 0;
            int limit = (int)(gameSeconds * 60);
            // These locals are captured by the closure, written on the game thread and read here;
            // done is read with Volatile.Read.
            Exception error = null;
            bool done = false;
            lock (steps)
                steps.Enqueue(() =>
                {
                    try
                    {
                        // The counter only rises when the step returns false. With a limit of 60,
                        // the 61st false call sets frames to 61 and ends the step; Step itself
                        // does not fail then.
                        done = step() || ++frames > limit;
                    }
                    catch (Exception e)
                    {
                        error = e;
                        done = true;
                    }
                    return done;
                });
            // A real-time limit of 30 s plus six per game second; one game second allows 36 s.
            DateTime deadline = DateTime.Now.AddSeconds(30 + gameSeconds * 6);
            while (!Volatile.Read(ref done))
            {
                // Stops waiting as soon as the game has stopped, with its exception if it had one.
                if (exited)
                    throw new InvalidOperationException("The game stopped", failure);
                if (DateTime.Now > deadline)
                    throw new TimeoutException("The game stopped updating");
                Thread.Sleep(5);
            }
            // A step that threw on the game thread is rethrown here, wrapped.
            if (error != null)
                throw new InvalidOperationException("A step failed", error);
        }

        public T Get<T>(Func<T> read)
        {
            T value = default(T);
            // The read runs once on the game thread, so the value comes from between two updates.
            Step(() => { value = read(); return true; }, 1);
            return value;
        }

        public void Do(Action action)
        {
            Step(() => { action(); return true; }, 1);
        }

        public void Frames(int count)
        {
            // count is read for the limit before the closure first runs. Frames(4) returns true on
            // its fourth call, so four updates pass.
            Step(() => --count <= 0, count);
        }

        /// <summary>Waits, in game time, until the condition holds; fails the test when it never does.</summary>
        public void WaitUntil(Func<bool> condition, double gameSeconds)
        {
            bool met = false;
            // met keeps the condition's last result, so it stays false when the budget ran out,
            // and the assertion fails.
            Step(() => met = condition(), gameSeconds);
            Assert.True(met, "waited " + gameSeconds + " s of game time in vain");
        }

        /// <summary>Builds a fresh level the way the game does at its start and waits for the intro over it.</summary>
        public void NewLevel()
        {
            // GameplayScreen is found by name in the game's assembly.
            Type gameplay = typeof(Game1).Assembly.GetType("MotoJump.GameplayScreen");
            Do(() =>
            {
                // Its paused field is static and is set through reflection with a null target.
                gameplay.GetField("paused").SetValue(null, false);
                // Casting int.MaxValue sets every flag bit, which releases any button a test still
                // holds; the stick is centred the same way.
                Pad.Release((Buttons)int.MaxValue);
                Pad.SetLeftStick(Vector2.Zero);
                Engine.CleanUp();
                AudioManager.StopAmbientSound(AmbientAudio.All);
                LoadingScreen.Load(Engine, true, null, (GameScreen)Activator.CreateInstance(gameplay));
            });
            // Unlike the constructor's wait, this one checks Top for null before reading its type.
            WaitUntil(() => Gameplay != null && Top != null && Top.GetType().Name == "IntroScreen", 20);
        }

        /// <summary>A fresh level with the intro and the level info closed: the rider waits at the start.</summary>
        public void Begin()
        {
            NewLevel();
            // Start on the intro leads to LevelInfoScreen, and X there puts gameplay on top with
            // physics running.
            Tap(Buttons.Start);
            WaitUntil(() => Top.GetType().Name == "LevelInfoScreen", 5);
            Tap(Buttons.X);
            WaitUntil(() => Top == Gameplay && Engine.PhysicsEnabled, 5);
        }

        public void Hold(Buttons button, Func<bool> until, double gameSeconds)
        {
            // The button stays held across the whole wait; the release is a step of its own.
            Do(() => Pad.Press(button));
            WaitUntil(until, gameSeconds);
            Do(() => Pad.Release(button));
        }

        /// <summary>Presses and releases a controller button.</summary>
        public void Tap(Buttons button)
        {
            Do(() => Pad.Press(button));
            // Four updates with the button down, then four with it up, so the next Tap is seen as
            // a fresh press.
            Frames(4);
            Do(() => Pad.Release(button));
            Frames(4);
        }

        #endregion

        public void Dispose()
        {
            // Exit runs on the game thread through a step. Once the game has stopped, Do would
            // throw, so it is skipped. Join waits at most 20 s and reports nothing if the thread
            // outlives that.
            if (!exited)
                Do(() => Game.Exit());
            thread.Join(20000);
        }

        /// <summary>Runs the queued steps after every update of the game.</summary>
        private class Driver : GameComponent
        {
            private readonly GameRunner runner;

            public Driver(Game game, GameRunner runner)
                : base(game)
            {
                this.runner = runner;
            }

            public override void Update(GameTime gameTime)
            {
                // The lock is held while the step runs, so the test thread's Enqueue waits for it.
                // Only the head runs, once per update, and it is removed only after returning
                // true.
                lock (runner.steps)
                    if (runner.steps.Count > 0 && runner.steps.Peek()())
                        runner.steps.Dequeue();
            }
        }
    }
}
