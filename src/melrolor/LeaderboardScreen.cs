/*
 * Displays one online or offline highscore list at a time, with ten ranks per page, the viewing
 * player's own entry and a back hint. LoadContent picks a starting board from the last match's
 * type and party flag. Every board change goes through OnSelectEntry, which resets paging and arms
 * a 1000 ms delay. Update counts that delay down and, once the leaderboard manager is not loading,
 * fetches the list and the player's score; it also rebuilds the position, panel rectangle and
 * title each frame. Draw lays out rows downward from the position field, so it depends on Update
 * having reset that field first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using static melrolor.DartsArena;

namespace melrolor
{
    /// <summary>
    /// The leaderboard screen showing the highscore lists for each game mode
    /// </summary>
    class LeaderboardScreen : GameScreen
    {
        /// <summary>
        /// Index of the board being shown, in the same numbering as the LeaderboardManager
        /// constants; left and right wrap it within HighscoreListCount.
        /// </summary>
        int selectedVerticalEntry = 0;


        SoundEffect menuMove;
        SoundEffect menuSelect;
        SoundEffect menuBack;

        /// <summary>
        /// Base layer depth for text; drawShadowString puts the shadow at LAYER - .01 and the text
        /// at LAYER - .02.
        /// </summary>
        float LAYER = 0.8F;

        Texture2D dartsArenaTexture;
        Texture2D blankTexture;
        SpriteFont bigFont;
        SpriteFont smallFont;

        SpriteFont controllerFont;


        // The title of the menu
        string menuTitle = null;
        protected string MenuTitle
        {
            get { return menuTitle; }
            set { menuTitle = value; }
        }
        // The title texture of the menu
        Texture2D menuTitleTexture;
        protected Texture2D MenuTitleTexture
        {
            get { return menuTitleTexture; }
            set { menuTitleTexture = value; }
        }

        string menuStartButton = "";
        protected string MenuStartButton
        {
            get { return menuStartButton; }
            set { menuStartButton = value; }
        }

        string menuCancelButton = "Back";
        protected string MenuCancelButton
        {
            get { return menuCancelButton; }
            set { menuCancelButton = value; }
        }



        /// <summary>
        /// First rank index shown, a multiple of 10 from 0 to maxEntries - 10 (90 here), reset to 0
        /// on every board change.
        /// </summary>
        int listStart = 0;
        /// <summary>
        /// Number of entries requested per leaderboard and the bound for paging; Draw shows ranks
        /// listStart+1 to listStart+10.
        /// </summary>
        int maxEntries = 100;

        DartsPlayer currentPlayer;
        /// <summary>
        /// delayTimer counts milliseconds down after a board is chosen, and delay marks that a
        /// fetch is still owed, so getLeaderboards runs once per selection even though the timer
        /// keeps falling afterwards.
        /// </summary>
        int delayTimer = 0;
        bool delay = false;
        /// <summary>
        /// Reads the manager's flag on every access, so Update and Draw see loading changes without
        /// any refresh step.
        /// </summary>
        bool loading { get { return LeaderboardManager.Instance.Loading; } }
        

        /// <summary>
        /// Left inset of the rank column from the panel's left edge; the name and score columns are
        /// offset from it.
        /// </summary>
        int horizontalSpace = 220;


        #region Initialization

        /// <summary>
        /// Starts empty so Draw's length check shows placeholder rows before the first fetch; a
        /// null currentScore makes Draw show the player's name without a score.
        /// </summary>
        Highscores2.Highscore[] currentList = new Highscores2.Highscore[0];
        Highscores2.Highscore currentScore = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        public LeaderboardScreen()
        {
            // One second to transition on and none to transition off.
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
        }


        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            dartsArenaTexture = Global.FxManager.getTexture("Textures/menu/dartsarena");
            
            menuMove = Global.FxManager.getSound("Audio\\Waves\\beep3");    
            menuSelect = Global.FxManager.getSound("Audio\\Waves\\beep1");
            menuBack = Global.FxManager.getSound("Audio\\Waves\\beep3");

            bigFont = Global.FxManager.getFont("Fonts/OptionScreenSmallFont");
            smallFont = Global.FxManager.getFont("Fonts/OptionScreenExtraSmallFont");
            blankTexture = Global.FxManager.getTexture("Textures/blank");
            controllerFont = Global.FxManager.getFont("Fonts/xboxControllerSpriteFont");


            // The local player's scores are handed to the manager before any board is scheduled.
            currentPlayer = DartsPlayerManager.Instance.getLeaderboardDartsPlayer();
            LeaderboardManager.Instance.addLocalPlayerHighscores(currentPlayer);
            // Maps the last match type and party flag to the matching quick-match board, or
            // classic 301 when there is no last match; for a type that is none of these five,
            // nothing is scheduled and the list stays empty until the player moves left or right.
            if (Global.LastMatch != null)
            {
                if (Global.LastMatch.MatchType == DartsMatch.MatchTypeEnum.MatchType_301)
                {
                    if (Global.LastMatch.IsParty)
                    {
                        OnSelectEntry(LeaderboardManager.ONLINE_PARTY_QUICKMATCHMODE_301);
                    }
                    else
                    {
                        OnSelectEntry(LeaderboardManager.ONLINE_CLASSIC_QUICKMATCHMODE_301);
                    }
                }
                else if (Global.LastMatch.MatchType == DartsMatch.MatchTypeEnum.MatchType_501)
                {
                    if (Global.LastMatch.IsParty)
                    {
                        OnSelectEntry(LeaderboardManager.ONLINE_PARTY_QUICKMATCHMODE_501);
                    }
                    else
                    {
                        OnSelectEntry(LeaderboardManager.ONLINE_CLASSIC_QUICKMATCHMODE_501);
                    }
                }
                else if (Global.LastMatch.MatchType == DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_10)
                {
                    if (Global.LastMatch.IsParty)
                    {
                        OnSelectEntry(LeaderboardManager.ONLINE_PARTY_QUICKMATCHMODE_R10);
                    }
                    else
                    {
                        OnSelectEntry(LeaderboardManager.ONLINE_CLASSIC_QUICKMATCHMODE_R10);
                    }
                }
                else if (Global.LastMatch.MatchType == DartsMatch.MatchTypeEnum.MatchType_Around_The_Clock_15)
                {
                    if (Global.LastMatch.IsParty)
                    {
                        OnSelectEntry(LeaderboardManager.ONLINE_PARTY_QUICKMATCHMODE_R15);
                    }
                    else
                    {
                        OnSelectEntry(LeaderboardManager.ONLINE_CLASSIC_QUICKMATCHMODE_R15);
                    }
                }
                else if (Global.LastMatch.MatchType == DartsMatch.MatchTypeEnum.MatchType_Cricket)
                {
                    if (Global.LastMatch.IsParty)
                    {
                        OnSelectEntry(LeaderboardManager.ONLINE_PARTY_QUICKMATCHMODE_CRI);
                    }
                    else
                    {
                        OnSelectEntry(LeaderboardManager.ONLINE_CLASSIC_QUICKMATCHMODE_CRI);
                    }
                }
                
            }
            else
            {
                OnSelectEntry(LeaderboardManager.ONLINE_CLASSIC_QUICKMATCHMODE_301);
            }
            

            base.LoadContent();
        }

        #endregion


        #region Handle Input

        /// <summary>
        /// Responds to user input, changing the selected leaderboard, scrolling
        /// the list or leaving the screen.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Move to the previous leaderboard?
            if (input.MenuLeft)
            {
                // Below 0 wraps to the last board; for example, with a count of 12, left from 0
                // gives 11.
                selectedVerticalEntry--;

                if (selectedVerticalEntry < 0)
                    selectedVerticalEntry = LeaderboardManager.Instance.HighscoreListCount-1;

                // Each move restarts the delay and returns to the first page, and the new list is
                // fetched only once the timer runs out.
                OnSelectEntry(selectedVerticalEntry   );
                menuMove.Play();
            }

            // Move to the next leaderboard?
            if (input.MenuRight)
            {
                selectedVerticalEntry++;

                if (selectedVerticalEntry >= LeaderboardManager.Instance.HighscoreListCount)
                    selectedVerticalEntry = 0;

                OnSelectEntry(selectedVerticalEntry);
                menuMove.Play();
            }

            // Scroll the list down?
            if (input.MenuDown)
            {
                // Paging clamps rather than wraps: from 90 a down press gives 100, which is above
                // 90, so it stays at 90 and shows ranks 91 to 100.
                listStart += 10;

                if (listStart > maxEntries-10)
                {
                    listStart = maxEntries-10;
                }
            }

            // Scroll the list up?
            if (input.MenuUp)
            {
                listStart -= 10;

                if (listStart < 0)
                {
                    listStart = 0;
                }
            }


            // Check for a cancel.
            if (input.MenuCancel)
            {
                OnCancel(   );
            }
        }


        /// <summary>
        /// Selects a leaderboard and schedules loading its entries after a short delay.
        /// </summary>
        protected void OnSelectEntry(int verticalIndex)
        {
            // Fetches nothing itself; it only sets the timer and flag that Update checks, and goes
            // back to the first page so the new board starts at rank 1.
            selectedVerticalEntry = verticalIndex;
            delayTimer = 1000;
            delay = true;
            listStart = 0;
        }

        private void getLeaderboards()
        {
            // Requests up to maxEntries entries for the selected board, then looks up the current
            // player's own entry by name; a null result makes Draw fall back to the name alone.
            currentList = LeaderboardManager.Instance.getHighscores(selectedVerticalEntry, maxEntries);
            currentScore = LeaderboardManager.Instance.getHighscore(currentPlayer.Name, selectedVerticalEntry);
        }

        /// <summary>
        /// When the user cancels the menu, leave the screen
        /// </summary>
        protected void OnCancel()
        {
            // Removes the screen through the screen manager directly rather than through
            // ExitScreen.
            ScreenManager.RemoveScreen(this);
        }

        #endregion

        #region Update and Draw

        int horzSpan;
        int x;

        /// <summary>
        /// Loads the selected leaderboard when due and updates the layout and title.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);


            // Only the Milliseconds component of the elapsed time is subtracted; the fetch fires
            // on the first frame after the timer reaches zero while delay is still set and the
            // scores have loaded.
            delayTimer -= gameTime.ElapsedGameTime.Milliseconds;
            // For example, at 16 ms per frame the 1000 ms runs out on the 63rd update (16 × 63 =
            // 1008); if the manager is still loading, the fetch waits because delay stays set.
            if (delayTimer <= 0 && delay && !loading)
            {
                delay = false;
                getLeaderboards();
            }

            // Place the list at 40% of the screen height.
            Viewport viewPort = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewPortSize = new Vector2(viewPort.Width, viewPort.Height);
            // Rebuilt every frame because Draw shifts position as it lays out rows; on a
            // 720-pixel-high viewport it starts at Y 288.
            position = new Vector2(0, viewPortSize.Y * .4f);

            // Offset the position during the transition
            float t = (float)Math.Pow(TransitionPosition, 2);

            // Squaring TransitionPosition eases the slide; for example, 0.5 while transitioning on
            // adds 0.25 × 256 = 64 pixels, and other states scale by 512.
            if (ScreenState == ScreenState.TransitionOn)
                position.Y += t * 256;
            else
                position.Y += t * 512;



            int width = 1000;
            int height = 440;

            // A 1000 × 440 panel centred on the viewport; on 1280 × 720 its top-left corner is
            // (140, 140).
            menuPos = new Rectangle(((int)viewPortSize.X / 2) - width / 2,
                                        ((int)viewPortSize.Y / 2) - height / 2,
                                        width, height);


            // An index not listed here keeps the previous title.
            switch (selectedVerticalEntry)
            {
                case LeaderboardManager.OFFLINE_ARENAMODE:
                    menuTitle = "OFFLINE ARENAMODE HIGHEST WINNING STREAK";
                    break;
                case LeaderboardManager.ONLINE_ARENAMODE:
                    menuTitle = "ONLINE ARENAMODE HIGHEST WINNING STREAK";
                    break;
                case LeaderboardManager.ONLINE_CLASSIC_QUICKMATCHMODE_301:
                    menuTitle = "CLASSIC 301 ONLINE SKILL";
                    break;
                case LeaderboardManager.ONLINE_PARTY_QUICKMATCHMODE_301:
                    menuTitle = "PARTY 301 ONLINE SKILL";
                    break;
                case LeaderboardManager.ONLINE_CLASSIC_QUICKMATCHMODE_501:
                    menuTitle = "CLASSIC 501 ONLINE SKILL";
                    break;
                case LeaderboardManager.ONLINE_PARTY_QUICKMATCHMODE_501:
                    menuTitle = "PARTY 501 ONLINE SKILL";
                    break;
                case LeaderboardManager.ONLINE_CLASSIC_QUICKMATCHMODE_CRI:
                    menuTitle = "CLASSIC CRICKET ONLINE SKILL";
                    break;
                case LeaderboardManager.ONLINE_PARTY_QUICKMATCHMODE_CRI:
                    menuTitle = "PARTY CRICKET ONLINE SKILL";
                    break;
                case LeaderboardManager.ONLINE_CLASSIC_QUICKMATCHMODE_R10:
                    menuTitle = "CLASSIC ROUND THE CLOCK 10 ONLINE SKILL";
                    break;
                case LeaderboardManager.ONLINE_PARTY_QUICKMATCHMODE_R10:
                    menuTitle = "PARTY ROUND THE CLOCK 10 ONLINE SKILL";
                    break;
                case LeaderboardManager.ONLINE_CLASSIC_QUICKMATCHMODE_R15:
                    menuTitle = "CLASSIC ROUND THE CLOCK 15 ONLINE SKILL";
                    break;
                case LeaderboardManager.ONLINE_PARTY_QUICKMATCHMODE_R15:
                    menuTitle = "PARTY ROUND THE CLOCK 15 ONLINE SKILL";
                    break;
               
            }


            

        }

        Rectangle menuPos;
        Vector2 position;
        

        


        /// <summary>
        /// Draws the leaderboard screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            
            ScreenManager.SpriteBatch.Begin();


            // A vertical origin of half the screen font's line spacing centres the logo vertically
            // on Y 70.
            Vector2 origin = new Vector2(0, ScreenManager.Font.LineSpacing / 2);
            if (dartsArenaTexture != null)
            {
                ScreenManager.SpriteBatch.Draw(dartsArenaTexture, new Vector2(position.Y-115, 70), null, Color.White,
                    0, origin, 1, SpriteEffects.None, 0);
            }



            Color color = Color.White;
            Color transColor = new Color(color, 128);

            // A faint black panel at alpha 30, with a darker 70-pixel header band at alpha 60 over
            // it; both take their top from menuPos.Y + position.Y - 240, so they move with the
            // transition, e.g. 140 + 288 - 240 = 188 on a 720-pixel viewport.
            ScreenManager.SpriteBatch.Draw(blankTexture,
                    new Rectangle(menuPos.X, menuPos.Y+(int)position.Y-240, menuPos.Width, menuPos.Height), new Color(Color.Black, 30));
            ScreenManager.SpriteBatch.Draw(blankTexture,
                    new Rectangle(menuPos.X, menuPos.Y + (int)position.Y - 240, menuPos.Width, 70), new Color(Color.Black, 60));

            if (menuTitle != null)
            {
                String headerText = MenuTitle;
                // The title is centred across the panel width by its measured width and placed 90
                // pixels above position.Y.
                Vector2 headerPosition = new Vector2(menuPos.X, position.Y - 90);
                headerPosition = headerPosition + 
                    new Vector2(menuPos.Width / 2 - bigFont.MeasureString(headerText).X / 2, 0f);

                //draw string with shadow
                drawShadowString(ScreenManager.SpriteBatch, bigFont, headerText, headerPosition, false, Color.White);
            }

            // Rows start 60 pixels above position.Y and are pushed down by the title's height when
            // a title is set.
            position.Y -= 60;
            if (menuTitle != null) position.Y += bigFont.MeasureString(MenuTitle).Y;

            if (loading)
            {
                // While loading, a single message replaces the rows, and the position is advanced
                // so the player's row and back hint still fall below it.
                position.X = menuPos.X + horizontalSpace + 200;
                position.Y += 100;
                drawShadowString(ScreenManager.SpriteBatch, smallFont, "Loading...", position, false, Color.White);

                position.Y += 200;
            }
            else
            {
                // Shows ten rows per page, as paging steps by 10.
                for (int i = listStart; i < (listStart+10); i++)
                {
                    position.X = menuPos.X + horizontalSpace;

                    // Ranks past the fetched entries show the rank number with a half-transparent
                    // dotted placeholder; row i shows rank i + 1, so listStart 10 shows ranks 11
                    // to 20.
                    if (i < currentList.Length)
                    {


                        drawShadowString(ScreenManager.SpriteBatch, smallFont, ""+(i+1), position, false, color);
                        drawShadowString(ScreenManager.SpriteBatch, smallFont, currentList[i].Gamertag,
                            position + new Vector2(60, 0), false, color);

                        // Right-aligned so the score ends 540 pixels to the right of the rank
                        // column.
                        drawShadowString(ScreenManager.SpriteBatch, smallFont, "" + currentList[i].Score,
                            position + new Vector2(540, 0), true, color);
                    }
                    else
                    {

                        drawShadowString(ScreenManager.SpriteBatch, smallFont, "" + (i + 1), position, false, color);
                        drawShadowString(ScreenManager.SpriteBatch, smallFont, ". . . . . . . . . . . . . . . . . . . . . . . . . .",
                            position + new Vector2(60, 0), false, transColor);

                        drawShadowString(ScreenManager.SpriteBatch, smallFont, "",
                            position + new Vector2(540, 0), true, transColor);
                    }
                    // Rows are 35 pixels apart, so a full page of ten takes 350 pixels.
                    position.Y += 35;
                }
            }
            
            position.Y += 10;
            // The player's own row sits 10 pixels below the list, with a blank rank column.
            if (currentScore != null)
            {
                
                drawShadowString(ScreenManager.SpriteBatch, smallFont, "", position, false, color);
                drawShadowString(ScreenManager.SpriteBatch, smallFont, currentScore.Gamertag,
                    position + new Vector2(60, 0), false, color);

                drawShadowString(ScreenManager.SpriteBatch, smallFont, "" + currentScore.Score,
                    position + new Vector2(540, 0), true, color);
            }
            else
            {

                drawShadowString(ScreenManager.SpriteBatch, smallFont, "", position, false, color);
                drawShadowString(ScreenManager.SpriteBatch, smallFont, currentPlayer.Name,
                    position + new Vector2(60, 0), false, color);

                drawShadowString(ScreenManager.SpriteBatch, smallFont, "",
                    position + new Vector2(460, 0), false, color);
            }

            // A controller-font glyph at half size, drawn beside the cancel label.
            ScreenManager.SpriteBatch.DrawString(controllerFont, ")", new Vector2(600, position.Y + 20),
                   Color.White, 0, Vector2.Zero, .5f, SpriteEffects.None, 1.0f);
            
            drawShadowString(ScreenManager.SpriteBatch, smallFont, menuCancelButton, new Vector2(650, position.Y+50), false, Color.White);
            
            

            ScreenManager.SpriteBatch.End();
        }


        /// <summary>
        /// Convenience overload that draws in white.
        /// </summary>
        public void drawShadowString(SpriteBatch s, SpriteFont font, string text, Vector2 position, bool alignRight)
        {
            drawShadowString(s, font, text, position, alignRight, Color.White);
        }


        public void drawShadowString(SpriteBatch s, SpriteFont font, string text, Vector2 position, bool alignRight, Color color)
        {
            // Right alignment subtracts the measured width, truncated to whole pixels, so the text
            // ends at position.X; for example, a width of 37.6 at X 900 starts at 863.
            if (alignRight)
            {
                s.DrawString(font, text, new Vector2(position.X + 2 - (int)font.MeasureString(text).X, position.Y + 2),
                    new Color(Color.Black, 128), 0, Vector2.Zero,
                                    1f, SpriteEffects.None, LAYER - .01f);
                s.DrawString(font, text, new Vector2(position.X - (int)font.MeasureString(text).X, position.Y),
                    color, 0, Vector2.Zero,
                                    1f, SpriteEffects.None, LAYER - .02f);
            }
            else
            {
                // The shadow is drawn first, 2 pixels down and right in half-transparent black;
                // with the parameterless Begin, sprites are drawn in call order, so the text ends
                // up on top.
                s.DrawString(font, text, position + new Vector2(2, 2),
                    new Color(Color.Black, 128), 0, Vector2.Zero,
                                    1f, SpriteEffects.None, LAYER - .01f);
                s.DrawString(font, text, position,
                    color, 0, Vector2.Zero,
                                    1f, SpriteEffects.None, LAYER - .02f);
            }
        }



        #endregion

    }
}
