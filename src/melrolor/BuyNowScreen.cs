/*
 * Shows the trial-mode purchase screen, where a full-screen instructions texture fades in from
 * black. Pressing Y opens the marketplace for the controlling player when buying is allowed, or
 * else shows a message box. Cancel or select exits the game, and once the game leaves trial mode
 * the screen removes itself on its next update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace melrolor
{
    class BuyNowScreen : GameScreen
    {
        SpriteFont bigFont;
        SpriteFont controllerFont;
        Texture2D flashTexture;
        int brightness = 0;
        bool fadeIn = true;

        public BuyNowScreen()
        {
        }

        public override void LoadContent()
        {
            base.LoadContent();
            controllerFont = DartsArena.Global.FxManager.getFont("Fonts/xboxControllerSpriteFont");
            bigFont = DartsArena.Global.FxManager.getFont("Fonts/MenuFont");
            flashTexture = DartsArena.Global.FxManager.getTexture("Textures/buynow-instructions");

        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (fadeIn)
            {
                // Two levels per update, so the fade ends on the 128th update, when 256 is clamped
                // to 255.
                brightness = brightness + 2;

                if (brightness >= 255)
                {
                    brightness = 255;
                    fadeIn = false;
                }
            }
            // Checked on every update, not only during the fade, so a purchase made from the
            // marketplace closes this screen.
            if (!Guide.IsTrialMode)
            {
                //remove this
                ScreenManager.RemoveScreen(this);
            }
        }

        public override void HandleInput(InputState input)
        {
            MessageBoxScreen newMessageBox = null;

            // Y is read directly from the controlling player's gamepad, alongside the keyboard's Y
            // key from the input state.
            if (GamePad.GetState(DartsPlayerManager.Instance.ControllingPlayer).Buttons.Y == ButtonState.Pressed || input.CurrentKeyboardState.IsKeyDown(Keys.Y))
            {
                if (DartsArena.Global.BuyAllowed)
                {
                    Guide.ShowMarketplace(DartsPlayerManager.Instance.ControllingPlayer);
                }
                else
                {
                    newMessageBox = new MessageBoxScreen("Gold Account Required !", true, false);
                    ScreenManager.AddScreen(newMessageBox);
                }

            }
            else if (input.MenuCancel || input.MenuSelect)
            {
                // Cancel and select quit the whole game rather than returning to another screen.
                ScreenManager.Game.Exit();
            }
            
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin();

            // Drawn at the origin at scale 1, so it covers as much of the screen as the texture's
            // own size.
            ScreenManager.SpriteBatch.Draw(flashTexture, new Vector2(0, 0), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);

            ScreenManager.SpriteBatch.End();
            // 255 - brightness is fully black at the start and fades to 0 once the fade-in
            // completes.
            ScreenManager.FadeBackBufferToBlack(255 - brightness);
        }


    }
}
