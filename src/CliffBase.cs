/*
 * Lays a single flat physics edge from x -10000 to 10000 at height 50 as the ground, and draws its
 * texture tiled along that edge. Load creates a fresh body on the world and assigns it to Body.
 * Draw opens its own sprite batch so that a wrapping sampler can repeat the texture.
 */
using Microsoft.Xna.Framework;
using FarseerPhysics.Factories;
using FarseerPhysics.Common;
using FarseerPhysics.Common.PolygonManipulation;
using FarseerPhysics.Dynamics;
using MotoEngine.Components._2D;
using MotoEngine.Components._2D.Physics;
using MotoEngine.Utils;
using Microsoft.Xna.Framework.Graphics;

namespace MotoJump
{
    class CliffBase : PhysicsSprite
    {
        public CliffBase()
            : base("Sprites//Level//CliffBottom_001")
        {
        }

        protected override void Load()
        {
            base.Load();

            Body = new Body(Parent.Engine.World);

            Vertices bodyVertices = new Vertices();
            bodyVertices.Add(new Vector2(-10000, 50));
            bodyVertices.Add(new Vector2(10000, 50));

            // With two vertices this loop attaches exactly one edge; added points would give one
            // edge per consecutive pair.
            for (int i = 0; i < bodyVertices.Count - 1; i++)
            {
                FixtureFactory.AttachEdge(bodyVertices[i], bodyVertices[i + 1], Body);
            }
            Body.Friction = 10;
            // A source twelve textures wide, drawn with LinearWrap, repeats the texture twelve
            // times across the 20000-unit destination, which starts two units below the edge.
            SourceRectangle = new Rectangle(0, 0, Width*12, Height);
            DestinationRectangle = new Rectangle((int)ConvertUnits.ToDisplayUnits(-10000), (int)ConvertUnits.ToDisplayUnits(52), (int)ConvertUnits.ToDisplayUnits(20000), Height);
            DrawOrder = 40;
            
        }

        public override void Draw(GameTime gameTime)
        {
            Parent.Engine.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Opaque, SamplerState.LinearWrap, DepthStencilState.Default, RasterizerState.CullNone, null, Parent.Engine.Camera.View);
            Parent.Engine.SpriteBatch.Draw(SpriteTexture, DestinationRectangle, SourceRectangle, Color.White, Rotation, Origin, Effects, 0f);
            Parent.Engine.SpriteBatch.End(); resetRenderStates();
        }

    }
}
