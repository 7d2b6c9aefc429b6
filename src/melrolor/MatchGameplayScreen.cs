/*
 * Hosts one DartsMatch as a game screen. The constructor records the match as the global last
 * match and gives each player's avatar its animation set, and LoadContent loads the match's
 * content. HandleInput turns a cancel press into a chain of confirmation boxes and otherwise
 * passes input to the match. Each frame, Update advances the match unless paused and exits if a
 * needed player signs out or the storage device is lost. When the match finishes, the screen
 * removes itself and, in arena mode, pushes the next screen. Draw clears to black and draws the
 * match in one sprite batch.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace melrolor
{
    abstract class MatchGameplayScreen : GameScreen
    {
        /// <summary>
        /// Update and Draw check this for null, but the constructor, HandleInput and exitMatch use
        /// it directly.
        /// </summary>
        public DartsMatch DartsMatch;
        /// <summary>
        /// When true, Update returns before base.Update, so the match update, the sign-in checks
        /// and the finish handling all stop.
        /// </summary>
        public bool paused = false;

        public enum MatchEndStatesEnum
        {
            Player1Wins,
            Player2Wins,
            OpponentLeft,
            SelfLeft
        } ;

        /// <summary>
        /// Constructor.
        /// </summary>
        public MatchGameplayScreen(DartsMatch match)
        {
            this.DartsMatch = match;
            DartsArena.Global.LastMatch = this.DartsMatch;

            // Avatars are optional. Player 0 gets the first animation set and player 1 the second,
            // so PlayerList must hold at least two players.
            if (match.PlayerList[0].avatar != null)
            {
                match.PlayerList[0].avatar.useAnimationSet(AvatarWrapper.Avatar.animationsSet1);
            }
            if (match.PlayerList[1].avatar != null)
            {
                match.PlayerList[1].avatar.useAnimationSet(AvatarWrapper.Avatar.animationsSet2);
            }
        }

        public override void LoadContent()
        {
            base.LoadContent();

            this.DartsMatch.LoadContent(DartsArena.Global.ScreenManager.Content);
        }


        /// <summary>
        /// Handles input for the match.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // The match still receives this same input at the end of the method, after the box has
            // been added.
            if (input.MenuCancel)
            {
                // Ask for confirmation before quitting.
                MessageBoxScreen yesnoMsgBox = new MessageBoxScreen("Quit Match ?", true /*continueButton*/, true /*cancelButton*/);
                yesnoMsgBox.Accepted += ExitMessageBoxAccepted;
                yesnoMsgBox.Cancelled += ExitMessageBoxCancelled;

                //add this child to the list of child
                ScreenManager.AddScreen(yesnoMsgBox);
            }

            // Test shortcut for local testing only: holding W marks the local player as winner and
            // sets Finished, so the next Update runs the normal finish path.
            if (DartsArena.Global.LOCALTESTING && input.CurrentKeyboardState.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.W))
            {
                this.DartsMatch.MatchRules.setWon(this.DartsMatch.getLocalPlayer());
                this.DartsMatch.GameState = DartsMatch.GameStateEnum.Finished;
            }

            this.DartsMatch.HandleInput(input);
        }

        void ExitMessageBoxCancelled(object sender, EventArgs e)
        {
        }

        void ExitMessageBoxAccepted(object sender, EventArgs e)
        {
            // Arena matches need a second confirmation, because leaving loses the streak. Only
            // accepting that second box exits. Both cancel handlers are empty, so the match simply
            // continues.
            if (this.DartsMatch.IsArenaMode)
            {
                MessageBoxScreen yesnoMsgBox = new MessageBoxScreen("Lose your current winning streak ?", true /*continueButton*/, true /*cancelButton*/);
                yesnoMsgBox.Accepted += ExitArenaModeMessageBoxAccepted;
                yesnoMsgBox.Cancelled += ExitArenaModeMessageBoxCancelled;

                //add this child to the list of child
                ScreenManager.AddScreen(yesnoMsgBox);

            }
            else
            {
                exitMatch();
                ScreenManager.RemoveScreen(this);
            }
        }

        void ExitArenaModeMessageBoxCancelled(object sender, EventArgs e)
        {
        }

        void ExitArenaModeMessageBoxAccepted(object sender, EventArgs e)
        {
            exitMatch();
            ScreenManager.RemoveScreen(this);
        }

        /// <summary>
        /// Called when the users leaves the match
        /// If the match is not finished yet, it counts as a forfeit on this player for this current match
        /// </summary>
        public virtual void exitMatch()
        {
            // Only an unfinished match is forfeited. The finish path in Update calls this after
            // the state is already Finished, so no forfeit is sent there.
            if (this.DartsMatch.GameState != DartsMatch.GameStateEnum.Finished)
            {
                //tell the opponent we forfeited
                this.DartsMatch.MatchRules.forfeitMatch();
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            //any update should stop when game is paused
            if (paused)
            {
                return;
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            //Either we log off, or the second player does under Local Multiplayer, then the match is exited
            if (!otherScreenHasFocus && !coveredByOtherScreen)
            {
                // These checks run only while this screen is focused and uncovered, so an open
                // message box delays them. Returning right after RemoveScreen skips the match
                // update for that frame.
                if (!DartsArena.Global.SignedIn || !DartsArena.Global.StorageDeviceSelected)
                {
                    exitMatch();
                    ScreenManager.RemoveScreen(this); return;
                }

                // Covers a local second player signing out while the primary player stays signed
                // in.
                if (this.DartsMatch.getOpponent().PlayerType == DartsPlayer.PlayerTypeEnum.SecondPlayer &&
                    !DartsArena.Global.SignedIn2)
                {
                    exitMatch();
                    ScreenManager.RemoveScreen(this); return;
                }
            }

            if (this.DartsMatch != null)
            {
                this.DartsMatch.Update(gameTime);

                //check if match is over and set the according message
                if (this.DartsMatch.GameState == DartsMatch.GameStateEnum.Finished)
                {
                    // A subclass override of this virtual method can add its own end-of-match work
                    // here.
                    exitMatch();

                    ScreenManager.RemoveScreen(this);

                    DartsArena.Global.LastMatch = this.DartsMatch;

                    // Non-arena matches only remove the screen. Offline arena matches store the
                    // finished match and open setup for a freshly generated next match. Online
                    // arena matches return to the main menu.
                    if (this.DartsMatch.IsArenaMode == true &&
                        this.DartsMatch.IsOnline == false)
                    {
                        DartsArena.Global.LastOfflineArenaMatch = this.DartsMatch;
                        ScreenManager.AddScreen(new OfflineMatchSetupScreen(DartsMatchManager.Instance.generateOfflineArenaDartsMatch()));
                        
                    }
                    else if(this.DartsMatch.IsArenaMode == true &&
                        this.DartsMatch.IsOnline == true)
                    {
                        ScreenManager.AddScreen(new MainMenuScreen());
                    }
                }
            }
        }

        public override void  Draw(GameTime gameTime)
        {
            this.ScreenManager.GraphicsDevice.Clear(Color.Black);

            SpriteBatch g = DartsArena.Global.ScreenManager.SpriteBatch;
            // BackToFront sorting lets the layer depths passed by the match's draw calls set the
            // drawing order.
            g.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

            //draws the game
            if (this.DartsMatch != null)
            {
                this.DartsMatch.Draw(gameTime, g);
            }

            g.End();
        }
    }
}
