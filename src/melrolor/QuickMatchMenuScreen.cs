/*
 * Builds a quick-match options menu on top of OptionScreen and turns the player's choices into
 * numeric match settings. The constructor flags decide which optional rows (ranked, difficulty,
 * best-of) exist and whether the 'Any' choices are offered. The State setter rebuilds the rows,
 * and records each row's position in the index fields, whenever the sign-in state changes. Update
 * drives that setter while the screen has focus and removes the screen when sign-in or storage is
 * lost. OnSelectEntry reads each row's choice through those index fields, maps it to a code and
 * passes the codes to the derived class's StartMatch.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using static melrolor.DartsArena;

namespace melrolor
{
    /// <summary>
    /// Single Player menu screen.
    /// </summary>
    abstract class QuickMatchMenuScreen : OptionScreen
    {
        /// <summary>
        /// Empty is the starting state and builds no rows; both signed-in states build the same
        /// menu.
        /// </summary>
        private enum QuickMatchMenuState
        {
            Empty,
            SignedInLocal,
            SignedInLive
        };

        #region Fields

        /// <summary>
        /// These flags are fixed at construction; the parameterless constructor keeps all of them
        /// true.
        /// </summary>
        private bool showDifficulty = true;
        public bool showRanked = true;
        private bool showBestOf = true;
        private bool isOnline = true;

        private QuickMatchMenuState state = QuickMatchMenuState.Empty;

        private Texture2D quickMatchTexture;

        /// <summary>
        /// Row positions recorded by the State setter, needed because hidden rows shift the later
        /// rows up. For example, with ranked hidden and difficulty shown, Difficulty is row 0, Game
        /// is row 1 and Best of is row 2.
        /// </summary>
        private int indexParty;
        private int indexRanked;
        private int indexDifficulty;
        private int indexMatchtype;
        private int indexBestOf;
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public QuickMatchMenuScreen()
        {
        }

        public QuickMatchMenuScreen(bool showDifficulty, bool showRanked, bool showBestOf, bool isOnline)
        {
            this.showDifficulty = showDifficulty;
            this.showRanked = showRanked;
            this.showBestOf = showBestOf;
            this.isOnline = isOnline;
        }

        private QuickMatchMenuState State
        {
            get
            {
                return state;
            }
            set
            {
                // Rebuilding only on a change keeps Update from clearing and refilling the rows
                // every frame.
                if (state == value)
                    return;

                state = value;

                if (MenuEntries == null)
                    return;

                switch (state)
                {
                    case QuickMatchMenuState.SignedInLocal:
                    case QuickMatchMenuState.SignedInLive:
                        {
                            MenuStartButton = "Start Match";
                            MenuCancelButton = "Back";
                            // Re-adds empty rows in display order, then fills them using a running
                            // index i, so each optional row takes the next free slot.
                            MenuEntries.Clear();
                            if (showRanked) MenuEntries.Add(new System.Collections.Generic.List<String>());
                            if (showDifficulty) MenuEntries.Add(new System.Collections.Generic.List<String>());
                            MenuEntries.Add(new System.Collections.Generic.List<String>());
                            if (showBestOf) MenuEntries.Add(new System.Collections.Generic.List<String>());
                            int i = 0;
 
                            if (showRanked)
                            {
                                // The ranked choices sit at indices 1 to 3, matching the three
                                // cases in OnSelectEntry.
                                MenuEntries[i].Clear();
                                MenuEntries[i].Add("Ranked");
                                MenuEntries[i].Add("Unranked");
                                MenuEntries[i].Add("Ranked");
                                indexRanked = i;
                                i++;
                            }

                            if (showDifficulty)
                            {
                                MenuEntries[i].Clear();
                                // The difficulty choices sit at indices 1 to 4, which
                                // OnSelectEntry maps to ratings.
                                MenuEntries[i].Add("Difficulty");
                                MenuEntries[i].Add("Beginner");
                                MenuEntries[i].Add("Amateur");
                                MenuEntries[i].Add("Semi-Pro");
                                MenuEntries[i].Add("Professional");
                                indexDifficulty = i;
                                i++;
                            }

                            // The game row is always present; the 'Any' choice at index 6 exists
                            // only online.
                            MenuEntries[i].Clear();
                            MenuEntries[i].Add("Game");
                            MenuEntries[i].Add("301");
                            MenuEntries[i].Add("501");
                            MenuEntries[i].Add("R10");
                            MenuEntries[i].Add("R15");
                            MenuEntries[i].Add("CRI");
                            if (isOnline) MenuEntries[i].Add("Any");

                            indexMatchtype = i;
                            i++;

                            if (showBestOf)
                            {
                                MenuEntries[i].Clear();
                                MenuEntries[i].Add("Best of");
                                MenuEntries[i].Add("1");
                                MenuEntries[i].Add("3");
                                MenuEntries[i].Add("5");
                                // 'Any' at index 4 exists only online. i is not advanced because
                                // this is the last row.
                                if (isOnline) MenuEntries[i].Add("Any");
                                indexBestOf = i;
                            }
                            
                            
                        }
                        break;
                }
            }
        }

        public override void LoadContent()
        {
            quickMatchTexture = Global.FxManager.getTexture("Textures/menu/quickmatch");

            base.LoadContent();
        }

        #endregion

        #region Update and Draw


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        /// <summary>
        /// Updates the menu contents for the sign-in state and closes the
        /// screen when the player is signed out or storage is unavailable.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Only the focused, uncovered screen updates its state or closes itself. The state is
            // set before the sign-in check, so the rows are built even on a frame where the screen
            // is then removed.
            if (!otherScreenHasFocus && !coveredByOtherScreen)
            {
                State = Global.SignedIntoLive ? QuickMatchMenuState.SignedInLive : QuickMatchMenuState.SignedInLocal;

                if (!Global.SignedIn || !Global.StorageDeviceSelected)
                {
                    ScreenManager.RemoveScreen(this);
                }
            }
        }
        #endregion

        #region Handle Input
        /// <summary>
        /// Event handler for when a menu entry is selected.
        /// </summary>
        protected override void OnSelectEntry(int verticalIndex, int horizontalIndex)
        {
            // These defaults apply when a row is hidden or its index matches no case. The method
            // ignores its parameters and reads the stored choice of every row, so selecting from
            // any row starts the match with all current choices.
            int int_party = 1;
            int int_ranked = 1;
            int int_matchtype = 0;

            int int_difficulty = 1;
            int int_bestof = 1;

            if (showRanked)
            {
                // The ranked choice index passes through unchanged as the ranked code.
                switch (selectedHorizontalEntry[indexRanked])
                {
                    case 1:
                        int_ranked = 1; //unranked
                        break;
                    case 2:
                        int_ranked = 2; //ranked casual
                        break;
                    case 3:
                        int_ranked = 3; //ranked random
                        break;
                }
            }
            else
            {
                int_ranked = 1; //unranked
            }

            // A hidden difficulty row switches on 0, which matches no case and leaves the rating
            // at 1. Otherwise each step maps to a rating; for example, Semi-Pro at index 3 gives
            // 70.
            switch (showDifficulty ? selectedHorizontalEntry[indexDifficulty] : 0)
            {
                case 1:
                    int_difficulty = 30;
                    break;
                case 2:
                    int_difficulty = 50;
                    break;
                case 3:
                    int_difficulty = 70;
                    break;
                case 4:
                    int_difficulty = 90;
                    break;
            }

            // Choices 1 to 5 map to codes 1 to 5; the online-only 'Any' at index 6 maps to 0, as
            // does any unmatched index.
            switch (selectedHorizontalEntry[indexMatchtype])
            {
                case 1:
                    int_matchtype = 1;
                    break;
                case 2:
                    int_matchtype = 2;
                    break;
                case 3:
                    int_matchtype = 3;
                    break;
                case 4:
                    int_matchtype = 4;
                    break;
                case 5:
                    int_matchtype = 5;
                    break;
                case 6:
                    int_matchtype = 0;
                    break;

            }

            // Best-of choices map to their numbers 1, 3 and 5, and 'Any' at index 4 maps to 0. A
            // hidden row switches on 0 and keeps the default of 1.
            switch (showBestOf ? selectedHorizontalEntry[indexBestOf] : 0)
            {
                case 1:
                    int_bestof = 1;
                    break;
                case 2:
                    int_bestof = 3;
                    break;
                case 3:
                    int_bestof = 5;
                    break;
                case 4:
                    int_bestof = 0;
                    break;

            }
  
            // Arguments are passed by position. int_difficulty lands in the parameter named
            // rating, and int_ranked in the parameter named ranked.
            StartMatch(int_matchtype, int_bestof, int_difficulty, int_party, int_ranked);
        }

        /// <summary>
        /// Receives the mapped codes from OnSelectEntry, where party is always 1.
        /// </summary>
        protected abstract void StartMatch(int matchType, int bestOf, int rating, int party, int ranked);

        public abstract void exitMenu();

        /// <summary>
        /// Lets the derived screen run exitMenu before this screen is removed.
        /// </summary>
        protected override void OnCancel()
        {
            exitMenu();
            ScreenManager.RemoveScreen(this);
        }
        #endregion
    }
}
