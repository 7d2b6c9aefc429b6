/*
 * Base class for scoreboards. It holds the match layout to display and a shared base layer depth,
 * and it offers a helper that draws text with a drop shadow.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace melrolor
{
    public abstract class Scoreboard : Sprite
    {
        /// <summary>
        /// Shadow text is drawn at LAYER-0.01 and its main text at LAYER-0.02, just off the board's
        /// depth.
        /// </summary>
        public const float LAYER = 0.8f;

        public MatchLayout MatchLayout;

        /// <summary>
        /// Leaves the location to Sprite's parameterless constructor.
        /// </summary>
        public Scoreboard(MatchLayout matchLayout)
        {
            this.MatchLayout = matchLayout;
        }

        public Scoreboard(MatchLayout matchLayout, Rectangle location) : base(location)
        {
            this.MatchLayout = matchLayout;
        }

        public void drawShadowString(SpriteBatch s, SpriteFont font, string text, Vector2 position, Boolean alignRight)
        {
            drawShadowString(s, font, text, position, alignRight, Color.White);
        }

        public void drawShadowString(SpriteBatch s, SpriteFont font, string text, Vector2 position, Boolean alignRight, Color color)
        {
            // The shadow is half-transparent black (alpha 128) offset 2 pixels right and down. For
            // right alignment, the measured width, cut to a whole number, is subtracted so the
            // text ends at position.X.
            if (alignRight)
            {
                s.DrawString(font, text, new Vector2(position.X + 2 - (int)font.MeasureString(text).X, position.Y + 2), new Color(Color.Black, 128), 0f, Vector2.Zero, 1f, SpriteEffects.None, Scoreboard.LAYER - 0.01f);
                s.DrawString(font, text, new Vector2(position.X - (int)font.MeasureString(text).X, position.Y), color, 0f, Vector2.Zero, 1f, SpriteEffects.None, Scoreboard.LAYER - 0.02f);
            }
            else
            {
                s.DrawString(font, text, position + new Vector2(2, 2), new Color(Color.Black, 128), 0f, Vector2.Zero, 1f, SpriteEffects.None, Scoreboard.LAYER - 0.01f);
                s.DrawString(font, text, position, color, 0f, Vector2.Zero, 1f, SpriteEffects.None, Scoreboard.LAYER - 0.02f);
            }
        }

    }

}
