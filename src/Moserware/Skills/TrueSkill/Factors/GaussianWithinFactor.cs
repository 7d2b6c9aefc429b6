/*
 * Enforces that a single variable lies inside the band [-ε, ε]. It swaps the variable's incoming
 * Gaussian for its moment-matched truncation to that band and reports how far the marginal moved.
 */
using System;
using Moserware.Numerics;
using Moserware.Skills.FactorGraphs;

namespace Moserware.Skills.TrueSkill.Factors
{
    /// <summary>
    /// |variable| &lt;= ε: the two teams' performances were within the draw margin.
    /// </summary>
    public class GaussianWithinFactor : GaussianFactor
    {
        /// <summary>
        /// The half-width of the band.
        /// </summary>
        private readonly double _Epsilon;

        public GaussianWithinFactor(double epsilon, Variable<GaussianDistribution> variable)
            : base(string.Format("|{0}| <= {1:0.000}", variable, epsilon))
        {
            _Epsilon = epsilon;
            CreateVariableToMessageBinding(variable);
        }

        public override double UpdateMessage(int messageIndex)
        {
            // The variable's own outgoing message gives the mean and deviation that VWithinMargin
            // and WWithinMargin need. Truncate then divides that message out and folds the
            // corrected one back into the marginal.
            GaussianDistribution fromVariable = GaussianMessage.FromVariable(_Messages[0], _Variables[0]);
            return GaussianMessage.Truncate(_Messages[0], _Variables[0],
                TruncatedGaussianCorrectionFunctions.VWithinMargin(fromVariable.Mean, _Epsilon, fromVariable.StandardDeviation),
                TruncatedGaussianCorrectionFunctions.WWithinMargin(fromVariable.Mean, _Epsilon, fromVariable.StandardDeviation));
        }

        public override double LogNormalization
        {
            get
            {
                GaussianDistribution fromVariable = GaussianMessage.FromVariable(_Messages[0], _Variables[0]);
                double mean = fromVariable.Mean;
                double standardDeviation = fromVariable.StandardDeviation;
                // z is the mass of the incoming message inside the band. For example, μ = 0, σ = 1
                // and ε = 1 give Φ(1) - Φ(-1) ≈ 0.683, whose log is about -0.381.
                double z = GaussianDistribution.CumulativeTo((_Epsilon - mean) / standardDeviation)
                    - GaussianDistribution.CumulativeTo((-_Epsilon - mean) / standardDeviation);
                return Math.Log(z) - GaussianMessage.LogArcNormalization(_Messages[0], _Variables[0]);
            }
        }
    }
}
