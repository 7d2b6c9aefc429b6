/*
 * Draws the X01 scoreboard panel. LoadContent fetches the fonts and textures from FxManager, and
 * it must run before Draw uses them. Draw renders a header with the match description and target
 * leg count, then one row per player 52 pixels apart. Each row shows the gamer picture, name,
 * checkout suggestion, scoreboard dart, legs won, leg-starter and current-turn markers, and the
 * remaining score. Update and HandleInput do nothing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace melrolor
{
    public class X01Scoreboard : Scoreboard
    {
        private SpriteFont smallFont = null;
        private SpriteFont bigFont = null;

        private Texture2D scoreboardTexture = null;
        private Texture2D scoreboard3Texture = null;

        private Texture2D currentTurnTexture = null;
        private Texture2D legStarterTexture = null;
        private Texture2D checkoutTexture = null;

        private Texture2D blankTexture = null;

        public X01Scoreboard(MatchLayout layout, Rectangle pos) : base(layout, pos)
        {

        }

        public override void LoadContent(ContentManager content)
        {
            smallFont = DartsArena.Global.FxManager.getFont("Fonts/ScoreboardSmall");
            bigFont = DartsArena.Global.FxManager.getFont("Fonts/ScoreboardBig");

            scoreboardTexture = DartsArena.Global.FxManager.getTexture("Textures/scoreboards/scoreboard-small");
            scoreboard3Texture = DartsArena.Global.FxManager.getTexture("Textures/scoreboards/scoreboard-small-3");

            currentTurnTexture = DartsArena.Global.FxManager.getTexture("Textures/scoreboards/currentturn");
            legStarterTexture = DartsArena.Global.FxManager.getTexture("Textures/scoreboards/legstarter");
            checkoutTexture = DartsArena.Global.FxManager.getTexture("Textures/scoreboards/checkout");
            blankTexture = DartsArena.Global.FxManager.getTexture("Textures/blank");
        }
        public override void Update(GameTime gameTime)
        {
        }

        public override void Draw(GameTime gameTime, SpriteBatch s)
        {
            int y = Location.Y+48;

            // A three-player match uses the taller texture, with its height scaled by 5/4 using
            // integer division. For example, a height of 200 gives (200/4)*5 = 250.
            if (this.MatchLayout.PlayerList.Count == 3)
            {
                s.Draw(scoreboard3Texture, new Rectangle(Location.X + 200, Location.Y, Location.Width - 150, (Location.Height / 4) * 5), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, LAYER);
            }
            else
            {
                s.Draw(scoreboardTexture, new Rectangle(Location.X + 200, Location.Y, Location.Width - 150, Location.Height), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, LAYER);
            }

            // A match is won by a majority of BestOfLegs. For best of 5, this is 5/2 + 1 = 3. For
            // an even value such as 4, it is 4/2 + 1 = 3.
            s.DrawString(smallFont, "FIRST TO " + ((this.MatchLayout.DartsMatch.MatchRules.BestOfLegs / 2) + 1), new Vector2(Location.X + 325, Location.Y + 3),  Color.White);
            
            s.DrawString(smallFont, "LEGS", new Vector2(Location.X + 535, Location.Y + 3), Color.White);
            s.DrawString(smallFont, this.MatchLayout.DartsMatch.MatchDescription, new Vector2(Location.X + 210, Location.Y + 3), Color.White);
            s.DrawString(smallFont, "SCORE", new Vector2(Location.X + 602, Location.Y + 3), Color.White);

            // The foreach casts each player to X01DartsPlayer, so any other player type throws
            // InvalidCastException.
            foreach (X01DartsPlayer player in this.MatchLayout.PlayerList)
            {
                
                String playerName = player.Name;

                if (player.GamerPicture != null)
                {
                    s.Draw(player.GamerPicture, new Rectangle(Location.X + 210, y+4, 40, 40), Color.White);
                }

                s.DrawString(bigFont, playerName, new Vector2(Location.X +255, y + 4), Color.Black, 0, Vector2.Zero, 1, SpriteEffects.None, 0.7f);

                // The suggestion is shown only while the score is still positive, over a
                // half-transparent backdrop with alpha 128.
                if (player.CheckoutSuggestion != null && player.Score > 0 )
                {
                    s.Draw(checkoutTexture, new Rectangle(Location.X + 35, y - 5, 168, 50), new Color(Color.White, 128));
                    drawShadowString(s, bigFont, player.CheckoutSuggestion.ToString(), new Vector2(Location.X + 192, y + 2), true);
                }
                // The scoreboard dart is placed 123 pixels below its player's row and drawn each
                // frame.
                player.ScoreBoardDart.Position = new Vector2(Location.X + 530, y + 123);
                player.ScoreBoardDart.Draw(gameTime, s);

                drawShadowString(s, bigFont, "" + player.Legs, new Vector2(Location.X + 553, y + 4), false);

                // The leg-starter and current-turn markers are drawn only under the Classic rule
                // type.
                if (player.isLegStarter() && this.MatchLayout.DartsMatch.MatchRules.MatchRuleType == MatchRules.MatchRuleTypeEnum.Classic)
                {
                    s.Draw(legStarterTexture, new Vector2(Location.X + 493, y - 3), Color.White);
                }

                // getRealScore subtracts the current turn's running total only if more than 1
                // would remain. For example, with Score 100 and 40 thrown it shows 60, but with
                // Score 50 and 49 thrown it keeps showing 50.
                drawShadowString(s, bigFont, "" + player.getRealScore(), new Vector2(Location.X + 655, y + 4), true);

                if (player.isCurrentPlayer() && this.MatchLayout.DartsMatch.MatchRules.MatchRuleType == MatchRules.MatchRuleTypeEnum.Classic)
                {
                    s.Draw(currentTurnTexture, new Vector2(Location.X + 665, y + 1), Color.White);
                }

                y += 52;


                
            }

        }

        public override void HandleInput(InputState input)
        {
        }
    }
}
