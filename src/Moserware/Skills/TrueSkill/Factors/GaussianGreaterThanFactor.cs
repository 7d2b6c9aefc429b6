/*
 * Enforces that a single variable lies above a margin ε: it swaps the variable's incoming Gaussian
 * for its moment-matched truncation above ε and reports how far the marginal moved.
 */
using System;
using Moserware.Numerics;
using Moserware.Skills.FactorGraphs;

namespace Moserware.Skills.TrueSkill.Factors
{
    /// <summary>
    /// variable &gt; ε: the stronger team's performance beat the weaker's by more than the draw
    /// margin.
    /// </summary>
    public class GaussianGreaterThanFactor : GaussianFactor
    {
        /// <summary>
        /// The margin the variable must exceed.
        /// </summary>
        private readonly double _Epsilon;

        public GaussianGreaterThanFactor(double epsilon, Variable<GaussianDistribution> variable)
            : base(string.Format("{0} > {1:0.000}", variable, epsilon))
        {
            _Epsilon = epsilon;
            CreateVariableToMessageBinding(variable);
        }

        /// <summary>
        /// messageIndex is ignored, because the only binding is message 0. v and w are worked out
        /// from the message the variable sends, not its marginal, so only that part is truncated
        /// before Truncate multiplies it back in.
        /// </summary>
        public override double UpdateMessage(int messageIndex)
        {
            GaussianDistribution fromVariable = GaussianMessage.FromVariable(_Messages[0], _Variables[0]);
            return GaussianMessage.Truncate(_Messages[0], _Variables[0],
                TruncatedGaussianCorrectionFunctions.VExceedsMargin(fromVariable.Mean, _Epsilon, fromVariable.StandardDeviation),
                TruncatedGaussianCorrectionFunctions.WExceedsMargin(fromVariable.Mean, _Epsilon, fromVariable.StandardDeviation));
        }

        public override double LogNormalization
        {
            get
            {
                GaussianDistribution fromVariable = GaussianMessage.FromVariable(_Messages[0], _Variables[0]);
                // Φ((μ - ε)/σ) is the chance that the incoming message lies above ε. For example,
                // μ = ε gives Φ(0) = 0.5, whose log is about -0.693.
                return Math.Log(GaussianDistribution.CumulativeTo((fromVariable.Mean - _Epsilon) / fromVariable.StandardDeviation))
                    - GaussianMessage.LogArcNormalization(_Messages[0], _Variables[0]);
            }
        }
    }
}
