/*
 * Shows a short sequence of full-screen instruction pages over the menu: darts rules, throwing
 * instructions and, in trial mode, a buy-now page. Update drives a brightness value that fades
 * each page in from black. When the player presses select, HandleInput switches to fading out, and
 * reaching black advances screenCounter, which Draw uses to pick the page. Update also leaves the
 * screen once the last page for the current mode has faded out, or when the sign-in or
 * storage-device check fails. The focus flags stored by Update gate both the fading and the input
 * handling.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using static melrolor.DartsArena;

namespace melrolor
{
    /// <summary>
    /// The instructions screen is brought up over the top of the main menu
    /// screen, and gives the user a brief desctiption of the game.
    /// </summary>
    class InstructionsScreen : GameScreen
    {
        SpriteFont bigFont;
        SpriteFont controllerFont;

        Texture2D dartsRulesTexture;
        Texture2D throwInstructionsTexture;
        Texture2D buyNowInstructionsTexture;
        Texture2D backgroundTexture;
        Texture2D background2Texture;

        /// <summary>
        /// Draw fades the back buffer to black by 255 - brightness, so 0 is fully black and 255
        /// shows the page fully; stepping by 6 per update takes 43 updates either way (6 × 43 =
        /// 258, clamped to 255).
        /// </summary>
        int brightness = 0;
        /// <summary>
        /// Copied from Update's arguments so HandleInput, which does not receive them, can ignore
        /// input while another screen has focus or covers this one.
        /// </summary>
        bool otherScreenHasFocus;
        bool coveredByOtherScreen;

        /// <summary>
        /// HandleInput ends a fade-in early by clearing fadeIn and setting fadeOut, and a finished
        /// fade-out sets fadeIn again; screenCounter is the page index, 0 rules, 1 throwing, 2
        /// buy-now.
        /// </summary>
        bool fadeIn = true;
        bool fadeOut = false;
        int screenCounter = 0;

        /// <summary>
        /// Constructor.
        /// </summary>
        public InstructionsScreen()
        {
        }


        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            controllerFont = Global.FxManager.getFont("Fonts/xboxControllerSpriteFont");
            bigFont = Global.FxManager.getFont("Fonts/MenuFont");
            dartsRulesTexture = Global.FxManager.getTexture("Textures/dartsrules");
            throwInstructionsTexture = Global.FxManager.getTexture("Textures/throw-instructions");
            backgroundTexture = Global.FxManager.getTexture("Textures/wallpaper5");
            buyNowInstructionsTexture = Global.FxManager.getTexture("Textures/buynow-instructions");
            background2Texture = Global.FxManager.getTexture("Textures/wallpaper9");
        }

        /// <summary>
        /// Updates the state of the instructions dialog.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Checked on every update regardless of focus, so losing sign-in or the storage device
            // closes the instructions.
            if (!Global.SignedIn || !Global.StorageDeviceSelected)
            {
                ExitScreen();
            }

            this.otherScreenHasFocus = otherScreenHasFocus;
            this.coveredByOtherScreen = coveredByOtherScreen;

            if (!otherScreenHasFocus && !coveredByOtherScreen)
            {
                // Fade in the backbuffer to show instructions while screen is in center.
                if (fadeIn)
                {
                    brightness += 6;
                    if (brightness >= 255)
                    {
                        brightness = 255;
                        fadeIn = false;
                    }
                }

                // Fade-out starts from whatever brightness the fade-in reached, so pressing select
                // mid-fade still reaches 0 and turns the page.
                if (fadeOut)
                {
                    brightness -= 6;
                    if (brightness <= 0)
                    {
                        brightness = 0;
                        fadeOut = false;
                        fadeIn = true;
                        screenCounter++;
                    }
                }

                // A full version exits once the second page has faded out (counter 2); trial mode
                // also shows the buy-now page and exits once that fades out (counter 3).
                if (!Global.TrialMode && screenCounter > 1)
                {
                    ExitScreen();
                }
                else if (screenCounter > 2)
                {
                    ExitScreen();
                }
            }
        }

        /// <summary>
        /// Responds to user input, exiting the screen
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            if (!otherScreenHasFocus && !coveredByOtherScreen)
            {
                

                // Only on the buy-now page; the early return keeps the same press from also
                // turning the page or exiting.
                if (screenCounter == 2 && (GamePad.GetState(DartsPlayerManager.Instance.ControllingPlayer).Buttons.Y == ButtonState.Pressed ||
                        input.CurrentKeyboardState.IsKeyDown( Keys.Y  )))
                {
                    // Unless buying is allowed and the game is in trial mode, a message box screen
                    // is pushed instead of opening the marketplace.
                    if (Global.BuyAllowed && Global.TrialMode)
                    {
                        Microsoft.Xna.Framework.GamerServices.Guide.ShowMarketplace(DartsPlayerManager.Instance.ControllingPlayer);
                    }
                    else
                    {
                        MessageBoxScreen mbs = new MessageBoxScreen("Gold Account Required !", true, false);
                        ScreenManager.AddScreen(mbs);
                    }
                    return;

                }

                // Select starts the fade-out that leads to the next page, while cancel leaves
                // straight away without fading.
                if (input.MenuSelect)
                {
                    fadeIn = false;
                    fadeOut = true;
                }
                else
                {
                    if (input.MenuCancel)
                    {
                        ExitScreen();                     
                    }
                }
            }

            
        }


        /// <summary>
        /// Draws the instructions screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin();

            // Each page draws its background and then the instruction image over it at alpha 212,
            // both at the top-left at scale 1; for a counter of 3 or more nothing is drawn,
            // leaving only the black fade.
            switch (screenCounter)
            {
                case 0:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Vector2(0, 0), null, Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, 0f);
                    ScreenManager.SpriteBatch.Draw(dartsRulesTexture, new Vector2(0, 0), null,
                        new Color(Color.White, 212), 0, Vector2.Zero, 1f, SpriteEffects.None, 0f);
                    break;
                case 1:
                    ScreenManager.SpriteBatch.Draw(background2Texture, new Vector2(0, 0), null, Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, 0f);
                    ScreenManager.SpriteBatch.Draw(throwInstructionsTexture, new Vector2(0, 0),
                            null, new Color(Color.White, 212), 0, Vector2.Zero, 1f, SpriteEffects.None, 0f);
                    break;
                case 2:
                    ScreenManager.SpriteBatch.Draw(background2Texture, new Vector2(0, 0), null, Color.White, 0,
                            Vector2.Zero, 1f, SpriteEffects.None, 0f);
                    ScreenManager.SpriteBatch.Draw(buyNowInstructionsTexture, new Vector2(0, 0),
                        null, new Color(Color.White, 212), 0, Vector2.Zero, 1f, SpriteEffects.None, 0f);
                    break;
                default:
                    break;

            }

            ScreenManager.SpriteBatch.End();

            // Make the screen fade up in brightness.
            ScreenManager.FadeBackBufferToBlack(255 - brightness);
        }


    }
}
