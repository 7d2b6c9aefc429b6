using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace melrolor
{
    /// <summary>
    /// Turn-based cricket: only the active player throws, and turns pass on through nextPlayer.
    /// </summary>
    class CricketClassicRules : CricketRules
    {
        public CricketClassicRules(int bestOfLegs)
            : base(bestOfLegs)
        {
            this.MatchRuleType = MatchRules.MatchRuleTypeEnum.Classic;
        }

        public override void startMatch()
        {
            base.startMatch();

            // begin
            startLeg();
        }

        /// <summary>
        /// Every player is reset for the leg, but only the leg starter gets a turn. The others wait
        /// until nextPlayer hands it on.
        /// </summary>
        public override void startLeg()
        {
            // new legs switch legstarter
            this.currentPlayerIndex = getLegStarter();

            // go through all the players
            foreach (DartsPlayer player in this.DartsMatch.MatchLayout.PlayerList)
            {
                player.startLeg();
            }

            // start turn of active player
            getActivePlayer().startTurn();
        }

        public override void Update(GameTime gameTime)
        {

            base.Update(gameTime);

            // Only Idle and Busy are acted on here. Countdown, LegWon and MatchWon are left alone
            // by this switch.
            switch (this.DartsMatch.GameState)
            {
                case DartsMatch.GameStateEnum.Idle:
                    this.DartsMatch.GameState = DartsMatch.GameStateEnum.Countdown;
                    break;

                // main game state: read player input for number of darts until either players checkouts, busts or the number of darts is reached
                case DartsMatch.GameStateEnum.Busy:

                    // The cast assumes every player in a cricket match is a CricketDartsPlayer.
                    CricketDartsPlayer activePlayer = (CricketDartsPlayer)getActivePlayer();
                    // waiting for player input
                    if (activePlayer != null)
                    {

                        // player has reset the dart to end his throw
                        if (activePlayer.PlayerState == DartsPlayer.PlayerStateEnum.ThrowCompleted)
                        {
                            // add throw to the active player
                            MatchRules.ThrowResult result = this.addThrow(activePlayer);

                            // reset player input
                            activePlayer.endThrow();

                            // evaluate the result of this throw
                            switch (result)
                            {
                                case MatchRules.ThrowResult.ThrowOk:
                                    // continue with the next dart of this player
                                    activePlayer.startThrow();
                                    break;

                                case MatchRules.ThrowResult.TurnEnd:
                                    // continue to next player
                                    nextPlayer();
                                    break;

                                case MatchRules.ThrowResult.LegWon:

                                    // assign leg win to current player
                                    this.winner = activePlayer;

                                    // The leg is restarted before the message box appears, so
                                    // players are already reset while the win is shown.
                                    startLeg();

                                    // The first flag follows !IsOnline here, while the match-win
                                    // box always passes true.
                                    messageBox = new MessageBoxScreen(winner.Name + " wins the leg", !this.DartsMatch.IsOnline, false);
                                    DartsArena.Global.ScreenManager.AddScreen(messageBox);
                                    messageBox.Accepted += ExitMessageBoxAccepted;
                                    timer = 5000;

                                    this.DartsMatch.GameState = DartsMatch.GameStateEnum.LegWon;

                                    break;

                                case MatchRules.ThrowResult.MatchWon:

                                    // assign match win to current player
                                    this.winner = activePlayer;
                                    // Unlike a leg win, no new leg is started. The match stays in
                                    // MatchWon until the box is accepted.
                                    determineThrowReaction(activePlayer, true, true, true, true);

                                    messageBox = new MessageBoxScreen(winner.Name + " wins the match", true, false);
                                    timer = 5000;

                                    DartsArena.Global.ScreenManager.AddScreen(messageBox);
                                    messageBox.Accepted += ExitMessageBoxAccepted;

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
