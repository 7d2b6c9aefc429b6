using Moserware.Numerics;

namespace Moserware.Skills.TrueSkill
{
    /// <summary>
    /// The v and w functions of the TrueSkill update: how far the mean moves (v) and how much the
    /// variance shrinks (w) when the performance difference, scaled by c, is truncated to a win
    /// (beyond the draw margin) or a draw (within it).
    /// </summary>
    internal static class TruncatedGaussianCorrectionFunctions
    {
        // v = N(t - ε) / Φ(t - ε)
        public static double VExceedsMargin(double teamPerformanceDifference, double drawMargin, double c)
        {
            double x = (teamPerformanceDifference - drawMargin) / c;
            return GaussianDistribution.At(x) / GaussianDistribution.CumulativeTo(x);
        }

        // w = v (v + t - ε)
        public static double WExceedsMargin(double teamPerformanceDifference, double drawMargin, double c)
        {
            double v = VExceedsMargin(teamPerformanceDifference, drawMargin, c);
            return v * (v + (teamPerformanceDifference - drawMargin) / c);
        }

        // v = (N(-ε - t) - N(ε - t)) / (Φ(ε - t) - Φ(-ε - t))
        public static double VWithinMargin(double teamPerformanceDifference, double drawMargin, double c)
        {
            double t = teamPerformanceDifference / c;
            double epsilon = drawMargin / c;
            double denominator = GaussianDistribution.CumulativeTo(epsilon - t) - GaussianDistribution.CumulativeTo(-epsilon - t);
            return (GaussianDistribution.At(-epsilon - t) - GaussianDistribution.At(epsilon - t)) / denominator;
        }

        // w = v² + ((ε - t) N(ε - t) + (ε + t) N(ε + t)) / (Φ(ε - t) - Φ(-ε - t))
        public static double WWithinMargin(double teamPerformanceDifference, double drawMargin, double c)
        {
            double t = teamPerformanceDifference / c;
            double epsilon = drawMargin / c;
            double v = VWithinMargin(teamPerformanceDifference, drawMargin, c);
            double denominator = GaussianDistribution.CumulativeTo(epsilon - t) - GaussianDistribution.CumulativeTo(-epsilon - t);
            return v * v + ((epsilon - t) * GaussianDistribution.At(epsilon - t) + (epsilon + t) * GaussianDistribution.At(epsilon + t)) / denominator;
        }
    }
}
