using Microsoft.Xna.Framework;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

namespace MotoEngine.Components._2D.Physics
{
    /// <summary>
    /// A physics sprite on a dynamic body with one polygon fixture.
    /// </summary>
    public class VerticesPhysicsSprite : PhysicsSprite
    {
        #region Fields
        private Vertices vertices;
        private float density;
        #endregion Fields

        #region Initialization
        /// <summary>
        /// Creates a body with the polygon (sim units, relative to the body) and density at position (sim units).
        /// </summary>
        public VerticesPhysicsSprite(Vertices vertices, float density, Vector2 position, string filename)
            : base(filename)
        {
            this.vertices = vertices;
            this.density = density;
            Position = position;
        }

        /// <summary>
        /// Loads the texture and makes the body.
        /// </summary>
        protected override void Load()
        {
            base.Load();

            Body body = new Body(Parent.Engine.World);
            body.BodyType = BodyType.Dynamic;
            body.SetTransform(Position, Rotation);
            FixtureFactory.AttachPolygon(vertices, density, body);
            Body = body;
        }
        #endregion Initialization
    }
}
