/*
 * Main menu that rebuilds its entry list from sign-in and storage status and sends a chosen entry
 * to a sub-screen, the sign-in guide, a storage prompt or an exit confirmation. Update reads
 * Global.SignedIn, Global.StorageDeviceSelected and Global.SignedIntoLive and assigns State. The
 * State setter clears and refills MenuEntries with textures fetched in LoadContent, so LoadContent
 * has to run first or null textures would be added. OnSelectEntry reads an index according to the
 * current state, so the entry order in the setter and the index cases must stay in step. Exit
 * always goes through a confirmation box, and in trial mode accepting it opens a purchase screen
 * instead of quitting.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using static melrolor.DartsArena;

namespace melrolor
{
    class MainMenuScreen : MenuScreen
    {
        const int maxGamers = 2;
        /// <summary>
        /// Passed to Guide.ShowSignIn as the pane count, so the sign-in guide offers a single local
        /// profile slot.
        /// </summary>
        const int maxLocalGamers = 1;
        const int defaultGameType = 501;

        /// <summary>
        /// Which layout the menu shows. Empty is the starting value, and its setter case adds
        /// nothing, so the entries stay as the base class left them until Update assigns a real
        /// state.
        /// </summary>
        private enum MainMenuState
        {
            Empty,
            SignedOut,
            SignedInLocal,
            SignedInLive,
            StorageSelect
        }

        private MainMenuState state = MainMenuState.Empty;
        /// <summary>
        /// Every assignment rebuilds the list, even when the value is unchanged. Update assigns it
        /// on each frame the screen is uncovered, so the list is rebuilt that often. The null check
        /// skips the rebuild while MenuEntries is null.
        /// </summary>
        private MainMenuState State {
            get { return state; }
            set
            {
                state = value;
                if (this.MenuEntries != null)
                {
                    switch (state)
                    {
                        // Signed-in layouts have five entries. Index 3 shows the buy-now texture
                        // in trial mode and the instructions texture otherwise, and OnSelectEntry
                        // handles index 3 the same way in both cases.
                        case MainMenuState.SignedInLive:
                            MenuEntries.Clear();
                            MenuEntries.Add(singlePlayerTexture);
                            MenuEntries.Add(multiplayerTexture);
                            MenuEntries.Add(leaderboardsTexture);
                            if (Global.TrialMode)
                            {
                                MenuEntries.Add(buyNowTexture);
                            }
                            else
                            {
                                MenuEntries.Add(instructionsTexture);
                            }
                            MenuEntries.Add(exitTexture);
                            break;
                        // Same five entries as the Live layout. Live and local sign-in differ only
                        // in the state value, not in what the menu offers.
                        case MainMenuState.SignedInLocal:
                            MenuEntries.Clear();
                            MenuEntries.Add(singlePlayerTexture);
                            MenuEntries.Add(multiplayerTexture);
                            MenuEntries.Add(leaderboardsTexture);
                            if (Global.TrialMode)
                            {
                                MenuEntries.Add(buyNowTexture);
                            } else {
                                MenuEntries.Add(instructionsTexture);
                            }
                            MenuEntries.Add(exitTexture);
                            break;
                        // No profile signed in: only sign-in (index 0) and exit (index 1).
                        case MainMenuState.SignedOut:
                            MenuEntries.Clear();
                            MenuEntries.Add(signInTexture);
                            MenuEntries.Add(exitTexture);
                            break;
                        // Signed in, but no storage device chosen. Only the storage prompt and
                        // exit are offered, so no game mode can be entered without storage.
                        case MainMenuState.StorageSelect:
                            MenuEntries.Clear();
                            MenuEntries.Add(storageSelectTexture);
                            MenuEntries.Add(exitTexture);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        #region graphics

        /// <summary>
        /// Entry images filled in by LoadContent and reused by the State setter on every rebuild.
        /// </summary>
        Texture2D singlePlayerTexture;
        Texture2D leaderboardsTexture;
        Texture2D signInTexture;
        Texture2D exitTexture;
        Texture2D multiplayerTexture;
        Texture2D returnToArcadeTexture;
        Texture2D optionsTexture;
        Texture2D onlineMatchTexture;
        Texture2D blankTexture;
        Texture2D instructionsTexture;
        Texture2D storageSelectTexture;
        Texture2D buyNowTexture;

        /// <summary>
        /// Calls the base first, then fetches each menu image from Global.FxManager by its content
        /// path.
        /// </summary>
        public override void LoadContent() {
            base.LoadContent();
            singlePlayerTexture = Global.FxManager.getTexture("Textures/menu/singleplayer");
            signInTexture = Global.FxManager.getTexture("Textures/menu/signin");
            exitTexture = Global.FxManager.getTexture("Textures/menu/exit");
            onlineMatchTexture = Global.FxManager.getTexture("Textures/menu/onlinematch");
            leaderboardsTexture = Global.FxManager.getTexture("Textures/menu/onlinehighscores");
            instructionsTexture = Global.FxManager.getTexture("Textures/menu/instructions");
            optionsTexture = Global.FxManager.getTexture("Textures/menu/options");
            returnToArcadeTexture = Global.FxManager.getTexture("Textures/menu/exittodashboard");
            multiplayerTexture = Global.FxManager.getTexture("Textures/menu/multiplayer");
            blankTexture = Global.FxManager.getTexture("Textures/blank");
            storageSelectTexture = Global.FxManager.getTexture("Textures/menu/selectstorage");
            buyNowTexture = Global.FxManager.getTexture("Textures/menu/instructionsbuynow");
        }

        #endregion

        public MainMenuScreen()
        {
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Runs on every frame, whether or not the screen has focus, before the state is
            // chosen.
            Global.checkStorage();
            
            // Only run if no other screen has focus or is drawn on top
            if (!otherScreenHasFocus && !coveredByOtherScreen)
            {
                // Sign-in is checked first, then storage, then Live. Example: signed in with
                // storage but not on Live gives SignedInLocal. Signed in without storage gives
                // StorageSelect whatever the Live status.
                if (DartsArena.Global.SignedIn)
                {
                    if (Global.StorageDeviceSelected)
                    {
                        State = DartsArena.Global.SignedIntoLive ? MainMenuState.SignedInLive : MainMenuState.SignedInLocal;
                    }
                    else
                    {
                        State = MainMenuState.StorageSelect;
                    }
                }
                else
                {
                    State = MainMenuState.SignedOut;
                }
            }
        }

        /// <summary>
        /// Switches on the backing field, the layout set by the latest State assignment, so an
        /// index means whatever entry that layout put in that position.
        /// </summary>
        protected override void OnSelectEntry(int entryIndex)
        {
            switch (state)
            {
                case MainMenuState.SignedInLive:
                    switch (entryIndex)
                    {
                        case 0: //Singleplayer
                            SinglePlayer();
                            break;
                        case 1: //Multiplayer
                            MultiPlayer();
                            break;
                        case 2: //Leaderboards
                            Leaderboards();
                            break;
                        case 3: //instructions
                            Instructions();
                            break;
                        case 4: //exit
                            OnCancel();
                            break;
                    }
                    break;
                case MainMenuState.SignedInLocal:
                    switch (entryIndex)
                    {
                        case 0: //Singleplayer
                            SinglePlayer();
                            break;
                        case 1: //Multiplayer
                            MultiPlayer();
                            break;
                        case 2: //Leaderboards
                            Leaderboards();
                            break;
                        case 3: //instructions
                            Instructions();
                            break;
                        case 4: //exit
                            OnCancel();
                            break;
                    }
                    break;
                case MainMenuState.SignedOut:
                    switch (entryIndex)
                    {
                        case 0: //signin
                            // Avoids calling ShowSignIn while the guide is already on screen.
                            if (!Guide.IsVisible)
                            {
                                Guide.ShowSignIn(maxLocalGamers, false);
                            }
                            break;
                        case 1: //exit
                             OnCancel();
                            break;
                    }
                    break;
                case MainMenuState.StorageSelect:
                    switch (entryIndex)
                    {
                        case 0: //select storage
                            // On a later frame, once Global.StorageDeviceSelected reports true,
                            // Update switches the layout to a signed-in one.
                            Global.StorageDeviceManager.PromptForDevice();
                            break;
                        case 1: //exit
                            OnCancel();
                            break;
                    }
                    break;
            }

        }

        /// Shows the "are you sure you want to exit" message box.
        protected override void OnCancel()
        {
            // Both exit entries and the cancel input end here. The game only exits from the
            // Accepted handler.
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Exit Darts Arena ?", true, true);

            confirmExitMessageBox.Accepted += ExitMessageBoxAccepted;
            confirmExitMessageBox.Cancelled += ExitMessageBoxCancelled;

            ScreenManager.AddScreen(confirmExitMessageBox);
        }

        /// <summary>
        /// In trial mode an accepted exit opens BuyNowScreen rather than quitting. Otherwise it
        /// ends the game through ScreenManager.Game.Exit.
        /// </summary>
        void ExitMessageBoxAccepted(object sender, EventArgs e)
        {
            if (Global.TrialMode)
            {
                this.ScreenManager.AddScreen(new BuyNowScreen());
            }
            else
            {
                ScreenManager.Game.Exit();
            }
        }


        /// <summary>
        /// Declining does nothing, and the menu stays as it was.
        /// </summary>
        void ExitMessageBoxCancelled(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Each entry action checks storage again through Global.checkStorage and opens its screen
        /// only when that returns true. A false result leaves the menu unchanged.
        /// </summary>
        private void SinglePlayer()
        {
            if (Global.checkStorage())
            {
                this.ScreenManager.AddScreen(new SinglePlayerMenuScreen());
            }
        }

        /// <summary>
        /// Same storage check as SinglePlayer, then opens the multiplayer menu.
        /// </summary>
        private void MultiPlayer()
        {
            if (Global.checkStorage())
            {
                this.ScreenManager.AddScreen(new MultiPlayerMenuScreen());
            }
        }
        /// <summary>
        /// Same storage check, then opens the leaderboard screen.
        /// </summary>
        private void Leaderboards()
        {
            if (Global.checkStorage())
            {
                this.ScreenManager.AddScreen(new LeaderboardScreen());
            }
        }
        /// <summary>
        /// Reached from index 3 in both signed-in layouts, whether that slot shows the buy-now or
        /// the instructions image.
        /// </summary>
        private void Instructions()
        {
            if (Global.checkStorage())
            {
                this.ScreenManager.AddScreen(new InstructionsScreen());
            }
        }
    }
}
