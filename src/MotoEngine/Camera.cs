using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using MotoEngine.Utils;

namespace MotoEngine
{
    /// <summary>
    /// The 2D world camera: what world point is at the screen centre, how far zoomed in,
    /// and which body it follows.
    /// </summary>
    public class Camera
    {
        #region Fields
        /// <summary>
        /// Distance (display units) behind the target over which the speed grows by another MoveSpeed.
        /// </summary>
        private const float CatchUpDistance = 100f;

        private GraphicsDevice device;
        #endregion Fields

        #region Properties
        /// <summary>
        /// The world point at the screen centre (display units).
        /// </summary>
        public Vector2 Position { get; set; }

        /// <summary>
        /// The magnification (1 by default).
        /// </summary>
        public float Zoom { get; set; }

        /// <summary>
        /// The body followed while EnablePositionTracking is on.
        /// </summary>
        public Body TrackingBody { get; set; }

        /// <summary>
        /// Whether the camera moves toward TrackingBody.
        /// </summary>
        public bool EnablePositionTracking { get; set; }

        /// <summary>
        /// The speed toward the target (display units per second); faster in proportion to the distance behind.
        /// </summary>
        public float MoveSpeed { get; set; }

        /// <summary>
        /// Added to the tracked body's position to give the target (sim units).
        /// </summary>
        public Vector2 TargetPositionOffset { get; set; }

        /// <summary>
        /// The world-to-screen matrix to begin world-space sprite batches with.
        /// </summary>
        public Matrix View
        {
            get
            {
                Viewport viewport = device.Viewport;
                return Matrix.CreateTranslation(-Position.X, -Position.Y, 0f) *
                       Matrix.CreateScale(Zoom, Zoom, 1f) *
                       Matrix.CreateTranslation(viewport.Width / 2f, viewport.Height / 2f, 0f);
            }
        }

        private bool IsTracking
        {
            get { return EnablePositionTracking && TrackingBody != null; }
        }

        private Vector2 Target
        {
            get { return ConvertUnits.ToDisplayUnits(TrackingBody.Position + TargetPositionOffset); }
        }
        #endregion Properties

        #region Initialization
        /// <summary>
        /// Creates a camera for the device's viewport.
        /// </summary>
        public Camera(GraphicsDevice device)
        {
            this.device = device;
            Zoom = 1f;
        }
        #endregion Initialization

        #region Methods
        /// <summary>
        /// Snaps to the target: the tracked body plus the offset while tracking, else Position stays.
        /// </summary>
        public void Jump2Target()
        {
            if (IsTracking)
                Position = Target;
        }

        /// <summary>
        /// Moves toward the target while tracking.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (!IsTracking)
                return;

            Vector2 toTarget = Target - Position;
            float distance = toTarget.Length();
            float step = MoveSpeed * (1f + distance / CatchUpDistance) * (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (step >= distance)
                Position += toTarget;
            else
                Position += toTarget * (step / distance);
        }
        #endregion Methods
    }
}
