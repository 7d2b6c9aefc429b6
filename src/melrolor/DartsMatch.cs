/*
 * Holds one darts match and forwards the game loop to two collaborators: a rules object that runs
 * scoring and state, and a layout object that draws and keeps the player list. The constructor
 * gives both a back reference to the match. Each frame, Update and HandleInput call the rules
 * first and the layout second, while Draw goes only to the layout. The remaining members read
 * flags and rules settings to build the text shown for the match.
 */
using System.Collections.Generic;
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
    public class DartsMatch : Sprite
    {
        public enum GameStateEnum {Idle, Countdown, Busy, LegWon, SetWon, MatchWon, Finished};
        public enum MatchTypeEnum {MatchType_301, MatchType_501, MatchType_Around_The_Clock_10, MatchType_Around_The_Clock_15, MatchType_Cricket}
        /// <summary>
        /// Starts Idle and is changed from outside through GameState.
        /// </summary>
        protected GameStateEnum gameState = GameStateEnum.Idle;
        protected DartsPlayer matchWinner;                              // reference to the winning player

        MatchRules matchRules;              // X01Rules, ATCRules or CricketRules - each rule implements their update loop, reset loop, score handling etc.
        MatchLayout matchLayout;            // matchlayout for X01, etc. (just drawing)
        MatchTypeEnum matchType;            // rules and layout depend on matchtype.

        // flags
        bool isOnline = false;
        bool isRanked = false;
        bool isArenaMode = false;

        /// <summary>
        /// Assigning DartsMatch on the rules and layout ties both to this match. A later match
        /// built with the same objects would point them at itself.
        /// </summary>
        public DartsMatch(DartsMatch.MatchTypeEnum matchType, MatchRules rules, MatchLayout layout, bool online, bool ranked, bool arenaMode)
        {
            matchRules = rules;
            matchRules.DartsMatch = this;
            matchLayout = layout;
            matchLayout.DartsMatch = this;
            isOnline = online;
            isRanked = ranked;
            isArenaMode = arenaMode;
            this.matchType = matchType;
        }

        public DartsPlayer getLocalPlayer()
        {
            // Returns the first player in layout order that is local, whether networked or not, or
            // null when the list has no local player.
            foreach (DartsPlayer dartsPlayer in MatchLayout.PlayerList)
            {
                if (dartsPlayer.PlayerType == DartsPlayer.PlayerTypeEnum.LocalNetworkPlayer || 
                    dartsPlayer.PlayerType == DartsPlayer.PlayerTypeEnum.LocalPlayer)
                {
                    return dartsPlayer;
                }
            }
            return null;
        }

        public DartsPlayer getOpponent()
        {
            // The complement of getLocalPlayer's test. Only the first non-local player in the list
            // is returned, even when there are several.
            foreach (DartsPlayer dartsPlayer in MatchLayout.PlayerList)
            {
                if (dartsPlayer.PlayerType != DartsPlayer.PlayerTypeEnum.LocalNetworkPlayer &&
                    dartsPlayer.PlayerType != DartsPlayer.PlayerTypeEnum.LocalPlayer)
                {
                    return dartsPlayer;
                }
            }
            return null;
        }
        

        public List<DartsPlayer> PlayerList
        {
            // The player list lives in the layout, so this property and both player lookups depend
            // on the layout passed to the constructor.
            get { return MatchLayout.PlayerList; }
        }
        
        public GameStateEnum GameState
        {
            get { return gameState; }
            set { gameState = value; }
        }

        public DartsPlayer MatchWinner
        {
            get { return matchWinner; }
            set { matchWinner = value; }
        }

        public MatchRules MatchRules
        {
            get { return matchRules; }
        }

        public MatchTypeEnum MatchType
        {
            get { return matchType; }
        }

        public MatchLayout MatchLayout
        {
            get { return matchLayout; }
        }

        public bool IsArenaMode
        {
            get { return isArenaMode; }
        }

        public bool IsOnline
        {
            get { return isOnline; }
        }

        public bool IsRanked
        {
            get { return isRanked; }
        }

        public bool IsParty
        {
            get { return MatchRules.MatchRuleType == MatchRules.MatchRuleTypeEnum.Party; }
        }

        public string FirstToDescription
        {
            get
            {
                // Integer division gives the legs needed to win. Best of 5 gives 5 / 2 + 1 = 3,
                // and best of 4 also gives 3.
                return "First to " + (MatchRules.BestOfLegs / 2 + 1);
            }
        }

        public string BestOfDescription
        {
            get
            {
                return "Best of " + MatchRules.BestOfLegs;
            }
        }

        public override void LoadContent(ContentManager content)
        {
            MatchLayout.LoadContent(content);
        }

        public string MatchRankedOrUnrankedDescription
        {
            get
            {
                // Offline matches give an empty string whatever isRanked holds.
                if (isOnline)
                    if (IsRanked)
                        return "Ranked";
                    else
                        return "Unranked";
                else
                    return "";
            }
        }

        public string MatchOnOrOfflineDescription
        {
            get
            {
                if (IsOnline)
                    return "Online";
                else
                    return "Offline";
            }
        }

        public string MatchModeDescription
        {
            get
            {
                if (isArenaMode)
                    return "Arena Mode";
                else
                    return "Quick Match";
            }
        }

        public string MatchTypeDescription
        {
            get
            {
                if (IsParty)
                    return "Party";
                else
                    return "Classic";
            }
        }

        public string MatchDescription
        {
            get
            {
                string s = "";
                // The type checks have no else, so the last one that matches decides, and a rules
                // type not listed gives an empty string. X01 uses the text of X01MatchType; ATC
                // prefixes its type with "R".
                if (matchRules is X01Rules)
                {
                    s = "" + ((X01Rules)matchRules).X01MatchType;
                }
                if (matchRules is ATCRules)
                {
                    s = "R" + ((ATCRules)matchRules).ATCMatchType;
                }
                if (matchRules is CricketRules)
                {
                    s = "CRI";
                }
                return s;
            }
        }

        public void startMatch()
        {
            // Starting is left wholly to the rules object; the match keeps no started state apart
            // from GameState.
            matchRules.startMatch();
        }

        public override void Update(GameTime gameTime)
        {
            // The rules update before the layout, so the layout works with state the rules changed
            // in the same frame.
            MatchRules.Update(gameTime);
            MatchLayout.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Only the layout draws; the rules object takes no part in rendering.
            MatchLayout.Draw(gameTime, spriteBatch);
        }

        public override void HandleInput(InputState input)
        {
            // Input reaches the rules first and then the layout, the same order as Update.
            MatchRules.HandleInput(input);
            MatchLayout.HandleInput(input);
        }
    }
}
