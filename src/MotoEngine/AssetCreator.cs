using Microsoft.Xna.Framework.Graphics;

namespace MotoEngine
{
    /// <summary>
    /// The engine's asset creator: holds the graphics device to make assets with in code.
    /// </summary>
    public class AssetCreator
    {
        /// <summary>
        /// The device the assets are made for.
        /// </summary>
        public GraphicsDevice GraphicsDevice { get; private set; }

        /// <summary>
        /// Creates an asset creator for the device.
        /// </summary>
        public AssetCreator(GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;
        }
    }
}
