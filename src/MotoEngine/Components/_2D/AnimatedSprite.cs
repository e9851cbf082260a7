using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MotoEngine.Components._2D
{
    /// <summary>
    /// A sprite whose frames are cut from a sheet of columns x rows, one animation per row.
    /// </summary>
    public class AnimatedSprite : Sprite
    {
        #region Fields
        private int columns;
        private int rows;
        private string animation;

        /// <summary>
        /// Seconds since the last frame change.
        /// </summary>
        protected float timeElapsed;

        /// <summary>
        /// Seconds each frame shows (1 / FramesPerSecond).
        /// </summary>
        protected float timeToUpdate = 1f / 10f;

        /// <summary>
        /// Set once a non-looping animation has stopped at its end.
        /// </summary>
        protected bool finished;

        /// <summary>
        /// Plays the animation backwards.
        /// </summary>
        public bool reverse;
        #endregion Fields

        #region Properties
        /// <summary>
        /// The animations by name.
        /// </summary>
        public Dictionary<string, SpriteAnimationInfo> Animations { get; private set; }

        /// <summary>
        /// The current animation's name; setting it restarts at frame 0.
        /// </summary>
        public string Animation
        {
            get { return animation; }
            set
            {
                animation = value;
                FrameIndex = 0;
                timeElapsed = 0;
                finished = false;
            }
        }

        /// <summary>
        /// The current frame of the current animation.
        /// </summary>
        public int FrameIndex { get; set; }

        /// <summary>
        /// The width of one frame: texture width / columns.
        /// </summary>
        public int FrameWidth { get; private set; }

        /// <summary>
        /// The height of one frame: texture height / rows.
        /// </summary>
        public int FrameHeight { get; private set; }

        /// <summary>
        /// The playback speed.
        /// </summary>
        public float FramesPerSecond
        {
            get { return 1f / timeToUpdate; }
            set { timeToUpdate = 1f / value; }
        }

        /// <summary>
        /// The current frame's rectangle on the sheet (the whole texture while no animation is set up).
        /// </summary>
        public override Rectangle SourceRectangle
        {
            get
            {
                SpriteAnimationInfo current;
                if (animation != null && Animations.TryGetValue(animation, out current))
                    return current.Rectangles[FrameIndex];
                return base.SourceRectangle;
            }
            set { base.SourceRectangle = value; }
        }

        /// <summary>
        /// The frame centre.
        /// </summary>
        protected override Vector2 DefaultOrigin
        {
            get { return new Vector2(FrameWidth / 2f, FrameHeight / 2f); }
        }
        #endregion Properties

        #region Initialization
        /// <summary>
        /// Creates an animated sprite on a sheet of columns x rows frames.
        /// </summary>
        public AnimatedSprite(Vector2 position, string filename, int columns, int rows)
            : base(position, 0f, filename)
        {
            this.columns = columns;
            this.rows = rows;
            Animations = new Dictionary<string, SpriteAnimationInfo>();
        }

        /// <summary>
        /// Loads the sheet and sizes the frames.
        /// </summary>
        protected override void Load()
        {
            base.Load();
            FrameWidth = Width / columns;
            FrameHeight = Height / rows;
        }

        /// <summary>
        /// Adds an animation made of the first frames of a row of the sheet (rows counted from 1).
        /// </summary>
        public void AddAnimation(string name, int row, int frames, SpriteAnimationInfo info)
        {
            Rectangle[] rectangles = new Rectangle[frames];
            for (int i = 0; i < frames; i++)
                rectangles[i] = new Rectangle(i * FrameWidth, (row - 1) * FrameHeight, FrameWidth, FrameHeight);

            Animations[name] = new SpriteAnimationInfo() { isLooping = info.isLooping, Offset = info.Offset, Rectangles = rectangles };
        }
        #endregion Initialization

        #region Update
        /// <summary>
        /// Advances the current animation: forwards to its last frame (then loops or stops),
        /// or backwards to frame 0 with reverse.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            SpriteAnimationInfo current;
            if (animation != null && Animations.TryGetValue(animation, out current))
            {
                timeElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (timeElapsed > timeToUpdate)
                {
                    timeElapsed -= timeToUpdate;
                    if (!reverse)
                    {
                        if (FrameIndex < current.Rectangles.Length - 1)
                            ++FrameIndex;
                        else if (current.isLooping)
                            FrameIndex = 0;
                        else
                            finished = true;
                    }
                    else
                    {
                        if (FrameIndex > 0)
                            --FrameIndex;
                        else if (current.isLooping)
                            FrameIndex = current.Rectangles.Length - 1;
                        else
                            finished = true;
                    }
                }
            }
            base.Update(gameTime);
        }
        #endregion Update
    }
}
