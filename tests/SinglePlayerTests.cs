/*
 * Drives whole single-player matches through the game's screens, a frame or key press at a time,
 * and checks scores, legs, message boxes and saved streaks for 301, Around the Clock 15 and
 * Cricket. Start builds a match the way the setup screen does. Throw waits for the player's turn,
 * takes its aim from Aim unless a ring is given, places the bars with Hold and presses Space. Box
 * waits for the next message box and returns its text. The xUnit collection attribute shares one
 * GameFixture with the other game tests and runs them one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using melrolor;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    [Collection("game")]
    public class SinglePlayerTests
    {
        readonly GameFixture g;
        /// <summary>
        /// Flags for reaching the ThrowBars position fields, which are private instance fields.
        /// </summary>
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        public SinglePlayerTests(GameFixture fixture)
        {
            g = fixture;
            // xUnit builds a new instance for each test while the fixture is shared, so this reset
            // runs before every test.
            g.Reset(false);
        }

        /// <summary>
        /// A match against the computer, started as OfflineMatchSetupScreen starts it.
        /// </summary>
        DartsMatch Start(DartsMatch.MatchTypeEnum type, bool party, int bestOf)
        {
            // The local player comes first and a generated computer rival second.
            List<DartsPlayer> players = new List<DartsPlayer> {
                DartsPlayerManager.Instance.getControllingDartsPlayer(DartsPlayer.PlayerTypeEnum.LocalPlayer, type),
                DartsPlayerManager.Instance.generateRivalAndroidPlayer(type, 0, 0) };
            DartsMatch m = DartsMatchManager.Instance.getDartsMatch(players, type, bestOf, false, party, false, false);
            g.Game.ScreenManager.AddScreen(new OfflineMatchGameplayScreen(m));
            m.startMatch();
            return m;
        }

        void Wait(DartsPlayer p)
        {
            // Both conditions are needed: the player must be waiting for input and the match must
            // be in play, so the wait lasts through the computer's turns.
            g.StepUntil(() => p.PlayerState == DartsPlayer.PlayerStateEnum.WaitingForInput && p.MatchLayout.DartsMatch.GameState == DartsMatch.GameStateEnum.Busy);
        }

        /// <summary>
        /// Stops the throw bars over the aimed ring and presses, as a player does; no aim given
        /// means the one Aim picks.
        /// </summary>
        void Throw(DartsPlayer p, params int[] aim)
        {
            Wait(p);
            // Aim reads the player's state only after Wait, so it sees the score left by the
            // opponent's finished turn.
            if (aim.Length == 0)
                aim = Aim(p);
            Hold(p, aim[0], aim[1]);
            g.Press(Keys.Space);
        }

        /// <summary>
        /// Puts the throw bars over the aimed ring, the Y bar still to be stopped.
        /// </summary>
        void Hold(DartsPlayer p, int number, int multiplier)
        {
            Dartboard b = p.MatchLayout.Dartboard;
            // r is the distance from the board's centre as a fraction of its half-width. The bull
            // takes one of its two rings; any other number takes the entry indexed by multiplier:
            // 0.25 for a single, 0.68 for a double, 0.415 for a treble.
            double r = number == 25 ? (multiplier == 2 ? 0.0175 : 0.0525) : new[] { 0, 0.25, 0.68, 0.415 }[multiplier];
            // The bull uses angle 0, which puts a single-bull aim just right of centre.
            double a = number == 25 ? 0 : b.determineAngle(number);
            // The bars' ThrowPosition is (pos + 3) / 191 across the board's square.
            typeof(ThrowBars).GetField("throwBarXPos", Private).SetValue(p.ThrowBars, (r * Math.Cos(a) + 1) / 2 * 191 - 3);
            // A worked case of this mapping: a single bull gives X = (0.0525 + 1)/2·191 − 3 =
            // 97.51 and Y = 0.5·191 − 3 = 92.5, a ThrowPosition of (0.526, 0.5).
            typeof(ThrowBars).GetField("throwBarYPos", Private).SetValue(p.ThrowBars, (r * Math.Sin(a) + 1) / 2 * 191 - 3);
            // Both positions are written before the state changes, so the press that follows stops
            // the bars over the chosen ring.
            p.ThrowBars.ThrowBarsState = ThrowBars.ThrowBarsStateEnum.YBarMoving;
        }

        /// <summary>
        /// The next target, the first dart of the checkout, or the highest open number.
        /// </summary>
        static int[] Aim(DartsPlayer p)
        {
            if (p is ATCDartsPlayer a)
                return new[] { a.lastHit < 20 ? a.lastHit + 1 : 25, 1 };
            if (p is CricketDartsPlayer c)
                return Enumerable.Range(15, 6).Where(c.isOpen).Select(n => new[] { n, 3 }).LastOrDefault() ?? new[] { 25, 2 };
            Turn t = new Checkout().generateCheckout(((X01DartsPlayer)p).getRealScore(), new Favorites());
            // When no checkout is generated for the real score, the aim falls back to treble 20.
            return t == null ? new[] { 20, 3 } : new[] { t.getThrow(0).Number, t.getThrow(0).Multiplier };
        }

        string Box()
        {
            // Waits frame by frame until a message box is the top screen, then reads its text
            // through the fixture.
            g.StepUntil(() => g.Top is MessageBoxScreen);
            return GameFixture.Message(g.Top);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void X01LegIsWonOnADoubleAfterABust(bool party)
        {
            DartsMatch m = Start(DartsMatch.MatchTypeEnum.MatchType_301, party, 3);
            X01DartsPlayer p = (X01DartsPlayer)m.getLocalPlayer();
            for (int i = 0; i < 5; i++)
                Throw(p, 20, 3);
            // 180, then 120 of the 121 left: a bust.
            Wait(p);
            // The bust puts the score back to the 121 it stood at before that turn.
            Assert.Equal(121, p.Score);
            // Then T20 leaves 121 − 60 = 61, for which the suggested checkout is T15 D8, 45 + 16.
            Throw(p, 20, 3);
            Wait(p);
            Assert.Equal("T15 D8", p.CheckoutSuggestion.ToString().Trim());
            Throw(p, 15, 3);
            Throw(p, 8, 2);
            Assert.Equal(p.Name + " wins the leg", Box());
            Assert.Equal(1, p.Legs);
            // Winning the leg resets the score to 301 for the next leg of the best of three.
            Assert.Equal(301, p.Score);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AroundTheClockLegGoesThroughTheTargets(bool party)
        {
            DartsMatch m = Start(DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15, party, 1);
            ATCDartsPlayer p = (ATCDartsPlayer)m.getLocalPlayer();
            // 16 is not the current target, so lastHit stays at 14, one below the first target,
            // 15.
            Throw(p, 16, 1);
            Wait(p);
            Assert.Equal(14, p.lastHit);
            for (int n = 15; n <= 20; n++)
                Throw(p, n, 1);
            // After 20 the bull ends the sequence, and with best of one the first leg is the
            // match.
            Throw(p, 25, 1);
            Assert.Equal(p.Name + " wins the match", Box());
            Assert.Same(p, m.MatchWinner);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CricketLegIsWonByClosingEveryNumber(bool party)
        {
            DartsMatch m = Start(DartsMatch.MatchTypeEnum.MatchType_Cricket, party, 3);
            CricketDartsPlayer p = (CricketDartsPlayer)m.getLocalPlayer();
            Throw(p, 20, 3);
            Throw(p, 20, 3);
            // Marks past the third score while the computer has 20 open.
            Wait(p);
            // The count of marks stops at 3, and the second treble became 60 points instead.
            Assert.Equal(3, p.getHits(20));
            Assert.Equal(60, p.Score);
            for (int n = 19; n >= 15; n--)
                Throw(p, n, 3);
            // D25 and then S25 give the bull its three marks, closing the last number.
            Throw(p, 25, 2);
            Throw(p, 25, 1);
            Assert.Equal(p.Name + " wins the leg", Box());
            Assert.Equal(1, p.Legs);
        }

        [Theory]
        [InlineData(DartsMatch.MatchTypeEnum.MatchType_301)]
        [InlineData(DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15)]
        [InlineData(DartsMatch.MatchTypeEnum.MatchType_Cricket)]
        public void PartyMatchGoesToTheFirstOfTwoWinningDartsInOneFrame(DartsMatch.MatchTypeEnum type)
        {
            // Two people share one machine: the local player and a second player, with no computer
            // rival.
            List<DartsPlayer> players = new List<DartsPlayer> {
                DartsPlayerManager.Instance.getControllingDartsPlayer(DartsPlayer.PlayerTypeEnum.LocalPlayer, type),
                DartsPlayerManager.Instance.getTempDartsPlayer(DartsPlayer.PlayerTypeEnum.SecondPlayer, type) };
            DartsMatch m = DartsMatchManager.Instance.getDartsMatch(players, type, 1, false, true, false, false);
            g.Game.ScreenManager.AddScreen(new OfflineMatchGameplayScreen(m));
            m.startMatch();
            // In party play both players must be waiting for input at once, so both can be set up
            // to throw in the same frame.
            players.ForEach(Wait);
            foreach (DartsPlayer p in players)
            {
                // One dart from the match: 40 left, the bull next, or the bull the last one open.
                if (p is X01DartsPlayer x)
                    x.Score = 40;
                if (p is ATCDartsPlayer a)
                    a.lastHit = 20;
                if (p is CricketDartsPlayer c)
                    foreach (int n in Enumerable.Range(15, 6).Append(25))
                        c.setHits(n, n == 25 ? 2 : 3);
                // X01 players aim at double 20 to check out 40; the others aim at the single bull.
                Hold(p, p is X01DartsPlayer ? 20 : 25, p is X01DartsPlayer ? 2 : 1);
            }
            // Both players stop their bars in the same frame: Space, and the second pad's A.
            InputState both = new InputState();
            both.CurrentKeyboardState = new KeyboardState(Keys.Space);
            both.CurrentGamePadState2 = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(Buttons.A), new GamePadDPad());
            // One HandleInput call delivers both presses in the same frame; the first player in
            // the list must win, the second must get no leg, and only one message box may appear.
            g.Top.HandleInput(both);
            Assert.Equal(players[0].Name + " wins the match", Box());
            Assert.Same(players[0], m.MatchWinner);
            Assert.Equal(0, players[1].Legs);
            Assert.Single(g.Screens.OfType<MessageBoxScreen>());
        }

        [Fact]
        public void QuickMatchIsPlayedToTheEndAgainstTheComputer()
        {
            // Every stored quick-match option starts at 1, so the key presses below move from a
            // known position.
            Array.Fill(g.Game.StoredOfflineQuickMatchOptions, 1);
            g.Game.ScreenManager.AddScreen(new MainMenuScreen());
            g.Game.ScreenManager.AddScreen(new SinglePlayerMenuScreen());
            g.Frames(2);
            g.Press(Keys.Enter);
            Assert.IsType<OfflineQuickMatchMenuScreen>(g.Top);
            // Amateur, R15, best of 1.
            foreach (Keys k in new[] { Keys.Right, Keys.Down, Keys.Right, Keys.Right, Keys.Right, Keys.Down, Keys.Right, Keys.Left, Keys.Enter })
                g.Press(k);
            Assert.IsType<OfflineMatchSetupScreen>(g.Top);
            g.Press(Keys.Enter);
            g.StepUntil(() => g.Top is OfflineMatchGameplayScreen);
            MatchGameplayScreen screen = (MatchGameplayScreen)g.Top;
            DartsMatch m = screen.DartsMatch;
            Assert.Equal(DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15, m.MatchType);
            Assert.Equal(1, m.MatchRules.BestOfLegs);
            Assert.Equal(50, m.getOpponent().Skill);

            // S pauses the match behind a message box, and Escape closes it and resumes play.
            g.Press(Keys.S);
            Assert.Equal("Match Paused", Box());
            Assert.True(screen.paused);
            g.Press(Keys.Escape);
            Assert.False(screen.paused);

            DartsPlayer p = m.getLocalPlayer();
            // Around the Clock 15 needs seven hits, 15 to 20 and the bull, each one picked by Aim
            // from lastHit.
            for (int i = 0; i < 7; i++)
                Throw(p);
            Assert.Equal(p.Name + " wins the match", Box());
            // Enter on the win box leads back to the main menu, which ends up as the last screen.
            g.Press(Keys.Enter);
            g.StepUntil(() => g.Screens.Last() is MainMenuScreen);
        }

        [Fact]
        public void ArenaStreakIsCountedSavedAndLostOnQuitting()
        {
            g.Game.ScreenManager.AddScreen(new MainMenuScreen());
            g.Game.ScreenManager.AddScreen(new SinglePlayerMenuScreen());
            g.Frames(2);
            g.Press(Keys.Down);
            g.Press(Keys.Enter);
            // The save data is read afresh on each call, so the checks after the win and after
            // quitting see the stored values.
            Func<SaveData> saved = () => DartsPlayerManager.Instance.getControllingDartsPlayer(DartsPlayer.PlayerTypeEnum.LocalPlayer, DartsMatch.MatchTypeEnum.MatchType_301).SaveData;
            int streak = saved().OfflineLadderMatchesWon;
            Assert.Equal("Current winning streak " + streak + " matches", Box());
            g.Press(Keys.Enter);
            g.Press(Keys.Enter);
            g.StepUntil(() => g.Top is OfflineMatchGameplayScreen);
            DartsMatch m = ((MatchGameplayScreen)g.Top).DartsMatch;
            Assert.True(m.IsArenaMode);
            // Arena matches are best of three legs, so the loop below plays until one side has won
            // two.
            Assert.Equal(3, m.MatchRules.BestOfLegs);

            DartsPlayer p = m.getLocalPlayer();
            while (true)
            {
                // Stops either on a message box or on the local player's turn, whichever comes
                // first.
                g.StepUntil(() => g.Top is MessageBoxScreen || p.PlayerState == DartsPlayer.PlayerStateEnum.WaitingForInput && m.GameState == DartsMatch.GameStateEnum.Busy);
                // This check comes before the box handling, so the match-winning box stays open
                // for the assertion after the loop.
                if (m.MatchWinner != null)
                    break;
                if (g.Top is MessageBoxScreen)
                    g.Press(Keys.Enter);
                else
                    Throw(p);
            }
            Assert.Equal(p.Name + " wins the match", Box());
            // Left alone, the box goes with the match, and the next arena match follows.
            g.StepUntil(() => g.Screens.Any(s => s is OfflineMatchSetupScreen));
            Assert.Equal("Current winning streak " + (streak + 1) + " matches", Box());
            Assert.Single(g.Screens.OfType<MessageBoxScreen>());
            Assert.Equal(streak + 1, saved().OfflineLadderMatchesWon);
            // The check uses >= because the maximum may already be higher than this streak.
            Assert.True(saved().MaxOfflineLadderMatchesWon >= streak + 1);

            // Quitting forfeits the match and the streak.
            g.Press(Keys.Enter);
            // Together with the press above, this confirms the streak box and the setup screen, as
            // before the first arena match.
            g.Press(Keys.Enter);
            g.StepUntil(() => g.Top is OfflineMatchGameplayScreen);
            m = ((MatchGameplayScreen)g.Top).DartsMatch;
            g.Press(Keys.Escape);
            Assert.Equal("Quit Match ?", Box());
            g.Press(Keys.Enter);
            Assert.Equal("Lose your current winning streak ?", Box());
            g.Press(Keys.Enter);
            // Confirming both boxes goes straight to the main menu, with the match given to the
            // computer.
            Assert.IsType<MainMenuScreen>(g.Top);
            Assert.Same(m.getOpponent(), m.MatchWinner);
            // The current streak drops to 0, while the maximum keeps the win just counted.
            Assert.Equal(0, saved().OfflineLadderMatchesWon);
            Assert.True(saved().MaxOfflineLadderMatchesWon >= streak + 1);
        }

        [Theory]
        [InlineData(40, "D20")]
        [InlineData(61, "T15 D8")]
        [InlineData(121, "S20 T17 D25")]
        [InlineData(170, "T20 T20 D25")]
        public void CheckoutHintPrefersFavouriteDarts(int score, string hint)
        {
            // Compares trimmed strings: 121 = 20 + 51 + 50 and 170 = 60 + 60 + 50, both finishing
            // on the bull's double.
            Assert.Equal(hint, new Checkout().generateCheckout(score, new Favorites()).ToString().Trim());
        }
    }
}
