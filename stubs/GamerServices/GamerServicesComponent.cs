// Stand-in for Xbox LIVE's GamerServices (XNA's Microsoft.Xna.Framework.GamerServices, not in MonoGame):
// the component the game adds to start the gamer services. There is no Xbox LIVE to start, so it does nothing.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The component that runs the gamer services. Nothing runs here: sign-in and the marketplace are not rebuilt.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        /// <summary>
        /// Creates the component for the game.
        /// </summary>
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
