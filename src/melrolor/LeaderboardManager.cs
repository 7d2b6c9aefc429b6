/*
 * Singleton that links the game to a Highscores2.Storage holding the leaderboards. initComp
 * attaches the storage and subscribes to its load event, setStorage points it at a storage device
 * and starts loading, and Loading stays true until LoadComplete fires. Leaderboards are named by
 * integer list ids passed to storage as decimal strings; getListIdByDartsMatch picks an id from
 * match type and the online and party flags. After a match, addHighscore(DartsMatch) writes each
 * non-android player's conservative rating plus both ladder values, and addLocalPlayerHighscores
 * pushes a player's saved values; initComp must run before any of these, since st starts as null.
 */
#region Using Statements
#endregion

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using System.Collections.Generic;

using System.Xml.Serialization;

namespace melrolor
{
    class LeaderboardManager
    {
        // leaderboard defines

        public const int NO_LIST = -1; // used for match names i do not wanna add to the highscores

        /// <summary>
        /// Ids 0 to 4 are online classic lists and 5 and 6 the ladders; these seven ids, 0 to 6,
        /// are the ones HighscoreListCount and fillScores cover.
        /// </summary>
        public const int ONLINE_CLASSIC_QUICKMATCHMODE_301 = 0;
        public const int ONLINE_CLASSIC_QUICKMATCHMODE_501 = 1;
        public const int ONLINE_CLASSIC_QUICKMATCHMODE_R10 = 2;
        public const int ONLINE_CLASSIC_QUICKMATCHMODE_R15 = 3;
        public const int ONLINE_CLASSIC_QUICKMATCHMODE_CRI = 4;

        /// <summary>
        /// Online party ids 45 to 49 lie above LAST_ONLINE_LISTID, so addHighscore(DartsMatch)
        /// stores them with ranked false.
        /// </summary>
        public const int ONLINE_PARTY_QUICKMATCHMODE_301 = 45;
        public const int ONLINE_PARTY_QUICKMATCHMODE_501 = 46;
        public const int ONLINE_PARTY_QUICKMATCHMODE_R10 = 47;
        public const int ONLINE_PARTY_QUICKMATCHMODE_R15 = 48;
        public const int ONLINE_PARTY_QUICKMATCHMODE_CRI = 49;

        public const int OFFLINE_ARENAMODE = 5;
        public const int ONLINE_ARENAMODE = 6;

        /// <summary>
        /// addHighscore(DartsMatch) treats any id up to and including this one as ranked; NO_LIST
        /// (-1) passes that test too.
        /// </summary>
        public const int LAST_ONLINE_LISTID = 7;

        public const int NR_OF_LISTS = 7;

        /// <summary>
        /// Offline ids run 12 to 21 and, being above LAST_ONLINE_LISTID, are stored with ranked
        /// false; classic and party alternate by groups, e.g. 14 is party 301 and 16 classic R10.
        /// </summary>
        public const int OFFLINE_CLASSIC_QUICKMATCHMODE_301 = 12;
        public const int OFFLINE_CLASSIC_QUICKMATCHMODE_501 = 13;
        public const int OFFLINE_PARTY_QUICKMATCHMODE_301 = 14;
        public const int OFFLINE_PARTY_QUICKMATCHMODE_501 = 15;
        public const int OFFLINE_CLASSIC_QUICKMATCHMODE_R10 = 16;
        public const int OFFLINE_CLASSIC_QUICKMATCHMODE_R15 = 17;
        public const int OFFLINE_CLASSIC_QUICKMATCHMODE_CRI = 18;
        public const int OFFLINE_PARTY_QUICKMATCHMODE_R10 = 19;
        public const int OFFLINE_PARTY_QUICKMATCHMODE_R15 = 20;
        public const int OFFLINE_PARTY_QUICKMATCHMODE_CRI = 21;

        // Singleton pattern for easy access
        private static LeaderboardManager instance;

