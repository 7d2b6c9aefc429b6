/*
 * Match setup for a local two-player game. On each input pass, a pad other than the controlling
 * one that presses A either opens the sign-in guide or, if already signed in, becomes the
 * opponent's controller and marks the opponent ready. Input then goes to the base screen. Starting
 * the match swaps this screen for offline gameplay.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace melrolor
{
    class OfflineMultiplayerMatchSetupScreen : MatchSetupScreen
    {
        private bool guideSignin = false;

        public OfflineMultiplayerMatchSetupScreen(DartsMatch match)
            : base(match)
        {
        }

        public override void HandleInput(InputState input)
        {

            // Allow controlling players to ready up and select different players, for all controllers

            for (PlayerIndex controller = PlayerIndex.One; controller <= PlayerIndex.Four; ++controller)
            {
                // Polled from the raw pad state on every call, not from InputState, so a held A
                // keeps registering until the opponent is ready.
                if ((GamePad.GetState(controller).Buttons.A == ButtonState.Pressed) &&
                        (controller != DartsPlayerManager.Instance.ControllingPlayer))
                {

                    SignedInGamer player2 = DartsPlayerManager.Instance.getSignedInGamer(controller);
                    if (player2 == null)
                    {
                        // Show sign-in UI if player 2 is not signed in
                        if (!Guide.IsVisible)
                        {
                            // Asks for one sign-in pane; the break stops the scan so only one
                            // guide opens per pass.
                            Guide.ShowSignIn(1, false);
                            guideSignin = true;
                            break;
                        }

                    }
                    else
                    {
                        // Once the opponent is ready, presses from other pads are ignored, so the
                        // first signed-in pad to press A takes the seat.
                        if (!match.getOpponent().PlayerReady)
                        {
                            // Make player 2 the controlling player
                            input.ControllingPlayer2 = controller;
                            // The pad is recorded in both the input state and the player manager.
                            DartsPlayerManager.Instance.ControllingPlayer2 = controller;

                            DartsPlayer player;

                            player = match.getOpponent();
                            // initPlayer gets the opponent by ref, so it can replace the
                            // reference; the ready flag is then set through getOpponent.
                            DartsPlayerManager.Instance.initPlayer(controller, ref player);
                            match.getOpponent().PlayerReady = true;

                            break;
                        }

                    }


                }

            }

                        
            base.HandleInput(input);
        }


        protected override void startMatch(DartsMatch match)
        {
            // The gameplay screen is built before this screen is removed, and match.startMatch
            // runs only after it has been added.
            OfflineMatchGameplayScreen screen = new OfflineMatchGameplayScreen(match);
            ScreenManager.RemoveScreen(this);
            ScreenManager.AddScreen(screen);
            match.startMatch();
	    }


        /// <summary>
        /// Leaving this screen does nothing beyond the base behaviour.
        /// </summary>
        protected override void exitMenu()
        {
        }



    }
}
