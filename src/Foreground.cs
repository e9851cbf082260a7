/*
 * Draws a building foreground texture twice, side by side, and slides it sideways against the
 * camera's movement so it seems to scroll without end. Each Update reads the camera position and
 * takes the change since the last frame. It scales that change by SCROLL_SPEED and the elapsed
 * seconds, wraps the offset by one scaled width, and puts the second copy on whichever side is
 * left open. Draw then renders both copies in their own sprite batch, tinted to 80% of white.
 */
using Microsoft.Xna.Framework;
using MotoEngine;
using MotoEngine.Components._2D;

namespace MotoJump
{
    class Foreground : Sprite
    {
        private const float SCROLL_SPEED = 8;
        private Vector2 currentCameraPosition;
        private Vector2 lastCameraPosition;
        private Vector2 repeatPos;

        public Foreground() : base(new Vector2(0,0), 0f, "Sprites//Background//BuildingsBG_Front_001")
        {
        }

        protected override void Load() 
        {
            base.Load();
            DrawOrder = 2;
            Scale = new Vector2(.4f, .3f);
            Origin = new Vector2((Width * Scale.X) / 2, (Height * Scale.Y) / 2);
        }

        public override void Draw(GameTime gameTime)
        {
            Parent.Engine.SpriteBatch.Begin();
            Parent.Engine.SpriteBatch.Draw(SpriteTexture, Position, SourceRectangle, Color.White * 0.8f, 0f, Origin, Scale, Effects, 0f);
            Parent.Engine.SpriteBatch.Draw(SpriteTexture, repeatPos, SourceRectangle, Color.White * 0.8f, 0f, Origin, Scale, Effects, 0f);
            Parent.Engine.SpriteBatch.End();
        }

        public override void Update(GameTime gameTime)
        {
            //scoll distance = (camera velcoity - background velocity)*time

            currentCameraPosition = Parent.Engine.Camera.Position;
            float deltaMove = currentCameraPosition.X - lastCameraPosition.X;
            float posX = Position.X;
            // The shift is against the camera's movement. If the camera moves 2 units right in
            // 1/60 s, posX drops by 2 * 8 / 60, about 0.27.
            posX -= deltaMove * SCROLL_SPEED * (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Only one scaled width is added or removed per frame, which pulls the offset back
            // toward the span around zero.
            if (posX > Width * Scale.X)
                posX -= Width * Scale.X;
            else if (posX < -Width * Scale.X)
                posX += Width * Scale.X;
                
            Position = new Vector2(posX , Position.Y);
            // The position is stored after use, so the next frame's delta is measured from this
            // frame. The first frame measures from the zero vector.
            lastCameraPosition = currentCameraPosition;

            // With a scaled width w, a copy at posX = 30 gets its partner at 30 - w, and at posX =
            // -30 the partner is at -30 + w. Together the two cover the span around the origin.
            if (posX >= 0)
            {
                repeatPos = new Vector2(posX - (Width * Scale.X), Position.Y);
            }
            else
            {
                repeatPos = new Vector2(posX + (Width * Scale.X), Position.Y);

            }
                
            base.Update(gameTime);
        }
    }
}
