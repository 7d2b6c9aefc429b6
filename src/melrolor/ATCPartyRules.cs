/*
 * Runs an around-the-clock match in which all players throw at once: startLeg resets every player
 * and opens a turn for each of them. Update is polled each frame; Idle goes to Countdown, and in
 * Busy every player with a completed throw is scored in list order. An ended turn is closed and
 * reopened for the same player instead of passing play on. A leg or match win shows a message box
 * and switches state as in the classic rules.
 */
namespace melrolor
{
    /// <summary>
    /// Enables the player to play ATC Party match
    /// -Match Types: Around The Clock (multiple series: 1-15, 10-20, 1-20) or (Triple+Outer Bull 1-20)
    /// -Match Mode: Party
    /// </summary>
    class ATCPartyRules : ATCRules
    {
        public ATCPartyRules(int type, int bestOfLegs) : base(type, bestOfLegs) 
        {
            // Marks these rules as the Party mode; the match type and leg count go to the base
            // class.
            MatchRuleType = MatchRules.MatchRuleTypeEnum.Party;
        }


        public override void startMatch()
        {
            base.startMatch();

            startLeg();
        }


        //---------------------------------------------------------------------
        public override void startLeg()
        {
            // No leg starter is chosen here: each player gets startLeg and then startTurn, so all
            // turns are open together.
            foreach (ATCDartsPlayer player in DartsMatch.MatchLayout.PlayerList)
            {
                player.startLeg();
                player.startTurn();                
            }            
        }

        
        //---------------------------------------------------------------------
        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            base.Update(gameTime);

            switch (DartsMatch.GameState)
            {
                case DartsMatch.GameStateEnum.Idle:
                    DartsMatch.GameState = DartsMatch.GameStateEnum.Countdown;
                    break;

                case DartsMatch.GameStateEnum.Busy:
                    // wait for current player to complete and read in his input.
                    foreach (ATCDartsPlayer player in DartsMatch.MatchLayout.PlayerList)
                    {
                        // The state is checked again for each player because a win earlier in the
                        // same loop moves it off Busy; later players' completed throws are then
                        // not scored in this frame.
                        if (DartsMatch.GameState == DartsMatch.GameStateEnum.Busy && player.PlayerState == DartsPlayer.PlayerStateEnum.ThrowCompleted)
                        {
                            // Scoring comes before endThrow, and endThrow runs whatever the
                            // result.
                            MatchRules.ThrowResult res = addThrow(player);
                            player.endThrow();

                            switch (res)
                            {
                                case MatchRules.ThrowResult.ThrowOk: player.startThrow();
                                    break;
                                // A finished turn is closed and a fresh one opened for the same
                                // player, with no handover.
                                case MatchRules.ThrowResult.TurnEnd: player.endTurn();
                                      player.startTurn();
                                    break;
                                case MatchRules.ThrowResult.LegWon: winner = player;

                                    determineThrowReaction(player, player.CurrentTurn.getCurrentThrow().Number, true, true, false, false);

                                    // startLeg reopens turns for every player before the leg
                                    // message shows.
                                    startLeg();
                                    messageBox = new MessageBoxScreen(winner.Name + " wins the leg",!DartsMatch.IsOnline,false);
                                    DartsArena.Global.ScreenManager.AddScreen(messageBox);
                                    messageBox.Accepted += ExitMessageBoxAccepted;
                                    timer = 5000;
                                    DartsMatch.GameState = DartsMatch.GameStateEnum.LegWon;
                                    break;
                                case MatchRules.ThrowResult.MatchWon: winner = player;

                                    determineThrowReaction(player, player.CurrentTurn.getCurrentThrow().Number, true, true, true, true);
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
