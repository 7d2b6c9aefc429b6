/*
 * Shows the multiplayer choice menu and keeps its entries in step with the sign-in state. Each
 * Update reads whether the player is signed into Live and sets State, whose setter clears and
 * refills MenuEntries only when the state changes. The entry order there is what OnSelectEntry
 * maps indexes against. Picking an entry closes this screen and opens the matching next one,
 * except the Live choice in trial mode, which stacks a message box on top. The screen also closes
 * itself when it is in front and sign-in or the storage device is missing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

namespace melrolor
{
    /// <summary>
    /// GUI for selecting Multiplayer type
    /// </summary>
    internal class MultiPlayerMenuScreen : MenuScreen
    {
        /// <summary>
        /// Loaded in LoadContent and added by the State setter, so they need loading before the
        /// first state change.
        /// </summary>
        Texture2D xboxLiveGameTexture, localMultiplayerTexture, systemLinkTexture, backTexture;

        private enum MultiPlayerMenuState
        {
            Empty,
            SignedInLocal,
            SignedInLive
        }

        /// <summary>
        /// Starting at Empty means the first Update always counts as a change and builds the
        /// entries.
        /// </summary>
        private MultiPlayerMenuState state = MultiPlayerMenuState.Empty;

        private MultiPlayerMenuState State
        {
            get { return state; }
            set
            {
                // Skipping equal values keeps Update, which sets the state every frame, from
                // clearing and re-adding the entries each time.
                if (state == value)
                { // same, no update
                }
                else
                {
                    state = value;

                    // When MenuEntries is null, the new state is still stored, so the entries are
                    // not built until the state changes again.
                    if (MenuEntries != null)
                        switch (state)
                        {
                            case MultiPlayerMenuState.Empty:
                                // Nothing...
                                break;
                            // Without Live the Live entry is left out, so each remaining index is
                            // one lower than in SignedInLive. OnSelectEntry must use the same
                            // order.
                            case MultiPlayerMenuState.SignedInLocal:
                                // Create the empty bucket
                                MenuEntries.Clear();
                                // Put content in the bucket
                                MenuEntries.Add(localMultiplayerTexture);
                                MenuEntries.Add(systemLinkTexture);
                                MenuEntries.Add(backTexture);
                                break;
                            // Four entries, in index order 0 to 3: Live game, local multiplayer,
                            // system link and back.
                            case MultiPlayerMenuState.SignedInLive:
                                // Create the empty bucket
                                MenuEntries.Clear();
                                // Put content in the bucket
                                MenuEntries.Add(xboxLiveGameTexture);
                                MenuEntries.Add(localMultiplayerTexture);
                                MenuEntries.Add(systemLinkTexture);
                                MenuEntries.Add(backTexture);
                                break;
                        }
                }
            }

        }

        /// <summary>
        /// Loads graphics content for MultiPlayerMenuScreen
        /// </summary>
        public override void LoadContent()
        {
            // Load content for menu items
            xboxLiveGameTexture = DartsArena.Global.FxManager.getTexture("Textures/menu/xboxlivegame");
            systemLinkTexture = DartsArena.Global.FxManager.getTexture("Textures/menu/systemlink");
            backTexture = DartsArena.Global.FxManager.getTexture("Textures/menu/back");
            localMultiplayerTexture = DartsArena.Global.FxManager.getTexture("Textures/menu/localmultiplayer");

            base.LoadContent();
        }


        public MultiPlayerMenuScreen()
            : base()
        {
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Runs every frame, so signing in or out of Live while the menu is open rebuilds it
            // through the setter.
            if (DartsArena.Global.SignedIntoLive)
                State = MultiPlayerMenuState.SignedInLive;
            else State = MultiPlayerMenuState.SignedInLocal;

            if (!otherScreenHasFocus && !coveredByOtherScreen)
            {
                // Checked only while the screen has focus and is not covered, so a message box on
                // top does not cause the removal.
                if (!DartsArena.Global.SignedIn || !DartsArena.Global.StorageDeviceSelected)
                {
                    // storage device must be selected in this menu!
                    // remove screen
                    ScreenManager.RemoveScreen(this);
                }
            }

        }



        protected override void OnSelectEntry(int entryIndex)
        {
            // The meaning of an index depends on the state. In Empty no entries exist, so any
            // selection is ignored.
            switch (state)
            {
                case MultiPlayerMenuState.SignedInLive:
                    switch (entryIndex)
                    {
                        case 0:
                            XBoxLiveMultiplayer();
                            break;
                        case 1:
                            LocalMultiplayer();
                            break;
                        case 2:
                            SystemLink();
                            break;
                        case 3:
                            OnCancel();
                            break;
                    }
                    break;
                case MultiPlayerMenuState.SignedInLocal:
                    switch (entryIndex)
                    {
                        case 0:
                            LocalMultiplayer();
                            break;
                        case 1:
                            SystemLink();
                            break;
                        case 2:
                            OnCancel();
                            break;
                    }
                    break;
            }
        }

        protected virtual void LocalMultiplayer()
        {
            // This menu is replaced by the next screen rather than covered by it.
            ScreenManager.RemoveScreen(this);
            ScreenManager.AddScreen(new OfflineLocalMultiplayerQuickMatchMenuScreen());
        }

        protected virtual void XBoxLiveMultiplayer()
        {
            // In trial mode this screen stays open under the message box; otherwise it is
            // replaced.
            if (DartsArena.Global.TrialMode)
            {
                // show not available box
                MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Not available in trial mode",true,false);

                ScreenManager.AddScreen(confirmExitMessageBox);
            }
            else
            {
                ScreenManager.RemoveScreen(this);
                ScreenManager.AddScreen(new XBoxLiveMultiplayerMenuScreen());
            }
        }

        protected virtual void SystemLink()
        {
            ScreenManager.RemoveScreen(this);
            ScreenManager.AddScreen(new OnlineQuickMatchMenuScreen(false,NetworkSessionType.SystemLink));
        }

        protected override void OnCancel()
        {
            // Both cancel and the back entry just close this screen.
            ScreenManager.RemoveScreen(this);
        }
    }
}