        /// <summary>
        /// Created on first access and reused afterwards; the public constructor still allows
        /// separate instances.
        /// </summary>
        public static LeaderboardManager Instance
        {
            get
            {
                if (instance == null) { instance = new LeaderboardManager(); }
                return instance;
            }
        }

        /// <summary>
        /// have the scores already been loaded?
        /// </summary>
        private bool loading = true;

        /// <summary>
        /// highscore storage
        /// </summary>
        private Highscores2.Storage st = null;

        public LeaderboardManager()
        {
        }

        /// <summary>
        /// True from construction until storage raises LoadComplete; setStorage sets it to true
        /// again for each new load.
        /// </summary>
        public bool Loading
        {
            get { return loading; }
        }

        /// <summary>
        /// sets DEVICE where to save/load
        /// </summary>
        /// <param name="dev"></param>
        public void setStorage(StorageDevice dev)
        {

            // st is null until initComp has run; the device is set before loading starts.
            st.SetDevice(dev);
            st.StartLoading();

            loading = true;
        }

        /// <summary>
        /// Init stuff
        /// </summary>
        public void initComp()
        {
            st = Highscores2.Storage.Attach(DartsArena.Global, true);

            st.LoadComplete += new EventHandler(st_LoadComplete);

            // With local testing on, every list is filled with sample entries right after the
            // storage is attached.
            if (DartsArena.Global.LOCALTESTING)
            {
                fillScores();
            }
        }

        /// <summary>
        /// for initalization in debugmode
        /// </summary>
        private void fillScores()
        {
            // Reading Instance in the loop condition makes sure the static instance field used
            // below exists; entries go to that instance whichever object runs this.
            for (int i = 0; i < LeaderboardManager.Instance.HighscoreListCount; i++)
            {
                // j runs from 1 to 49, giving 49 entries for each list id 0 to 6, each with a
                // random past date, a random name from the player name list and a random score.
                for (int j = 1; j < 50; j++)
                {
                    instance.addHighscore(new Highscores2.Highscore(System.DateTime.Now.AddDays(-DartsArena.Global.Rnd.Next(30)),
                    DartsPlayerManager.Instance.nameList[DartsArena.Global.Rnd.Next(DartsPlayerManager.Instance.nameList.Count)],
                    "" + i, DartsArena.Global.Rnd.Next(30), 0, "Test"));
                }
                
            }
        }

        
        /// <summary>
        /// This handler is the only place that clears the loading flag.
        /// </summary>
        void st_LoadComplete(object sender, EventArgs e)
        {
            loading = false;
        }

        /// <summary>
        /// returns all possible highscores
        /// </summary>
        /// <param name="listid"></param>
        /// <param name="maxEntries"></param>
        /// <returns></returns>
        public Highscores2.Highscore[] getHighscores(int listid, int maxEntries)
        {
          // List ids travel as decimal strings, e.g. 5 becomes "5"; unlike getHighscore, no
          // gamertag is passed in the first argument.
          return st.QueryHighscores(null, "" + listid, null, null, maxEntries);
        }

        /// <summary>
        /// returns best highscore from gamertag
        /// </summary>
        /// <param name="gamertag"></param>
        /// <param name="listid"></param>
        /// <returns></returns>
        public Highscores2.Highscore getHighscore(string gamertag,int listid)
        {
            Highscores2.Highscore[] h;
            // Asks for at most one entry for that gamertag and list; an empty result returns null,
            // so callers must check for it.
            h =  st.QueryHighscores(gamertag, "" + listid, null, null, 1);
            if (h.Length > 0)
            {
                return h[0];
            }
            else
            {
                return null;
            }
        }

