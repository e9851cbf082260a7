using Microsoft.Xna.Framework;
using MotoEngine.Components._2D;
using Microsoft.Xna.Framework.Graphics;

namespace MotoJump
{
    class Background : Sprite
    {
        private const float SCROLL_SPEED = 3;

        #region fields

        private Vector2 currentCameraPosition = Vector2.Zero;
        private Vector2 lastCameraPosition = Vector2.Zero;

        private Vector2 repeatPos = Vector2.Zero;

        #endregion //fields

        public Background() : base(Vector2.Zero, 0, "Sprites//Background//BuildingsBG_Back") { }


        protected override void Load()
        {

            base.Load();
            DrawOrder = 1;
        }

        /*
         * Draw()
         * 
         * This method overrides the parent Draw method in order to allow
         * for two silhouettes to appear
         */
        public override void Draw(GameTime gameTime)
        {

            Parent.Engine.SpriteBatch.Begin();
            Parent.Engine.SpriteBatch.Draw(SpriteTexture, Position, Color.White);
            Parent.Engine.SpriteBatch.Draw(SpriteTexture, repeatPos, Color.White);
            Parent.Engine.SpriteBatch.End();
        }

        #region Update

        /*
        * Update()
        * 
        * This method overrides the parent Update method in order to allow
        * for two silhouettes to appear
        */
        public override void Update(GameTime gameTime)
        {
            currentCameraPosition = Parent.Engine.Camera.Position;

            float amountMovedX = currentCameraPosition.X - lastCameraPosition.X ;

            float moveToX = Position.X;

            //Remove the parallax part of the offset
            moveToX -= amountMovedX * SCROLL_SPEED * (float)gameTime.ElapsedGameTime.TotalSeconds;


            //Wrap to offscreen if necessary
            if (moveToX > Width)
            {
                moveToX -= Width;
            }
            else if (moveToX < -Width)
            {
                moveToX += Width;
            }

            Position = new Vector2(moveToX, Position.Y);
            lastCameraPosition = currentCameraPosition;

            if (moveToX >= 0) //Second image is to the left
            {
                repeatPos = new Vector2(moveToX - Width, Position.Y);
            }
            else  //Second image is to the right
            {
                repeatPos = new Vector2(moveToX + Width, Position.Y);
            }


            base.Update(gameTime);
        }
    #endregion
    }
}
