/*
 * Converts a draw probability into a draw margin by scaling the standard normal quantile at
 * (p+1)/2 by the square root of 2 and beta.
 */
using System;
using Moserware.Numerics;

namespace Moserware.Skills.TrueSkill
{
    internal static class DrawMargin
    {
        public static double GetDrawMarginFromDrawProbability(double drawProbability, double beta)
        {
            // This is just the inverse error function
            double margin = GaussianDistribution.InverseCumulativeTo(0.5 * (drawProbability + 1), 0, 1) * Math.Sqrt(2) * beta;

            return margin;
        }
    }
}