        public int HighscoreListCount 
        {
            get { return NR_OF_LISTS; }
        }

    
        public void Update()
        {

        }
        /// <summary>
        /// Maps only to online classic ids, with no online or party check; any other match type
        /// falls back to the 501 list, not NO_LIST.
        /// </summary>
        public int getListIdByDartsMatchType(DartsMatch.MatchTypeEnum matchType)
        {
            switch (matchType)
            {
                case DartsMatch.MatchTypeEnum.MatchType_301: return ONLINE_CLASSIC_QUICKMATCHMODE_301;
                case DartsMatch.MatchTypeEnum.MatchType_501: return ONLINE_CLASSIC_QUICKMATCHMODE_501;
                case DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_10: return ONLINE_CLASSIC_QUICKMATCHMODE_R10;
                case DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15: return ONLINE_CLASSIC_QUICKMATCHMODE_R15;
                case DartsMatch.MatchTypeEnum.MatchType_Cricket: return ONLINE_CLASSIC_QUICKMATCHMODE_CRI;
                default: return ONLINE_CLASSIC_QUICKMATCHMODE_501;
            }
            
        }

        /// <summary>
        /// Each of the five match types picks one of four ids from the IsOnline and IsParty flags,
        /// e.g. an offline party 501 match gives 15; any other type gives NO_LIST.
        /// </summary>
        public int getListIdByDartsMatch(DartsMatch match)
        {
            switch(match.MatchType)
            {
                case DartsMatch.MatchTypeEnum.MatchType_301:
                    if (match.IsOnline)
                    {
                        if (match.IsParty) { return ONLINE_PARTY_QUICKMATCHMODE_301; }
                        return ONLINE_CLASSIC_QUICKMATCHMODE_301;
                    }
                    else
                    {
                        if (match.IsParty) { return OFFLINE_PARTY_QUICKMATCHMODE_301; }
                        return OFFLINE_CLASSIC_QUICKMATCHMODE_301;
                    }

                case DartsMatch.MatchTypeEnum.MatchType_501:
                    if (match.IsOnline)
                    {
                        if (match.IsParty) { return ONLINE_PARTY_QUICKMATCHMODE_501; }
                        return ONLINE_CLASSIC_QUICKMATCHMODE_501;
                    }
                    else
                    {
                        if (match.IsParty) { return OFFLINE_PARTY_QUICKMATCHMODE_501; }
                        return OFFLINE_CLASSIC_QUICKMATCHMODE_501;
                    }
                case DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_10:
                    if (match.IsOnline)
                    {
                        if (match.IsParty) { return ONLINE_PARTY_QUICKMATCHMODE_R10; }
                        return ONLINE_CLASSIC_QUICKMATCHMODE_R10;
                    }
                     else
                    {
                        if (match.IsParty) { return OFFLINE_PARTY_QUICKMATCHMODE_R10; }
                        return OFFLINE_CLASSIC_QUICKMATCHMODE_R10;
                    } 
                    
                case DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15:
                    if (match.IsOnline)
                    {
                        if (match.IsParty) { return ONLINE_PARTY_QUICKMATCHMODE_R15; }
                        return ONLINE_CLASSIC_QUICKMATCHMODE_R15;
                    }
                    else
                    {
                        if (match.IsParty) { return OFFLINE_PARTY_QUICKMATCHMODE_R15; }
                        return OFFLINE_CLASSIC_QUICKMATCHMODE_R15;
                    }
                case DartsMatch.MatchTypeEnum.MatchType_Cricket:
                    if (match.IsOnline)
                    {
                        if (match.IsParty) { return ONLINE_PARTY_QUICKMATCHMODE_CRI; }
                        return ONLINE_CLASSIC_QUICKMATCHMODE_CRI;
                    }
                    else
                    {
                        if (match.IsParty) { return OFFLINE_PARTY_QUICKMATCHMODE_CRI; }
                        return OFFLINE_CLASSIC_QUICKMATCHMODE_CRI;
                    }
                default : return NO_LIST;
                    
            }
        }



        public void addHighscore(Highscores2.Highscore highscore)
        {
                st.AddHighscore(highscore, true, true); 
        }

        public void addHighscores(List<Highscores2.Highscore> l)
        {
            // Each entry goes through addHighscore one at a time; an empty list adds nothing.
            foreach (Highscores2.Highscore h in l)
            {
                addHighscore(h);
                
            }
        }

