// Stand-in for Xbox LIVE's GamerServices (XNA's Microsoft.Xna.Framework.GamerServices, not in MonoGame):
// gamers and their sign-in state. Nobody signs in here, so every player's signed-in gamer is null.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// A gamer profile.
    /// </summary>
    public abstract class Gamer
    {
        #region Fields

        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        #endregion

        #region Properties

        /// <summary>
        /// The gamers signed in on this machine, by player: nobody.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        /// <summary>
        /// The gamer's name.
        /// </summary>
        public string Gamertag { get; internal set; }

        #endregion
    }

    /// <summary>
    /// A gamer signed in on this machine. None exists here.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        #region Constructor

        internal SignedInGamer()
        {
            Privileges = new GamerPrivileges();
        }

        #endregion

        #region Properties

        /// <summary>
        /// What the gamer is allowed to do.
        /// </summary>
        public GamerPrivileges Privileges { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// The gamer's friends: none.
        /// </summary>
        public FriendCollection GetFriends()
        {
            return new FriendCollection();
        }

        #endregion
    }

    /// <summary>
    /// The signed-in gamers by player.
    /// </summary>
    public class SignedInGamerCollection
    {
        /// <summary>
        /// The gamer signed in as the player: always null, nobody signs in.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }

        internal SignedInGamerCollection()
        {
        }
    }

    /// <summary>
    /// What a gamer is allowed to do.
    /// </summary>
    public class GamerPrivileges
    {
        /// <summary>
        /// Whether the gamer may buy content on the marketplace.
        /// </summary>
        public bool AllowPurchaseContent { get; internal set; }

        internal GamerPrivileges()
        {
        }
    }

    /// <summary>
    /// A gamer's friends.
    /// </summary>
    public class FriendCollection : ReadOnlyCollection<Gamer>
    {
        internal FriendCollection()
            : base(new List<Gamer>())
        {
        }
    }
}
