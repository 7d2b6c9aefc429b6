/*
 * Supplies an Elo K-factor: a fixed 24 by default, or one scaled from the game's beta.
 */
using System;

namespace Moserware.Skills.Elo
{
    public class GaussianKFactor : KFactor
    {
        private const double StableDynamicsKFactor = 24; // See Section 5.1 of "Elo, Trueskill, 2 Per Coin Flip"
        public GaussianKFactor()
            : base(StableDynamicsKFactor)
        {
        }

        /// <summary>
        /// K is the weighting times beta times √π; for example, weighting 1 and beta 4 give about
        /// 7.09.
        /// </summary>
        public GaussianKFactor(GameInfo gameInfo, double latestGameWeightingFactor)
            : base(latestGameWeightingFactor*gameInfo.Beta*Math.Sqrt(Math.PI))
        {
        }
    }
}
