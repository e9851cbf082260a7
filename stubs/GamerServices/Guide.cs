// Stand-in for Xbox LIVE's GamerServices (XNA's Microsoft.Xna.Framework.GamerServices, not in MonoGame):
// the Guide answers that the game is a trial and shows nothing; each Show call writes one line naming what
// Xbox LIVE would have shown, and changes nothing.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("MotoJump.Tests")]

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The Xbox Guide: trial state and the sign-in, marketplace and message screens.
    /// </summary>
    public static class Guide
    {
        #region Properties

        /// <summary>
        /// True: the game has not been bought. Only the tests can set it (to play the bought game).
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>
        /// Whether a Guide screen is showing: never.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Would show the marketplace offer to buy the game; writes one line instead. The game stays a trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Xbox LIVE: Marketplace offer to buy the game for player " + player + " (not available: the game stays a trial).");
        }

        /// <summary>
        /// Would show the sign-in screen; writes one line instead. Nobody signs in.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Console.WriteLine("Xbox LIVE: sign-in for " + paneCount + " player(s)" + (onlineOnly ? ", online profiles only" : "") + " (not available: nobody signs in).");
        }

        /// <summary>
        /// Would show the message composer with the text, addressed to the recipients; writes one line instead.
        /// </summary>
        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
            Console.WriteLine("Xbox LIVE: compose message from " + player + ": \"" + text + "\" (not available: nothing is sent).");
        }

        #endregion
    }
}
