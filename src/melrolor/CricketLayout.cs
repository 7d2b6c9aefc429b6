#region +Using Statements

using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace melrolor
{
    /// <summary>
    /// class CricketLayout extended for generic cricket games
    /// </summary>
    public class CricketLayout : MatchLayout
    {

        Texture2D backgroundTexture = null;

        #region +constructor

        public CricketLayout(List<DartsPlayer> players)
            : base(players)
        {
            // Fixed pixel rectangles. The scoreboard (x 490-1150) overlaps the right edge of the
            // dartboard (x 70-690).
            this.Dartboard = new GenericDartboard(this, new Rectangle(70, 45, 620, 615));
            this.Scoreboard = new CricketScoreboard(this, new Rectangle(490, 460, 660, 180));
       }

        #endregion +constructor

        #region +public functions

        /// <summary>
        /// Load the graphics content if not already loaded
        /// </summary>
        /// <param name="content"></param>
        public override void LoadContent(ContentManager content)
        {
            base.LoadContent(content);
            // Fetched through FxManager. The content argument only reaches the base class.
            backgroundTexture = DartsArena.Global.FxManager.getTexture("Textures/backgrounds/red-bg2");

        }

        #region +draw

        /// <summary>
        /// Draws the sprite at the location
        /// </summary>
        /// <param name="gameTime">The game time</param>
        /// <param name="spriteBatch">The sprite batch used for drawing</param>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Drawn before base.Draw so the board and scoreboard paint over it. Depth 1f is the
            // back layer when the batch sorts by depth.
            spriteBatch.Draw(backgroundTexture, Location, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, 1f);

            base.Draw(gameTime, spriteBatch);

        }

        #endregion +draw

        #endregion +public functions

    }
}
