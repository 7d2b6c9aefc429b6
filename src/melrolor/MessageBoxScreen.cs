/*
 * Shows a centered modal message with optional accept and cancel prompts, and raises Accepted or
 * Cancelled before closing itself. The accept and cancel flags, fixed by the constructor used,
 * decide both which input HandleInput honours and which prompt text and button glyphs Draw shows.
 * Draw rebuilds the whole layout every frame from the viewport and fonts, and scales opacity by
 * TransitionAlpha so the box fades in and out. LoadContent must run before Draw, because Draw uses
 * the fonts it loads.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using static melrolor.DartsArena;

namespace melrolor
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    public class MessageBoxScreen : GameScreen
    {
        #region Fields

        string message;
        SpriteFont smallFont;
        SpriteFont controllerFont;
        string usageText = "Continue";

        /// <summary>
        /// These flags gate input and prompts together, and by default only accepting is allowed.
        /// </summary>
        bool accept = true;
        bool cancel = false;
        bool visible = true;
        #endregion

        #region Events

        public event EventHandler<EventArgs> Accepted;
        public event EventHandler<EventArgs> Cancelled;

        #endregion

        #region Initialization


        /// <summary>
        /// Creates a popup that shows the given message.
        /// </summary>
        public MessageBoxScreen(string message)
        {
            this.message = message;
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.25);
            TransitionOffTime = TimeSpan.FromSeconds(0.25);
        }

        /// <summary>
        /// When pauseMenu is true, only accept is enabled; when it is false, cancel is enabled as
        /// well and both prompts appear.
        /// </summary>
        public MessageBoxScreen(string message, bool pauseMenu) : this(message)
        {
            accept = true;
            cancel = !pauseMenu;
        }

        public MessageBoxScreen(string message, bool accept, bool cancel) : this(message)
        {
            this.accept = accept;
            this.cancel = cancel;
        }

        /// <summary>
        /// Loads the fonts used by this screen through the shared effects manager.
        /// </summary>
        public override void LoadContent()
        {
            smallFont = Global.FxManager.getFont("Fonts/MessageBox");
            controllerFont = Global.FxManager.getFont("Fonts/xboxControllerSpriteFont");
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Select is tested first, so if select and cancel arrive in the same frame with both
            // enabled, only Accepted fires. Each event is raised before ExitScreen is called.
            if (input.MenuSelect && accept)
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, EventArgs.Empty);

                ExitScreen();
            }
            else if (input.MenuCancel && cancel)
            {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                    Cancelled(this, EventArgs.Empty);

                ExitScreen();
            }
        }


        #endregion

        #region Draw


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (!visible)
                return;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Rebuilt every frame from the flags, so the initial Continue value is always replaced
            // before it is measured or drawn. With neither flag set, the usage line is empty.
            if (accept && cancel)
            {
                usageText = "Accept         Cancel";
            }
            else if (accept)
            {
                usageText = "Accept";
            }
            else if (cancel)
            {
                usageText = "Cancel";
            }
            else
            {
                usageText = "";
            }

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = ScreenManager.Font.MeasureString(message);
            // For a 1280x720 viewport and a 400x50 message, this gives (440, 335).
            Vector2 textPosition = (viewportSize - textSize) / 2;

            Vector2 usageSize = smallFont.MeasureString(usageText);
            Vector2 usagePosition = (viewportSize - usageSize) / 2;
            // The usage line keeps its own horizontal centering but sits 1.1 line spacings below
            // the top of the message.
            usagePosition.Y = textPosition.Y + ScreenManager.Font.LineSpacing * 1.1f;

            Color color = new Color(255, 255, 255, (int)TransitionAlpha);
            
            // The background includes a border somewhat larger than the text itself.
            Rectangle backgroundRectangle = new Rectangle((int)Math.Min(usagePosition.X, textPosition.X),
                                                                (int)textPosition.Y,
                                                                (int)Math.Max(usageSize.X, textSize.X),
                                                                (int)(ScreenManager.Font.LineSpacing * 1.1f + usageSize.Y));
            // Position moves before size grows and uses the unpadded size, so the padding is 10%
            // on each side: a 400-wide box moves left 40 and widens to 480.
            backgroundRectangle.X -= (int)(.1f * backgroundRectangle.Width);
            backgroundRectangle.Y -= (int)(.1f * backgroundRectangle.Height);
            backgroundRectangle.Width += (int)(.2f * backgroundRectangle.Width);
            backgroundRectangle.Height += (int)(.2f * backgroundRectangle.Height);

            // Thin border around background
            Rectangle borderRectangle = new Rectangle(backgroundRectangle.X - 1,
                                                                backgroundRectangle.Y - 1,
                                                                backgroundRectangle.Width + 2,
                                                                backgroundRectangle.Height + 2);
            
            ScreenManager.SpriteBatch.Begin();
            // The border's maximum opacity of 192 and the background's 232 are scaled by
            // TransitionAlpha over 255, so both fade with the screen.
            ScreenManager.DrawRectangle(borderRectangle,new Color(128, 128, 128, 192*TransitionAlpha/255));
            ScreenManager.DrawRectangle(backgroundRectangle, new Color(0, 0, 0, 232 * TransitionAlpha / 255));
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, message, textPosition, color);
            if (accept && cancel)
            {
                // Controller-font glyphs are drawn at half scale, 45 pixels left of and 30 above
                // the usage text. In the two-prompt case, the second glyph sits 110 pixels to the
                // right instead.
                ScreenManager.SpriteBatch.DrawString(controllerFont, "'",usagePosition-new Vector2(45, 30), color,0, Vector2.Zero, 0.5f, SpriteEffects.None, 1f);
                ScreenManager.SpriteBatch.DrawString(controllerFont, ")", usagePosition+new Vector2(110, -30), color,0, Vector2.Zero, 0.5f, SpriteEffects.None, 1f);
            }
            else if (accept)
            {
                ScreenManager.SpriteBatch.DrawString(controllerFont, "'", usagePosition - new Vector2(45, 30), color, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 1f);
            }
            else if (cancel)
            {
                ScreenManager.SpriteBatch.DrawString(controllerFont, ")", usagePosition - new Vector2(45, 30), color, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 1f);
            }
            ScreenManager.SpriteBatch.DrawString(smallFont, usageText, usagePosition, color);
            ScreenManager.SpriteBatch.End();
        }


        #endregion
    }
}
