using System;

namespace Moserware.Numerics
{
    /// <summary>
    /// A normal distribution, and the normal density, cumulative distribution and its inverse.
    /// </summary>
    public class GaussianDistribution
    {
        // Kept in precision (1/σ²) and precision-mean (μ/σ²) form, where products and quotients of
        // densities are sums and differences. Precision 0 is the flat distribution.
        private GaussianDistribution(double precisionMean, double precision)
        {
            PrecisionMean = precisionMean;
            Precision = precision;
        }

        public double PrecisionMean { get; private set; }

        public double Precision { get; private set; }

        public double Mean
        {
            get { return PrecisionMean / Precision; }
        }

        public double Variance
        {
            get { return 1 / Precision; }
        }

        public double StandardDeviation
        {
            get { return Math.Sqrt(Variance); }
        }

        public static GaussianDistribution FromPrecisionMean(double precisionMean, double precision)
        {
            return new GaussianDistribution(precisionMean, precision);
        }

        /// <summary>
        /// The normalised product of the two densities.
        /// </summary>
        public static GaussianDistribution operator *(GaussianDistribution left, GaussianDistribution right)
        {
            return new GaussianDistribution(left.PrecisionMean + right.PrecisionMean, left.Precision + right.Precision);
        }

        /// <summary>
        /// The normalised quotient: left with right's share taken out.
        /// </summary>
        public static GaussianDistribution operator /(GaussianDistribution numerator, GaussianDistribution denominator)
        {
            return new GaussianDistribution(numerator.PrecisionMean - denominator.PrecisionMean, numerator.Precision - denominator.Precision);
        }

        /// <summary>
        /// How far apart two distributions are: the larger of the precision-mean change and the
        /// square root of the precision change.
        /// </summary>
        public static double AbsoluteDifference(GaussianDistribution left, GaussianDistribution right)
        {
            return Math.Max(Math.Abs(left.PrecisionMean - right.PrecisionMean), Math.Sqrt(Math.Abs(left.Precision - right.Precision)));
        }

        /// <summary>
        /// log ∫ N(x; left) N(x; right) dx = log N(μl - μr; 0, σl² + σr²); a flat side counts as 1,
        /// so its log is 0.
        /// </summary>
        public static double LogProductNormalization(GaussianDistribution left, GaussianDistribution right)
        {
            if (left.Precision == 0 || right.Precision == 0)
            {
                return 0;
            }

            double variance = left.Variance + right.Variance;
            double meanDifference = left.Mean - right.Mean;
            return -0.5 * (Math.Log(2 * Math.PI * variance) + meanDifference * meanDifference / variance);
        }

        /// <summary>
        /// Density of the standard normal at x.
        /// </summary>
        public static double At(double x)
        {
            return Math.Exp(-x * x / 2) / Math.Sqrt(2 * Math.PI);
        }

        /// <summary>
        /// Probability that a standard normal is at most x: Φ(x) = erfc(-x/√2)/2.
        /// </summary>
        public static double CumulativeTo(double x)
        {
            return 0.5 * ErrorFunctionComplement(-x / Math.Sqrt(2));
        }

        /// <summary>
        /// The value below which a normal of this mean and deviation falls with probability x.
        /// </summary>
        public static double InverseCumulativeTo(double x, double mean, double standardDeviation)
        {
            // Newton's method on Φ from 0. Φ is convex below 0 and concave above it, so the steps
            // walk towards the root without overshooting.
            double z = 0;
            for (int i = 0; i < 100; i++)
            {
                double step = (CumulativeTo(z) - x) / At(z);
                z -= step;
                if (Math.Abs(step) < 1e-14)
                {
                    break;
                }
            }

            return mean + standardDeviation * z;
        }

        private static double ErrorFunctionComplement(double x)
        {
            if (x < 0)
            {
                return 2 - ErrorFunctionComplement(-x);
            }

            if (x < 2)
            {
                // Taylor series: erf(x) = 2/√π Σ (-1)^n x^(2n+1) / (n! (2n+1)).
                double term = x;
                double sum = x;
                for (int n = 1; Math.Abs(term) > 1e-17 * Math.Abs(sum); n++)
                {
                    term *= -x * x / n;
                    sum += term / (2 * n + 1);
                }
                return 1 - 2 / Math.Sqrt(Math.PI) * sum;
            }

            // Continued fraction, kept accurate far in the tail:
            // erfc(x) = e^(-x²)/√π / (x + (1/2)/(x + (2/2)/(x + (3/2)/(x + ...)))).
            double fraction = x;
            for (int k = 200; k >= 1; k--)
            {
                fraction = x + (k / 2.0) / fraction;
            }
            return Math.Exp(-x * x) / Math.Sqrt(Math.PI) / fraction;
        }
    }
}
