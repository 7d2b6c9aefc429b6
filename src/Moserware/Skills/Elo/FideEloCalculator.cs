/*
 * Elo calculator that passes a FIDE K-factor to the two-player base and turns the rating gap into
 * a win probability on a base-10 logistic curve.
 */
using System;

namespace Moserware.Skills.Elo
{
    public class FideEloCalculator : TwoPlayerEloCalculator
    {
        public FideEloCalculator()
            : this(new FideKFactor())
        {
        }

        public FideEloCalculator(FideKFactor kFactor)
            : base(kFactor)
        {
        }

        protected override double GetPlayerWinProbability(GameInfo gameInfo, double playerRating, double opponentRating)
        {
            double ratingDifference = opponentRating - playerRating;
            // Equal ratings give 0.5; an opponent rated 2·Beta higher gives 1/(1+10), about 0.09.
            return 1.0 / (1.0 + Math.Pow(10, ratingDifference / (2 * gameInfo.Beta)));
        }
    }

}
