/*
 * Shows the title screen: a faint line of match-type text scrolls left behind the logo while a
 * press prompt blinks. The first Start press on any of the four gamepads, or Enter on the
 * keyboard, makes that pad the controlling player and replaces this screen with the background and
 * the main menu. LoadContent fetches the assets and plays the jingle once. Update advances the
 * scroll and the opacity pulse that switches the prompt on and off, and Draw renders from that
 * state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using System.Net.Sockets;

namespace melrolor
{
    class ControllerSelectScreen : GameScreen
    {

        SpriteFont bigFont;
        SpriteFont controllerFont;
        SpriteFont matchTypeBGFont;
        Texture2D dartsArenaTexture;
        Texture2D texture;

        /// <summary>
        /// Either 0 or 255. Update sets it from the opacity pulse, and Draw skips the prompt when
        /// it is 0.
        /// </summary>
        byte promptAlpha = 0;
        string text = "";
        int scrollX = 0;
        byte opacity = 128;
        /// <summary>
        /// Held as a byte, so the downward step is stored as 250: adding 250 to a byte wraps and
        /// takes 6 off, e.g. 224 + 250 = 474, which wraps to 218.
        /// </summary>
        byte opacitydir = 6;

        public ControllerSelectScreen()
        {
        }
        public override void LoadContent()
        {
            base.LoadContent();
            controllerFont = DartsArena.Global.FxManager.getFont("Fonts/xboxControllerSpriteFont");
            bigFont = DartsArena.Global.FxManager.getFont("Fonts/MenuFont");
            dartsArenaTexture = DartsArena.Global.FxManager.getTexture("Textures/menu/dartsarena");
            matchTypeBGFont = DartsArena.Global.FxManager.getFont("Fonts/MatchTypeBGBig");
            texture = DartsArena.Global.FxManager.getTexture("Textures/blank");


            // The instance is kept only in a local, so the jingle plays once per load and this
            // screen has no handle to stop it.
            SoundEffectInstance jingle = DartsArena.Global.FxManager.getSound("Audio\\Waves\\scores\\dartsarenax01").CreateInstance();
            jingle.Volume = 0.8f;
            jingle.Play();

            // Draw places this text at X = scrollX, so it slides left and restarts from its start
            // when Update wraps scrollX.
            text = "        501 R15 301 CRI R10 501 R15 301 CRI R10 501 R15 301 CRI R10           ";
            
        }
        
        
        public override void HandleInput(InputState input)
        {

            // The keyboard check sits inside the loop, so Enter is accepted on the first pass and
            // assigns PlayerIndex.One.
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                if (GamePad.GetState(index).Buttons.Start == ButtonState.Pressed ||
                    input.CurrentKeyboardState.IsKeyDown(Keys.Enter))
                {
                    input.ControllingPlayer = index;
                    DartsPlayerManager.Instance.ControllingPlayer = index;
                    
                    DartsArena.Global.StorageDeviceManager.PromptForDevice();
                    ScreenManager.RemoveScreen(this);
                    ScreenManager.AddScreen(new BackgroundScreen("Textures/wallpaper9"));
                    ScreenManager.AddScreen(new MainMenuScreen());


                    DartsArena.Global.stopBackgroundMusic();
                    // Returning right after the swap ends the loop, so only the first matching
                    // index is taken even when several pads hold Start.
                    return;
                }
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            

            // Moves 5 pixels per update. After 3840 updates scrollX passes -19200 and jumps back
            // to 0.
            scrollX -= 5;
            if (scrollX < -19200) scrollX = 0;

            // Pulse: opacity climbs from 128 in steps of 6 to 224, clamps and reverses, then falls
            // to 32 (224 − 32 × 6 = 32), clamps and reverses again. Each leg from one end to the
            // other takes 33 updates.
            opacity += opacitydir;
            if (opacity < 32)
            {
                // Negating a byte goes through int: -6 becomes 250 and -250 becomes 6 under the
                // default unchecked arithmetic, which is what flips the step's sign.
                opacitydir = (byte)(-opacitydir);
                opacity = 32;
            }
            if (opacity > 224)
            {
                opacitydir = (byte)(-opacitydir);
                opacity = 224;
            }
            // The prompt is fully shown while the pulse is in its lower half and hidden otherwise,
            // so it blinks rather than fades.
            if (opacity < 128) { promptAlpha = 255; }
            else { promptAlpha = 0; }

        }


        public override void Draw(GameTime gameTime)
        {
            // Begin with no arguments draws in call order, so the layer depths passed below do not
            // decide stacking. The text lies under the logo because it is drawn first.
            this.ScreenManager.SpriteBatch.Begin();
            this.ScreenManager.SpriteBatch.DrawString(matchTypeBGFont, text, new Vector2(scrollX, 100), new Color(Color.White, 92), 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
            
            
            this.ScreenManager.SpriteBatch.Draw(dartsArenaTexture, new Vector2(200, 70), null, Color.White, 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);

            if (promptAlpha > 0)
            {
                // Drawn at three-quarter scale from the controller font, placed over the run of
                // spaces in the prompt string below.
                this.ScreenManager.SpriteBatch.DrawString(controllerFont, "%", new Vector2(515, 350), new Color(Color.White, promptAlpha), 0.0f, Vector2.Zero, 0.75f, SpriteEffects.None, 1f);
                drawShadowString(ScreenManager.SpriteBatch, bigFont, "Press      to continue", new Vector2(300, 400), false, new Color(Color.White, promptAlpha));
            }

            this.ScreenManager.SpriteBatch.End();
        }

        public void drawShadowString(SpriteBatch s, SpriteFont font, String text, Vector2 position, bool alignRight)
        {
            drawShadowString(s, font, text, position, alignRight, Color.White);
        }
        /// <summary>
        /// Draws a black copy 2 pixels down and right, then the text in color over it. With
        /// alignRight the measured width is subtracted, so the text ends at position.X instead of
        /// starting there.
        /// </summary>
        public void drawShadowString(SpriteBatch s, SpriteFont font, String text, Vector2 position, bool alignRight, Color color)
        {

            if (alignRight)
            {
                s.DrawString(font, text, new Vector2(position.X + 2 - (int)font.MeasureString(text).X, position.Y + 2), new Color(Color.Black, color.A), 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 0.9f);
                s.DrawString(font, text, new Vector2(position.X - (int)font.MeasureString(text).X, position.Y), color, 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 0.89f);
            }
            else
            {
                // Here the shadow alpha is fixed at 128 and does not follow color.A as it does in
                // the right-aligned branch.
                s.DrawString(font, text, position + new Vector2(2, 2), new Color(Color.Black, 128), 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 0.9f);
                s.DrawString(font, text, position, color, 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 0.88f);
            }
        }


    }
}
