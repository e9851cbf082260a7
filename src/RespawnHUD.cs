/*
 * Shows a "Press    to respawn" prompt in the top-right corner of the title-safe area, with the X
 * button sprite pulsing beside it, while the level manager reports a crash. Load measures the
 * message to place it, Update changes the sprite scale on every frame whether or not a crash is
 * shown, and Draw renders the text and button in its own sprite batch only when crashed.
 */
using MotoEngine;
using MotoEngine.ScreenManagement;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Common;
using MotoEngine.Utils;

namespace MotoJump
{
    class RespawnHUD : HUDSprite
    {
        SpriteFont font = null;
        LevelManager levelManager;
        string message;
        bool grow = false;


        public RespawnHUD(LevelManager levelManager)
            : base(Vector2.Zero, 0f, "ScreenManagement//Buttons//X")
        {
           this.levelManager = levelManager;
           // The run of spaces is measured with the rest of the text in Load, so it widens the
           // message and moves Position further left.
           this.message = "Press    to respawn";
        }

        protected override void Load()
        {
            // The font must be loaded before the MeasureString call below, because the message
            // position depends on the measured size.
            font = Parent.Engine.Content.Load<SpriteFont>("ScreenManagement//Fonts//scorefont");


            base.Load();
            Vector2 messageSize = font.MeasureString(message);

            Rectangle titleSafeRectangle = Parent.Engine.GraphicsDevice.Viewport.TitleSafeArea;

            // Right-aligns the message in the safe area: with Right at 1216 and a message 300
            // pixels wide, X is 916.
            Position = new Vector2(titleSafeRectangle.Right - messageSize.X, titleSafeRectangle.Top);
            // The offset is given in physics units and converted to screen pixels.
            PositionOffset = ConvertUnits.ToDisplayUnits(new Vector2(4.8f, .8f));
            // The starting scale of 0.5 is above the 0.45 ceiling, and grow starts false, so the
            // first frames shrink by 0.002 until the scale reaches 0.3.
            LinearScale = 0.5f;
            DrawOrder = 300;
        }

        public override void Update(GameTime gameTime)
        { 
            // The pulse moves by a fixed step per call, not per elapsed time, so its speed follows
            // the frame rate: 0.3 to 0.45 takes 30 frames and the way back takes 75.
            if(grow)
            {
                LinearScale += .005f;
                if(LinearScale > .45f)
                {
                    LinearScale = .45f;
                    grow = false;
                }
            }
            else
            {
                LinearScale -= .002f;
                if(LinearScale < .3f)
                {
                    LinearScale = .3f;
                    grow = true;
                }
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Outside a crash nothing is drawn, but Update keeps the pulse running.
            if (levelManager.crashed)
            {
                Parent.Engine.SpriteBatch.Begin();
                Parent.Engine.SpriteBatch.DrawString(
                    font,
                    message,
                    Position,
                    Color.Black);

                    Parent.Engine.SpriteBatch.Draw(
                          SpriteTexture,
                          DrawPosition,
                          SourceRectangle,
                          Color.White,
                          Rotation,
                          Origin,
                          LinearScale,
                          Effects,
                          0);

                Parent.Engine.SpriteBatch.End();
            }
        }
    }
}
