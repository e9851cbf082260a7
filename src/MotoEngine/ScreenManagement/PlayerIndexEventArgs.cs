using System;
using Microsoft.Xna.Framework;

namespace MotoEngine.ScreenManagement
{
    /// <summary>
    /// Event arguments that say which player raised the event.
    /// </summary>
    public class PlayerIndexEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for the given player.
        /// </summary>
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
        }

        /// <summary>
        /// The player that raised the event.
        /// </summary>
        public PlayerIndex PlayerIndex { get; private set; }
    }
}
