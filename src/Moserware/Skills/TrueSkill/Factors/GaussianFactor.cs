using Moserware.Numerics;
using Moserware.Skills.FactorGraphs;

namespace Moserware.Skills.TrueSkill.Factors
{
    public abstract class GaussianFactor : Factor<GaussianDistribution>
    {
        protected GaussianFactor(string name)
            : base(name)
        {
        }

        /// <summary>
        /// The marginal is read before it is overwritten because logZ must come from the old
        /// marginal and the incoming message. Running the product first would normalise against the
        /// already-updated value.
        /// </summary>
        protected override double SendMessage(Message<GaussianDistribution> message,
            Variable<GaussianDistribution> variable)
        {
            GaussianDistribution oldMarginal = variable.Value;

            var messageValue = message.Value;

            // We intercept the update process to perform a log-prob calculation first
            // This will equal the a normalization constant from the product of the two 
            // marginals
            double logZ = GaussianDistribution.LogProductNormalization(oldMarginal, messageValue);

            // Do the real message update
            variable.Value = oldMarginal*messageValue;

            return logZ;
        }

        public override Message<GaussianDistribution> CreateVariableToMessageBinding(
            Variable<GaussianDistribution> variable)
        {
            // Precision 0 and precision-mean 0 give the neutral Gaussian for multiplication, so
            // the first product leaves the variable's marginal unchanged.
            return CreateVariableToMessageBinding(variable,
                new Message<GaussianDistribution>(GaussianDistribution.FromPrecisionMean(0, 0),
                    "message from {0} to {1}", this, variable));
        }
    }
}
