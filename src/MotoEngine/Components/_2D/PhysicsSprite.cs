using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using MotoEngine.Utils;

namespace MotoEngine.Components._2D
{
    /// <summary>
    /// A sprite drawn where its physics body is.
    /// </summary>
    public class PhysicsSprite : Sprite
    {
        #region Properties
        /// <summary>
        /// The body the sprite follows.
        /// </summary>
        public Body Body { get; set; }

        /// <summary>
        /// The body's position (sim units); setting it moves the body.
        /// Before there is a body, the position the body will be made at.
        /// </summary>
        public override Vector2 Position
        {
            get { return Body != null ? Body.Position : base.Position; }
            set
            {
                if (Body != null)
                    Body.SetTransform(value, Body.Rotation);
                else
                    base.Position = value;
            }
        }

        /// <summary>
        /// The body's rotation (radians); setting it turns the body.
        /// Before there is a body, the rotation the body will be made with.
        /// </summary>
        public override float Rotation
        {
            get { return Body != null ? Body.Rotation : base.Rotation; }
            set
            {
                if (Body != null)
                    Body.SetTransform(Body.Position, value);
                else
                    base.Rotation = value;
            }
        }

        /// <summary>
        /// The body's position in display units plus PositionOffset.
        /// </summary>
        public override Vector2 DrawPosition
        {
            get { return ConvertUnits.ToDisplayUnits(Position) + PositionOffset; }
        }
        #endregion Properties

        #region Initialization
        /// <summary>
        /// Creates a sprite drawn at an existing body.
        /// </summary>
        public PhysicsSprite(Body body, string filename)
            : base(Vector2.Zero, 0f, filename)
        {
            Body = body;
        }

        /// <summary>
        /// Creates a sprite whose body is set later.
        /// </summary>
        public PhysicsSprite(string filename)
            : this(null, filename)
        {
        }
        #endregion Initialization
    }
}
