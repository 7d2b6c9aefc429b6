/*
 * Plays online and local matches against a second NetworkSession in the same process, which the
 * test drives the way the other machine's game would. Under a "Remote" profile it creates or joins
 * a session and is updated by RunUntil after every frame of the game. Send writes the game's own
 * commands to it, and Received reads back the host's packets. Throw and RemoteThrow wait until a
 * player's turn takes input, make one throw and wait until the game has counted it, so a match can
 * be scripted dart by dart. Dispose closes the other session and restores trial mode because all
 * tests share one game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using melrolor;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Moserware.Skills;
using Xunit;

namespace Tests
{
    [Collection("game")]
    public class MultiplayerTests : IDisposable
    {
        readonly GameFixture g;
        NetworkSession other; // the other machine's session, driven as its game would
        /// <summary>
        /// Every Send shares this writer. SendData takes the written bytes out and empties it, so
        /// each command starts from an empty buffer.
        /// </summary>
        readonly PacketWriter w = new PacketWriter();
        readonly PacketReader r = new PacketReader();

        public MultiplayerTests(GameFixture fixture)
        {
            g = fixture;
            Environment.SetEnvironmentVariable("DARTS_NET_PORT", "34000");
        }

        public void Dispose()
        {
            other?.Dispose();
            Guide.IsTrialMode = true;
        }

        void Start(bool live, GameScreen screen)
        {
            // A session left by an earlier test is closed and cleared, so the screen under test
            // starts with none.
            g.Game.NetworkSession?.Dispose();
            g.Game.NetworkSession = null;
            g.Reset(live);
            g.Game.ScreenManager.AddScreen(screen);
            g.Frames(2);
        }

        // The other machine's profile is the one signed in while it creates or joins.
        void Other(Func<NetworkSession> open)
        {
            // Copied before SignOut clears the collection, then added back so the game sees
            // Player1 again.
            List<SignedInGamer> mine = Gamer.SignedInGamers.ToList();
            g.SignOut();
            Gamer.SignedInGamers.Add(new SignedInGamer(PlayerIndex.One, "Remote", false));
            other = open();
            g.SignOut();
            mine.ForEach(Gamer.SignedInGamers.Add);
        }

        void RunUntil(Func<bool> done)
        {
            // The other session has no game loop of its own, so it is updated after each of the
            // game's frames; after 1500 frames the assertion fails.
            for (int i = 0; i < 1500 && !done(); i++)
            {
                g.Frames(1);
                if (other != null && !other.IsDisposed)
                    other.Update();
            }
            Assert.True(done());
        }

        // A client writes the command alone; the host writes the gamer id first (its own unless
        // it passes on another gamer's data) and sends to all.
        void Send(string command, Action<PacketWriter> body, byte? id = null)
        {
            LocalNetworkGamer me = other.LocalGamers[0];
            if (other.IsHost)
                w.Write(id ?? me.Id);
            w.Write(command);
            body(w);
            if (other.IsHost)
                me.SendData(w, SendDataOptions.Reliable);
            else
                me.SendData(w, SendDataOptions.InOrder, other.Host);
        }

        void Ready(Rating rating, int onlineLadder = 4, int offlineLadder = 5, byte? id = null)
        {
            // The avatar is a length of 8 followed by eight zero bytes. The ready entry holds the
            // ready flag, the rating's mean and deviation, both ladder counts, a count of 1 and
            // one highscore, which Received parses in the same order.
            Send("PLAYERAVATAR", p => { p.Write(8); p.Write(new byte[8]); }, id);
            Send("PLAYERREADY", p =>
            {
                p.Write(true); p.Write(rating.Mean); p.Write(rating.StandardDeviation); p.Write(onlineLadder); p.Write(offlineLadder);
                p.Write(1); new Highscores2.Highscore(DateTime.Now, "Remote", "0", 9, 0, "").writeHighscore(p);
            }, id);
        }

        // What the host sent, read entry by entry as the client screens read it.
        List<string> Received()
        {
            List<string> seen = new List<string>();
            NetworkGamer sender;
            other.Update();
            while (other.LocalGamers[0].ReceiveData(r, out sender) > 0)
                while (r.Position < r.Length)
                {
                    string s = other.FindGamerById(r.ReadByte()).Gamertag + " " + r.ReadString();
                    if (s.EndsWith("AVATAR"))
                        r.ReadBytes(r.ReadInt32());
                    else if (s.EndsWith("DART"))
                        new Dart().readDart(r);
                    else
                    {
                        // Only the ready flag and the mean go into the string, for example
                        // "Player1 PLAYERREADY True" followed by the mean. The deviation, ladder
                        // counts and highscores are read only to reach the next entry.
                        s += " " + r.ReadBoolean() + " " + r.ReadDouble();
                        r.ReadDouble(); r.ReadInt32(); r.ReadInt32();
                        for (int n = r.ReadInt32(); n > 0; n--)
                            new Highscores2.Highscore().readHighscore(r);
                    }
                    seen.Add(s);
                }
            return seen;
        }

        void Throw(DartsPlayer thrower, Action press)
        {
            DartsMatch match = thrower.MatchLayout.DartsMatch;
            // Waits until the match is running, it is this player's turn and the player awaits
            // input, so the press is not lost.
            RunUntil(() => match.GameState == DartsMatch.GameStateEnum.Busy && thrower.isCurrentPlayer() &&
                           thrower.PlayerState == DartsPlayer.PlayerStateEnum.WaitingForInput);
            int thrown = thrower.CurrentTurn.ThrowCount;
            press();
            // Done once the turn's throw count has risen and input is awaited again, or once the
            // turn has ended and CurrentTurn is null.
            RunUntil(() => thrower.CurrentTurn == null || (thrower.CurrentTurn.ThrowCount > thrown &&
                           thrower.PlayerState == DartsPlayer.PlayerStateEnum.WaitingForInput));
        }

        void RemoteThrow(DartsPlayer remote, int number, int multiplier)
        {
            Throw(remote, () => Send("DART", p => new Dart(number, multiplier).writeDart(p)));
        }

        [Fact]
        public void SystemLinkMatchAgainstAnotherMachine()
        {
            Start(false, new OnlineQuickMatchMenuScreen(false, NetworkSessionType.SystemLink));
            g.Press(Keys.Enter); // 301, best of 1: nothing to join, so the game hosts
            Assert.Equal("Searching opponent...", GameFixture.Message(g.Top));
            Assert.True(g.Game.NetworkSession.IsHost);

            // Only slots 0 and 1 are set, and the other six stay null, which matches any value, so
            // Find returns the single session the game just hosted.
            NetworkSessionProperties search = new NetworkSessionProperties();
            search[0] = 1;
            search[1] = 1;
            Other(() => NetworkSession.Join(NetworkSession.Find(NetworkSessionType.SystemLink, 1, search).Single()));
            RunUntil(() => g.Top is OnlineMatchSetupScreen);
            // Player1 hosts here, and AllGamers lists it first, so index 0 is this machine's
            // player.
            DartsPlayer me = (DartsPlayer)g.Game.NetworkSession.AllGamers[0].Tag;
            DartsPlayer remote = (DartsPlayer)g.Game.NetworkSession.AllGamers[1].Tag;
            Assert.Equal("Remote", remote.Name);

            // A lower rating makes the other machine start the leg.
            Ready(new Rating(10, 5));
            g.Press(Keys.Enter);
            RunUntil(() => remote.PlayerReady && remote.avatar != null);
            // The values sent by Ready reach the game's copy of the remote player: the default
            // online ladder count of 4, the mean of 10 and one highscore.
            Assert.Equal(4, remote.SaveData.MaxOnlineLadderMatchesWon);
            Assert.Equal(10, remote.SaveData.OnlineClassic301TrueSkill.Mean);
            Assert.Single(remote.tempHighscores);
            Assert.Contains(Received(), s => s.StartsWith("Player1 PLAYERREADY True"));

            RunUntil(() => g.Top is OnlineMatchGameplayScreen);
            DartsMatch match = ((OnlineMatchGameplayScreen)g.Top).DartsMatch;
            // Three treble 20s make 180, so the remote's 301 drops to 121.
            for (int i = 0; i < 3; i++)
                RemoteThrow(remote, 20, 3);
            Assert.Equal(121, ((X01DartsPlayer)remote).Score);
            for (int i = 0; i < 3; i++)
                Throw(me, () => { g.Press(Keys.Enter); g.Press(Keys.Enter); });
            Assert.Equal(3, Received().Count(s => s == "Player1 DART"));
            // Treble 20 (60), treble 19 (57) and double 2 (4) make exactly the 121 left, so the
            // remote wins the match.
            RemoteThrow(remote, 20, 3);
            RemoteThrow(remote, 19, 3);
            RemoteThrow(remote, 2, 2);
            Assert.Same(remote, match.MatchWinner);

            // The finished match closes the game's session, which the other machine sees.
            NetworkGamer left = null;
            other.GamerLeft += (s, e) => left = e.Gamer;
            // The handler is attached before the game runs on, so the departure is caught whenever
            // the game closes its session.
            RunUntil(() => g.Game.NetworkSession == null && left != null);
            Assert.Equal("Player1", left.Gamertag);
        }

        [Fact]
        public void HostingThatFailsIsShownInsteadOfTheSearch()
        {
            Start(false, new OnlineQuickMatchMenuScreen(false, NetworkSessionType.SystemLink));
            g.SignOut(); // the profile goes as the press comes in
            g.Press(Keys.Enter);
            Assert.Equal("No gamer is signed in.", GameFixture.Message(g.Top));
            // Only the error box is on the stack; no search message was added before it.
            Assert.Single(g.Screens.OfType<MessageBoxScreen>());
            Assert.Null(g.Game.NetworkSession);
        }

        [Fact]
        public void XboxLiveIsNotInTrial()
        {
            // Trial mode is on because each test class's Dispose sets it back.
            Start(true, new MultiPlayerMenuScreen());
            g.Press(Keys.Enter);
            Assert.Equal("Not available in trial mode", GameFixture.Message(g.Top));
        }

        [Fact]
        public void RankedArenaMatchWonWhenTheOpponentLeaves()
        {
            Guide.IsTrialMode = false;
            Start(true, new MultiPlayerMenuScreen());
            NetworkSessionProperties ranked = new NetworkSessionProperties();
            ranked[0] = 1;
            ranked[1] = 3;
            ranked[2] = 1;
            ranked[3] = 1;
            // Created while Remote is signed in, so the other machine hosts, with one local gamer
            // and room for two, and the game's Arena Mode joins it.
            Other(() => NetworkSession.Create(NetworkSessionType.PlayerMatch, 1, 2, 0, ranked));
            g.Press(Keys.Enter); // Xbox LIVE Game
            g.Press(Keys.Down);
            g.Press(Keys.Enter); // Arena Mode joins the waiting session
            Assert.False(g.Game.NetworkSession.IsHost);
            RunUntil(() => other.AllGamers.Count == 2);
            // Once both gamers are in, the host starts the game, which leads the client to the
            // winning-streak message.
            other.StartGame();
            RunUntil(() => g.Top is MessageBoxScreen && GameFixture.Message(g.Top).StartsWith("Current winning streak"));
            g.Press(Keys.Enter);
            // The other machine hosts this time, so index 0 is Remote and index 1 is Player1.
            DartsPlayer remote = (DartsPlayer)g.Game.NetworkSession.AllGamers[0].Tag;
            DartsPlayer me = (DartsPlayer)g.Game.NetworkSession.AllGamers[1].Tag;
            // The usual TrueSkill starting rating, mean 25 and deviation 25/3, sent under the
            // host's own id.
            Ready(new Rating(25, 25.0 / 3));
            g.Press(Keys.Enter);
            // The host passes every gamer's data on, this machine's own included.
            int scores = me.tempHighscores.Count;
            Ready(me.SaveData.OnlineClassic301TrueSkill, me.SaveData.MaxOnlineLadderMatchesWon, me.SaveData.MaxOfflineLadderMatchesWon, other.AllGamers.Single(x => !x.IsLocal).Id);
            RunUntil(() => g.Top is OnlineMatchGameplayScreen);
            // Getting its own data back from the host adds no highscores to this machine's player.
            Assert.Equal(scores, me.tempHighscores.Count);
            DartsMatch match = ((OnlineMatchGameplayScreen)g.Top).DartsMatch;
            double before = me.SaveData.OnlineClassic301TrueSkill.Mean;

            // Closing the other session is the opponent leaving in the middle of the match.
            other.Dispose();
            RunUntil(() => g.Top is MessageBoxScreen);
            Assert.Equal("Opponent left the game...", GameFixture.Message(g.Top));
            Assert.Same(me, match.MatchWinner);
            // The win raises this player's mean and drops the loser's below its starting 25. The
            // ladder count becomes 1, and both the stored player and the leaderboard hold the new
            // results.
            Assert.True(me.SaveData.OnlineClassic301TrueSkill.Mean > before);
            Assert.True(remote.SaveData.OnlineClassic301TrueSkill.Mean < 25);
            Assert.Equal(1, me.SaveData.MaxOnlineLadderMatchesWon);
            Assert.Equal(me.SaveData.OnlineClassic301TrueSkill.Mean, DartsPlayerManager.Instance.getDartsPlayer(DartsPlayer.PlayerTypeEnum.LocalPlayer, DartsMatch.MatchTypeEnum.MatchType_301, "Player1").SaveData.OnlineClassic301TrueSkill.Mean);
            Assert.True(LeaderboardManager.Instance.getHighscore("Player1", LeaderboardManager.ONLINE_CLASSIC_QUICKMATCHMODE_301).Score > 0);
            Assert.NotNull(LeaderboardManager.Instance.getHighscore("Remote", LeaderboardManager.ONLINE_CLASSIC_QUICKMATCHMODE_301));
        }

        [Fact]
        public void LocalMultiplayerMatch()
        {
            Start(false, new OfflineLocalMultiplayerQuickMatchMenuScreen());
            Guide.ShowSignIn(1, false); // the second controller's profile
            g.Press(Keys.Enter);
            MatchSetupScreen setup = Assert.IsType<OfflineMultiplayerMatchSetupScreen>(g.Top);
            DartsMatch match = (DartsMatch)typeof(MatchSetupScreen).GetField("match", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(setup);
            g.Press(Keys.Enter);
            // The claim the screen makes when pad Two presses A (no pad exists here).
            DartsPlayer second = match.getOpponent();
            DartsPlayerManager.Instance.initPlayer(PlayerIndex.Two, ref second);
            second.PlayerReady = true;
            Assert.Equal("Player2", second.Name);

            RunUntil(() => g.Top is OfflineMatchGameplayScreen);
            InputState padA = new InputState();
            // Only the second pad's state has A held, which the screens take as the second
            // player's input.
            padA.CurrentGamePadState2 = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(Buttons.A), new GamePadDPad());
            DartsPlayer first = match.MatchRules.getActivePlayer();
            foreach (DartsPlayer p in new[] { first, match.MatchRules.getInactivePlayer() })
                for (int i = 0; i < 3; i++)
                    Throw(p, () =>
                    {
                        for (int k = 0; k < 2; k++)
                            if (p == second) { g.Top.HandleInput(padA); g.Frames(1); } else g.Press(Keys.Enter);
                    });
            // After three darts each, the turn returns to the first player.
            RunUntil(() => first.isCurrentPlayer());
        }
    }
}
