using Microsoft.Xna.Framework;

namespace MotoEngine.Components._2D
{
    /// <summary>
    /// One animation of an AnimatedSprite: its frames and how it plays.
    /// </summary>
    public class SpriteAnimationInfo
    {
        /// <summary>
        /// Whether the animation starts over after its last frame.
        /// </summary>
        public bool isLooping;

        /// <summary>
        /// An offset for drawing this animation (display units), applied by the user.
        /// </summary>
        public Vector2 Offset;

        /// <summary>
        /// The frames on the sheet, filled in by AnimatedSprite.AddAnimation.
        /// </summary>
        public Rectangle[] Rectangles;
    }
}
