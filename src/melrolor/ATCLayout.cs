/*
 * Sets up a match screen with a generic dartboard and a scoreboard in fixed screen rectangles, and
 * loads a red background texture. It draws that background before the base layout draws the rest.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using static melrolor.DartsArena;

namespace melrolor
{
    public class ATCLayout : MatchLayout
    {
        private Texture2D backgroundTexture;

        public ATCLayout(List<DartsPlayer> players)
            : base(players)
        {
            // The board takes this layout as its owner, so it can reach the layout again through
            // its own MatchLayout property.
            this.Dartboard = new GenericDartboard(this, new Rectangle(70, 45, 620, 615));
            this.Scoreboard = new ATCScoreboard(this, new Rectangle(490, 460, 660, 180));
        }

        public override void LoadContent(ContentManager content)
        {
            base.LoadContent(content);
            backgroundTexture = Global.FxManager.getTexture("Textures/backgrounds/red-bg2");
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Issued before base.Draw at layer depth 1.0, while the board uses 0.9, so the
            // background comes first in the batch.
            spriteBatch.Draw(backgroundTexture, Location, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, 1.0f);
            base.Draw(gameTime, spriteBatch);
        }
    }
}
