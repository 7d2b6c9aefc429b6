using System;

namespace Moserware.Numerics
{
    /// <summary>
    /// The normal distribution: density, cumulative distribution and its inverse.
    /// </summary>
    public class GaussianDistribution
    {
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
