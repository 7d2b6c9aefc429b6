/*
 * Runs an around-the-clock match in which one player throws at a time. startMatch lets the base
 * class set up and then opens the first leg; startLeg picks the leg starter, resets every player
 * for the leg and opens a turn only for the active player. Update is polled each frame and acts on
 * DartsMatch.GameState: Idle goes to Countdown, and in Busy the active player's completed throw is
 * scored. After that the same player throws again, the turn passes on, or a leg or match win shows
 * a message box and switches state.
 */
using Microsoft.Xna.Framework;

namespace melrolor
{
    /// <summary>
    /// Enables the player to play the match ATC Classic
    /// -Match Types: Around The Clock (multiple series: 1-15, 10-20, 1-20) or (Triple+Outer Bull 1-20)
    /// -Match Mode: Classic
    /// </summary>
    class ATCClassicRules : ATCRules
    {

        public ATCClassicRules(int type, int bestOfLegs) : base(type, bestOfLegs) 
        {
            // Marks these rules as the Classic mode; the match type and leg count go to the base
            // class.
            MatchRuleType = MatchRules.MatchRuleTypeEnum.Classic;
        }

        //---------------------------------------------------------------------
        public override void startMatch()
        {
            base.startMatch();

            startLeg();
        }


        //---------------------------------------------------------------------
        public override void startLeg()
        {
            // The index is set first; the turn below is then opened for whichever player
            // getActivePlayer returns.
            currentPlayerIndex = getLegStarter();

            foreach (ATCDartsPlayer player in DartsMatch.MatchLayout.PlayerList)
                player.startLeg();

            getActivePlayer().startTurn();
        }


        //---------------------------------------------------------------------
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            switch (DartsMatch.GameState)
            {
                case DartsMatch.GameStateEnum.Idle:
                    DartsMatch.GameState = DartsMatch.GameStateEnum.Countdown;
                    break;

                case DartsMatch.GameStateEnum.Busy:
                    // wait for current player to complete and read in his input.       
                    ATCDartsPlayer activePlayer = (ATCDartsPlayer)getActivePlayer();
                    if (activePlayer != null)
                    {
                        if (activePlayer.PlayerState == DartsPlayer.PlayerStateEnum.ThrowCompleted)
                        {
                            // The throw is scored before endThrow, and endThrow runs for every
                            // result before the follow-up step in the switch.
                            MatchRules.ThrowResult res = addThrow(activePlayer);
                            activePlayer.endThrow();

                            switch (res)
                            {
                                case MatchRules.ThrowResult.ThrowOk: activePlayer.startThrow();
                                    break;
                                // On TurnEnd the player's turn is closed before nextPlayer is
                                // called.
                                case MatchRules.ThrowResult.TurnEnd: activePlayer.endTurn();                                 
                                                                     nextPlayer();                                                                       
                                    break;
                                case MatchRules.ThrowResult.LegWon: winner = activePlayer;

                                    determineThrowReaction(activePlayer, activePlayer.CurrentTurn.getCurrentThrow().Number, true, true, false, false);
                                    // The next leg is set up at once, before the message appears;
                                    // the winner field keeps the player for the message text.
                                    startLeg(); 
                                    messageBox = new MessageBoxScreen(winner.Name + " wins the leg",!DartsMatch.IsOnline,false);
                                    DartsArena.Global.ScreenManager.AddScreen(messageBox);
                                    messageBox.Accepted += ExitMessageBoxAccepted;
                                    timer = 5000;
                                    DartsMatch.GameState = DartsMatch.GameStateEnum.LegWon;
                                    break;
                                // A match win sets MatchWon without starting another leg, and
                                // passes true for the last two reaction flags where a leg win
                                // passes false.
                                case MatchRules.ThrowResult.MatchWon: winner = activePlayer; 

                                    determineThrowReaction(activePlayer, activePlayer.CurrentTurn.getCurrentThrow().Number, true, true, true, true);
                                    messageBox = new MessageBoxScreen(winner.Name + " wins the match", true, false);
                                    timer = 5000;

                                    DartsArena.Global.ScreenManager.AddScreen(messageBox);
                                    messageBox.Accepted += ExitMessageBoxAccepted;

                                    DartsMatch.GameState = DartsMatch.GameStateEnum.MatchWon;
                                    break;
                            }
                        }
                    }
                    break;
            }
        }
    }
}
