#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace melrolor
{
    #region SinglePlayerMenuScreen Class
    internal class SinglePlayerMenuScreen : MenuScreen
    {
        #region Initialization and State Management

        enum SinglePlayerMenuState
        {
            Empty,
            // Player is signed in and has available local storage.
            SignedInLocal,
            // Player is signed in and has available local storage and live plans.
            SignedInLive
        };

        /// <summary>
        /// Starts as Empty, which shows no entries. The first Update moves it to a signed-in state.
        /// </summary>
        SinglePlayerMenuState state = SinglePlayerMenuState.Empty;

        Texture2D quickMatchTexture;
        Texture2D arenaModeTexture;
        Texture2D backTexture;

        /// <summary>
        /// Update assigns this every frame, so the early return stops the entries being rebuilt
        /// while the state holds.
        /// </summary>
        SinglePlayerMenuState State
        {
            get
            {
                return state;
            }
            set
            {
                if (state == value)
                    return;

                state = value;
                if (MenuEntries != null)
                {
                    // Both signed-in states show the same three entries. Their order must match
                    // the indices handled in OnSelectEntry.
                    switch (state)
                    {
                        case SinglePlayerMenuState.SignedInLocal:
                        case SinglePlayerMenuState.SignedInLive:
                            {
                                MenuEntries.Clear();
                                MenuEntries.Add(quickMatchTexture);
                                MenuEntries.Add(arenaModeTexture);
                                MenuEntries.Add(backTexture);
                                break;
                            }
                    }
                }
            }
        }


        /// <summary>
        /// Textures must be loaded before the first Update, because the State setter adds them to
        /// MenuEntries.
        /// </summary>
        public override void LoadContent()
        {
            quickMatchTexture = DartsArena.Global.FxManager.getTexture("Textures/menu/quickmatch");
            arenaModeTexture = DartsArena.Global.FxManager.getTexture("Textures/menu/arenamode");
            backTexture = DartsArena.Global.FxManager.getTexture("Textures/menu/back");
            base.LoadContent();
        }

        #endregion


        #region Update

        /// <summary>
        /// Updates the single player menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);


            // Update the state of the menu based on whether the signed in
            // user has live plans.
            State = DartsArena.Global.SignedIntoLive ? SinglePlayerMenuState.SignedInLive : SinglePlayerMenuState.SignedInLocal;

            // If we are active but the player is no longer signed in or has no storage device, remove ourselves.
            if (!otherScreenHasFocus && !coveredByOtherScreen)
            {
                // This check only runs while this screen has focus and nothing covers it.
                if (!DartsArena.Global.SignedIn || !DartsArena.Global.StorageDeviceSelected)
                {
                    // Remove ourselves.
                    ScreenManager.RemoveScreen(this);
                }
            }
        }

        #endregion


        #region Handle Input

        /// <summary>
        /// Event handler for when the user selects a menu entry.
        /// </summary>
        protected override void OnSelectEntry(int entryIndex)
        {
            // In the Empty state no selection does anything, matching its empty entry list.
            switch (state)
            {
                case SinglePlayerMenuState.SignedInLocal:
                case SinglePlayerMenuState.SignedInLive:
                    switch (entryIndex)
                    {
                        case 0:
                            QuickMatch();
                            break;
                        case 1:
                            ArenaMode();
                            break;
                        case 2:
                            OnCancel();
                            break;
                    }
                    break;
            }

        }

        /// <summary>
        /// Event handler for when the user selects the quickmatch menu entry.
        /// </summary>
        protected virtual void QuickMatch()
        {
            // This screen is removed before the quick match screen is added.
            this.ScreenManager.RemoveScreen(this);
            this.ScreenManager.AddScreen(new OfflineQuickMatchMenuScreen());
        }

        protected virtual void ArenaMode()
        {
            this.ScreenManager.RemoveScreen(this);
            // A new offline arena match is generated each time this entry is chosen.
            this.ScreenManager.AddScreen(new OfflineMatchSetupScreen(DartsMatchManager.Instance.generateOfflineArenaDartsMatch()));
        }

        /// <summary>
        /// When the user cancels the menu, close this screen.
        /// </summary>
        protected override void OnCancel()
        {
            ScreenManager.RemoveScreen(this);
        }

        #endregion
    }
    #endregion
}
