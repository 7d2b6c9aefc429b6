/*
 * Menu screen for a two-player local quick match. The horizontal selections are restored from a
 * global store when the screen is built and saved back there when a match starts, so the menu
 * reopens with the last choices. Starting maps the match type selection to a game type, builds the
 * controlling local player and a temporary second player, gets the match from the match manager,
 * and replaces this screen with the offline setup screen.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace melrolor
{
    class OfflineLocalMultiplayerQuickMatchMenuScreen : QuickMatchMenuScreen
    {

        public OfflineLocalMultiplayerQuickMatchMenuScreen()
            : base(false, false, true, false)
        {
            this.MenuTitle = "Local Multiplayer Quick Match";
            this.selectedHorizontalEntry  = DartsArena.Global.StoredLocalMultiplayerQuickMatchOptions;
        }

        protected override void StartMatch( int matchType, int bestOf, int rating, int party, int ranked)
        {
            // store menu setup
            DartsArena.Global.StoredLocalMultiplayerQuickMatchOptions = selectedHorizontalEntry;

            DartsPlayer p;

            List<DartsPlayer> players = new List<DartsPlayer>();

            // Any matchType outside 1 to 5 keeps this default of 301.
            DartsMatch.MatchTypeEnum gameType = DartsMatch.MatchTypeEnum.MatchType_301;

            switch ( matchType )
            {
                case 1: gameType = DartsMatch.MatchTypeEnum.MatchType_301; break;
                case 2: gameType = DartsMatch.MatchTypeEnum.MatchType_501; break;
                case 3: gameType = DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_10; break;
                case 4: gameType = DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15; break;
                case 5: gameType = DartsMatch.MatchTypeEnum.MatchType_Cricket; break;

            }

            p = DartsPlayerManager.Instance.getControllingDartsPlayer(DartsPlayer.PlayerTypeEnum.LocalPlayer, gameType);
            players.Add(p);

            p = DartsPlayerManager.Instance.getTempDartsPlayer(DartsPlayer.PlayerTypeEnum.SecondPlayer, gameType);
            players.Add(p);

            // Party play is on only when party is 2, and every other value turns it off.
            DartsMatch dartsMatch = DartsMatchManager.Instance.getDartsMatch(players, gameType, bestOf, false, (party == 2) ? true : false, false, false);

            this.ScreenManager.RemoveScreen(this);
            this.ScreenManager.AddScreen(new OfflineMultiplayerMatchSetupScreen(dartsMatch));
        }

        /// <summary>
        /// Left empty, so OnCancel does nothing beyond removing this screen.
        /// </summary>
        public override void exitMenu()
        {
            // do nothing
        }

        protected override void OnCancel()
        {
            exitMenu();
            this.ScreenManager.RemoveScreen(this);
        }
    }
}
