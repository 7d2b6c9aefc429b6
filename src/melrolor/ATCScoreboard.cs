/*
 * Draws the scoreboard for around-the-clock matches. LoadContent fetches fonts and textures from
 * the global effects manager and must run before Draw. Draw picks a background by player count and
 * writes a header with the legs needed to win. It then draws one row per player with picture,
 * name, scoreboard dart, legs won, next target and, under Classic rules only, the leg-starter and
 * current-turn markers. Update and HandleInput do nothing, so everything shown is read fresh from
 * the match layout on each Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace melrolor
{
    public class ATCScoreboard : Scoreboard
    {
        SpriteFont smallFont;
        SpriteFont bigFont;
        Texture2D scoreboardTexture;
        Texture2D scoreboard3Texture;
        Texture2D currentTurnTexture;
        Texture2D legStarterTexture;
        Texture2D checkoutTexture;
        Texture2D blankTexture;

        List<DartsPlayer> sortedList = new List<DartsPlayer>();

        public ATCScoreboard(MatchLayout layout)
            : base(layout)
        {
           
        }

        public ATCScoreboard(MatchLayout layout, Rectangle location)
            : base(layout, location)
        {
           
        }

        public override void LoadContent(ContentManager content)
        {

            // Draw reads these fields directly, so they stay null until this method has run.
            bigFont = DartsArena.Global.FxManager.getFont("Fonts/ScoreboardBig");
            smallFont = DartsArena.Global.FxManager.getFont("Fonts/ScoreboardSmall");
            scoreboardTexture = DartsArena.Global.FxManager.getTexture("Textures/scoreboards/scoreboard-small");
            currentTurnTexture = DartsArena.Global.FxManager.getTexture("Textures/scoreboards/currentturn");
            legStarterTexture = DartsArena.Global.FxManager.getTexture("Textures/scoreboards/legstarter");
             checkoutTexture= DartsArena.Global.FxManager.getTexture("Textures/scoreboards/checkout");
            blankTexture = DartsArena.Global.FxManager.getTexture("Textures/blank");
            scoreboard3Texture = DartsArena.Global.FxManager.getTexture("Textures/scoreboards/scoreboard-small-3");
             
            

        }

        public override void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Gives the text for the target column: a lastHit below 20 shows one more than itself (0
        /// shows "1", 19 shows "20"), and 20 or more shows "Bull".
        /// </summary>
        private string getScorePresentation(ATCDartsPlayer p)
        {
            if (p.lastHit<20)
            {
                return "" + (p.lastHit+1);
            }

            return "Bull";
        }
        public override void Draw(GameTime gameTime, SpriteBatch s)
        {
            // Exactly three players use the taller background. Its height is (Height/4)*5 with
            // integer division first, so a height of 100 becomes 125 and 102 also becomes 125.
            if (this.MatchLayout.PlayerList.Count == 3)
            {
                s.Draw(scoreboard3Texture, new Rectangle(Location.X+200,Location.Y, Location.Width-150, (Location.Height/4)*5), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, Scoreboard.LAYER);
            }
            else
            {
                s.Draw(scoreboardTexture, new Rectangle(Location.X+200, Location.Y, Location.Width-150, Location.Height), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, Scoreboard.LAYER);
            }

            // Integer division gives the legs needed to win: best of 3 shows "FIRST TO 2" and best
            // of 5 shows "FIRST TO 3".
            s.DrawString(smallFont, "FIRST TO " + (this.MatchLayout.DartsMatch.MatchRules.BestOfLegs/2+1), new Vector2(Location.X + 325, Location.Y + 3), Color.White);
            s.DrawString(smallFont, "LEGS", new Vector2(Location.X + 535, Location.Y + 3), Color.White);
            s.DrawString(smallFont, "TGT", new Vector2(Location.X + 612, Location.Y + 3), Color.White);
            s.DrawString(smallFont,this.MatchLayout.DartsMatch. MatchDescription, new Vector2(Location.X +210, Location.Y + 3), Color.White);

            // Rows start 48 pixels below the top, and each player moves the next row down by 52.
            int currentPos = Location.Y+48;
            ATCDartsPlayer player = null;

            String playerName = null;

            foreach (DartsPlayer d in this.MatchLayout.PlayerList)
            {
                // The cast expects every entry in the player list to be an ATCDartsPlayer, and it
                // throws otherwise.
                player = (ATCDartsPlayer)d;
                playerName = d.Name;
                               

                if (d.GamerPicture != null)
                {
                    s.Draw(d.GamerPicture, new Rectangle(Location.X + 210, currentPos+4, 40, 40), Color.White);
                }

           

                s.DrawString(bigFont, playerName, new Vector2(Location.X+255, currentPos), Color.Black, 0, Vector2.Zero, 1, SpriteEffects.None, Scoreboard.LAYER-0.1f);

                // The scoreboard dart is moved to follow its row on every Draw, before it is
                // drawn.
                d.ScoreBoardDart.Position = new Vector2(Location.X + 530, currentPos + 123);
                d.ScoreBoardDart.Draw(gameTime, s);

                drawShadowString(s, bigFont, ""+d.Legs, new Vector2(Location.X + 553, currentPos+4), false);

                // The leg-starter and current-turn markers appear only when the rule type is
                // Classic.
                if (d.isLegStarter() && this.MatchLayout.DartsMatch .MatchRules.MatchRuleType== MatchRules.MatchRuleTypeEnum.Classic)
                {
                    s.Draw(legStarterTexture, new Vector2(Location.X + 493, currentPos - 3), Color.White);
                }

                // Right-aligned, so the target text ends at X+652 whatever its width.
                drawShadowString(s, bigFont, getScorePresentation(player), new Vector2(Location.X + 652, currentPos + 4), true);

                if (d.isCurrentPlayer() && this.MatchLayout.DartsMatch.MatchRules.MatchRuleType == MatchRules.MatchRuleTypeEnum.Classic)
                {
                    s.Draw(currentTurnTexture, new Vector2(Location.X + 665, currentPos +1), Color.White);
                }

                currentPos += 52;
            }

        }
        public override void HandleInput(InputState input)
        {

        }        


    }

}
