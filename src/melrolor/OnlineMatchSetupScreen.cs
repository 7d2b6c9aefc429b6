/*
 * Runs the pre-match lobby of a networked darts match on top of the shared setup screen. Each
 * frame it sends local players' avatar descriptions and ready state, lets the host pass every
 * gamer's state to all machines, pumps the XNA network session, and then reads incoming packets.
 * Client messages carry no gamer id and go to the host only; host messages start with the id of
 * the gamer they describe. The constructor subscribes to GamerLeft and SessionEnded, and exitMenu,
 * the gamer-left handler and startMatch each detach them again.
 */
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Moserware.Skills;

namespace melrolor
{
    class OnlineMatchSetupScreen : MatchSetupScreen
    {
        /// <summary>
        /// One writer and one reader are reused across frames. The writer collects everything
        /// written in a frame, so it all goes out in one send.
        /// </summary>
        PacketWriter packetWriter = new PacketWriter();
        PacketReader packetReader = new PacketReader();

        public OnlineMatchSetupScreen(DartsMatch match)
        : base(match)
        {
            // Both handlers attach to the session shared through DartsArena.Global. The later -=
            // calls build new delegates for the same method and object, which C# treats as equal,
            // so they remove these subscriptions.
            DartsArena.Global.NetworkSession.GamerLeft += new EventHandler<GamerLeftEventArgs>(GamerLeftEventHandler);
            DartsArena.Global.NetworkSession.SessionEnded += new EventHandler<NetworkSessionEndedEventArgs>(SessionEndedEventHandler);
        }


        #region Update and Draw

        private void GamerLeftEventHandler(object sender, GamerLeftEventArgs e)
        {
            // Only a remote gamer leaving ends the lobby. The handlers are detached before this
            // screen is removed, so later session events no longer reach it.
            if (!e.Gamer.IsLocal)
            {
                MessageBoxScreen messageBox = new MessageBoxScreen("Opponent left the game...", true);
                if (DartsArena.Global.NetworkSession != null)
                {
                    DartsArena.Global.NetworkSession.GamerLeft -= new EventHandler<GamerLeftEventArgs>(GamerLeftEventHandler);
                    DartsArena.Global.NetworkSession.SessionEnded -= new EventHandler<NetworkSessionEndedEventArgs>(SessionEndedEventHandler);
                }
                ScreenManager.AddScreen(messageBox);
                ScreenManager.RemoveScreen(this);
            }
        }

        private void SessionEndedEventHandler(object sender, NetworkSessionEndedEventArgs e)
        {
            // XNA raises session events from inside NetworkSession.Update, so this clears the
            // global session in the middle of that call. UpdateNetworkSession checks for null
            // right after it for this reason.
            DartsArena.Global.NetworkSession.Dispose();
            DartsArena.Global.NetworkSession = null;
        }

