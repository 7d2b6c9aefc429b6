/*
 * Runs party cricket, where all players throw at the same time rather than taking turns. Each new
 * leg starts every player's leg and turn together. In the Busy state, each update records
 * completed throws and then lets that player throw again, restarts only that player's turn, or
 * ends the leg or match. Ending the leg or match shows a message box, sets the timer to 5000 and
 * changes the match state. Idle moves straight to Countdown, and other states are handled only by
 * the base Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace melrolor
{
    class CricketPartyRules : CricketRules
    {
        public CricketPartyRules(int bestOfLegs)
            : base(bestOfLegs)
        {
            this.MatchRuleType = MatchRules.MatchRuleTypeEnum.Party;
        }

        public override void startMatch()
        {
            base.startMatch();

            // begin
            startLeg();
        }

        /// <summary>
        /// No leg starter or active player is chosen here, because every player starts a turn at
        /// once.
        /// </summary>
        public override void startLeg()
        {
            // go through all the players
            foreach (DartsPlayer player in this.DartsMatch.MatchLayout.PlayerList)
            {
                player.startLeg();
                player.startTurn();
            }
        }
        public override void Update(GameTime gameTime)
        {

            base.Update(gameTime);

            switch (this.DartsMatch.GameState)
            {
                case DartsMatch.GameStateEnum.Idle:
                    this.DartsMatch.GameState = DartsMatch.GameStateEnum.Countdown;
                    break;

                // main game state: read player input for number of darts until either players checkouts, busts or the number of darts is reached
                case DartsMatch.GameStateEnum.Busy:

                    // check input for every player
                    foreach (CricketDartsPlayer player in this.DartsMatch.MatchLayout.PlayerList)
                    {
                        // waiting for player input
                        // player has reset the dart to end his throw
                        if (this.DartsMatch.GameState == DartsMatch.GameStateEnum.Busy && player.PlayerState == DartsPlayer.PlayerStateEnum.ThrowCompleted)
                        {

                            // add throw
                            MatchRules.ThrowResult result = this.addThrow(player);
                            
                            // The player's input is reset before the result is acted on, so
                            // startThrow or startTurn below begins from a cleared throw.
                            player.endThrow();

                            switch (result)
                            {
                                case MatchRules.ThrowResult.ThrowOk:
                                    player.startThrow();
                                    break;

                                case MatchRules.ThrowResult.TurnEnd:
                                    // Only this player's turn restarts, and the other players
                                    // carry on with their own turns.
                                    player.startTurn();                       
                                    break;


                                // startLeg resets every player, including the winner, before the
                                // message box is shown.
                                case MatchRules.ThrowResult.LegWon:

                                        // assign leg win to current player
                                        this.winner = player;
                                        determineThrowReaction(player, true, true, false, false);

                                        // start new leg
                                        startLeg();

                                        messageBox = new MessageBoxScreen(winner.Name + " wins the leg", !this.DartsMatch.IsOnline, false);
                                        DartsArena.Global.ScreenManager.AddScreen(messageBox);
                                        messageBox.Accepted += ExitMessageBoxAccepted;
                                        timer = 5000;

                                        // Leaving Busy makes the state check in the loop skip the
                                        // remaining players for this update, so no later throw
                                        // counts toward the new leg.
                                        this.DartsMatch.GameState = DartsMatch.GameStateEnum.LegWon;

                                        break;

                                case MatchRules.ThrowResult.MatchWon:

                                        // assign match win to current player
                                        this.winner = player;
                                        // Passes different flags from the leg-won case above,
                                        // where the last two are false.
                                        determineThrowReaction(player, true,true,true,true);

                                        messageBox = new MessageBoxScreen(winner.Name + " wins the match", true, false);
                                        timer = 5000;

                                        DartsArena.Global.ScreenManager.AddScreen(messageBox);
                                        messageBox.Accepted += ExitMessageBoxAccepted;

                                        // Like LegWon, this stops the loop from processing any
                                        // further players in this update.
                                        this.DartsMatch.GameState = DartsMatch.GameStateEnum.MatchWon;

                                        break;
                            }

                        }

                    }
                    break;
            }
        }
    }
}
