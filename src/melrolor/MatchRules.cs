/*
 * Holds the turn order and the win bookkeeping of a match: who throws, who starts each leg, and
 * when legs add up to a match win. Once a winner is set, it also updates saved ladder streaks,
 * ratings and leaderboard entries. The rules reach players through DartsMatch.MatchLayout, so
 * DartsMatch must be assigned before any of these methods run. Update waits out the message shown
 * after a leg or match win: a shared timer counts down (for legs only in online play) or
 * ExitMessageBoxAccepted zeroes it. Then the match moves on to the next countdown or to Finished.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace melrolor
{
    public abstract class MatchRules
    {
       public enum ThrowResult {ThrowOk, TurnEnd, LegWon, SetWon, MatchWon, Bust};

       public enum MatchRuleTypeEnum { Classic, Party }

       public DartsMatch DartsMatch = null;
       public MatchRuleTypeEnum MatchRuleType = MatchRuleTypeEnum.Classic;

       public int BestOfLegs;

       ////////////////////////////////
       // who's throwing
       public int currentPlayerIndex = 0;
       protected DartsPlayer winner;
       private int winTimer = 5000;

       public abstract void HandleInput(InputState input);

       /// <summary>
       /// Milliseconds left before Update leaves the LegWon or MatchWon state; both states share it
       /// and ExitMessageBoxAccepted zeroes it.
       /// </summary>
       protected long timer = 0;

       protected MessageBoxScreen messageBox;

       public MatchRules(int bestOfLegs)
       {
          BestOfLegs = bestOfLegs;
       }

       public virtual void startMatch() 
       {
        System.Diagnostics.Debug.WriteLine("player " + currentPlayerIndex + " starts.");
        DartsMatch.MatchLayout.playSound("applause");
       }

       /// <summary>
       /// Moves to the next player in list order, wrapping after the last, so with two players
       /// index 1 becomes 0; the new active player's turn is started here.
       /// </summary>
       public void nextPlayer() 
       {
          currentPlayerIndex++;
          if (currentPlayerIndex > DartsMatch.MatchLayout.PlayerList.Count - 1)
          {
             currentPlayerIndex = 0;
          }

          getActivePlayer().startTurn();

       }

       public DartsPlayer getActivePlayer()
       {
          return DartsMatch.MatchLayout.PlayerList.ToArray()[currentPlayerIndex];
       }

       public DartsPlayer getInactivePlayer()
       {
            // Assumes exactly two players: index 0 gives 1 and index 1 gives 0.
            return DartsMatch.MatchLayout.PlayerList.ToArray()[1 - currentPlayerIndex];
       }

       public int getActivePlayerIndex()
       {
          return currentPlayerIndex;
       }

       /// <summary>
       /// Alternates the leg starter by the number of legs already won, offset by rating: the count
       /// starts at 1 when player 0's conservative rating is strictly higher, else at 0. With two
       /// players, player 0 rated higher and no legs played gives 1 % 2 = 1, so player 1 opens, and
       /// after one leg 2 % 2 = 0. Needs at least two players in DartsMatch.PlayerList.
       /// </summary>
       public int getLegStarter()
       {
          // calculate startingplayer by number of played legs
          int legsPlayed = DartsMatch.PlayerList[0].SaveData.getRatingByDartsMatch(DartsMatch).ConservativeRating > DartsMatch.PlayerList[1].SaveData.getRatingByDartsMatch(DartsMatch).ConservativeRating ? 1 : 0;
          foreach (DartsPlayer p in DartsMatch.MatchLayout.PlayerList)
          {
             legsPlayed = legsPlayed + p.Legs;
          }

          return legsPlayed % DartsMatch.MatchLayout.PlayerList.Count;
       }

       public ThrowResult legWon(DartsPlayer p)
       {
          p.Legs++;
          // Needs a strict majority of BestOfLegs: best of 5 needs 3, best of 4 also needs 3 and
          // best of 1 needs 1. Reaching it ends the match through setWon.
          if (p.Legs >= (BestOfLegs / 2) + 1)
          {
             return setWon(p);
          }
          else
          {
             return MatchRules.ThrowResult.LegWon;
          }
       }

       public ThrowResult setWon(DartsPlayer p)
       {
          // Records the winner and saves stats, then reports MatchWon.
          DartsMatch.MatchWinner = p;
          updateStats(p);
          return MatchRules.ThrowResult.MatchWon;
       }

       public void forfeitMatch()
       {
          // The player returned by DartsMatch.getOpponent becomes the winner and the match ends at
          // once, with stats saved as for a normal win.
          DartsMatch.MatchWinner = DartsMatch.getOpponent();
          DartsMatch.GameState = DartsMatch.GameStateEnum.Finished;
          updateStats(DartsMatch.MatchWinner);
       }

       ////////////////////////////////////////
       // gamestat-calculation methods
       public void updateStats(DartsPlayer matchWinner)
       {
            // A null winner returns before anything is saved.
            String winnerName = null;
            if (matchWinner != null)
            {
                winnerName = matchWinner.Name;
            }
            else
            {
                return;
            }

            // Only local players' save data changes. Arena losers lose their ladder streak, online
            // whether or not the match is ranked. Arena winners extend it, online only in ranked
            // matches, and the best streak rises when passed. Each local player is then written to
            // storage.
            foreach (DartsPlayer p in DartsMatch.MatchLayout.PlayerList)
            {
                if (DartsPlayer.PlayerTypeEnum.LocalPlayer == p.PlayerType || p.PlayerType == DartsPlayer.PlayerTypeEnum.LocalNetworkPlayer) // only human or local network player
                {
                    if (!p.Name.Equals(winnerName)) // Loser
                    {
                        if (DartsMatch.IsOnline)
                        {
                            if (DartsMatch.IsArenaMode)
                            {
                                p.SaveData.OnlineLadderMatchesWon = 0;
                            }

                            // In online ranked matches the rating and leaderboard updates run from
                            // the loser's branch as well as from the winner's.
                            if (DartsMatch.IsRanked)
                            {
                                DartsPlayerManager.Instance.updateTrueSkill(DartsMatch);
                                LeaderboardManager.Instance.addHighscore(DartsMatch);
                            }
                        }
                        else // Offline mode
                        {
                            if (DartsMatch.IsArenaMode)
                            {
                                p.SaveData.OfflineLadderMatchesWon = 0;
                            }
                        }

                        DartsPlayerManager.Instance.writePlayerToStorage(p);

                    }
                    else // Winner
                    {
                        if (DartsMatch.IsOnline) // Online
                        {
                            if (DartsMatch.IsRanked)
                            {
                                if (DartsMatch.IsArenaMode)
                                {
                                    p.SaveData.OnlineLadderMatchesWon++;
                                    if (p.SaveData.MaxOnlineLadderMatchesWon < p.SaveData.OnlineLadderMatchesWon)
                                    {
                                        p.SaveData.MaxOnlineLadderMatchesWon = p.SaveData.OnlineLadderMatchesWon;
                                    }
                                }

                                // Update trueskill
                                DartsPlayerManager.Instance.updateTrueSkill(DartsMatch);

                                // Log to leaderboard
                                LeaderboardManager.Instance.addHighscore(DartsMatch);
                            }
                        }
                        else // Offline
                        {
                            if (DartsMatch.IsArenaMode)
                            {
                                p.SaveData.OfflineLadderMatchesWon++;
                                if (p.SaveData.MaxOfflineLadderMatchesWon < p.SaveData.OfflineLadderMatchesWon)
                                {
                                    p.SaveData.MaxOfflineLadderMatchesWon = p.SaveData.OfflineLadderMatchesWon;
                                    // Offline, a leaderboard entry is added only when the winner
                                    // sets a new best streak.
                                    LeaderboardManager.Instance.addHighscore(DartsMatch);
                                }
                            }
                        }

                        DartsPlayerManager.Instance.writePlayerToStorage(p);

                    }
                }
            }
        }

       public virtual void Update(GameTime gameTime)
       {
           switch (DartsMatch.GameState)
           {
               case DartsMatch.GameStateEnum.MatchWon:
                   timer -= gameTime.ElapsedGameTime.Milliseconds;
                   if (timer <= 0)
                   {
                       DartsArena.Global.ScreenManager.RemoveScreen(messageBox);
                       DartsMatch.GameState = DartsMatch.GameStateEnum.Finished;
                   }
                   break;
               case DartsMatch.GameStateEnum.LegWon:
                   // Offline, the leg-won wait does not count down; it ends only when
                   // ExitMessageBoxAccepted zeroes the timer.
                   if (DartsMatch.IsOnline)
                   {
                     timer -= gameTime.ElapsedGameTime.Milliseconds;
                   }
                   // On the first frame at or below zero the message box is removed and the next
                   // leg's countdown begins.
                   if (timer <= 0)
                   {
                       DartsArena.Global.ScreenManager.RemoveScreen(messageBox);
                       DartsMatch.GameState = DartsMatch.GameStateEnum.Countdown;
                   }
                   break;
           }
       }

       /// <summary>
       /// Has an event-handler signature so it can be attached to a message box; zeroing the timer
       /// lets the next Update end the wait.
       /// </summary>
       protected void ExitMessageBoxAccepted(object sender, EventArgs e)
       {
          timer = 0;
       }
    }
}
