/*
 * Party variant of the X01 rules, where startLeg gives every player in the layout a new leg and an
 * open turn at once. While DartsMatch.GameState is Busy, Update picks up each player whose throw
 * has completed, scores it with addThrow and reacts to the result: the turn goes on, ends or
 * busts, or the leg or match is won and a message box is shown. GameState is shared with the base
 * rules and decides which players are still handled in a pass.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace melrolor
{
    class X01PartyRules : X01Rules
    {
        public X01PartyRules(int type, int bestOfLegs) : base(type, bestOfLegs) 
        {
            // Set after the base constructor, so this value replaces any rule type the base
            // assigns.
            MatchRuleType = MatchRules.MatchRuleTypeEnum.Party;
        }

        public override void startMatch()
        {
            base.startMatch();
            startLeg();
        }

        /// <summary>
        /// Every player gets startLeg and startTurn, so all players have a turn in progress
        /// together.
        /// </summary>
        public override void startLeg()
        {
            foreach (X01DartsPlayer p in DartsMatch.MatchLayout.PlayerList)
            {
                p.startLeg();
                startTurn(p);
            }
        }

        public MatchRules.ThrowResult addThrow(X01DartsPlayer p)
        {
            DartsMatch.GameState = melrolor.DartsMatch.GameStateEnum.Busy; // to suspend other updates during throw result processing

            Turn t = p.CurrentTurn;
            int playerScore = p.Score;

            // With a score of 40, a turn of 40 leaves 0; it wins the leg only if the last dart was
            // a double. A turn of 39 leaves 1 and busts, as does an overshoot. A score of 100 with
            // a turn of 60 leaves 40 and play goes on.
            if ((playerScore - t.Score) < 2)    //(current score - score of this throw) < 2
            {
                if (t.Score == playerScore) //whether the turn checks out exactly
                {
                    // Whatever legWon returns is passed back as is; Update handles both LegWon and
                    // MatchWon.
                    if (t.getCurrentThrow().Multiplier == 2) //and the last throw of your turn was a double
                        return legWon(p);
                }

                //Bust in any other situation
                return ThrowResult.Bust;
            }
  
            else 
            {
                // Three or more throws without a checkout or bust close the turn.
                if (t.ThrowCount >= 3)
                    return ThrowResult.TurnEnd;
                
                return ThrowResult.ThrowOk;
            }
        }

        private void startTurn(DartsPlayer p)
        {
            p.startTurn();
        }

        private void startThrow(DartsPlayer p)
        {
            p.startThrow();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            switch (DartsMatch.GameState)
            {
                case DartsMatch.GameStateEnum.Idle:
                    // Idle moves straight to Countdown.
                    DartsMatch.GameState = melrolor.DartsMatch.GameStateEnum.Countdown;
                    break;

                case DartsMatch.GameStateEnum.Busy: //Handle busy separately to prevent looping these ifs

                    foreach (X01DartsPlayer p in DartsMatch.MatchLayout.PlayerList)
                    {
                        // The Busy test is repeated per player because a LegWon or MatchWon result
                        // changes GameState, and later players in the same pass are then skipped.
                        if (DartsMatch.GameState == DartsMatch.GameStateEnum.Busy && p.PlayerState == DartsPlayer.PlayerStateEnum.ThrowCompleted)
                        {
                            //Add the throw to player, check for bust, turn/leg/match won.
                            MatchRules.ThrowResult result = addThrow(p);

                            // endThrow runs before the reaction, whatever the result.
                            p.endThrow();

                            //Appropriate reaction to result
                            switch (result)
                            {
                                case MatchRules.ThrowResult.ThrowOk:
                                    startThrow(p);
                                    break;
                                case MatchRules.ThrowResult.TurnEnd:
                                    determineScoreReaction(p, p.CurrentTurn.Score, false, false, false);
                                    p.endTurn();
                                    startTurn(p);
                                    break;
                                case MatchRules.ThrowResult.Bust:
                                    // The bust is applied before the score reaction and before a
                                    // fresh turn is opened.
                                    p.bustTurn();
                                    ((X01Layout)DartsMatch.MatchLayout).playBustAnimation(p.PlayerColor);
                                    determineScoreReaction(p, p.CurrentTurn.Score, true, false, false);
                                    p.endTurn();
                                    startTurn(p);
                                    break;
                                case MatchRules.ThrowResult.LegWon:
                                    winner = p;
                                    determineScoreReaction(p, p.CurrentTurn.Score, false, true, false);
                                    // The new leg is started for all players before the message
                                    // box is shown.
                                    startLeg();
                                    messageBox = new MessageBoxScreen(winner.Name + " wins the leg", !DartsMatch.IsOnline, false);
                                    DartsArena.Global.ScreenManager.AddScreen(messageBox);
                                    messageBox.Accepted += new EventHandler<EventArgs>(ExitMessageBoxAccepted);
                                    timer = 5000; //reset timer for exit
                                    DartsMatch.GameState = melrolor.DartsMatch.GameStateEnum.LegWon;
                                    break;
                                case MatchRules.ThrowResult.MatchWon:
                                    winner = p;
                                    determineScoreReaction(p, p.CurrentTurn.Score, false, false, true);
                                    // No startTurn follows, unlike the other outcomes.
                                    p.endTurn(); //match won does not lead to a new turn
                                    messageBox = new MessageBoxScreen(winner.Name + " wins the match", true, false); //doesn't make sense to have another leg after firstto
                                    timer = 5000; //reset timer for exit
                                    DartsArena.Global.ScreenManager.AddScreen(messageBox);
                                    messageBox.Accepted += new EventHandler<EventArgs>(ExitMessageBoxAccepted);
                                    DartsMatch.GameState = melrolor.DartsMatch.GameStateEnum.MatchWon;
                                    break;
                            }
                        }
                    }
                    break;
            }
        }
    }
}
