using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

namespace MotoEngine.Components._2D.Physics
{
    /// <summary>
    /// A physics sprite on a dynamic body with one circle fixture.
    /// </summary>
    public class CirclePhysicsSprite : PhysicsSprite
    {
        #region Fields
        private float radius;
        private float density;
        private float friction;
        #endregion Fields

        #region Initialization
        /// <summary>
        /// Creates a circle body of the radius (sim units), density and friction at position (sim units);
        /// scale is the sprite's initial LinearScale.
        /// </summary>
        public CirclePhysicsSprite(float radius, float density, float friction, float scale, Vector2 position, float rotation, string filename)
            : base(filename)
        {
            this.radius = radius;
            this.density = density;
            this.friction = friction;
            LinearScale = scale;
            Position = position;
            Rotation = rotation;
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
            FixtureFactory.AttachCircle(radius, density, body);
            body.Friction = friction;
            Body = body;
        }
        #endregion Initialization
    }
}
