/*
 * Drives the shared game through the main menu with key presses and checks the leaderboard, the
 * instruction pages and the buy screen. Each test starts on a fresh main menu set up by the
 * constructor. It presses keys through GameFixture, which hands the input to the top screen and
 * runs a frame, and it reads private screen fields by reflection to check state. Dispose puts
 * Guide.IsTrialMode back to true because all tests share one game and some switch the trial off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using melrolor;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    [Collection("game")]
    public class MenuTests : IDisposable
    {
        readonly GameFixture g;
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        public MenuTests(GameFixture fixture)
        {
            // Signed in without Xbox LIVE (so no purchase privilege), a storage device, the main menu.
            g = fixture;
            g.Reset(false);
            g.Game.ScreenManager.AddScreen(new MainMenuScreen());
            g.Frames(2);
        }

        public void Dispose()
        {
            Guide.IsTrialMode = true;
        }

        /// <summary>
        /// GetField with NonPublic finds private fields declared on the runtime type but not
        /// private fields of its base classes, so name must be a field the screen's own class
        /// declares.
        /// </summary>
        static object Field(GameScreen screen, string name)
        {
            return screen.GetType().GetField(name, Private).GetValue(screen);
        }

        /// <summary>
        /// Down presses count from the entry the menu has selected now, not from the top. That is
        /// why Open(3) and a later Open(0) on the same returning menu both reach
        /// InstructionsScreen.
        /// </summary>
        void Open(int entry)
        {
            for (int i = 0; i < entry; i++)
                g.Press(Keys.Down);
            g.Press(Keys.Enter);
        }

        void BackToMenu()
        {
            // Runs whole Update steps until the menu is last in the list and its transition back
            // has finished; a menu still transitioning would not yet be Active.
            g.StepUntil(() => g.Screens.Last() is MainMenuScreen && g.Screens.Last().ScreenState == ScreenState.Active);
        }

        /// <summary>
        /// Draws the screen into a target and counts the rank numbers in its first column (runs of
        /// pixel rows with white text between x 350 and 400).
        /// </summary>
        int DrawnRanks(GameScreen screen)
        {
            GraphicsDevice device = g.Game.GraphicsDevice;
            using (RenderTarget2D target = new RenderTarget2D(device, 1280, 720))
            {
                device.SetRenderTarget(target);
                device.Clear(Color.Transparent);
                screen.Draw(new GameTime());
                device.SetRenderTarget(null);
                Color[] pixels = new Color[1280 * 720];
                target.GetData(pixels);
                int runs = 0;
                bool inText = false;
                for (int y = 260; y < 720; y++)
                {
                    bool text = Enumerable.Range(350, 50).Any(x => pixels[y * 1280 + x].R > 200);
                    // Rows from 260 down are scanned. A row counts as text when any pixel in x 350
                    // to 399 has red above 200, and only the first row of each run is counted, so
                    // a number several pixels tall adds one. Ten visible ranks give 10.
                    if (text && !inText)
                        runs++;
                    inText = text;
                }
                return runs;
            }
        }

        [Fact]
        public void LeaderboardWaitsForTheScoresAndPagesByTen()
        {
            // Twelve scores on list "4", from Rank1 with 999 down to Rank12 with 988, so Rank10 is
            // the tenth entry on the first page.
            for (int i = 1; i <= 12; i++)
                LeaderboardManager.Instance.addHighscore(new Highscores2.Highscore(DateTime.Now, "Rank" + i, "4", 1000 - i, 0, ""));
            List<DartsPlayer> players = new List<DartsPlayer> {
                DartsPlayerManager.Instance.getControllingDartsPlayer(DartsPlayer.PlayerTypeEnum.LocalPlayer, DartsMatch.MatchTypeEnum.MatchType_Cricket),
                DartsPlayerManager.Instance.generateRivalAndroidPlayer(DartsMatch.MatchTypeEnum.MatchType_Cricket, 0, 0) };
            // The board opens on the list for the type of the last match; this cricket match makes
            // it open on ONLINE_CLASSIC_QUICKMATCHMODE_CRI.
            g.Game.LastMatch = DartsMatchManager.Instance.getDartsMatch(players, DartsMatch.MatchTypeEnum.MatchType_Cricket, 1, false, false, false, false);

            // The scores load again from the device, and the storage holds back its LoadComplete.
            Highscores2.Storage storage = g.Game.Components.OfType<Highscores2.Storage>().Single();
            // The game skips Update for a disabled component, and Storage raises LoadComplete from
            // Update, so the board must keep an empty list through the eight steps below.
            storage.Enabled = false;
            LeaderboardManager.Instance.setStorage(g.Game.StorageDeviceManager.Device);
            Open(2);
            GameScreen board = g.Top;
            Assert.IsType<LeaderboardScreen>(board);
            int frames = 0;
            g.StepUntil(() => ++frames > 8);
            Assert.Empty((Highscores2.Highscore[])Field(board, "currentList"));

            storage.Enabled = true;
            g.StepUntil(() => ((Highscores2.Highscore[])Field(board, "currentList")).Length > 0);
            Assert.Equal(LeaderboardManager.ONLINE_CLASSIC_QUICKMATCHMODE_CRI, Field(board, "selectedVerticalEntry"));
            Assert.Equal("Rank10", ((Highscores2.Highscore[])Field(board, "currentList"))[9].Gamertag);
            // currentScore is the signed-in player's own entry, shown apart from the ranked list.
            Assert.Equal("Player1", ((Highscores2.Highscore)Field(board, "currentScore")).Gamertag);
            // Only ten rank numbers are drawn although twelve scores exist, so a page holds ten.
            Assert.Equal(10, DrawnRanks(board));

            // Down pages by ten and stops at the last page; Up goes back; Left and Right change the list.
            g.Press(Keys.Down);
            Assert.Equal(10, Field(board, "listStart"));
            // That makes eleven Downs in all. listStart climbs by 10 and stops at 90 even though
            // only twelve scores are loaded, and one Up takes it back to 80.
            for (int i = 0; i < 10; i++)
                g.Press(Keys.Down);
            Assert.Equal(90, Field(board, "listStart"));
            g.Press(Keys.Up);
            Assert.Equal(80, Field(board, "listStart"));
            // Three Rights from the cricket list end on list 0, and changing the list puts
            // listStart back to 0.
            g.Press(Keys.Right);
            g.Press(Keys.Right);
            g.Press(Keys.Right);
            Assert.Equal(0, Field(board, "selectedVerticalEntry"));
            Assert.Equal(0, Field(board, "listStart"));
            g.Press(Keys.Escape);
            Assert.IsType<MainMenuScreen>(g.Top);
        }

        [Fact]
        public void InstructionsShowTheBuyPageOnlyInTrial()
        {
            // Entry 3, the fourth from the top, is the instructions.
            Open(3);
            GameScreen pages = g.Top;
            Assert.IsType<InstructionsScreen>(pages);
            g.Press(Keys.Enter);
            // screenCounter changes only after some Update steps, so each Enter is followed by a
            // wait for the new page.
            g.StepUntil(() => (int)Field(pages, "screenCounter") == 1);
            g.Press(Keys.Enter);
            g.StepUntil(() => (int)Field(pages, "screenCounter") == 2);
            // On the third page of the trial, Y tries to buy. Without a LIVE sign-in that gives
            // the message box, and Enter closes it back to the same pages.
            g.Press(Keys.Y);
            Assert.Equal("Gold Account Required !", GameFixture.Message(g.Top));
            g.Press(Keys.Enter);
            Assert.Same(pages, g.Top);
            g.Press(Keys.Enter);
            BackToMenu();

            // The full game leaves after the controls page; Escape leaves at once.
            Guide.IsTrialMode = false;
            // Open(0) works because the menu still has the instructions entry selected.
            Open(0);
            pages = g.Top;
            g.Press(Keys.Enter);
            g.StepUntil(() => (int)Field(pages, "screenCounter") == 1);
            g.Press(Keys.Enter);
            BackToMenu();
            Open(0);
            Assert.IsType<InstructionsScreen>(g.Top);
            g.Press(Keys.Escape);
            Assert.IsType<MainMenuScreen>(g.Top);
        }

        [Fact]
        public void BuyScreenAnswersYAndQuitsTheGame()
        {
            // Added directly on top of the main menu rather than reached through it.
            BuyNowScreen buy = new BuyNowScreen();
            g.Game.ScreenManager.AddScreen(buy);
            g.Frames(1);
            g.Press(Keys.Y);
            Assert.Equal("Gold Account Required !", GameFixture.Message(g.Top));
            g.Press(Keys.Enter);
            Assert.Same(buy, g.Top);

            // With purchase privilege Y opens the marketplace, which buys nothing.
            g.SignIn(true);
            g.Frames(1);
            g.Press(Keys.Y);
            Assert.Same(buy, g.Top);
            Assert.True(g.Game.TrialMode);

            // Enter asks the game to exit; the request is taken back so the shared game runs on.
            InputState input = new InputState();
            input.CurrentKeyboardState = new KeyboardState(Keys.Enter);
            buy.HandleInput(input);
            // The exit request shows only in MonoGame's private _shouldExit field, so it is read
            // and cleared by reflection.
            FieldInfo exit = typeof(Microsoft.Xna.Framework.Game).GetField("_shouldExit", Private);
            Assert.True((bool)exit.GetValue(g.Game));
            exit.SetValue(g.Game, false);

            // Once the trial ends, the buy screen removes itself on the next frame.
            Guide.IsTrialMode = false;
            g.Frames(1);
            Assert.DoesNotContain(buy, g.Screens);
        }
    }
}
