using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

namespace melrolor
{
    /// <summary>
    /// Covers the SelectMatchMenuScreen for creating an offline quickmatch,
    /// and populates the DartsMatch previously created in that menu.
    /// </summary>
    internal class OfflineQuickMatchMenuScreen : QuickMatchMenuScreen
    {
        public OfflineQuickMatchMenuScreen()
            : base(true, false, true, false)
        {
            MenuTitle = "Offline Quick Match";

            // use previous stored selected entry for all supported matches in this screen
            selectedHorizontalEntry = DartsArena.Global.StoredOfflineQuickMatchOptions;
        }

        /// <summary>
        /// StartMatch : Starts an online or offline quick match
        /// </summary>
        /// <param name="matchType">The type of match to start. Values are: 
        /// . 1 = 301
        /// . 2 = 501
        /// . 3 = arto10
        /// . 4 = arto15
        /// . 5 = cricket
        /// </param>
        /// <param name="bestOf">
        /// Bo3,5,7
        /// </param>
        /// <param name="rating">Optional ranking vs the computer player</param>
        /// <param name="party">1 is classic, 2 is party</param>
        /// <param name="ranked">Ranked or Unranked, ignored in this menu </param>
        protected override void StartMatch(int matchType, int bestOf, int rating, int party, int ranked)
        {
            // Store settings for the different types and Bo3,5, etc. options.
            DartsArena.Global.StoredOfflineQuickMatchOptions = selectedHorizontalEntry;

            // Create players. First local or online, then AI.
            List<DartsPlayer> list = new List<DartsPlayer>();

            // Select match type
            DartsMatch.MatchTypeEnum dartsMatchType = DartsMatch.MatchTypeEnum.MatchType_301;
            // Any value outside 1 to 5 stays on 301 because of the default above.
            switch (matchType)
            {
                case 1:
                    dartsMatchType = DartsMatch.MatchTypeEnum.MatchType_301;
                    break;
                case 2:
                    dartsMatchType = DartsMatch.MatchTypeEnum.MatchType_501;
                    break;
                case 3:
                    dartsMatchType = DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_10;
                    break;
                case 4:
                    dartsMatchType = DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15;
                    break;
                case 5:
                    dartsMatchType = DartsMatch.MatchTypeEnum.MatchType_Cricket;
                    break;
            }

            // Add local player (AI or Human)
            list.Add(DartsPlayerManager.Instance.getControllingDartsPlayer(DartsPlayer.PlayerTypeEnum.LocalPlayer, dartsMatchType));

            // The rival's strength comes from the chosen rating.
            list.Add(DartsPlayerManager.Instance.generateRivalAndroidPlayer(dartsMatchType, rating, 0));

            // The offline match is never online, arena or ranked, and party is true only when the
            // selection is 2.
            DartsMatch m = DartsMatchManager.Instance.getDartsMatch(list, dartsMatchType, bestOf, false, party == 2/*party*/, false, false);

            // Open the match for final confirmation
            ScreenManager.RemoveScreen(this);

            // Open a setup screen for an offline match
            ScreenManager.AddScreen(new OfflineMatchSetupScreen(m));
        }

        public override void exitMenu()
        {
        }

        /// <summary>
        /// When the user cancels the quickmatch menu screen,
        /// </summary>
        protected override void OnCancel()
        {
            exitMenu();

            ScreenManager.RemoveScreen(this);
        }
    }
}