        public void addHighscore(DartsMatch match)
        {
            int listid = getListIdByDartsMatch(match);

            // Ranked is true for ids 0 to 7 and for NO_LIST, false for the offline ids and the
            // online party ids.
            bool ranked = listid <= LAST_ONLINE_LISTID ? true : false;
            int conservativeScore; 

            foreach (DartsPlayer p in match.PlayerList)
            {
                    // do not add android players
                    if (p.PlayerType == DartsPlayer.PlayerTypeEnum.LocalAndroid) continue;


                    // The rating is cast to int, which truncates toward zero, and negatives are
                    // then clamped: -3.7 gives -3 and then 0, 12.9 gives 12.
                    conservativeScore = (int)p.SaveData.getRatingByDartsMatch(match).ConservativeRating;

                    if (conservativeScore < 0) { conservativeScore = 0; }

                    // Only ranked matches add the rating entry; the two ladder entries below are
                    // written for every non-android player either way.
                    if (match.IsRanked)
                    {
                        // If the match type has no list, listid is NO_LIST and the entry goes to
                        // list "-1".
                        st.AddHighscore(new Highscores2.Highscore(System.DateTime.Now, p.Name, "" + listid, conservativeScore, 0, ""),ranked,true);
                    }

                    // add offline ladder
                    st.AddHighscore(new Highscores2.Highscore(System.DateTime.Now, p.Name, "" + OFFLINE_ARENAMODE, p.SaveData.MaxOfflineLadderMatchesWon, 0, ""), ranked, true);

                    // add online ladder
                    st.AddHighscore(new Highscores2.Highscore(System.DateTime.Now, p.Name, "" + ONLINE_ARENAMODE, p.SaveData.MaxOnlineLadderMatchesWon, 0, ""), ranked, true);
            }
        }

        public void addLocalPlayerHighscores(DartsPlayer player)
        {
            // No player or no save data means nothing is written.
            if (player == null) { return; }
            if (player.SaveData == null) { return; }

            addHighscore(new Highscores2.Highscore(System.DateTime.Now, player.Name, "" + OFFLINE_ARENAMODE, player.SaveData.MaxOfflineLadderMatchesWon, 0, ""));
            addHighscore(new Highscores2.Highscore(System.DateTime.Now, player.Name, "" + ONLINE_ARENAMODE, player.SaveData.MaxOnlineLadderMatchesWon, 0, ""));
            
            // Ratings here are truncated to int but not clamped at zero, unlike
            // addHighscore(DartsMatch); each entry goes through addHighscore(Highscore).
            addHighscore(new Highscores2.Highscore(System.DateTime.Now, player.Name, "" + ONLINE_CLASSIC_QUICKMATCHMODE_301, (int)player.SaveData.OnlineClassic301TrueSkill.ConservativeRating, 0, ""));
            addHighscore(new Highscores2.Highscore(System.DateTime.Now, player.Name, "" + ONLINE_CLASSIC_QUICKMATCHMODE_501, (int)player.SaveData.OnlineClassic501TrueSkill.ConservativeRating, 0, ""));
            addHighscore(new Highscores2.Highscore(System.DateTime.Now, player.Name, "" + ONLINE_CLASSIC_QUICKMATCHMODE_R10, (int)player.SaveData.OnlineClassicR10TrueSkill.ConservativeRating, 0, ""));
            addHighscore(new Highscores2.Highscore(System.DateTime.Now, player.Name, "" + ONLINE_CLASSIC_QUICKMATCHMODE_R15, (int)player.SaveData.OnlineClassicR15TrueSkill.ConservativeRating, 0, ""));
            addHighscore(new Highscores2.Highscore(System.DateTime.Now, player.Name, "" + ONLINE_CLASSIC_QUICKMATCHMODE_CRI, (int)player.SaveData.OnlineClassicCRITrueSkill.ConservativeRating, 0, ""));
            
        }
    }
}
