/*
 * Provides a base screen that shows a grid of option rows and lets the player move between rows
 * and step through each row's choices. Each row is a label followed by its choices. HandleInput
 * moves the row cursor with wrap-around and the per-row choice index with clamping. It then hands
 * the current row and choice to the derived class through OnSelectEntry, or calls OnCancel. Update
 * recomputes a shared position and a centred background rectangle from the viewport, the
 * transition progress and measured text widths. Draw lays out the rows by moving that same
 * position, so Update must run before Draw each frame.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using static melrolor.DartsArena;
#endregion

namespace melrolor
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    abstract class OptionScreen : GameScreen
    {

        #region Fields

        /// <summary>
        /// The outer list holds the rows. In each inner list, index 0 is the row label, which is
        /// always drawn white, and indices 1 and up are the selectable choices.
        /// </summary>
        List<List<String >> menuEntries = new List<List<String>>();

        /// <summary>
        /// Holds the chosen choice index for each row, indexed by row. HandleInput and Draw both
        /// index it by row, so a derived class must size it to at least the number of rows.
        /// </summary>
        protected int[] selectedHorizontalEntry;
        /// <summary>
        /// The row under the cursor; it wraps from the first row to the last and back.
        /// </summary>
        private int selectedVerticalEntry = 0;

        /// <summary>
        /// Base layer depth for drawShadowString: the shadow uses LAYER - 0.01 and the text uses
        /// LAYER - 0.02.
        /// </summary>
        float LAYER = 0.8f;

        SoundEffect menuMove;
        SoundEffect menuSelect;
        SoundEffect menuBack;

        Texture2D dartsArenaTexture;
        Texture2D blankTexture;

        SpriteFont bigFont;
        SpriteFont smallFont;
        SpriteFont controllerFont;

        string menuTitle = null;
        string menuStartButton = "";
        string menuCancelButton = "";

        Texture2D menuTitleTexture;

        /// <summary>
        /// The gap between choices when Update measures row width, and the left padding of rows
        /// inside the box in Draw.
        /// </summary>
        int horizontalSpace = 40;
        /// <summary>
        /// Used only in the box height formula in Update; Draw steps rows by a literal 10.
        /// </summary>
        int verticalSpace = 10;

        /// <summary>
        /// Shared by Update and Draw. Update resets it every frame with the transition offset in Y.
        /// Draw then moves X and Y while laying out, so its value after Draw is not the starting
        /// value for the next frame.
        /// </summary>
        Vector2 position;
        /// <summary>
        /// The background box computed in Update from the widest row; it keeps its default empty
        /// value while there are no rows.
        /// </summary>
        Rectangle menuPos;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the list of menu entries, so derived classes can add
        /// or change the menu contents.
        /// </summary>
        protected List<List<String>> MenuEntries
        {
            get { return menuEntries; }
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        protected OptionScreen()
        {
            // The screen fades in over one second and leaves with no off transition.
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);

        }

        public override void LoadContent()
        {
            dartsArenaTexture = Global.FxManager.getTexture("Textures/menu/dartsarena");
            menuMove = Global.FxManager.getSound("Audio\\Waves\\beep3");
            // menuSelect and menuBack load the same sound.
            menuSelect = Global.FxManager.getSound("Audio\\Waves\\beep1");
            menuBack = Global.FxManager.getSound("Audio\\Waves\\beep1");
            bigFont = Global.FxManager.getFont("Fonts/OptionScreenFont");
            smallFont = Global.FxManager.getFont("Fonts/OptionScreenSmallFont");
            blankTexture = Global.FxManager.getTexture("Textures/blank");
            controllerFont = Global.FxManager.getFont("Fonts/xboxControllerSpriteFont");

            base.LoadContent();
        }
        
        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            // Move to the previous menu entry?
            if (input.MenuUp)
            {
                // Moving up from the first row wraps to the last row.
                selectedVerticalEntry--;

                if (selectedVerticalEntry < 0)
                    selectedVerticalEntry = menuEntries.Count - 1;

                menuMove.Play();
            }

            // Move to the next menu entry?
            if (input.MenuDown)
            {
                // Moving past the last row wraps back to the first.
                selectedVerticalEntry++;

                if (selectedVerticalEntry >= menuEntries.Count)
                    selectedVerticalEntry = 0;

                menuMove.Play();
            }

            if (input.MenuLeft)
            {
                // The choice index cannot go below 1, so the label at index 0 is never selected.
                // For example, at 1 pressing left gives 0, which is clamped back to 1.
                selectedHorizontalEntry[selectedVerticalEntry]--;

                if (selectedHorizontalEntry[selectedVerticalEntry] <= 1)
                    selectedHorizontalEntry[selectedVerticalEntry] = 1;

                menuMove.Play();
            }

            if (input.MenuRight)
            {
                // The index is capped at the row's last choice. For a row with a label and four
                // choices (Count 5), pressing right at 4 gives 5, which is reset to 4.
                selectedHorizontalEntry[selectedVerticalEntry]++;

                if (selectedHorizontalEntry[selectedVerticalEntry] >= (menuEntries[selectedVerticalEntry].Count)-1)
                    selectedHorizontalEntry[selectedVerticalEntry] = menuEntries[selectedVerticalEntry].Count - 1;

                menuMove.Play();
            }
            // Select and cancel are exclusive within one frame, and select wins. Any up, down,
            // left or right moves in the same frame are applied before select reads the index.
            if (input.MenuSelect)
            {
                menuSelect.Play();

                // Accept or cancel the menu?
                OnSelectEntry(selectedVerticalEntry, selectedHorizontalEntry[selectedVerticalEntry]);
            }
            else if (input.MenuCancel)
            {
                OnCancel();
            }

        }
        #endregion

        protected string MenuTitle
        {
            get { return menuTitle; }
            set { menuTitle = value; }
        }
        protected Texture2D MenuTitleTexture
        {
            get { return menuTitleTexture; }
            set { menuTitleTexture = value; }
        }

        protected string MenuStartButton
        {
            get { return menuStartButton; }
            set { menuStartButton = value; }
        }

        protected string MenuCancelButton
        {
            get { return menuCancelButton; }
            set { menuCancelButton = value; }
        }

        /// <summary>
        /// Allows the screen the chance to position the menu entries. By default
        /// all menu entries are lined up in a vertical list, centered on the screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            // Y starts at 42% of the viewport height and is pushed down by the squared transition
            // position, scaled by 256 while transitioning on and 512 otherwise. For a 720-pixel
            // viewport with TransitionPosition 0.5 on the way in, Y = 302.4 + 0.25 * 256 = 366.4.
            position = new Vector2(0, viewportSize.Y * 0.42f);
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                position.Y += transitionOffset * 256; // when logo present
            else
                position.Y += transitionOffset * 512; // when logo present

            int longestLine = 0;
            int thisLine = 0;

            int boxHeight = 0;

            // Finds the widest row: each string's measured width plus horizontalSpace, minus one
            // trailing gap. A row measuring 100, 50 and 60 gives 100 + 40 + 50 + 40 + 60 = 290.
            for (int i = 0; i < (menuEntries.Count); i++)
            {
                thisLine = 0;
                for (int j = 0; j < (menuEntries[i].Count); j++)
                {
                    thisLine = thisLine + (int)smallFont.MeasureString(menuEntries[i][j]).X + horizontalSpace;
                }
                thisLine = thisLine - horizontalSpace;

                if (longestLine < thisLine)
                {
                    longestLine = thisLine;
                }
            }

            // Adds 100 pixels of margin; from here on thisLine holds the box width.
            thisLine = longestLine + 100;

            if (menuEntries.Count > 0)
            {
                // The height is fixed at five line heights whatever the row count; with a 30-pixel
                // line it is 5 * (30 + 10) + 120 = 320. The box is centred in the viewport, and
                // this needs the first row to hold at least one string.
                boxHeight = (5 * ((int)smallFont.MeasureString(menuEntries[0][0]).Y + verticalSpace)) + 120;
                menuPos = new Rectangle((int)viewportSize.X / 2 - thisLine / 2, (int)viewportSize.Y / 2 - boxHeight / 2, thisLine, boxHeight);
            }
        }


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin();

            // Shifts the logo up by half the screen manager font's line spacing.
            Vector2 origin = new Vector2(0, ScreenManager.Font.LineSpacing / 2);

            // The logo's X is taken from position.Y, so the logo slides horizontally as the
            // transition offset changes, while its Y stays at 70.
            if (dartsArenaTexture != null)
                ScreenManager.SpriteBatch.Draw(dartsArenaTexture, new Vector2(position.Y -115 , 70), null, Color.White, 0, origin, 1.0f, SpriteEffects.None, 0.0f);

            position.X = 220;
            // Draws a translucent black panel and a darker 70-pixel header band, both offset
            // vertically by position.Y - 270 so they move with the transition.
            ScreenManager.SpriteBatch.Draw(blankTexture, new Rectangle(menuPos.X, menuPos.Y+(int)position.Y-270, menuPos.Width, menuPos.Height-40), new Color(Color.Black, 30));

            ScreenManager.SpriteBatch.Draw(blankTexture, new Rectangle(menuPos.X, menuPos.Y + (int)position.Y-270, menuPos.Width, 70), new Color(Color.Black, 60));
            // A title string takes precedence over a title texture, and the string is centred
            // across the box width.
            if (menuTitle != null)
            {
                drawShadowString(ScreenManager.SpriteBatch, smallFont, MenuTitle, new Vector2(menuPos.X, (position.Y - 100)) + new Vector2(menuPos.Width / 2 - (smallFont.MeasureString(MenuTitle).X / 2), 0), false, Color.White); 
            } else if (menuTitleTexture != null)
            {
                ScreenManager.SpriteBatch.Draw(menuTitleTexture, new Rectangle(menuPos.X + menuPos.Width / 4, menuPos.Y + (int)position.Y - 305 + menuPos.Height / 8, menuPos.Width / 2, 37), Color.White); 
            }

            // Moves the row start up 60, then down by the title's height, which is measured with
            // bigFont or taken from the texture height.
            position.Y -= 60;
            
            // move down small garbage
            if (menuTitle != null)
                position.Y += bigFont.MeasureString(MenuTitle).Y;
            else if (menuTitleTexture != null)
                position.Y += menuTitleTexture.Height;

            for (int i = 0; i < (menuEntries.Count); i++)
            {
                // Each row starts at the box's left edge plus horizontalSpace.
                position.X = menuPos.X + horizontalSpace;

                // The cursor marker is drawn only while the screen is active, 200 pixels right of
                // the row start.
                if (IsActive && (i == selectedVerticalEntry))
                {
                    drawShadowString(ScreenManager.SpriteBatch, smallFont, ">", position + new Vector2(200,0), false, Color.Orange); 
                }

                for (int j = 0; j < (menuEntries[i].Count); j++)
                {
                    // Unchosen choices are grey at half alpha; the chosen choice and the label are
                    // white.
                    Color color = new Color(128, 128, 128, 128);

                    if ((selectedHorizontalEntry[i] == j)) 
                        color = Color.White;

                    if (j == 0)
                        color = Color.White;
                    drawShadowString(ScreenManager.SpriteBatch, smallFont, menuEntries[i][j], position, false, color);

                    // The label column is a fixed 260 pixels wide so choices line up across rows;
                    // each choice advances by its measured width plus 20.
                    if (j == 0)
                        position.X = position.X + 260;
                    else
                        position.X = position.X + smallFont.MeasureString(menuEntries[i][j]).X + 20;
                }
                // Rows step down by the label's height plus 10.
                position.Y = position.Y + smallFont.MeasureString(menuEntries[i][0]).Y + 10;
               
            }

            // The button hints follow the last row. The controllerFont glyphs are drawn at half
            // scale at fixed X positions 415 and 715, with each caption 50 pixels to the right and
            // 25 pixels down.
            int buttonRowY = (int)position.Y;
            ScreenManager.SpriteBatch.DrawString(controllerFont, "'", new Vector2(415, buttonRowY), Color.White, 0,
                                                Vector2.Zero, 0.5f, SpriteEffects.None, 1f);
            drawShadowString(ScreenManager.SpriteBatch, smallFont, menuStartButton, new Vector2(465, (buttonRowY + 25)), false, Color.White); 

            ScreenManager.SpriteBatch.DrawString(controllerFont, ")", new Vector2(715, buttonRowY), Color.White, 0,
                                                Vector2.Zero, 0.5f, SpriteEffects.None, 1f);
            drawShadowString(ScreenManager.SpriteBatch, smallFont, menuCancelButton, new Vector2(765, (buttonRowY + 25)), false, Color.White); 


            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Overload that draws the text in white.
        /// </summary>
        public void drawShadowString(SpriteBatch s, SpriteFont font, string text, Vector2 position, bool alignRight)
        {
            drawShadowString(s,font,text,position,alignRight,Color.White);
        }
        /// <summary>
        /// Draws a half-transparent black copy 2 pixels down and to the right, then the text at the
        /// given position. With alignRight, the measured width is subtracted so that position marks
        /// the right edge. Draw begins the batch with default settings, which draw in call order,
        /// so issuing the shadow first keeps it behind the text.
        /// </summary>
        public void drawShadowString(SpriteBatch s, SpriteFont font, string text, Vector2 position, bool alignRight, Color color)
        {
            if (alignRight)
            {
                s.DrawString(font, text,
                        new Vector2(position.X + 2 - ((int)font.MeasureString(text).X), position.Y + 2),
                        new Color(Color.Black, 128),
                        0, Vector2.Zero, 1.0f, SpriteEffects.None, LAYER - 0.01f);
                s.DrawString(font, text,
                        new Vector2(position.X - (int)font.MeasureString(text).X, position.Y),
                        color,
                        0, Vector2.Zero, 1.0f, SpriteEffects.None, LAYER - 0.02f);
            }
            else
            {
                s.DrawString(font, text,
                        (position + new Vector2(2, 2)),
                        new Color(Color.Black, 128),
                        0, Vector2.Zero, 1.0f, SpriteEffects.None, LAYER - 0.01f);
                s.DrawString(font, text,
                        position,
                        color,
                        0, Vector2.Zero, 1.0f, SpriteEffects.None, LAYER - 0.02f);
		    }
        }

        /// <summary>
        /// Receives the cursor row and that row's stored choice index.
        /// </summary>
        protected abstract void OnSelectEntry(int verticalIndex, int horizontalIndex);

        /// <summary>
        /// Called when cancel is pressed and select is not.
        /// </summary>
        protected abstract void OnCancel();
    
    }
}
