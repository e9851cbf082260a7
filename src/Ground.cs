/*
 * Draws a sprite through the camera's view matrix with wrap sampling, so a source rectangle wider
 * than the texture tiles it across the destination. Each Draw opens and closes its own batch, then
 * resets render states.
 */
using MotoEngine.Components._2D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MotoJump
{
    public class Ground : Sprite 
    {
        public Ground(Vector2 position, float rotation, string filename)
            : base(position, rotation, filename)
        {

        }

        public override void Draw(GameTime gameTime)
        {
            Parent.Engine.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, SamplerState.LinearWrap, DepthStencilState.Default, RasterizerState.CullNone, null, Parent.Engine.Camera.View);
            Parent.Engine.SpriteBatch.Draw(SpriteTexture, DestinationRectangle, SourceRectangle, Color.White, Rotation, Origin, Effects, 0f);
            Parent.Engine.SpriteBatch.End();
            resetRenderStates();
        }
    }
}
