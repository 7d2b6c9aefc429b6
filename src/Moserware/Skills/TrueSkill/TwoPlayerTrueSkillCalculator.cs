using System;
using System.Collections.Generic;
using System.Linq;

using Moserware.Skills.Numerics;

namespace Moserware.Skills.TrueSkill
{
    /// <summary>
    /// Calculates the new ratings for only two players.
    /// </summary>
    /// <remarks>
    /// Although this class can only handle two players, it is fast.
    /// </remarks>
    public class TwoPlayerTrueSkillCalculator : SkillCalculator
    {
        /// <summary>
        /// Constructs a TwoPlayerTrueSkillCalculator calculator.
        /// </summary>
        public TwoPlayerTrueSkillCalculator()
            : base(SupportedOptions.None, 
                   Range<TeamsRange>.Exactly(2), 
                   Range<PlayersRange>.Exactly(1)) /* one player per team */
        {

        }

        /// <summary>
        /// Calculates new ratings for only two players.
        /// The teams must each have only 1 player, and there must be only 2 teams.
        /// </summary>
        public override IDictionary<TPlayer, Rating> CalculateNewRatings<TPlayer>(GameInfo gameInfo, IEnumerable<IDictionary<TPlayer, Rating>> teams, params int[] teamRanks)
        {
            // The checks below run before any sorting, so a bad game info or team shape is
            // rejected before the teams are touched.
            Guard.ArgumentNotNull(gameInfo, "gameInfo");

            ValidateTeamCountAndPlayersCountPerTeam(teams);

            // Teams and ranks are reordered together. From here on, index 0 is treated as the
            // winner and index 1 as the loser.
            RankSorter.Sort(ref teams, ref teamRanks);

            List<IDictionary<TPlayer, Rating>> teamsList = teams.ToList();

            var winningTeam = teamsList[0];
            TPlayer winningPlayer = winningTeam.Keys.First();
            Rating winnerOldRating = winningTeam[winningPlayer];

            var losingTeam = teamsList[1];
            TPlayer losingPlayer = losingTeam.Keys.First();
            Rating loserOldRating = losingTeam[losingPlayer];

            // Equal ranks mean a draw. "Winning" and "losing" are then only positions, and both
            // players get a Draw update.
            bool isDraw = (teamRanks[0] == teamRanks[1]);

            var newRatingsList = new Dictionary<TPlayer, Rating>();

            newRatingsList[winningPlayer] = CalculateNewRating(gameInfo, winnerOldRating, loserOldRating, isDraw ? PairwiseComparison.Draw : PairwiseComparison.Win);
            // Both calls use the old ratings, so the winner's new rating never feeds into the
            // loser's update.
            newRatingsList[losingPlayer] = CalculateNewRating(gameInfo, loserOldRating, winnerOldRating, isDraw ? PairwiseComparison.Draw : PairwiseComparison.Lose);

            return newRatingsList;
        }

        private static Rating CalculateNewRating(GameInfo gameInfo, Rating selfRating, Rating opponentRating, PairwiseComparison comparison)
        {
            double drawMargin = DrawMargin.GetDrawMarginFromDrawProbability(gameInfo.DrawProbability, gameInfo.Beta);
            // This is the spread of the performance difference: both rating variances plus β² per
            // player. Example: σ 8.333 each and β 4.1667 give c = √(69.44 + 69.44 + 34.72) ≈
            // 13.18.
            double c = Math.Sqrt(Square(selfRating.StandardDeviation) + Square(opponentRating.StandardDeviation) + (2 * Square(gameInfo.Beta)));
            double winningMean = selfRating.Mean;
            double losingMean = opponentRating.Mean;

            switch (comparison)
            {
                case PairwiseComparison.Win:
                case PairwiseComparison.Draw:
                    break;
                // For a loss the means are swapped, so meanDelta is always winner minus loser.
                case PairwiseComparison.Lose:
                    winningMean = opponentRating.Mean;
                    losingMean = selfRating.Mean;
                    break;
            }

            double meanDelta = winningMean - losingMean;

            double v;
            double w;
            double rankMultiplier;
            if(comparison != PairwiseComparison.Draw)
            {
                // non-draw case
                v = TruncatedGaussianCorrectionFunctions.VExceedsMargin(meanDelta, drawMargin, c);
                w = TruncatedGaussianCorrectionFunctions.WExceedsMargin(meanDelta, drawMargin, c);
                // The sign of the mean change comes from the numeric value of the
                // PairwiseComparison member.
                rankMultiplier = (int)comparison;
            }
            else
            {
                // assume draw
                v = TruncatedGaussianCorrectionFunctions.VWithinMargin(meanDelta, drawMargin, c);
                w = TruncatedGaussianCorrectionFunctions.WWithinMargin(meanDelta, drawMargin, c);
                // For a draw the multiplier stays positive, and the sign is carried by v, because
                // meanDelta is self minus opponent here.
                rankMultiplier = +1;
            }

            // The variance is inflated by the dynamics factor τ² before the update is applied.
            double meanMultiplier = (Square(selfRating.StandardDeviation) + Square(gameInfo.DynamicsFactor)) / c;
            double stdDevMultiplier = (Square(selfRating.StandardDeviation) + Square(gameInfo.DynamicsFactor)) / Square(c);

            double newMean = selfRating.Mean + (rankMultiplier * meanMultiplier * v);
            double newStdDev = Math.Sqrt((Square(selfRating.StandardDeviation) + Square(gameInfo.DynamicsFactor)) * (1 - w * stdDevMultiplier));
            return new Rating(newMean, newStdDev);
        }

        /// <summary>
        /// Calculates the match quality as the likelihood of all teams drawing (assumes only 2 teams).
        /// </summary>
        /// <remarks>
        /// This ranges from 0.0 (bad quality... new players are so different that one deems to win) 
        /// to 1.0 (good quality, all players are evenly matched).
        /// </remarks>
        public override double CalculateMatchQuality<TPlayer>(GameInfo gameInfo, IEnumerable<IDictionary<TPlayer, Rating>> teams)
        {
            Guard.ArgumentNotNull(gameInfo, "gameInfo");

            ValidateTeamCountAndPlayersCountPerTeam(teams);

            // Validation guarantees exactly two single-player teams, so First and Last are the two
            // players. No rank order is needed because the formula is symmetric.
            Rating player1Rating = teams.First().Values.First();
            Rating player2Rating = teams.Last().Values.First();

            // We just use equation 4.1 found on page 8 of the TrueSkill 2006 paper:
            
            // The constant in front is the normalizing constant.
            double betaSquared = Square(gameInfo.Beta);
            // This holds the sum of the two players' variances, σ1² + σ2².
            double sumOfVariances = Square(player1Rating.StandardDeviation) + Square(player2Rating.StandardDeviation);

            double sqrt = Math.Sqrt(((2 * betaSquared) / (2 * betaSquared + sumOfVariances)));            
            // Equal means make this factor 1. With σ 8.333 each and β 4.1667, quality is √(34.72 /
            // 173.6) ≈ 0.447.
            double expPart = Math.Exp((-1 * Square(player1Rating.Mean - player2Rating.Mean)) / (2 * (2 * betaSquared + sumOfVariances)));
            return sqrt * expPart;
        }
    }
}
