using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MotoEngine.Components._2D
{
    /// <summary>
    /// A textured component drawn in world space (display units) through the camera.
    /// </summary>
    public class Sprite : Component
    {
        #region Fields
        private string filename;
        private Vector2? origin;
        private Rectangle? sourceRectangle;
        #endregion Fields

        #region Properties
        /// <summary>
        /// The texture, loaded by name in Load.
        /// </summary>
        public Texture2D SpriteTexture { get; set; }

        /// <summary>
        /// The position in display units.
        /// </summary>
        public virtual Vector2 Position { get; set; }

        /// <summary>
        /// An offset (display units) added to Position when drawing.
        /// </summary>
        public Vector2 PositionOffset { get; set; }

        /// <summary>
        /// Where the sprite is drawn: Position + PositionOffset (display units).
        /// </summary>
        public virtual Vector2 DrawPosition
        {
            get { return Position + PositionOffset; }
        }

        /// <summary>
        /// The rotation in radians.
        /// </summary>
        public virtual float Rotation { get; set; }

        /// <summary>
        /// The point of the texture placed at the draw position: the centre unless set.
        /// </summary>
        public Vector2 Origin
        {
            get { return origin ?? DefaultOrigin; }
            set { origin = value; }
        }

        /// <summary>
        /// The drawing scale, (1, 1) by default.
        /// </summary>
        public Vector2 Scale { get; set; }

        /// <summary>
        /// A uniform scale: gets Scale.X, sets both axes.
        /// </summary>
        public float LinearScale
        {
            get { return Scale.X; }
            set { Scale = new Vector2(value, value); }
        }

        /// <summary>
        /// Flipping of the texture.
        /// </summary>
        public SpriteEffects Effects { get; set; }

        /// <summary>
        /// The part of the texture drawn: the whole texture unless set.
        /// </summary>
        public virtual Rectangle SourceRectangle
        {
            get { return sourceRectangle ?? (SpriteTexture != null ? SpriteTexture.Bounds : Rectangle.Empty); }
            set { sourceRectangle = value; }
        }

        /// <summary>
        /// The screen area for sprites that draw stretched to a rectangle.
        /// </summary>
        public Rectangle DestinationRectangle { get; set; }

        /// <summary>
        /// The texture width in pixels.
        /// </summary>
        public int Width
        {
            get { return SpriteTexture != null ? SpriteTexture.Width : 0; }
        }

        /// <summary>
        /// The texture height in pixels.
        /// </summary>
        public int Height
        {
            get { return SpriteTexture != null ? SpriteTexture.Height : 0; }
        }

        /// <summary>
        /// Whether the sprite is drawn (true by default).
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// The origin used when none is set: the texture centre.
        /// </summary>
        protected virtual Vector2 DefaultOrigin
        {
            get { return new Vector2(Width / 2f, Height / 2f); }
        }
        #endregion Properties

        #region Initialization
        /// <summary>
        /// Creates a sprite whose texture is the content asset named filename.
        /// </summary>
        public Sprite(Vector2 position, float rotation, string filename)
        {
            this.filename = filename;
            Position = position;
            Rotation = rotation;
            Scale = Vector2.One;
            IsVisible = true;
        }

        /// <summary>
        /// Loads the texture.
        /// </summary>
        protected override void Load()
        {
            SpriteTexture = Parent.Engine.Content.Load<Texture2D>(filename);
            base.Load();
        }
        #endregion Initialization

        #region Draw
        /// <summary>
        /// Draws the sprite in world space through the camera's view.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (!IsVisible)
                return;

            SpriteBatch spriteBatch = Parent.Engine.SpriteBatch;
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Parent.Engine.Camera.View);
            spriteBatch.Draw(SpriteTexture, DrawPosition, SourceRectangle, Color.White, Rotation, Origin, Scale, Effects, 0f);
            spriteBatch.End();
        }

        /// <summary>
        /// Restores the device states a custom SpriteBatch.Begin changed to the SpriteBatch defaults.
        /// </summary>
        protected void resetRenderStates()
        {
            GraphicsDevice device = Parent.Engine.GraphicsDevice;
            device.BlendState = BlendState.AlphaBlend;
            device.DepthStencilState = DepthStencilState.None;
            device.RasterizerState = RasterizerState.CullCounterClockwise;
            device.SamplerStates[0] = SamplerState.LinearClamp;
        }
        #endregion Draw
    }
}
