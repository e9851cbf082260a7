using System;
using System.Linq;
using MotoEngine;
using MotoEngine.Components._2D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MotoEngine.ScreenManagement;
using MotoEngine.Components._2D.Physics;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Joints;
using ProjectMercury.Renderers;
using MotoJump.Screens;

namespace MotoJump
{
	// This screen implements the actual game logic.
	class GameplayScreen : GameScreen
	{
		Car car;

		RagdollPlayer ragdoll;

		bool exploded = false;
		float pauseAlpha;


		LevelManager manager;

		public static bool paused = false;

		RevoluteJoint[] joints = new RevoluteJoint[4];

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public GameplayScreen()
		{
			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);
		}
		#endregion
		public override void LoadContent()
		{
            AudioManager.Initialise(this.Engine.Services);
            AudioManager.PlayAmbientSound(AmbientAudio.Traffic);
            AudioManager.PlayAmbientSound(AmbientAudio.BikeIdle);
            
            Engine.AddComponent(Engine.ParticleEffectManager = new ParticleEffectManager(Engine));
			Engine.ParticleEffectManager.DrawOrder = 50;

			ScoreDisplay scoreDisplay = new ScoreDisplay();
			AddComponent(scoreDisplay);
			scoreDisplay.DrawOrder = 200;

			manager = new LevelManager(scoreDisplay);
			
			AddComponent(manager);

            base.LoadContent();

            GC.Collect();

        }


		#region Update and Draw

		/// <summary>
		/// Updates the state of the game. This method checks the GameScreen.IsActive
		/// property, so the game will stop updating when the pause menu is active,
		/// or if you tab away to a different application.
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus,
			bool coveredByOtherScreen)
		{

			if (Engine.Game.IsActive)
			{
				if (!coveredByOtherScreen && paused)
				{
					paused = false;
					Engine.ClearColor = Color.White;
					Engine.PhysicsEnabled = true;
				}

                if (ControllingPlayer != null && !paused)
                {
                    if (!GamePad.GetState((PlayerIndex)ControllingPlayer).IsConnected)
                    {
                        paused = true;
                        Engine.PhysicsEnabled = false;
                        AudioManager.StopAmbientSound(AmbientAudio.All);


                        Engine.AddScreen(new PauseMenuScreen((int)manager.player.FinalScore, manager.jumpFeet), ControllingPlayer);
                    }
                }

                base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

			}
			else if (!paused)
			{
				paused = true;
				Engine.PhysicsEnabled = false;
                AudioManager.StopAmbientSound(AmbientAudio.All);

                Engine.AddScreen(new PauseMenuScreen((int)manager.player.FinalScore, manager.jumpFeet), ControllingPlayer);
			}

           

			// If the screen is covered by another, it should transition off.
			if (coveredByOtherScreen)
				this.pauseAlpha = Math.Min(this.pauseAlpha + 1f / 32, 1);
			else
				this.pauseAlpha = Math.Max(this.pauseAlpha - 1f / 32, 0);


		}

		/// <summary>
		/// Lets the game respond to player input. Unlike the Update method,
		/// this will only be called when the gameplay screen is active.
		/// </summary>
		public override void HandleInput(Input input, GameTime gameTime)
		{	
			if (input.IsPauseGame(ControllingPlayer))
			{
				paused = true;
				Engine.PhysicsEnabled = false;
                AudioManager.StopAmbientSound(AmbientAudio.All);
                Engine.AddScreen(new PauseMenuScreen((int)manager.player.FinalScore, manager.jumpFeet), ControllingPlayer);
			}

			base.HandleInput(input, gameTime);
		}



		/// <summary>
		/// Draws the gameplay screen.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			base.Draw(gameTime);
			if (TransitionPosition > 0 || pauseAlpha > 0)
			{
				float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

				Engine.FadeBackBufferToBlack(alpha);
			}
			
		}


		#endregion
	}



}
