/*
 * Builds static physics scenery for a jump level in the engine's Farseer world. The pieces are a
 * short flat ground edge with a cliff-top sprite, a long tiled ground strip, a ramp polygon with
 * its sprite, and a long chain of cliff edges. All three bodies go into collision category 20, and
 * each collides with everything except that category, so the scenery pieces never hit one another.
 * Move shifts all three bodies and the strip's destination rectangle left by the same amount so
 * the scenery stays together. It dereferences objects created in Load, so Load must run first.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Common;
using MotoEngine;
using MotoEngine.Components._2D;
using MotoEngine.Utils;

namespace MotoJump
{
    public class Jump : Component
    {
        public Body groundBody;
        public Body rampBody;
        public Body cliffBody;

        private float startingPosX;
        private float rampScale;
        private Ground ground;

        /// <summary>
        /// startingPosX is the x of the first ground vertex, in simulation units. rampScale
        /// multiplies every ramp vertex as well as the ramp sprite's position and scale.
        /// </summary>
        public Jump(float startingPosX, float rampScale)
        {
            this.startingPosX = startingPosX;
            this.rampScale = rampScale; 
        }

        protected override void Load()
        {
            //### ground stuff
            groundBody = new Body(Parent.Engine.World);

            Vertices terrain = new Vertices();
            // Two vertices make a single edge along y = 0, running from startingPosX to -10.
            terrain.Add(new Vector2(startingPosX, 0));
            terrain.Add(new Vector2(-10, 0));

            // Each edge joins neighbouring vertices, so n vertices produce n - 1 edges.
            for (int i = 0; i < terrain.Count - 1; i++)
            {
                FixtureFactory.AttachEdge(terrain[i], terrain[i + 1], groundBody);
            }

            groundBody.Friction = 10f;
            groundBody.CollisionCategories = Category.Cat20;
            // Everything except Cat20 means the scenery bodies ignore each other but still collide
            // with any other category.
            groundBody.CollidesWith = ~Category.Cat20;
            groundBody.IgnoreCCD = true;

            PhysicsSprite groundSprite = new PhysicsSprite(groundBody, "Sprites//Level//StartCliff_001");
            Parent.AddComponent(groundSprite);
            // ConvertUnits turns simulation units into display pixels. The sprite's offset is
            // therefore set in simulation units and applied in pixels.
            groundSprite.PositionOffset = ConvertUnits.ToDisplayUnits(new Vector2(5, 24.8f));
            groundSprite.DrawOrder = 3;

            ground = new Ground(Vector2.Zero, 0f, "Sprites//Level//StartCliff_Repeat");
            Parent.AddComponent(ground);
            // The source rectangle is 120 texture widths wide and keeps the texture's height.
            ground.SourceRectangle = new Rectangle(0, 0, ground.Width * 120, ground.Height);
            // X starts at -8900 simulation units converted to pixels. Move rebuilds this rectangle
            // with the same 212975 width, so the two places must stay in step.
            ground.DestinationRectangle = new Rectangle((int)ConvertUnits.ToDisplayUnits(-8900),
                (int)ConvertUnits.ToDisplayUnits(25.1f),
                212975, ground.Height);
            ground.DrawOrder = 4;

            //### jump stuff
            Vertices jumpTerrain = new Vertices(10);


            // Every vertex is multiplied by rampScale. With rampScale 2, this first vertex becomes
            // (-25, 11.4).
            jumpTerrain.Add(new Vector2(-12.5f * rampScale, 5.7f * rampScale));
            jumpTerrain.Add(new Vector2(-10 * rampScale, 5.5f * rampScale));
            jumpTerrain.Add(new Vector2(-8 * rampScale, 5 * rampScale));
            jumpTerrain.Add(new Vector2(0 * rampScale, 3.2f * rampScale));
            jumpTerrain.Add(new Vector2(5 * rampScale, 1.6f * rampScale));
            jumpTerrain.Add(new Vector2(9 * rampScale, -0.4f * rampScale));
            jumpTerrain.Add(new Vector2(10 * rampScale, -1 * rampScale));
            jumpTerrain.Add(new Vector2(11.8f * rampScale, -2 * rampScale));
            // The last vertex comes back to the first vertex's y of 5.7 * rampScale, which closes
            // the outline along its base.
            jumpTerrain.Add(new Vector2(12 * rampScale, 5.7f * rampScale));

            // The outline is concave, so the Bayazit decomposer splits it into convex pieces,
            // which polygon fixtures need.
            List<Vertices> convexVertices = Decomposition.BayazitDecomposer.ConvexPartition(jumpTerrain);

            // Each convex piece becomes a fixture of one static body with density 1.
            rampBody = BodyFactory.CreateCompoundPolygon(Parent.Engine.World, convexVertices, 1, BodyType.Static);
            rampBody.Friction = 10f;
            rampBody.CollisionCategories = Category.Cat20;
            rampBody.CollidesWith = ~Category.Cat20;
            rampBody.IgnoreCCD = true;

            PhysicsSprite rampSprite = new PhysicsSprite(rampBody, "Sprites//Level//Jump_001");
            Parent.AddComponent(rampSprite);
            // The sprite's position is scaled by rampScale, just like the vertices. With rampScale
            // 1 it sits at (-22, -5.7).
            rampSprite.Position = new Vector2(-22 * rampScale, -5.7f * rampScale);
            rampSprite.LinearScale = 0.5f * rampScale;
            rampSprite.DrawOrder = 4;

            //CLIFF
            cliffBody = new Body(Parent.Engine.World);

            // These 22 vertices make 21 edges with the loop below. Unlike the ground and ramp, the
            // cliff has no sprite.
            Vertices cliff = new Vertices();
            cliff.Add(new Vector2(-5, 0));
            cliff.Add(new Vector2(-5.5f, 0.5f));
            cliff.Add(new Vector2(-5, 4));
            cliff.Add(new Vector2(-4.5f, 10));
            cliff.Add(new Vector2(-4.5f, 22));
            cliff.Add(new Vector2(-3.8f, 24));
            cliff.Add(new Vector2(-3.8f, 28));
            cliff.Add(new Vector2(-1.2f, 32.5f));
            cliff.Add(new Vector2(0, 33.5f));
            cliff.Add(new Vector2(1, 34));
            cliff.Add(new Vector2(5, 36));
            cliff.Add(new Vector2(6.5f, 36.8f));
            cliff.Add(new Vector2(10, 37));
            cliff.Add(new Vector2(20, 38));
            cliff.Add(new Vector2(25, 40));
            cliff.Add(new Vector2(28, 40));
            cliff.Add(new Vector2(36, 43));
            cliff.Add(new Vector2(40, 43));
            cliff.Add(new Vector2(49, 46));
            cliff.Add(new Vector2(50, 46.2f));
            cliff.Add(new Vector2(68, 46));
            cliff.Add(new Vector2(73, 50));

            for (int i = 0; i < cliff.Count - 1; i++)
            {
                FixtureFactory.AttachEdge(cliff[i], cliff[i + 1], cliffBody);
            }

            cliffBody.Friction = 10f;
            cliffBody.CollisionCategories = Category.Cat20;
            cliffBody.CollidesWith = ~Category.Cat20;
            cliffBody.IgnoreCCD = true;
            
            base.Load();
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        /// <summary>
        /// A positive amountX moves everything left. The bodies move in simulation units, while the
        /// strip moves in pixels.
        /// </summary>
        public void Move(float amountX)
        {
            //move the body (affects the physics sprite)
            rampBody.Position -= new Vector2(amountX, 0);
            groundBody.Position -= new Vector2(amountX, 0);
            cliffBody.Position -= new Vector2(amountX, 0);
            // A new rectangle is built from the old X and Y, with X reduced by amountX converted
            // to pixels and cast to int.
            int prevX = ground.DestinationRectangle.X;
            int prevY = ground.DestinationRectangle.Y;
            ground.DestinationRectangle = new Rectangle(prevX - (int)ConvertUnits.ToDisplayUnits(amountX), prevY, 212975, ground.Height);
        }
    }
}
