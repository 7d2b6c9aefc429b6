// Stand-in for the console's sign-in service: local profiles signed in by Guide.ShowSignIn, no Live.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection(new List<SignedInGamer>());

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; internal set; }

        // Local to this process; never sent over the network.
        public object Tag { get; set; }

        /// <summary>
        /// Returns a blank profile at once in this stub, where XNA fetches the gamer's actual
        /// profile.
        /// </summary>
        public GamerProfile GetProfile()
        {
            return new GamerProfile();
        }

        public override string ToString()
        {
            return Gamertag;
        }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(PlayerIndex index, string gamertag, bool live)
        {
            PlayerIndex = index;
            Gamertag = gamertag;
            IsSignedInToLive = live;
            Avatar = AvatarDescription.CreateRandom();
            Privileges = new GamerPrivileges();
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public bool IsSignedInToLive { get; private set; }
        public AvatarDescription Avatar { get; private set; }
        public GamerPrivileges Privileges { get; private set; }
    }

    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> list)
            : base(list)
        {
        }

        // Null when nobody is signed in at that index.
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer g in this)
                    if (g.PlayerIndex == index)
                        return g;
                return null;
            }
        }

        internal void Add(SignedInGamer gamer)
        {
            Items.Add(gamer);
        }
    }

    public class GamerProfile
    {
        // No picture on a local profile; callers check for null.
        public Texture2D GamerPicture
        {
            get { return null; }
        }
    }

    public class GamerPrivileges
    {
        /// <summary>
        /// Always true in this stub; in XNA it depends on the signed-in account.
        /// </summary>
        public bool AllowPurchaseContent
        {
            get { return true; }
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
