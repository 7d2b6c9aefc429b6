using System;

namespace Highscores2
{
    /// <summary>
    /// interface determining how an object should be (un)marshalled
    /// </summary>
    public interface Marshal
    {
        /// <summary>
        /// Marshals/unmarshals a date given a name
        /// </summary>
        void Marshal(String name, ref DateTime date);

        /// <summary>
        /// Marshals/unmarshals a string given a name
        /// </summary>
        void Marshal(String name, ref String txt);

        /// <summary>
        /// Marshals/unmarshals an integer given a name
        /// </summary>
        void Marshal(string name, ref int val);
    }

    /// <summary>
    /// Not a [Flags] enum, although HighscoresAndGame is 3, which equals HighscoresOnly | GameOnly.
    /// </summary>
    public enum SessionType
    {   /// none
        /// <summary>
        /// As the first member, None is the default value of an unset SessionType.
        /// </summary>
        None,
        /// highscore only
        HighscoresOnly,
        /// game-only
        GameOnly,
        /// both game and highscore
        HighscoresAndGame
    };
    
    /// <summary>
    /// callback for processing a packet sent over the network
    /// </summary>
    public delegate void PacketFunc(Microsoft.Xna.Framework.Net.LocalNetworkGamer player, Microsoft.Xna.Framework.Net.PacketReader reader, Microsoft.Xna.Framework.Net.NetworkGamer sender, byte type);
    
    /// <summary>
    /// Event handler for session events involving gamers
    /// </summary>
    public delegate void GamerEventHandler(object sender, GamerEventArgs e);

    /// <summary>
    /// Event handler for highscore events
    /// </summary>
    public delegate void HighscoreEventHandler(object sender, HighscoreEventArgs e);

    /// <summary>
    /// Same (sender, args) shape as the gamer and highscore handlers above.
    /// </summary>
    public delegate void SessionEstablishedHandler(object sender, SessionEstablishedEventArgs e);
}
