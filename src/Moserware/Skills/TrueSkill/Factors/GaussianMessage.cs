using Moserware.Numerics;
using Moserware.Skills.FactorGraphs;

namespace Moserware.Skills.TrueSkill.Factors
{
    /// <summary>
    /// Message arithmetic shared by the Gaussian factors.
    /// </summary>
    internal static class GaussianMessage
    {
        /// <summary>
        /// What the variable sends to the factor: its marginal with the factor's message taken out.
        /// </summary>
        public static GaussianDistribution FromVariable(Message<GaussianDistribution> message, Variable<GaussianDistribution> variable)
        {
            return variable.Value / message.Value;
        }

        /// <summary>
        /// Puts newMessage in place of the factor's message, moves the variable's marginal with it
        /// and returns how far the marginal moved.
        /// </summary>
        public static double Replace(Message<GaussianDistribution> message, Variable<GaussianDistribution> variable, GaussianDistribution newMessage)
        {
            GaussianDistribution oldMarginal = variable.Value;
            GaussianDistribution newMarginal = oldMarginal / message.Value * newMessage;
            message.Value = newMessage;
            variable.Value = newMarginal;
            return GaussianDistribution.AbsoluteDifference(newMarginal, oldMarginal);
        }

        /// <summary>
        /// The variable's message truncated to the factor's region has mean μ + σv and variance
        /// σ²(1 - w); that becomes the variable's marginal.
        /// </summary>
        public static double Truncate(Message<GaussianDistribution> message, Variable<GaussianDistribution> variable, double v, double w)
        {
            GaussianDistribution fromVariable = FromVariable(message, variable);
            GaussianDistribution newMarginal = GaussianDistribution.FromPrecisionMean(
                (fromVariable.PrecisionMean + v * System.Math.Sqrt(fromVariable.Precision)) / (1 - w),
                fromVariable.Precision / (1 - w));
            return Replace(message, variable, newMarginal / fromVariable);
        }

        /// <summary>
        /// log ∫ of the two messages on one arc, taken off a factor's log normalization.
        /// </summary>
        public static double LogArcNormalization(Message<GaussianDistribution> message, Variable<GaussianDistribution> variable)
        {
            return GaussianDistribution.LogProductNormalization(FromVariable(message, variable), message.Value);
        }
    }
}
