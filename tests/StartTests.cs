/*
 * Runs the start-up path from the splash screen through controller and storage selection to the
 * main menu, before and after signing in, and checks that a player's save data keeps TrueSkill
 * ratings, per-match ratings and ladder streaks. Entries reads a menu's non-public entry list by
 * reflection, so menus are compared by texture names. These tests share the game fixture without
 * resetting it, so each one sets up the state it needs.
 */
using System.IO;
using System.Linq;
using melrolor;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Moserware.Skills;
using Xunit;

namespace Tests
{
    [Collection("game")]
    public class StartTests
    {
        readonly GameFixture g;

        public StartTests(GameFixture fixture)
        {
            g = fixture;
        }

        static string[] Entries(GameScreen menu)
        {
            // MenuEntries is non-public on MenuScreen and holds textures, so their names are what
            // tells the entries apart.
            var entries = (System.Collections.Generic.List<Texture2D>)typeof(MenuScreen).GetProperty("MenuEntries", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(menu);
            return entries.Select(t => t.Name).ToArray();
        }

        [Fact]
        public void SplashLeadsToTheSignedInMainMenu()
        {
            // Back to the state the game starts in: nobody signed in, the splash alone.
            g.SignOut();
            // ToList copies the screens first, so removing them does not change the sequence being
            // walked.
            g.Screens.ToList().ForEach(s => g.Game.ScreenManager.RemoveScreen(s));
            g.Game.ScreenManager.AddScreen(new FlashScreen());
            g.Frames(3);
            Assert.IsType<FlashScreen>(g.Top);

            g.Press(Keys.Enter);
            Assert.IsType<ControllerSelectScreen>(g.Top);
            g.Frames(2);
            g.Press(Keys.Enter);
            // Forty frames let the storage selection finish before the menu is checked.
            g.Frames(40);
            Assert.True(g.Game.StorageDeviceSelected);
            GameScreen menu = g.Top;
            Assert.IsType<MainMenuScreen>(menu);
            Assert.Equal(new[] { "Textures/menu/signin", "Textures/menu/exit" }, Entries(menu));

            // Enter on the first entry signs in, and the same menu object then lists the full set
            // of entries.
            g.Press(Keys.Enter);
            g.Frames(2);
            Assert.True(g.Game.SignedIn);
            Assert.False(g.Game.SignedIntoLive);
            Assert.Equal(new[] { "Textures/menu/singleplayer", "Textures/menu/multiplayer", "Textures/menu/onlinehighscores",
                                 "Textures/menu/instructionsbuynow", "Textures/menu/exit" }, Entries(menu));

            // Exit in trial mode: the message box, then the buy screen.
            g.Press(Keys.Escape);
            Assert.IsType<MessageBoxScreen>(g.Top);
            g.Press(Keys.Enter);
            Assert.IsType<BuyNowScreen>(g.Top);
            // The buy screen is removed so the next test does not start on top of it.
            g.Game.ScreenManager.RemoveScreen(g.Top);
        }

        [Fact]
        public void SaveDataKeepsRatingsAndStreaks()
        {
            DartsPlayerManager manager = DartsPlayerManager.Instance;
            // A device is prompted for only when none is selected, as when this test runs without
            // the splash test before it.
            if (g.Game.StorageDeviceManager.Device == null)
            {
                g.Game.StorageDeviceManager.PromptForDevice();
                g.Frames(2);
            }
            DartsPlayer p = manager.getDartsPlayer(DartsPlayer.PlayerTypeEnum.LocalPlayer, DartsMatch.MatchTypeEnum.MatchType_501, "Saver");
            p.SaveData.OnlineClassic501TrueSkill = new Rating(31.5, 4.25);
            p.SaveData.MaxOfflineLadderMatchesWon = 7;
            p.SaveData.OfflineLadderMatchesWon = 3;
            DartsMatch offline = DartsMatchManager.Instance.getDartsMatch(new System.Collections.Generic.List<DartsPlayer> { p }, DartsMatch.MatchTypeEnum.MatchType_501, 3, false, true, false, false);
            // This rating is stored against the offline 501 match and read back later through the
            // same match object.
            p.SaveData.setRatingByDartsMatch(offline, new Rating(12.5, 2));
            manager.writePlayerToStorage(p);

            // The player is looked up again under the same name but a different match type, so the
            // checks show that the save data follows the name.
            DartsPlayer q = manager.getDartsPlayer(DartsPlayer.PlayerTypeEnum.LocalPlayer, DartsMatch.MatchTypeEnum.MatchType_Cricket, "Saver");
            Assert.Equal(31.5, q.SaveData.OnlineClassic501TrueSkill.Mean);
            Assert.Equal(4.25, q.SaveData.OnlineClassic501TrueSkill.StandardDeviation);
            Assert.Equal(7, q.SaveData.MaxOfflineLadderMatchesWon);
            Assert.Equal(3, q.SaveData.OfflineLadderMatchesWon);
            Assert.Equal(12.5, q.SaveData.getRatingByDartsMatch(offline).Mean);
        }
    }
}
