/*
 * Network quick-match screen for Xbox Live or System Link play. StartMatch turns the chosen menu
 * options into session properties. It then either hosts a friends-only session and sends an
 * invite, or searches for a matching session and hosts one itself when none is found. The live
 * session sits in the shared Global.NetworkSession, which Update pumps every frame; its
 * GamerJoined, SessionEnded and GameStarted events are hooked after each create or join and
 * unhooked before each dispose. Joining gamers are tagged with DartsPlayer objects, and once the
 * session is full the host starts the game and startNetworkMatch builds the match and swaps to the
 * setup screen.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using static melrolor.DartsArena;
#endregion

namespace melrolor
{
    /// <summary>
    /// Quick match menu for network play, either over XBox Live or System Link.
    /// </summary>
    internal class OnlineQuickMatchMenuScreen : QuickMatchMenuScreen
    {
        #region Initialization

        private NetworkSessionType sessionType;
        private string errorMessage;
        private int matchType;
        private int bestOf;
        private int rating;
        private int party;
        private int ranked;

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public OnlineQuickMatchMenuScreen(bool invite, NetworkSessionType sessionType)
            : base(false, (sessionType == NetworkSessionType.PlayerMatch) || Global.LOCALTESTING, true, true)
        {
            {
                // Each session type keeps its own remembered menu selection in Global; it is
                // restored here and saved again in StartMatch.
                if (sessionType == NetworkSessionType.PlayerMatch)
                {
                    this.MenuTitle = "XBox Live Multiplayer Quick Match";
                    this.selectedHorizontalEntry = Global.StoredXBoxLiveMultiPlayerQuickMatchOptions;
                }
                else
                {
                    this.MenuTitle = "System Link Quick Match";
                    this.selectedHorizontalEntry = Global.StoredSystemLinkQuickMatchOptions;
                }

                this.sessionType = sessionType;
            }
        }




        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Pumping the session every frame is what lets its join, start and end events fire.
            if (Global.NetworkSession != null)
            {
                UpdateNetworkSession();
            }
        }

        #endregion

        #region Network session

        private void UpdateNetworkSession()
        {
            if (Global.NetworkSession != null)
            {
                Global.NetworkSession.Update();
            }
        }
        #endregion

        #region Handle Input

        protected override void StartMatch(int matchType, int bestOf, int rating, int party, int ranked)
        {
            if (sessionType == NetworkSessionType.PlayerMatch)
            {
                Global.StoredXBoxLiveMultiPlayerQuickMatchOptions = this.selectedHorizontalEntry;
            }
            else
            {
                Global.StoredSystemLinkQuickMatchOptions = this.selectedHorizontalEntry;
            }

            this.matchType = matchType;
            this.bestOf = bestOf;
            this.rating = rating;
            this.party = party;
            this.ranked = ranked;

            NetworkSessionProperties options = new NetworkSessionProperties();

            // A zero option means no preference: the property stays null so Find matches any
            // value, and CreateSession fills it in if this machine ends up hosting.
            if (matchType == 0)
            {
                options[0] = null;
            }
            else
            {
                options[0] = matchType;
            }
            if (bestOf == 0)
            {
                options[1] = null;
            }
            else
            {
                options[1] = bestOf;
            }
            if (party == 0)
                options[2] = null;
            else
                options[2] = party;

            // ranked 3 hosts a friends match and, when signed into Live, opens the Guide's invite.
            // Otherwise ranked 2 searches for ranked sessions (property value 1) and any other
            // value searches for unranked ones (0).
            if (ranked == 3)
            {
                options[3] = 0;
                CreateSession(sessionType, options, true);

                if (Global.SignedIntoLive)
                {
                    Guide.ShowGameInvite(DartsPlayerManager.Instance.ControllingPlayer, null);
                }

            }
            else
            {
                options[3] = (ranked == 2) ? 1 : 0;
                NetworkPlay(options, 2);
            }


        }

        /// <summary>
        /// The popup currently on screen, searching or waiting, so the event handlers and the error
        /// path can remove it.
        /// </summary>
        private MessageBoxScreen messageBox = null;

        /// <summary>
        /// Wired to the popup's Cancelled event; disposing the session abandons either a pending
        /// search-turned-host or a wait for a friend.
        /// </summary>
        private void CancelSearch(object sender, EventArgs e)
        {
            if (Global.NetworkSession != null)
            {
                // Events are unhooked before Dispose so no handler stays attached to the session
                // being thrown away.
                UnhookSessionEvents();

                Global.NetworkSession.Dispose();
                Global.NetworkSession = null;
            }
        }
        private void NetworkPlay(NetworkSessionProperties searchProperties, int maxGamers)
        {
            // Display a "searching for session" popup.
            messageBox = new MessageBoxScreen("Searching opponent...", false, true);

            // If the popup is cancelled, cancel our attempted join.
            messageBox.Cancelled += CancelSearch;

            ScreenManager.AddScreen(messageBox);

            // Start searching for a network session matching the
            // specified search properties.
            if (Global.NetworkSession != null)
            {
                // Any earlier session is dropped, events first, so the new join or create starts
                // from an empty Global.NetworkSession.
                UnhookSessionEvents();

                Global.NetworkSession.Dispose();
                Global.NetworkSession = null;
            }
            JoinSession(sessionType, searchProperties);
            // JoinSession leaves the session null both when nothing matched and when Find or Join
            // threw, so either case falls through to hosting.
            if (Global.NetworkSession == null)
            {
                CreateSession(sessionType, searchProperties, false);
            }
        }
        private void JoinSession(NetworkSessionType t, NetworkSessionProperties searchProperties)
        {
            try
            {
                // Find asks for sessions with room for one local gamer whose properties match the
                // non-null search values; only the first result is joined.
                using (AvailableNetworkSessionCollection availableSessions =
                        NetworkSession.Find(t, 1, searchProperties))
                {
                    if (availableSessions.Count == 0)
                        return; // No match found
                    Global.NetworkSession =NetworkSession.Join(availableSessions[0]);

                    JoinSession();
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }
        }
        private void JoinSession()
        {
            NetworkSessionProperties sessionProperties = Global.NetworkSession.SessionProperties;
            // The unboxing casts need all four properties set. Sessions hosted through this screen
            // have them, because StartMatch always sets property 3 and CreateSession fills
            // properties 0 to 2.
            matchType = (int)sessionProperties[0];
            bestOf = (int)sessionProperties[1];
            party = (int)sessionProperties[2];
            ranked = (int)sessionProperties[3];
            HookSessionEvents();
        }
        private void CreateSession(NetworkSessionType t, NetworkSessionProperties searchProperties, bool friendsMatch)
        {
            try
            {
                int availableGamers = 2;

                if (!searchProperties[0].HasValue)
                {
                    // Next's upper bound is exclusive, so the match type is picked from 1 to 5;
                    // party likewise gets 1 or 2, and best-of defaults to 3.
                    matchType = Global.Rnd.Next(1, 5 + 1);
                    searchProperties[0] = matchType;
                }
                if (!searchProperties[1].HasValue)
                {
                    bestOf = 3;
                    searchProperties[1] = bestOf;
                }
                if (!searchProperties[2].HasValue)
                {
                    party = Global.Rnd.Next(1, 2 + 1);
                    searchProperties[2] = party;
                }
                if (friendsMatch)
                {
                    ranked = 0;

                    // Display a "Waiting for Friend" popup.
                    messageBox = new MessageBoxScreen("Waiting for Friend...", false, true);

                    // If the popup is cancelled, cancel our attempted join.
                    messageBox.Cancelled += CancelSearch;

                    ScreenManager.AddScreen(messageBox);

                    // At most two gamers, one of them local; for a friends match one slot is
                    // private so the invited friend can take it.
                    Global.NetworkSession = NetworkSession.Create(t, 1, availableGamers, 1, searchProperties);
                }
                else
                {
                    // this.ranked still holds the raw menu value from StartMatch, so 2 maps to 1
                    // and anything else maps to 0, matching property 3.
                    if (ranked == 2)
                        ranked = 1;
                    else
                        ranked = 0;

                    Global.NetworkSession = NetworkSession.Create(t, 1, availableGamers, 0, searchProperties);
                }
                // Hooked only after Create succeeds; a failure goes to the catch with no session
                // to hook.
                HookSessionEvents();
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                // The searching or waiting box gives way to the exception message.
                this.ScreenManager.RemoveScreen(messageBox);
                this.ScreenManager.AddScreen(new MessageBoxScreen(errorMessage, true));
            }
        }

        /* Hooks session events, so we will know when players join or leave. */
        private void HookSessionEvents()
        {
            if (Global.NetworkSession != null)
            {
                Global.NetworkSession.GamerJoined += GamerJoinedEventHandler;
                Global.NetworkSession.SessionEnded += SessionEndedEventHandler;
                Global.NetworkSession.GameStarted += GameStartedEventHandler;
            }
        }

        /* Removes session event hooks */
        private void UnhookSessionEvents()
        {
            if (Global.NetworkSession != null)
            {
                Global.NetworkSession.GamerJoined -= GamerJoinedEventHandler;
                Global.NetworkSession.SessionEnded -= SessionEndedEventHandler;
                Global.NetworkSession.GameStarted -= GameStartedEventHandler;
            }
        }


        /* This event handler will be called when the network game starts. Closes the popup and starts the match. */
        private void GameStartedEventHandler(object sender, GameStartedEventArgs e)
        {
            // Closes whichever popup is open before moving on to the match.
            this.ScreenManager.RemoveScreen(messageBox);
            startNetworkMatch();
        }


        /* This event handler will be called whenever a player joins a network session. Adding each player into the game. */
        private void GamerJoinedEventHandler(object sender, GamerJoinedEventArgs e)
        {
            DartsMatch.MatchTypeEnum matchType = DartsMatch.MatchTypeEnum.MatchType_301;
            // Menu values 1 to 5 map to the five match types, and any other value keeps the 301
            // default; the same table is repeated in startNetworkMatch, and the two must stay in
            // step.
            switch (this.matchType)
            {
                case 1:
                    matchType = DartsMatch.MatchTypeEnum.MatchType_301;

                    break;
                case 2:
                    matchType = DartsMatch.MatchTypeEnum.MatchType_501;
                    break;
                case 3:
                    matchType = DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_10;
                    break;
                case 4:
                    matchType = DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15;
                    break;
                case 5:
                    matchType = DartsMatch.MatchTypeEnum.MatchType_Cricket;
                    break;
            }


            DartsPlayer createdPlayer;
            // The DartsPlayer is stored in the gamer's Tag, which startNetworkMatch later reads
            // back for every gamer.
            if (e.Gamer.IsLocal)
            {
                createdPlayer = DartsPlayerManager.Instance.getControllingDartsPlayer(DartsPlayer.PlayerTypeEnum.LocalNetworkPlayer, matchType);
                e.Gamer.Tag = createdPlayer;

            }
            else
            {

                createdPlayer = DartsPlayerManager.Instance.getDartsPlayer(DartsPlayer.PlayerTypeEnum.RemoteNetworkPlayer,
                        matchType, e.Gamer.Gamertag);
                e.Gamer.Tag = createdPlayer;
            }
            //If there are a enough players to start the game start game.
            if (Global.NetworkSession.AllGamers.Count == Global.NetworkSession.MaxGamers)
            {
                // With a two-gamer maximum this happens when the second player arrives; only the
                // host calls StartGame, which raises GameStarted on every machine in the session.
                if (Global.NetworkSession.IsHost)
                {
                    Global.NetworkSession.StartGame();
                }
            }

        }

        /* Event handler for when the session ends. */
        private void SessionEndedEventHandler(object sender, NetworkSessionEndedEventArgs e)
        {
            UnhookSessionEvents();

            // Drops the ended session so a later search starts fresh.
            Global.NetworkSession.Dispose();
            Global.NetworkSession = null;
        }



        /* Handles the event when the game starts. Creates a MatchManager and sets the game running. */
        private void startNetworkMatch()
        {
            DartsPlayer createdPlayer = null;
            List<DartsPlayer> players = new List<DartsPlayer>();
            foreach (Microsoft.Xna.Framework.GamerServices.Gamer gamer in Global.NetworkSession.AllGamers)
            {
                // Each gamer must already carry a DartsPlayer tag from GamerJoined; the name is
                // refreshed from the gamertag.
                createdPlayer = gamer.Tag as DartsPlayer;
                createdPlayer.Name = gamer.Gamertag;
                players.Add(createdPlayer);
            }

            DartsMatch.MatchTypeEnum matchType = DartsMatch.MatchTypeEnum.MatchType_301;
            switch (this.matchType)
            {
                case 1:
                    matchType = DartsMatch.MatchTypeEnum.MatchType_301;

                    break;
                case 2:
                    matchType = DartsMatch.MatchTypeEnum.MatchType_501;
                    break;
                case 3:
                    matchType = DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_10;
                    break;
                case 4:
                    matchType = DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15;
                    break;
                case 5:
                    matchType = DartsMatch.MatchTypeEnum.MatchType_Cricket;
                    break;
            }

            // party == 2 and ranked == 1 are passed to the match manager as flags for the new
            // match.
            DartsMatch dm = DartsMatchManager.Instance.getDartsMatch(players, matchType,
            bestOf,
            true, party == 2, ranked == 1, false);

            // The session is unhooked but kept alive for the match itself, and this menu is then
            // replaced by the setup screen.
            UnhookSessionEvents();
            this.ScreenManager.RemoveScreen(this);
            this.ScreenManager.AddScreen(
                new OnlineMatchSetupScreen(dm));

        }

        public override void exitMenu()
        {
            // Leaving the menu unhooks and disposes any pending session.
            if (Global.NetworkSession != null)
            {
                UnhookSessionEvents();

                Global.NetworkSession.Dispose();
                Global.NetworkSession = null;
            }
        }

        #endregion
    }
}
