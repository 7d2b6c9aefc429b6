using Moserware.Numerics;
using System;

namespace Moserware.Skills.Elo
{
    /// <summary>
    /// Represents a ELO calculator that uses a Gaussian cumulative distribution function.
    /// </summary>
    public class GaussianEloCalculator : TwoPlayerEloCalculator
    {
        /// <summary>
        /// Every player is rated with the same fixed K-factor of 24.
        /// </summary>
        private static readonly KFactor StableKFactor = new KFactor(24);

        /// <summary>
        /// Constructs a GaussianEloCalculator.
        /// </summary>
        public GaussianEloCalculator() : base(StableKFactor) { }

        protected override double GetPlayerWinProbability(GameInfo gameInfo, double playerRating, double opponentRating)
        {
            // Just like with the Bradley-Terry model, we can use a gaussian cumulative distribution
            // to calculate the probability of the player winning.
            double ratingDifference = playerRating - opponentRating;
            // The difference is divided by √2·β, the spread of the difference of two performances
            // that each have spread β. Equal ratings give 0.5.
            return GaussianDistribution.CumulativeTo(ratingDifference / (Math.Sqrt(2) * gameInfo.Beta));
        }
    }
}
