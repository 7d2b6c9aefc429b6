/*
 * Classic rules for X01 games, with the starting score passed as type. startMatch resets the base,
 * then every player, then starts the first leg. startLeg makes the leg starter current, resets
 * every player and opens that player's turn. Update runs a state machine: Idle moves to Countdown.
 * While Busy, a completed throw goes through addThrow, and its result decides whether to throw
 * again, end or bust the turn, or finish the leg or match. An online timeout forces a bust.
 */
using Microsoft.Xna.Framework;

namespace melrolor
{
    class X01ClassicRules : X01Rules
    {
        public X01ClassicRules(int type, int bestOfLegs) : base(type, bestOfLegs)
        {
            this.MatchRuleType= MatchRules.MatchRuleTypeEnum.Classic;
        }

        public override void startMatch()
        {
           
            base.startMatch();

            foreach(DartsPlayer p in DartsMatch.MatchLayout.PlayerList)
            {
                p.startMatch();                
            }
            startLeg();

        }

        public override void startLeg()
        {
            // The index must be set before the player loop so that getActivePlayer below returns
            // the leg starter.
            currentPlayerIndex = getLegStarter();

            foreach (DartsPlayer p in DartsMatch.MatchLayout.PlayerList)
            {
                p.startLeg();
            }

            getActivePlayer().startTurn();
        }
        


        /// <summary>
        /// Judges the latest throw against the player's score and the turn's running total. Any
        /// result that would leave below 2 is decisive: exactly 0 on a double wins the leg, and
        /// anything else busts. With 40 left, a turn total of 40 ending on a double wins, 39 or 41
        /// busts, and 38 continues. Otherwise the third throw ends the turn.
        /// </summary>
        public MatchRules.ThrowResult addThrow(X01DartsPlayer p)
        {
            // Marks the match as Busy, so Update keeps handling this player's throws.
            DartsMatch.GameState = melrolor.DartsMatch.GameStateEnum.Busy;

            Turn turn = p.CurrentTurn;

            int playerScore = p.Score;


            if ((playerScore - turn.Score) < 2)
            {
                if (turn.Score == playerScore && turn.getCurrentThrow().Multiplier == 2)
                {
                    // The result comes from the inherited legWon, and Update handles both LegWon
                    // and MatchWon from this path.
                    return legWon(p);
                }
                else
                {
                    return MatchRules.ThrowResult.Bust;
                }
            }

            if (turn.ThrowCount >= 3)
            {
                return MatchRules.ThrowResult.TurnEnd;
            }

            return MatchRules.ThrowResult.ThrowOk;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            switch (DartsMatch.GameState)
            {
                case DartsMatch.GameStateEnum.Idle:
                    // Idle moves on at once to Countdown on the next Update.
                    DartsMatch.GameState = DartsMatch.GameStateEnum.Countdown;

                    break;

                case DartsMatch.GameStateEnum.Busy:

                    X01DartsPlayer activePlayer = (X01DartsPlayer)getActivePlayer();

                    
                    if (activePlayer != null)
                    {
                        MatchRules.ThrowResult res;
                        // An online timeout still calls addThrow but ignores its result, and the
                        // turn is busted regardless, then play passes on.
                        if (activePlayer.TimeOut && DartsMatch.IsOnline)
                        {

                            res = addThrow(activePlayer);
                            activePlayer.endThrow();
                            activePlayer.bustTurn();
                            determineScoreReaction(activePlayer, activePlayer.CurrentTurn.Score, true, false, false);
                            activePlayer.endTurn();
                            nextPlayer();
                            ((X01Layout)DartsMatch.MatchLayout).playNextTurnAnimation(getActivePlayer().Name, getActivePlayer().PlayerColor);
                           
                        }

                        else if (activePlayer.PlayerState == DartsPlayer.PlayerStateEnum.ThrowCompleted)
                        {
                                          
                            // First calculate if this throw will be
                            //::: an error (bust)
                            //::: End turn
                            //::: End Leg?
                            //::: endGame?

                            res = addThrow(activePlayer);
                            // The throw is closed before its result is acted on, so that ThrowOk
                            // can open a fresh throw.
                            activePlayer.endThrow();

                            switch (res)
                            {
                                case MatchRules.ThrowResult.ThrowOk:
                                    activePlayer.startThrow();
                                    break;

                                case MatchRules.ThrowResult.TurnEnd:
                                    // endTurn runs before nextPlayer, and the animation reads the
                                    // new active player's name and colour, so it announces the
                                    // next thrower.
                                    determineScoreReaction(activePlayer, activePlayer.CurrentTurn.Score, false, false, false);
                                    activePlayer.endTurn();
                                    nextPlayer();                                    
                                    ((X01Layout)DartsMatch.MatchLayout).playNextTurnAnimation(getActivePlayer().Name, getActivePlayer().PlayerColor);
                                    break;

                                case MatchRules.ThrowResult.Bust:
                                    // The turn is busted first, and then the reaction is told it
                                    // was a bust.
                                    activePlayer.bustTurn();
                                    ((X01Layout)DartsMatch.MatchLayout).playBustAnimation(activePlayer.PlayerColor);
                                    determineScoreReaction(activePlayer, activePlayer.CurrentTurn.Score, true, false, false);
                                    activePlayer.endTurn();
                                    nextPlayer();
                                    ((X01Layout)DartsMatch.MatchLayout).playNextTurnAnimation(getActivePlayer().Name, getActivePlayer().PlayerColor);
                                    break;

                                case MatchRules.ThrowResult.LegWon:
                                    winner = activePlayer;
                                    determineScoreReaction(activePlayer, activePlayer.CurrentTurn.Score, false, true, false);
                                    activePlayer.endTurn();
                                    // The next leg starts at once, resetting the players, and the
                                    // message box and a 5000 timer follow before the state becomes
                                    // LegWon.
                                    startLeg();
                                    messageBox = new MessageBoxScreen(winner.Name + " wins the leg", !DartsMatch.IsOnline, false);
                                    DartsArena.Global.ScreenManager.AddScreen(messageBox);
                                    messageBox.Accepted += ExitMessageBoxAccepted;
                                    timer = 5000;
                                    DartsMatch.GameState = melrolor.DartsMatch.GameStateEnum.LegWon;
                                    break;

                                case MatchRules.ThrowResult.MatchWon:
                                    winner = activePlayer;
                                    determineScoreReaction(activePlayer, activePlayer.CurrentTurn.Score, false, false, true);
                                    activePlayer.endTurn();
                                    // Unlike the leg message, this always passes true as the
                                    // second argument, whether online or not.
                                    messageBox = new MessageBoxScreen(winner.Name + " wins the match", true, false);
                                    timer = 5000;
                                    DartsArena.Global.ScreenManager.AddScreen(messageBox);
                                    messageBox.Accepted += ExitMessageBoxAccepted;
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
