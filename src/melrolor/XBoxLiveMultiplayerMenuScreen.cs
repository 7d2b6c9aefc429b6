/*
 * Online menu that looks for a matching network session and hosts one when none is found.
 * StartMatch and ArenaMode turn menu options into session search properties. NetworkPlay then
 * shows a cancellable search box, drops any old session, tries JoinSession and falls back to
 * CreateSession. The session is kept in DartsArena.Global.NetworkSession, shared with the rest of
 * the game, and is updated from Update. Session events turn each joining gamer into a DartsPlayer,
 * let the host start once the session is full, and on game start build a DartsMatch and move to
 * the online match setup screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;


namespace melrolor
{
    class XBoxLiveMultiplayerMenuScreen : SinglePlayerMenuScreen
    {
        /// <summary>
        /// Set to PlayerMatch in the constructor; quick match, Find and Create all use it.
        /// </summary>
        protected NetworkSessionType sessionType;
        protected string errorMessage;

        /// <summary>
        /// matchType 1 to 5 selects 301, 501, Around the Clock 10, Around the Clock 15 or Cricket;
        /// party is compared with 2 when the match is built.
        /// </summary>
        protected int matchType;
        protected int bestOf;
        protected int rating;
        protected int party;
        protected bool ranked;

        /// <summary>
        /// The search box; the game-start handler and a failed create remove it.
        /// </summary>
        MessageBoxScreen messageBox = null;


        public XBoxLiveMultiplayerMenuScreen()
        {
            sessionType = NetworkSessionType.PlayerMatch;
        }


        protected override void
            QuickMatch()
        {
            // Removing this screen first makes the quick match menu replace it rather than stack
            // on top of it.
            ScreenManager.RemoveScreen(this);
            ScreenManager.AddScreen(new OnlineQuickMatchMenuScreen(false, sessionType));
        }

        protected override void
        ArenaMode()
        {
            // Any match type, best of 3, party 1, ranked: the search properties become [null, 3,
            // 1, 1].
            StartMatch(0, 3, 0, 1, true);
        }


        void UpdateNetworkSession()
        {
            if (DartsArena.Global.NetworkSession != null)
            {
                DartsArena.Global.NetworkSession.Update();
            }
        }


        /// <summary>
        /// Updates the screen and the network session if one is active.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {

            // Session events are raised from inside NetworkSession.Update, so handlers run during
            // this screen's update, after the base update.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);


            // Update the network session if one is active.
            if (DartsArena.Global.NetworkSession != null)
                UpdateNetworkSession();

        }


        protected void StartMatch(int matchType, int bestOf, int rating, int party, bool ranked)
        {
            this.matchType = matchType;
            this.bestOf = bestOf;
            this.rating = rating;
            this.party = party;
            this.ranked = ranked;

            // Slots 0 to 3 hold match type, best-of, party and the ranked flag; JoinSession and
            // CreateSession read the same indexes.
            NetworkSessionProperties searchProperties = new NetworkSessionProperties();

            // A zero option leaves its session property null, which Find treats as "any value".
            if (matchType == 0)
            {
                searchProperties[0] = null;
            }
            else
            {
                searchProperties[0] = matchType;
            }
            if (bestOf == 0)
            {
                searchProperties[1] = null;
            }
            else
            {
                searchProperties[1] = bestOf;
            }
            if (party == 0)
            {
                searchProperties[2] = null;
            }
            else
            {
                searchProperties[2] = party;
            }
            // Ranked is always a concrete 0 or 1, so ranked and unranked sessions never match each
            // other.
            searchProperties[3] = ranked ? 1 : 0;

            NetworkPlay(searchProperties, 2);
        }

        /// <summary>
        /// Cancel in the search box releases whatever session exists, whether still being searched,
        /// joined or hosted.
        /// </summary>
        void CancelSearch(object sender, EventArgs e)
        {

            if (DartsArena.Global.NetworkSession != null)
            {
                // Handlers are detached before Dispose so that they no longer refer to the dead
                // session.
                UnhookSessionEvents();
                DartsArena.Global.NetworkSession.Dispose();
                DartsArena.Global.NetworkSession = null;
            }

        }

        private void NetworkPlay(NetworkSessionProperties searchProperties, int maxGamers)
        {
            // Created before any session work, so the create error path and the game-start handler
            // have a box to remove.
            messageBox = new MessageBoxScreen("Searching opponent...", false, true);
            messageBox.Cancelled += new EventHandler<EventArgs>(CancelSearch);
            ScreenManager.AddScreen(messageBox);

            // Any earlier session is released first, so at most one session is held at a time.
            if (DartsArena.Global.NetworkSession != null)
            {
                UnhookSessionEvents();
                DartsArena.Global.NetworkSession.Dispose();
                DartsArena.Global.NetworkSession = null;
            }

            JoinSession(sessionType, searchProperties);

            // The shared session is still null when no session was found or the join threw, and in
            // that case this side hosts.
            if (DartsArena.Global.NetworkSession == null)
            {
                CreateSession(sessionType, searchProperties);
            }
        }


        private void JoinSession(NetworkSessionType t, NetworkSessionProperties searchProperties)
        {
            try
            {
                // Find asks for sessions with room for one local gamer whose non-null properties
                // equal the search values; the collection is disposed once Join returns.
                using (AvailableNetworkSessionCollection availableSessions =
                       NetworkSession.Find(t, 1, searchProperties))
                {
                    if (availableSessions.Count == 0)
                    {
                        return;
                    }

                    // The first session found is taken, with no further ranking.
                    DartsArena.Global.NetworkSession = NetworkSession.Join(availableSessions[0]);

                    // Work out what kind of session we ended up joining.
                    NetworkSessionProperties currentProperties =
                        DartsArena.Global.NetworkSession.SessionProperties;

                    // The host's actual settings replace our search values, so wildcard searches
                    // end up with concrete ones. Sessions created by CreateSession always have
                    // properties 0, 1 and 2 set.
                    matchType = (int)currentProperties[0];
                    bestOf = (int)currentProperties[1];
                    party = (int)currentProperties[2];
                    // The nullable slot is compared with 1, so a missing value reads as not
                    // ranked.
                    ranked = currentProperties[3] == 1;

                    // Hook session events.
                    HookSessionEvents();
                }
            }
            catch (Exception e)
            {
                // Join failed. Remember the exception message.
                errorMessage = e.Message;
            }
        }


        void CreateSession(NetworkSessionType t, NetworkSessionProperties searchProperties)
        {
            try
            {
                // Host plus one opponent; GamerJoinedEventHandler starts the game once both have
                // joined.
                int maxGamers = 2;

                if (!searchProperties[0].HasValue)
                {
                    // Next(1, 6) excludes 6, so a wildcard type becomes 1 to 5, each handled by
                    // the match-type switches.
                    matchType = DartsArena.Global.Rnd.Next(1, 6);
                    searchProperties[0] = matchType;
                }

                if (!searchProperties[1].HasValue)
                {
                    // Open best-of and party searches host with best of 3 and party 1.
                    bestOf = 3;
                    searchProperties[1] = bestOf;
                }

                if (!searchProperties[2].HasValue)
                {
                    party = 1;
                    searchProperties[2] = party;
                }

                // One local gamer, two gamers at most, no private slots. Every property is now
                // set, which is why JoinSession on another machine can cast slots 0 to 2 directly.
                DartsArena.Global.NetworkSession = NetworkSession.Create(
                                        t,
                                        1,
                                        maxGamers,
                                        0,
                                        searchProperties);

                // Hook session events.
                HookSessionEvents();
            }
            catch (Exception e)
            {
                // Create failed. The search box gives way to the exception message.
                errorMessage = e.Message;
                // The search box is replaced by a box showing the exception message.
                ScreenManager.RemoveScreen(messageBox);
                ScreenManager.AddScreen(new MessageBoxScreen(errorMessage, true));
            }

        }

        /// <summary>
        /// The session is global and outlives this screen, so each hook must be undone with
        /// UnhookSessionEvents before the session is disposed, replaced or handed on.
        /// </summary>
        void HookSessionEvents()
        {
            if (DartsArena.Global.NetworkSession != null)
            {
                DartsArena.Global.NetworkSession.GamerJoined += GamerJoinedEventHandler;
                DartsArena.Global.NetworkSession.SessionEnded += SessionEndedEventHandler;
                DartsArena.Global.NetworkSession.GameStarted += GameStartedEventHandler;
            }
        }
        void UnhookSessionEvents()
        {
            if (DartsArena.Global.NetworkSession != null)
            {
                DartsArena.Global.NetworkSession.GamerJoined -= GamerJoinedEventHandler;
                DartsArena.Global.NetworkSession.SessionEnded -= SessionEndedEventHandler;
                DartsArena.Global.NetworkSession.GameStarted -= GameStartedEventHandler;
            }
        }


        /// <summary>
        /// Raised on every member once the host calls StartGame.
        /// </summary>
        void GameStartedEventHandler(object sender, GameStartedEventArgs e)
        {
            ScreenManager.RemoveScreen(messageBox);

            startNetworkMatch();
        }
               

        void GamerJoinedEventHandler(object sender, GamerJoinedEventArgs e)
        {
            // Create a dart player
            DartsMatch.MatchTypeEnum matchtype = DartsMatch.MatchTypeEnum.MatchType_301;
            // An unexpected value keeps the 301 default; startNetworkMatch repeats the same
            // mapping.
            switch (matchType)
            {
                case 1:
                    matchtype = DartsMatch.MatchTypeEnum.MatchType_301;
                    break;
                case 2:
                    matchtype = DartsMatch.MatchTypeEnum.MatchType_501;
                    break;
                case 3:
                    matchtype = DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_10;
                    break;
                case 4:
                    matchtype = DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15;
                    break;
                case 5:
                    matchtype = DartsMatch.MatchTypeEnum.MatchType_Cricket;
                    break;
                default:
                    break;

            }
            DartsPlayer player;
            // Local gamers get the controlling player's profile and remote ones are created by
            // gamertag; the DartsPlayer is stored in Gamer.Tag for startNetworkMatch.
            if (e.Gamer.IsLocal)
            {
                player = DartsPlayerManager.Instance.getControllingDartsPlayer(DartsPlayer.PlayerTypeEnum.LocalNetworkPlayer, matchtype);
                e.Gamer.Tag = player;
            }
            else
            {
                player = DartsPlayerManager.Instance.getDartsPlayer(DartsPlayer.PlayerTypeEnum.RemoteNetworkPlayer, matchtype, e.Gamer.Gamertag);
                e.Gamer.Tag = player;
            }

            // Start the game once the session is full.
            if (DartsArena.Global.NetworkSession.AllGamers.Count == DartsArena.Global.NetworkSession.MaxGamers)
            {
                if (DartsArena.Global.NetworkSession.IsHost)
                {
                    DartsArena.Global.NetworkSession.StartGame();
                }
            }
        }

        void SessionEndedEventHandler(object sender, NetworkSessionEndedEventArgs e)
        {
            UnhookSessionEvents();

            // The shared reference is cleared so the next search starts without a session.
            DartsArena.Global.NetworkSession.Dispose();
            DartsArena.Global.NetworkSession = null;
        }

        private void startNetworkMatch()
        {
            DartsPlayer player = null;
            List<DartsPlayer> players = new List<DartsPlayer>();
            // Players are listed in AllGamers order; each Tag was set when that gamer joined, and
            // the name is refreshed from the current gamertag.
            foreach (NetworkGamer networkGamer in DartsArena.Global.NetworkSession.AllGamers)
            {
                player = networkGamer.Tag as DartsPlayer;
                player.Name = networkGamer.Gamertag;
                players.Add(player);
            }
            DartsMatch.MatchTypeEnum matchtype = DartsMatch.MatchTypeEnum.MatchType_301;
            switch (matchType)
            {
                case 1:
                    matchtype = DartsMatch.MatchTypeEnum.MatchType_301;
                    break;
                case 2:
                    matchtype = DartsMatch.MatchTypeEnum.MatchType_501;
                    break;
                case 3:
                    matchtype = DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_10;
                    break;
                case 4:
                    matchtype = DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15;
                    break;
                case 5:
                    matchtype = DartsMatch.MatchTypeEnum.MatchType_Cricket;
                    break;
                default:
                    break;

            }

            // When this side joined rather than hosted, bestOf, party and ranked hold the host's
            // values, so both sides build the match from the same settings.
            DartsMatch match = DartsMatchManager.Instance.getDartsMatch(players, matchtype, bestOf, true, party == 2, ranked, true);

            // Only the handlers are detached; the session stays open in DartsArena.Global.
            UnhookSessionEvents();

            // Show the match setup screen for the new match
            ScreenManager.RemoveScreen(this);
            ScreenManager.AddScreen(new OnlineMatchSetupScreen(match));
        }


        /// <summary>
        /// Releases any session the same way CancelSearch does: unhook, dispose, then clear.
        /// </summary>
        public void exitMenu()
        {

            if (DartsArena.Global.NetworkSession != null)
            {
                UnhookSessionEvents();
                DartsArena.Global.NetworkSession.Dispose();
                DartsArena.Global.NetworkSession = null;
            }

        }                

    }
}
