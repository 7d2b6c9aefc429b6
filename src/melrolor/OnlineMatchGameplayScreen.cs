/*
 * Runs a darts match over the global network session by relaying each player's RemoteNetworkThrow
 * between machines. Each update sends first: a client sends its local players' throws to the host,
 * and the host broadcasts every gamer's throw, each prefixed with the gamer id. The screen then
 * pumps the session and reads what arrived, storing received darts in the matching player's
 * RemoteNetworkThrow before the base match update runs. It subscribes to the session's gamer-left
 * and session-ended events, and it tears the session down when a remote gamer quits mid-match or
 * the match is exited.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace melrolor
{
    class OnlineMatchGameplayScreen : MatchGameplayScreen
    {
        /// <summary>
        /// Shared by both send paths. UpdateServer appends several records to it and sends them as
        /// one packet.
        /// </summary>
        PacketWriter packetWriter = new PacketWriter();
        PacketReader packetReader = new PacketReader();
        public OnlineMatchGameplayScreen(DartsMatch match)
            : base(match)
        {
            // The -= calls in the teardown paths use new delegate instances, and these still match
            // the ones added here because delegates compare by target and method.
            DartsArena.Global.NetworkSession.GamerLeft += new EventHandler<GamerLeftEventArgs>(GamerLeftEventHandler);
            DartsArena.Global.NetworkSession.SessionEnded += new EventHandler<NetworkSessionEndedEventArgs>(SessionEndedEventHandler);

        }

        void GamerLeftEventHandler(object sender, GamerLeftEventArgs e)
        {
            // A match ends here only when a remote gamer leaves and there is no winner yet. The
            // local player is then declared winner, the session is detached and disposed, and the
            // message screen replaces this one.
            if (!e.Gamer.IsLocal)
            {
                if (DartsMatch.MatchWinner == null)
                {
                    MessageBoxScreen error = new MessageBoxScreen("Opponent left the game...", true);
                    DartsMatch.MatchRules.setWon(DartsMatch.getLocalPlayer());
                    if (DartsArena.Global.NetworkSession != null)
                    {
                        DartsArena.Global.NetworkSession.GamerLeft -= new EventHandler<GamerLeftEventArgs>(GamerLeftEventHandler);
                        DartsArena.Global.NetworkSession.SessionEnded -= new EventHandler<NetworkSessionEndedEventArgs>(SessionEndedEventHandler);
                        DartsArena.Global.NetworkSession.Dispose();
                        DartsArena.Global.NetworkSession = null;
                    }
                    ScreenManager.AddScreen(error);
                    ScreenManager.RemoveScreen(this);
                }
            }
        }
        void SessionEndedEventHandler(object sender, NetworkSessionEndedEventArgs e)
        {
            // Raised from inside NetworkSession.Update, which is why UpdateNetworkSession checks
            // the session for null again after that call.
            DartsArena.Global.NetworkSession.Dispose();
            DartsArena.Global.NetworkSession = null;
        }
 
        public override void exitMatch()
        {
            // Base exit logic runs first. The teardown is guarded because the event handlers may
            // already have disposed the session and set it to null.
            base.exitMatch();
            if (DartsArena.Global.NetworkSession != null)
            {
                DartsArena.Global.NetworkSession.GamerLeft -= new EventHandler<GamerLeftEventArgs>(GamerLeftEventHandler);
                DartsArena.Global.NetworkSession.SessionEnded -= new EventHandler<NetworkSessionEndedEventArgs>(SessionEndedEventHandler);
                DartsArena.Global.NetworkSession.Dispose();
                DartsArena.Global.NetworkSession = null;
            }
        }
        public override void LoadContent()
        {
            base.LoadContent();
            DartsMatch.LoadContent(DartsArena.Global.ScreenManager.Content);
        }
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            // Network traffic runs before base.Update, so darts received this frame are already on
            // the players when the match logic runs.
            if (DartsArena.Global.NetworkSession != null)
            {
                UpdateNetworkSession();
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        private void UpdateLocalGamer(LocalNetworkGamer gamer)
        {

            // The gamer's Tag is expected to hold its DartsPlayer; with any other Tag, dp is null
            // and the client branch throws.
            DartsPlayer dp = gamer.Tag as DartsPlayer;
            // CLIENT SENDING INFORMATION TO THE HOST
            if (!DartsArena.Global.NetworkSession.IsHost)
            {
                Dart dart = dp.RemoteNetworkThrow;
                if (dart != null)
                {
                    // Client-to-host record: the command string and then the dart's own fields. It
                    // carries no gamer id because the host takes the player from the packet's
                    // sender.
                    packetWriter.Write("DART");
                    dart.writeDart(packetWriter);
                    // ReliableInOrder delivers a client's darts to the host in the order they were
                    // sent.
                    gamer.SendData(packetWriter, SendDataOptions.ReliableInOrder, DartsArena.Global.NetworkSession.Host);
                }
            }
        }

        private void UpdateServer()
        {

            // AllGamers includes the host's own players, so their throws are broadcast too.
            foreach (NetworkGamer gamer in DartsArena.Global.NetworkSession.AllGamers)
            {
                DartsPlayer dp = gamer.Tag as DartsPlayer;
                // HOST SENDING INFORMATION TO ALL CLIENTS
                Dart dart = dp.RemoteNetworkThrow;
                    if (dart != null)
                    {
                        // Host-to-client record: a gamer id byte, the command, then the dart.
                        // Records for several gamers follow one another in the same packet.
                        packetWriter.Write(gamer.Id);
                        packetWriter.Write("DART");
                        dart.writeDart(packetWriter);
                    }

            }
            // The cast holds because this method runs only when the session reports this machine
            // as host.
            LocalNetworkGamer server = (LocalNetworkGamer)DartsArena.Global.NetworkSession.Host;
            // SendData resets the writer after sending, so Length is zero here when no gamer had a
            // throw, and nothing is sent.
            if (packetWriter.Length > 0)
            {
                // With no recipient given, the data goes to every gamer in the session.
                server.SendData(packetWriter, SendDataOptions.Reliable);
            }

        }

        private void UpdateNetworkSession()
        {
            foreach (LocalNetworkGamer gamer in DartsArena.Global.NetworkSession.LocalGamers)
            {
                UpdateLocalGamer(gamer);
            }
            if (DartsArena.Global.NetworkSession.IsHost)
            {
                UpdateServer();
            }

            // Update pumps the session and can raise GamerLeft or SessionEnded, whose handlers
            // dispose the session and set it to null. The check below stops the read loop from
            // touching it then.
            DartsArena.Global.NetworkSession.Update();

            // Read any incoming network packets.
            if (DartsArena.Global.NetworkSession != null)
            {
                foreach (LocalNetworkGamer gamer in DartsArena.Global.NetworkSession.LocalGamers)
                {
                    if (gamer.IsHost)
                    {
                        ServerReadInputFromClients(gamer);
                    }
                    else
                    {
                        ClientReadGameStateFromServer(gamer);
                    }
                }
            }

        }

        private void ClientReadGameStateFromServer(LocalNetworkGamer gamer)
        {
            while (gamer.IsDataAvailable)
            {

                // Did we receive data from the server.
                NetworkGamer sender;
                gamer.ReceiveData(packetReader, out sender);

                // One packet can hold several records, so reading continues until the reader
                // reaches the end of the packet.
                while (packetReader.Position < packetReader.Length)
                {
                    // Matches the id byte the host wrote from gamer.Id. FindGamerById gives null
                    // for a gamer that is no longer in the session.
                    byte id = packetReader.ReadByte();

                    // Look up the gamer this data refers to.
                    NetworkGamer remoteGamer = DartsArena.Global.NetworkSession.FindGamerById(id);

                    // Read in the actual input data.
                    string command = packetReader.ReadString();
                    if ("DART".Equals(command))
                    {
                        Dart dart = new Dart();
                        // The dart is read even when remoteGamer is null, which keeps the reader
                        // aligned with the next record.
                        dart.readDart(packetReader);
                        if (remoteGamer != null)
                        {
                            DartsPlayer dp = remoteGamer.Tag as DartsPlayer;
                            dp.RemoteNetworkThrow = dart;
                        }
                    }
                    else if ("PLAYERREADY".Equals(command))
                    {
                        // These three values are read only to move the reader past the record;
                        // none of them is used afterwards.
                        bool ready = packetReader.ReadBoolean();
                        double mean = packetReader.ReadDouble();
                        double standardDeviation = packetReader.ReadDouble();
                    }
                }
            }
        }

        private void ServerReadInputFromClients(LocalNetworkGamer gamer)
        {
            while (gamer.IsDataAvailable)
            {

                // Did we receive data from a client.
                NetworkGamer sender;
                gamer.ReceiveData(packetReader, out sender);

                // The only information we expect our clients to send to us is
                // their input data, so throw away any non-local packets.
                if (!sender.IsLocal)
                {
                    // Packets from local senders are skipped unread. Client records carry no id,
                    // so reading starts at the command and the player comes from the sender's Tag.
                    DartsPlayer dp = sender.Tag as DartsPlayer;
                    // Read in the actual input data.
                    string command = packetReader.ReadString();
                    if ("DART".Equals(command))
                    {
                        Dart dart = new Dart();
                        dart.readDart(packetReader);
                        dp.RemoteNetworkThrow = dart;
                    }
                    else if ("PLAYERREADY".Equals(command))
                    {
                        // Only the flag is read here, and it is dropped; the host-to-client form
                        // of this record that the client reads also carries two doubles.
                        bool ready = packetReader.ReadBoolean();
                    }
                }
            }
        }
    }
}