        protected override void exitMenu()
        {
            // The null check covers a session that SessionEndedEventHandler has already disposed
            // and cleared.
            if (DartsArena.Global.NetworkSession != null)
            {
                DartsArena.Global.NetworkSession.GamerLeft -= new EventHandler<GamerLeftEventArgs>(GamerLeftEventHandler);
                DartsArena.Global.NetworkSession.SessionEnded -= new EventHandler<NetworkSessionEndedEventArgs>(SessionEndedEventHandler);
                DartsArena.Global.NetworkSession.Dispose();
                DartsArena.Global.NetworkSession = null;
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                               bool coveredByOtherScreen)
        {
            // Once the session is gone, only the base screen keeps updating.
            if (DartsArena.Global.NetworkSession != null)
                UpdateNetworkSession();
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        #endregion

        private void UpdateLocalGamer(LocalNetworkGamer gamer)
        {
            DartsPlayer player = gamer.Tag as DartsPlayer;

            // Only clients send from here. On the host this writes nothing, because UpdateServer
            // reaches the host's own players through AllGamers.
            if (!DartsArena.Global.NetworkSession.IsHost)
            {
                if (player.avatar != null && !player.AvatarSent)   // avatar send once is enough
                {
                    Debug.WriteLine("send client data " + player.Name + " playeravatar ");

                    // clients send the player status, the server sends all the player information
                    packetWriter.Write("PLAYERAVATAR");

                    // Avatar message layout: tag string, byte count as Int32, then the description
                    // bytes. The readers check that count against the bytes left before reading.
                    packetWriter.Write(player.avatar.Description.Description.Length);
                    packetWriter.Write(player.avatar.Description.Description);

                    player.AvatarSent = true;
                }

                if (player.PlayerReady && !player.PlayerReadySent)
                {
                    Debug.WriteLine("send client data " + player.Name + " " + player.PlayerReady);

                    // clients send the player status, the server sends all the player information
                    packetWriter.Write("PLAYERREADY");
                    // PLAYERREADY layout: ready flag, rating mean and standard deviation for this
                    // match's slot, online and offline Max counters, a highscore count, then each
                    // highscore from writeHighscore. Both read methods consume fields in exactly
                    // this order.
                    packetWriter.Write(player.PlayerReady);
                    packetWriter.Write(player.SaveData.getRatingByDartsMatch(match).Mean);
                    packetWriter.Write(player.SaveData.getRatingByDartsMatch(match).StandardDeviation);
                    packetWriter.Write(player.SaveData.MaxOnlineLadderMatchesWon);
                    packetWriter.Write(player.SaveData.MaxOfflineLadderMatchesWon);

                    Debug.WriteLine("send highscores " + player.Name + " " + player.PlayerReady);
                    packetWriter.Write(player.tempHighscores.Count);
                    foreach (Highscores2.Highscore h in player.tempHighscores)
                    {
                        h.writeHighscore(packetWriter);
                        Debug.WriteLine("send highscores " + player.Name + " " + player.PlayerReady);
                    }

                    player.PlayerReadySent = true;
                }

                if (packetWriter.Length > 0)
                {
                    // ReliableInOrder to the host alone keeps messages written in different frames
                    // in their original order.
                    gamer.SendData(packetWriter, SendDataOptions.ReliableInOrder, DartsArena.Global.NetworkSession.Host);
                }
            }
        }

        private void UpdateServer()
        {
            // AllGamers includes this machine's own gamers, so the host's local players are
            // announced here as well.
            foreach (NetworkGamer remoteGamer in DartsArena.Global.NetworkSession.AllGamers)
            {
                DartsPlayer player = remoteGamer.Tag as DartsPlayer;
                if (player.avatar != null && !player.AvatarSent)   // avatar send once is enough
                {
                    Debug.WriteLine("send to all " + player.Name + " playeravatar ");

                    // clients send the player status, the server sends all the player information
                    packetWriter.Write(remoteGamer.Id);

                    packetWriter.Write("PLAYERAVATAR");

                    packetWriter.Write(player.avatar.Description.Description.Length);
                    packetWriter.Write(player.avatar.Description.Description);

                    player.AvatarSent = true;
                }
                if (player.PlayerReady && !player.PlayerReadySent)
                {
                    Debug.WriteLine("send to all " + player.Name + " " + player.PlayerReady);

                    // clients send the player status, the server sends all the player information
                    packetWriter.Write(remoteGamer.Id);
                    packetWriter.Write("PLAYERREADY");
                    packetWriter.Write(player.PlayerReady);
                    packetWriter.Write(player.SaveData.getRatingByDartsMatch(match).Mean);
                    packetWriter.Write(player.SaveData.getRatingByDartsMatch(match).StandardDeviation);
                    packetWriter.Write(player.SaveData.MaxOnlineLadderMatchesWon);
                    packetWriter.Write(player.SaveData.MaxOfflineLadderMatchesWon);
                    // The flag is set before the highscores are written. The order has no effect,
                    // because nothing is sent until the loop ends.
                    player.PlayerReadySent = true;

                    Debug.WriteLine("send highscores " + player.Name + " " + player.PlayerReady);
                    packetWriter.Write(player.tempHighscores.Count);
                    foreach (Highscores2.Highscore h in player.tempHighscores)
                    {
                        h.writeHighscore(packetWriter);
                        Debug.WriteLine("send highscores " + player.Name + " " + player.PlayerReady);
                    }
                }
            }
            // On the host, Host is one of this machine's gamers, so the cast holds. SendData
            // without a recipient sends to every gamer in the session.
            LocalNetworkGamer gamer = (LocalNetworkGamer)DartsArena.Global.NetworkSession.Host;

            if (packetWriter.Length > 0)
            {
                gamer.SendData(packetWriter, SendDataOptions.Reliable);
            }
        }

        private void UpdateNetworkSession()
        {
            // Send the state of the local players
            foreach (LocalNetworkGamer gamer in DartsArena.Global.NetworkSession.LocalGamers)
            {
                UpdateLocalGamer(gamer);
            }

            // If we are the server, write out the Session state and send it to clients.
            if (DartsArena.Global.NetworkSession.IsHost)
            {
                UpdateServer();
            }

            // Outgoing data is written before Update pumps the session, and incoming packets are
            // read after it. Update can raise SessionEnded, which sets the session to null, hence
            // the check that follows.
            DartsArena.Global.NetworkSession.Update();

            if (DartsArena.Global.NetworkSession != null)
            {
                // Read and apply any packets waiting for the local player
                foreach (LocalNetworkGamer gamer in DartsArena.Global.NetworkSession.LocalGamers)
                {
                    // The host reads client input; every other local gamer reads the host's
                    // broadcast.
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
            // process our local network packets
            while (gamer.IsDataAvailable)
            {
                NetworkGamer sender;

                gamer.ReceiveData(packetReader, out sender);
                // A host packet can hold several messages, so reading continues until the packet
                // is used up.
                while (packetReader.Position < packetReader.Length)
                {
                    byte b = packetReader.ReadByte();
                    NetworkGamer g = DartsArena.Global.NetworkSession.FindGamerById(b);
                    if (g != null)
                    {
                        DartsPlayer player = g.Tag as DartsPlayer;

                        string s = packetReader.ReadString();

                        if ("PLAYERAVATAR".Equals(s))
                        {
                            Debug.WriteLine("read game state " + player.Name + " playeravatar");

                            int avatarLength = packetReader.ReadInt32();
                            // A negative length, or one larger than the bytes left, abandons the
                            // rest of this packet. The outer loop then moves on to the next
                            // packet.
                            if (avatarLength < 0 || avatarLength > packetReader.Length - packetReader.Position)
                            {
                                break;
                            }

                            byte[] avatardata = packetReader.ReadBytes(avatarLength);
                            // Once an avatar exists, a repeated avatar message is still read but
                            // then dropped.
                            if (player.avatar == null)
                            {
                                player.avatar = new AvatarWrapper.Avatar(new AvatarDescription(avatardata));

                                AvatarWrapper.AvatarGenderNeutralAnimationPreset preset = AvatarWrapper.AvatarGenderNeutralAnimationPreset.Celebrate;
                                // Adds a random offset of 0 to 18 to Celebrate, picking the
                                // looping animation from the enum values that follow it.
                                preset = preset + DartsArena.Global.Rnd.Next(0, 19);
                                player.avatar.StartAnimation(preset, true);
                                // 45-degree field of view at the current viewport aspect ratio,
                                // with near and far planes at 0.01 and 200.
                                player.avatar.Projection = Matrix.CreatePerspectiveFieldOfView(
                                                            MathHelper.ToRadians(45),
                                                            DartsArena.Global.GraphicsDevice.Viewport.AspectRatio,
                                                            0.01f,
                                                            200);
                            }
                        }
                        else if ("PLAYERREADY".Equals(s))
                        {
                            bool playerready = packetReader.ReadBoolean();
                            double mean = packetReader.ReadDouble();
                            double standardDeviation = packetReader.ReadDouble();
                            Rating r = new Rating(mean, standardDeviation);
                            player.PlayerReady = playerready;
                            Debug.WriteLine("read game state " + player.Name + " " + player.PlayerReady);

                            // The rating goes into the slot for this lobby's match, the same slot
                            // the sender read it from.
                            player.SaveData.setRatingByDartsMatch(match, r);
                            player.SaveData.MaxOnlineLadderMatchesWon = packetReader.ReadInt32();
                            player.SaveData.MaxOfflineLadderMatchesWon = packetReader.ReadInt32();

                            int count = packetReader.ReadInt32();
                            Highscores2.Highscore h = null;
                            // The loop also stops when the packet runs out, so a count larger than
                            // the data present cannot read past the end.
                            for (int i = 0; i < count && packetReader.Position < packetReader.Length; i++)
                            {
                                h = new Highscores2.Highscore();
                                h.readHighscore(packetReader);
                                // The host echoes this machine's own gamers too; their scores are here already.
                                if (!g.IsLocal) player.tempHighscores.Add(h);
                                Debug.WriteLine("read highscores " + player.Name);
                            }
                        }
                    }
                }
            }
        }

        private void ServerReadInputFromClients(LocalNetworkGamer gamer)
        {
            // process our local network packets
            while (gamer.IsDataAvailable)
            {
                NetworkGamer sender;
                gamer.ReceiveData(packetReader, out sender);

                // Packets from a gamer on this machine are ignored.
                if (!sender.IsLocal)
                {
                    DartsPlayer player = sender.Tag as DartsPlayer;

                    // Client packets carry no gamer id, so the sender identifies the player. Only
                    // one tagged message is read from each packet.
                    string s = packetReader.ReadString();
                    Debug.WriteLine("read input from clients " + player.Name + " " + s);

                    if ("PLAYERAVATAR".Equals(s))
                    {
                        int avatarLength = packetReader.ReadInt32();
                        if (avatarLength < 0 || avatarLength > packetReader.Length - packetReader.Position)
                        {
                            // Drops this packet and goes on to the next one waiting.
                            continue;
                        }

                        byte[] avatardata = packetReader.ReadBytes(avatarLength);
                        if (player.avatar == null)
                        {
                            player.avatar = new AvatarWrapper.Avatar(new AvatarDescription(avatardata));

                            AvatarWrapper.AvatarGenderNeutralAnimationPreset preset = AvatarWrapper.AvatarGenderNeutralAnimationPreset.Celebrate;
                            preset = preset + DartsArena.Global.Rnd.Next(0, 19);
                            player.avatar.StartAnimation(preset, true);
                            player.avatar.Projection = Matrix.CreatePerspectiveFieldOfView(
                                                        MathHelper.ToRadians(45),
                                                        DartsArena.Global.GraphicsDevice.Viewport.AspectRatio,
                                                        0.01f,
                                                        200);
                        }
                    }
                    else if ("PLAYERREADY".Equals(s))
                    {
                        bool playerready = packetReader.ReadBoolean();
                        double mean = packetReader.ReadDouble();
                        double standardDeviation = packetReader.ReadDouble();
                        Rating r = new Rating(mean, standardDeviation);
                        player.PlayerReady = playerready;
                        // Overwrites this player's rating slot for the match and both Max counters
                        // with the client's values.
                        player.SaveData.setRatingByDartsMatch(match, r);
                        player.SaveData.MaxOnlineLadderMatchesWon = packetReader.ReadInt32();
                        player.SaveData.MaxOfflineLadderMatchesWon = packetReader.ReadInt32();
                        Debug.WriteLine("read highscores from clients  " + player.Name);
                        int count = packetReader.ReadInt32();
                        Highscores2.Highscore h = null;
                        for (int i = 0; i < count && packetReader.Position < packetReader.Length; i++)
                        {
                            h = new Highscores2.Highscore();
                            h.readHighscore(packetReader);
                            // No IsLocal test is needed here, since the sender was already checked
                            // above.
                            player.tempHighscores.Add(h);
                            Debug.WriteLine("read highscores from clients  " + player.Name);
                        }
                    }
                }
            }
        }

        protected override void startMatch(DartsMatch match)
        {
            // The handlers are detached before the gameplay screen takes over, but the session
            // itself stays open for the match.
            DartsArena.Global.NetworkSession.GamerLeft -= new EventHandler<GamerLeftEventArgs>(GamerLeftEventHandler);
            DartsArena.Global.NetworkSession.SessionEnded -= new EventHandler<NetworkSessionEndedEventArgs>(SessionEndedEventHandler);
            OnlineMatchGameplayScreen newGame = new OnlineMatchGameplayScreen(match);

            ScreenManager.RemoveScreen(this);
            ScreenManager.AddScreen(newGame);
            // The match is started only after the screens have been swapped.
            match.startMatch();
        }
    }
}
