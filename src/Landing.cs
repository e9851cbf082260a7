/*
 * Builds a landing area in Load: a flat edge ground from startingPosX to x 10000, a triangular
 * ramp scaled by rampScale, and an edge chain for the cliff. All three have friction 10 and sit in
 * category 20, which collides with everything except itself. Sprites are attached to the ground
 * and ramp bodies, and a wrap-sampled Ground sprite tiles a long strip. Move shifts the three
 * bodies and that strip's rectangle by the same x, so Load must have run before Move.
 */
using System.Collections.Generic;
using MotoEngine;
using MotoEngine.Components._2D;
using MotoEngine.Utils;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;

namespace MotoJump
{
    public class Landing : Component
    {
        #region Fields
        float startingPosX;
        Vector2 rampScale;

        public Body groundBody;
        public Body rampBody;
        public Body cliffBody;

        Ground ground;

        #endregion Fields

        public Landing(float startingPosX, Vector2 rampScale)
        {
            this.startingPosX = startingPosX;
            this.rampScale = rampScale;
        }

        protected override void Load()
        {
            //Ground
            groundBody = new Body(Parent.Engine.World);
            Vertices groundEdges = new Vertices();
            groundEdges.Add(new Vector2(startingPosX, 0));
            groundEdges.Add(new Vector2(10000, 0));

            // Attaches one edge per consecutive pair of points; with two points this makes a
            // single edge.
            for (int i = 0; i < groundEdges.Count - 1; i++)
                FixtureFactory.AttachEdge(groundEdges[i], groundEdges[i + 1], groundBody);

            groundBody.Friction = 10f;
            groundBody.CollisionCategories = Category.Cat20;
            // Terrain pieces ignore one another through this mask, but still hit the car's
            // category 10.
            groundBody.CollidesWith = ~Category.Cat20;

            groundBody.IgnoreCCD = true;

            PhysicsSprite darkGround = new PhysicsSprite(groundBody, "Sprites//Level//EndCliff_001");
            Parent.AddComponent(darkGround);
            // The offset is given in physics units, (14, 25.3), and converted to display pixels.
            darkGround.PositionOffset = ConvertUnits.ToDisplayUnits( new Vector2(14, (25 + 0.3f)));
            darkGround.Scale = new Vector2(1, 1.1f);
            darkGround.DrawOrder = 4;

            //Ground Sprite
            ground = new Ground(Vector2.Zero, 0, "Sprites//Level//StartCliff_Repeat");
            Parent.AddComponent(ground);
            // The source rectangle is 120 texture widths wide; Ground.Draw samples with wrapping,
            // so the texture repeats across the fixed 207250-pixel destination. Move rebuilds the
            // rectangle with that same width.
            ground.SourceRectangle = new Microsoft.Xna.Framework.Rectangle(0, 0, ground.Width * 120, ground.Height);
            ground.DestinationRectangle = new Microsoft.Xna.Framework.Rectangle((int)ConvertUnits.ToDisplayUnits(106.8f), (int)ConvertUnits.ToDisplayUnits(24.9f), 207250, ground.Height);
            ground.DrawOrder = 4;

            //Ramp
            Vertices verts = new Vertices(10);
            // Each point is scaled per component, so rampScale (2, 1) doubles the ramp's length
            // but not its height.
            verts.Add(new Vector2(-8.5f, -2.2f) * rampScale);
            verts.Add(new Vector2(7.5f,  2.6f) * rampScale);
            verts.Add(new Vector2(-8.5f, 2.6f) * rampScale);

            // Splits the outline into convex polygons, the form the compound-polygon factory
            // takes.
            List<Vertices> part = FarseerPhysics.Common.Decomposition.BayazitDecomposer.ConvexPartition(verts);

            // Created as dynamic with density 1, then switched to static on the next line.
            rampBody = BodyFactory.CreateCompoundPolygon(Parent.Engine.World, part, 1f, FarseerPhysics.Dynamics.BodyType.Dynamic);

            rampBody.BodyType = BodyType.Static;
            rampBody.Friction = 10f;
            rampBody.CollisionCategories = Category.Cat20;
            rampBody.CollidesWith = ~Category.Cat20;

            rampBody.IgnoreCCD = true;

            PhysicsSprite darkRamp = new PhysicsSprite(rampBody, "Sprites//Level//LandingJump_001");
            Parent.AddComponent(darkRamp);
            // For example, startingPosX 20 and rampScale (1, 1) put the ramp sprite at (18.5,
            // -2.6).
            darkRamp.Position = new Vector2(startingPosX * 0.5f + 8.5f * rampScale.X, -2.6f * rampScale.Y);
            darkRamp.Scale = 0.5f * rampScale;
            darkRamp.DrawOrder = 5;

            //CliffBody
            cliffBody = new Body(Parent.Engine.World);
            Vertices cliffEdges = new Vertices();

            // Only this top point scales with rampScale.Y. The chain then runs down the cliff face
            // in absolute units, and its y of 25.3 matches the darkGround offset.
            cliffEdges.Add(new Vector2(5, (-4.5f) * rampScale.Y));

            cliffEdges.Add(new Vector2(5, 0));
            cliffEdges.Add(new Vector2(5, 1.54f));

            cliffEdges.Add(new Vector2(6, 1.54f));
            cliffEdges.Add(new Vector2(6, 4.4f));

            cliffEdges.Add(new Vector2(8, 8.8f));
            cliffEdges.Add(new Vector2(8, 25 + 0.3f));

            cliffEdges.Add(new Vector2(0f, 37.4f));
            cliffEdges.Add(new Vector2(-4.2f, 41.8f));
            cliffEdges.Add(new Vector2(-3.8f, 42.9f));            
            cliffEdges.Add(new Vector2(-9, 47.3f));
            cliffEdges.Add(new Vector2(-15, 48.4f));
            cliffEdges.Add(new Vector2(-19, 47.3f));
            cliffEdges.Add(new Vector2(-23, 49.5f));
            cliffEdges.Add(new Vector2(-32, 49.5f));
            cliffEdges.Add(new Vector2(-35, 25f + 23.62f));
            cliffEdges.Add(new Vector2(-42, 49.5f));


            // The 17 points give 16 connected edges.
            for (int i = 0; i < cliffEdges.Count - 1; i++)
                FixtureFactory.AttachEdge(cliffEdges[i], cliffEdges[i + 1], cliffBody);

            cliffBody.Friction = 10f;
            cliffBody.CollisionCategories = Category.Cat20;
            cliffBody.CollidesWith = ~Category.Cat20;

            cliffBody.IgnoreCCD = true;

            base.Load();
        }

        public void Move(float amountX)
        {
            rampBody.Position += new Vector2(amountX, 0);
            groundBody.Position += new Vector2(amountX, 0);
            cliffBody.Position += new Vector2(amountX, 0);

            // The tiled strip has no body, so its rectangle is moved by hand; the shift is cut to
            // whole pixels on every call.
            int destX = ground.DestinationRectangle.X;
            int destY = ground.DestinationRectangle.Y;
            ground.DestinationRectangle = new Rectangle(destX + (int)ConvertUnits.ToDisplayUnits(amountX), destY, 207250, ground.Height);
        }
    }
}
