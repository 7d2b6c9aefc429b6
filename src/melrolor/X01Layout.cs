/*
 * Adapts the match layout to X01 games. It places a generic dartboard and an X01 scoreboard, adds
 * a no-score call-out and a red background, and shows a rising, fading bust graphic over the
 * board. Update counts the bust clock down before running the shared update, and Draw paints the
 * background and bust graphic before the shared drawing.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace melrolor
{
    public class X01Layout : MatchLayout
    {
        private Texture2D backgroundTexture;
        private Texture2D bustTexture;
         private SoundEffect matchStart;
         private SoundEffect noScore;
         private SoundEffect score180;

         private SpriteFont bigFont;

         private Color bustColor;
         private byte alpha;

         private bool showBustAnimation = false;

         private long bustTimer = 0;

        public X01Layout(List<DartsPlayer> players) : base(players)
        {
            // The board and scoreboard are set here, before LoadContent, since the base only
            // loads, updates and draws them when they are set.
            Dartboard = new GenericDartboard(this, new Rectangle(70, 45, 620, 615));
            Scoreboard = new X01Scoreboard(this, new Rectangle(490, 460, 660, 180));
        }

        public override void LoadContent(ContentManager content)
        {
            // The base runs first, so the shared sounds and fonts are loaded.
            base.LoadContent(content);

            backgroundTexture = DartsArena.Global.FxManager.getTexture("Textures/backgrounds/red-bg2");
            bustTexture = DartsArena.Global.FxManager.getTexture("Textures/bust");
            matchStart = DartsArena.Global.FxManager.getSound("Audio\\Waves\\Lets");
            noScore = DartsArena.Global.FxManager.getSound("Audio\\Waves\\scores\\No score");
            score180 = DartsArena.Global.FxManager.getSound("Audio\\Waves\\scores\\180");

            bigFont = DartsArena.Global.FxManager.getFont("Fonts/MatchTypeBGSmall");

        }

        /// <summary>
        /// Handles "noscore" here and still passes every name to the base, which ignores names it
        /// does not list.
        /// </summary>
        public override void playSound(string name)
        {
            switch (name)
            {
                case "noscore":
                    noScore.Play();
                    break;
            }

            base.playSound(name);
        }

        /// <summary>
        /// Starts a 1500 ms bust graphic tinted in the player's color; a new call restarts it.
        /// </summary>
        public void playBustAnimation(Color playerColor)
        {
            showBustAnimation = true;
            bustTimer = 1500;
            bustColor = playerColor;
        }

        public override void Update(GameTime gameTime)
        {
            if (showBustAnimation)
            {
                bustTimer -= gameTime.ElapsedGameTime.Milliseconds;
                if (bustTimer < 0)
                {
                    showBustAnimation = false;
                }
            }
            
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The background fills the whole layout at alpha 192 and layer depth 1.
            spriteBatch.Draw(backgroundTexture, Location, null, new Color(Color.White,192), 0f, Vector2.Zero, SpriteEffects.None, 1f);

            // Alpha follows the remaining time over 1000 ms, so 500 ms left gives 255 * 0.5 = 127.
            // It is used only in the last second, when the value stays within 0 to 255.
            alpha = (byte)(255 * (bustTimer / 1000d));

            if (showBustAnimation)
            {
                // The graphic rises as time runs out. Its offset above the board is 460 minus a
                // sixth of the remaining time, so 1500 ms puts it 210 px above the board's Y and 0
                // ms puts it 460 px above. It always sits 310 px left of the board's X.
                if (bustTimer > 1000)
                {
                    spriteBatch.Draw(bustTexture, Dartboard.Position - new Vector2(310, (460 - (int)(bustTimer / 6))), null, bustColor, 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0.0f);
                }
                else
                {
                    spriteBatch.Draw(bustTexture, Dartboard.Position - new Vector2(310, (460 - (int)(bustTimer / 6))), null, new Color(bustColor,alpha), 0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0.0f);
                }
            }
            base.Draw(gameTime, spriteBatch);
        }
    }
}
