/*
 * Draws the Cricket scoreboard from the match layout: a background, a header with the match
 * description, the legs needed to win and column titles, then one 52-pixel row per player with
 * picture, name, marks for each number, a scoreboard dart, legs and points. Every position is a
 * fixed pixel offset from Location. Fonts and textures are fetched from the shared FxManager in
 * LoadContent, which Draw needs to have run first; Update and HandleInput do nothing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace melrolor
{
    /// <summary>
    /// Scoreboard for Cricket. Each row shows the player's marks on 15 to 20 and the bull, legs
    /// and points.
    /// </summary>
    public class CricketScoreboard : Scoreboard
    {
        SpriteFont smallFont;
        SpriteFont bigFont;
        Texture2D scoreboardTexture;
        Texture2D currentTurnTexture;
        Texture2D legStarterTexture;

        /// <summary>
        /// Board numbers of the columns; 25 is the bull.
        /// </summary>
        static readonly int[] numbers = { 15, 16, 17, 18, 19, 20, 25 };

        /// <summary>
        /// Marks for 0 to 3 hits; three hits close the number.
        /// </summary>
        static readonly string[] marks = { "", "/", "X", "O" };

        public CricketScoreboard(MatchLayout layout, Rectangle location)
            : base(layout, location)
        {
        }

        /// <summary>
        /// The content manager passed in goes unused; every asset is fetched by name from
        /// DartsArena.Global.FxManager.
        /// </summary>
        public override void LoadContent(ContentManager content)
        {
            bigFont = DartsArena.Global.FxManager.getFont("Fonts/ScoreboardBig");
            smallFont = DartsArena.Global.FxManager.getFont("Fonts/ScoreboardSmall");
            scoreboardTexture = DartsArena.Global.FxManager.getTexture("Textures/scoreboards/scoreboard-cri");
            currentTurnTexture = DartsArena.Global.FxManager.getTexture("Textures/scoreboards/currentturn");
            legStarterTexture = DartsArena.Global.FxManager.getTexture("Textures/scoreboards/legstarter");
        }

        public override void Update(GameTime gameTime)
        {
        }

        public override void Draw(GameTime gameTime, SpriteBatch s)
        {
            // Three players get a board 5/4 as tall, like the other scoreboards.
            int height = Location.Height;
            if (this.MatchLayout.PlayerList.Count == 3)
            {
                // Divides before multiplying, so a height of 150 gives 37 * 5 = 185 rather than
                // 187.
                height = (Location.Height / 4) * 5;
            }
            // The board texture starts 200 pixels right of Location.X and is 150 pixels narrower
            // than Location.
            s.Draw(scoreboardTexture, new Rectangle(Location.X + 200, Location.Y, Location.Width - 150, height), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, Scoreboard.LAYER);

            s.DrawString(smallFont, this.MatchLayout.DartsMatch.MatchDescription, new Vector2(Location.X + 210, Location.Y + 3), Color.White);
            // Legs needed to win a best-of match, by integer division: best of 5 gives 5 / 2 + 1 =
            // 3, and best of 4 also gives 3.
            s.DrawString(smallFont, "FIRST TO " + (this.MatchLayout.DartsMatch.MatchRules.BestOfLegs / 2 + 1), new Vector2(Location.X + 325, Location.Y + 3), Color.White);
            s.DrawString(smallFont, "LEGS", new Vector2(Location.X + 535, Location.Y + 3), Color.White);
            s.DrawString(smallFont, "PTS", new Vector2(Location.X + 612, Location.Y + 3), Color.White);

            // The column heads sit on a second header line, centred over 26-pixel columns from
            // x 268 to 424; each row has its name above its marks.
            for (int i = 0; i < numbers.Length; i++)
            {
                string head = numbers[i] == 25 ? "B" : "" + numbers[i];
                // Subtracting half the measured width centres the text on its column; the bull, at
                // i = 6, is centred on x 268 + 156 = 424.
                s.DrawString(smallFont, head, new Vector2(Location.X + 268 + i * 26 - smallFont.MeasureString(head).X / 2, Location.Y + 23), Color.White);
            }

            // Rows begin 48 pixels down, under the header lines at 3 and 23.
            int currentPos = Location.Y + 48;

            foreach (DartsPlayer d in this.MatchLayout.PlayerList)
            {
                // Every player in the layout must be a CricketDartsPlayer, or this cast throws.
                CricketDartsPlayer player = (CricketDartsPlayer)d;

                if (d.GamerPicture != null)
                {
                    s.Draw(d.GamerPicture, new Rectangle(Location.X + 210, currentPos + 4, 40, 40), Color.White);
                }

                s.DrawString(smallFont, d.Name, new Vector2(Location.X + 255, currentPos + 2), Color.Black, 0, Vector2.Zero, 1, SpriteEffects.None, Scoreboard.LAYER - 0.1f);

                for (int i = 0; i < numbers.Length; i++)
                {
                    // getHits must return 0 to 3 here, since marks holds only those four entries.
                    string mark = marks[player.getHits(numbers[i])];
                    drawShadowString(s, smallFont, mark, new Vector2(Location.X + 268 + i * 26 - smallFont.MeasureString(mark).X / 2, currentPos + 24), false);
                }

                // Set again each frame from currentPos, so the dart moves with its row.
                d.ScoreBoardDart.Position = new Vector2(Location.X + 530, currentPos + 123);
                d.ScoreBoardDart.Draw(gameTime, s);

                drawShadowString(s, bigFont, "" + d.Legs, new Vector2(Location.X + 553, currentPos + 4), false);

                // Leg-starter and current-turn markers are shown only under Classic rules.
                if (d.isLegStarter() && this.MatchLayout.DartsMatch.MatchRules.MatchRuleType == MatchRules.MatchRuleTypeEnum.Classic)
                {
                    s.Draw(legStarterTexture, new Vector2(Location.X + 170, currentPos - 3), Color.White);
                }

                drawShadowString(s, bigFont, "" + player.Score, new Vector2(Location.X + 655, currentPos + 4), true);

                if (d.isCurrentPlayer() && this.MatchLayout.DartsMatch.MatchRules.MatchRuleType == MatchRules.MatchRuleTypeEnum.Classic)
                {
                    s.Draw(currentTurnTexture, new Vector2(Location.X + 665, currentPos + 1), Color.White);
                }

                // Rows are 52 pixels apart: with three players they start at Y + 48, 100 and 152.
                currentPos += 52;
            }
        }

        public override void HandleInput(InputState input)
        {
        }
    }
}
