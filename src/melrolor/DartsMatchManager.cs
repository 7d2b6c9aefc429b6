/*
 * Builds DartsMatch objects through one shared instance, created on first access to Instance.
 * generateOfflineArenaDartsMatch draws a random match type that differs from the last offline
 * arena match. It pairs the local player with a generated rival and hands them to getDartsMatch.
 * getDartsMatch maps the match type and the party flag to a rules object with its starting value
 * and to the matching layout, and it passes the online, ranked and arena flags through unchanged.
 */
using System;
using System.Collections.Generic;

namespace melrolor
{
    public class DartsMatchManager
    {
        private static DartsMatchManager instance;
        public static DartsMatchManager Instance
        {
            get
            {
              if (instance == null)
                instance = new DartsMatchManager();
              return instance;
            }
        }

        public DartsMatch generateOfflineArenaDartsMatch()
        {
            Boolean online = false;
            int ranking = 0;
            DartsMatch.MatchTypeEnum matchType = DartsMatch.MatchTypeEnum.MatchType_301;
            int bestOfLegs = 1;
            List<DartsPlayer> players = new List<DartsPlayer>();


            // Do not repeat the last match type
            int last = 2;
            // With no earlier arena match, last stays 2, so the first draw can never be case 2
            // (Around_The_Clock_10).
            if (DartsArena.Global.LastOfflineArenaMatch != null)
            {
                last = (int)DartsArena.Global.LastOfflineArenaMatch.MatchType;
            }
            
            int rand = last;
            // Rnd.Next(0, 5) yields 0 to 4. The loop redraws while the value equals the last type,
            // so when last is 1, a draw of 1 is rejected and a draw of 3 is kept. When last lies
            // outside 0 to 4, the first draw always stands.
            while (rand == last)
            { 
                rand = DartsArena.Global.Rnd.Next(0, 5);
            }

            switch (rand)
            {
                case 0:
                    matchType = DartsMatch.MatchTypeEnum.MatchType_301;
                    break;
                case 1:
                    matchType = DartsMatch.MatchTypeEnum.MatchType_501;
                    break;
                case 2:
                    matchType = DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_10;
                    break;
                case 3:
                    matchType = DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15;
                    break;
                case 4:
                    matchType = DartsMatch.MatchTypeEnum.MatchType_Cricket;
                    break;
            }

            DartsPlayer dp = DartsPlayerManager.Instance.getControllingDartsPlayer(DartsPlayer.PlayerTypeEnum.LocalPlayer, matchType);
            // The rival's ranking grows by 10 per offline ladder win, so 4 wins give 40.
            ranking = dp.SaveData.OfflineLadderMatchesWon * 10;

            players.Add(dp);
            players.Add(DartsPlayerManager.Instance.generateRivalAndroidPlayer(matchType, ranking, 3));
            bestOfLegs = 3;

            // The argument order is online, party, ranked, arenaMode, so this passes false for the
            // first three and true for arena mode.
            return getDartsMatch(players, matchType, bestOfLegs, false, online, false, true);
        }

        public DartsMatch getDartsMatch(List<DartsPlayer> playerList, DartsMatch.MatchTypeEnum matchType,  int bestOfLegs, Boolean online, Boolean party, Boolean ranked, Boolean arenaMode)
        {
            // The family picks the layout and the starting value (301, 501, 10 or 15), while party
            // picks Party over Classic rules within that family.
            switch (matchType)
            {
                case DartsMatch.MatchTypeEnum.MatchType_301:
                    if (!party)
                    {                        
                        return new DartsMatch(matchType, new X01ClassicRules(301, bestOfLegs), new X01Layout(playerList), online, ranked, arenaMode);
                    }
                    else
                    {
                        return new DartsMatch(matchType, new X01PartyRules (301, bestOfLegs), new X01Layout(playerList), online, ranked, arenaMode);
                    }
                case DartsMatch.MatchTypeEnum.MatchType_501:
                    if (!party)
                    {                        
                        return new DartsMatch(matchType, new X01ClassicRules(501, bestOfLegs), new X01Layout(playerList), online, ranked, arenaMode);
                    }
                    else
                    {
                        return new DartsMatch(matchType, new X01PartyRules(501, bestOfLegs), new X01Layout(playerList), online, ranked, arenaMode);
                    }
                case DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_10:
                    if (!party)
                    {                        
                        return new DartsMatch(matchType, new ATCClassicRules(10, bestOfLegs), new ATCLayout(playerList), online, ranked, arenaMode);
                    }
                    else
                    {
                        return new DartsMatch(matchType, new ATCPartyRules(10, bestOfLegs), new ATCLayout(playerList), online, ranked, arenaMode);
                    }
                case DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15:
                    if (!party)
                    {                       
                        return new DartsMatch(matchType, new ATCClassicRules(15, bestOfLegs), new ATCLayout(playerList), online, ranked, arenaMode);
                    }
                    else
                    {
                        return new DartsMatch(matchType, new ATCPartyRules(15, bestOfLegs), new ATCLayout(playerList), online, ranked, arenaMode);
                    }
               case DartsMatch.MatchTypeEnum.MatchType_Cricket:
                    if (!party)
                    {
                        return new DartsMatch(matchType, new CricketClassicRules(bestOfLegs), new CricketLayout(playerList), online, ranked, arenaMode);
                    }
                    else
                    {
                        return new DartsMatch(matchType, new CricketPartyRules(bestOfLegs), new CricketLayout(playerList), online, ranked, arenaMode);
                    }

            }
            // Reached only for a match type with no case above, and it returns null, which the
            // caller must handle.
            return null;
        }


    }
}
