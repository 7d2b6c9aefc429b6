/*
 * Plays a splash screen that fades a full-screen texture in from black, plays a sound at full
 * brightness, then fades back out. It then replaces itself with a background screen and the
 * controller select screen. Brightness moves one step per Update call, and Draw turns it into the
 * amount of black fade. Pressing A on any gamepad, or Enter, during the fade-in skips to the same
 * two screens.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

using static melrolor.DartsArena;

namespace melrolor
{
    internal class FlashScreen : GameScreen
    {
        SpriteFont bigFont;
        SpriteFont controllerFont;
        Texture2D flashTexture;
        SoundEffectInstance presents;

        /// <summary>
        /// Ranges from 0 to 255, and fadeIn and fadeOut are never both true, so a full cycle takes
        /// about 510 Update calls.
        /// </summary>
        int brightness = 0;
        bool fadeIn = true;
        bool fadeOut = false;
        
        public FlashScreen() { }

        public override void LoadContent()
        {
            base.LoadContent();

            controllerFont = Global.FxManager.getFont("Fonts/xboxControllerSpriteFont");
            bigFont = Global.FxManager.getFont("Fonts/MenuFont");
            flashTexture = Global.FxManager.getTexture("Textures/ralriza");
            presents = Global.FxManager.getSound("Audio\\Waves\\scores\\eboumapresents").CreateInstance();
            presents.Volume = 0.8f;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (fadeIn)
            {
                brightness++;
                if (brightness >= 255)
                {
                    brightness = 255;
                    fadeOut = true;
                    fadeIn = false;

                    presents.Play();
                }
            }

            // This runs in the same call that ended the fade-in, so brightness drops back to 254
            // right after peaking.
            if (fadeOut)
            {
                brightness--;
                if (brightness <= 0)
                {
                    brightness = 0;
                    ExitScreen();
                    ScreenManager.AddScreen(new BackgroundScreen("Textures/wallpaper5"));
                    ScreenManager.AddScreen(new ControllerSelectScreen());
                    presents.Stop();
                }
            }

        }

        public override void HandleInput(InputState input)
        {
            // Enter does not depend on i, so a keyboard press is credited to PlayerIndex.One. The
            // break stops a second pad from adding the screens twice.
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                // Only the fade-in can be skipped, and during the fade-out Update performs the
                // same exit.
                if (fadeIn &&
                    (GamePad.GetState(i).Buttons.A == ButtonState.Pressed ||
                     input.CurrentKeyboardState.IsKeyDown(Keys.Enter)))
                {
                    input.ControllingPlayer = i;
                    DartsPlayerManager.Instance.ControllingPlayer = i;
                    ExitScreen();
                    ScreenManager.AddScreen(new BackgroundScreen("Textures/wallpaper5"));
                    ScreenManager.AddScreen(new ControllerSelectScreen());
                    presents.Stop();
                    break;
                }
            }

        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(flashTexture, new Vector2(0, 0), null, Color.White, 0.0f,
                    Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);

            ScreenManager.SpriteBatch.End();
            // Passes 255 at brightness 0 and 0 at brightness 255.
            ScreenManager.FadeBackBufferToBlack(255 - brightness);
        }
    }
}
