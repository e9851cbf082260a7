/*
 * Draws a sprite inside its own SpriteBatch Begin/End pair, using the default Begin settings, so
 * no transform matrix is applied and it lands at DrawPosition in screen space, untinted.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotoEngine;
using MotoEngine.Components._2D;

namespace MotoJump
{
    class HUDSprite : Sprite
    {
        #region Initialization
        public HUDSprite(Vector2 position, float rotation, String filename)
            : base(position, rotation, filename)
        {
        }

        #region Static Methods
        #endregion Static Methods

        #endregion Initialization

        #region Update and Draw
        public override void Draw(GameTime gameTime)
        {
            // Begin and End are paired within this call, so it must not run while another batch on
            // this SpriteBatch is open.
            Parent.Engine.SpriteBatch.Begin();
            Parent.Engine.SpriteBatch.Draw(SpriteTexture, DrawPosition, SourceRectangle,
                                           Color.White, Rotation, Origin, LinearScale,
                                           Effects, 0f);
            Parent.Engine.SpriteBatch.End();
        }
        #endregion Update and Draw
    }
}
