#region +Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Highscores2;

#endregion

namespace melrolor
{
    /// <summary>
    /// Shows one player's remaining turn time.
    /// </summary>
    public class StopWatch : Sprite
    {

        DartsPlayer dartsPlayer = null;
        SpriteFont bigFont;

        /// <summary>
        /// Milliseconds left. It counts down only while the player is waiting for input.
        /// </summary>
        public double totalTime = 99999;
        
        #region +constructor

        public StopWatch(Rectangle location, DartsPlayer dartsPlayer)
            : base(location)
        {
            this.dartsPlayer = dartsPlayer;
        }

        #endregion +constructor

        #region +public functions

        /// <summary>
        /// Load the graphics content if not already loaded
        /// </summary>
        /// <param name="content"></param>
        public override void LoadContent(ContentManager content)
        {

            this.bigFont = DartsArena.Global.ScreenManager.Font;

        }

        /// <summary>
        /// update
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {

            if (dartsPlayer.PlayerState == DartsPlayer.PlayerStateEnum.WaitingForInput)
            {
                // The whole frame time, fractions of a millisecond included.
                totalTime -= gameTime.ElapsedGameTime.TotalMilliseconds;

                // Clamped so the display never shows a negative time.
                if (totalTime < 0)
                {
                    totalTime = 0;
                }

            }


        }


        #region +draw

        /// <summary>
        /// Draws the sprite at the location
        /// </summary>
        /// <param name="gameTime">The game time</param>
        /// <param name="spriteBatch">The sprite batch used for drawing</param>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            SpriteBatch batch = DartsArena.Global.ScreenManager.SpriteBatch;
            // Uses the screen manager's batch with its own Begin/End, not the spriteBatch
            // argument.
            batch.Begin();

            // Whole hundredths of a second: 99999 ms draws as 9999.
            batch.DrawString(bigFont, "" + (long)(totalTime / 10), new Vector2(Location.X, Location.Y + 150), Color.White);


            batch.End();
        }

        #endregion +draw

        /// <summary>
        /// reads the players input for this game object
        /// </summary>
        public override void HandleInput(InputState input)
        {
        }

        #endregion +public functions

    }
}
