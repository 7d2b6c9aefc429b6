/*
 * Pins one variable's message to a fixed Gaussian. Each step replaces the old message rather than
 * multiplying into it, so repeated steps leave the marginal as it was after the first step.
 */
using Moserware.Numerics;
using Moserware.Skills.FactorGraphs;

namespace Moserware.Skills.TrueSkill.Factors
{
    /// <summary>
    /// A fixed Gaussian on one variable: a player's skill before the game.
    /// </summary>
    public class GaussianPriorFactor : GaussianFactor
    {
        private readonly GaussianDistribution _NewMessage;

        public GaussianPriorFactor(double mean, double variance, Variable<GaussianDistribution> variable)
            : base(string.Format("Prior value going to {0}", variable))
        {
            // Kept in precision form. For example, mean 25 and variance 4 give precision 0.25 and
            // precision-mean 6.25; the variance must be nonzero.
            _NewMessage = GaussianDistribution.FromPrecisionMean(mean / variance, 1 / variance);
            CreateVariableToMessageBinding(variable);
        }

        public override double UpdateMessage(int messageIndex)
        {
            return GaussianMessage.Replace(_Messages[0], _Variables[0], _NewMessage);
        }
    }
}
