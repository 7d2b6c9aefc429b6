using Moserware.Numerics;
using Moserware.Skills.FactorGraphs;

namespace Moserware.Skills.TrueSkill.Factors
{
    /// <summary>
    /// N(variable1; variable2, β²): a performance scattered around the skill. Each variable gets
    /// the other's message widened by β².
    /// </summary>
    public class GaussianLikelihoodFactor : GaussianFactor
    {
        private readonly double _BetaSquared;

        public GaussianLikelihoodFactor(double betaSquared, Variable<GaussianDistribution> variable1, Variable<GaussianDistribution> variable2)
            : base(string.Format("Likelihood of {0} going to {1}", variable2, variable1))
        {
            _BetaSquared = betaSquared;
            CreateVariableToMessageBinding(variable1);
            CreateVariableToMessageBinding(variable2);
        }

        public override double UpdateMessage(int messageIndex)
        {
            int other = 1 - messageIndex;
            GaussianDistribution fromOther = GaussianMessage.FromVariable(_Messages[other], _Variables[other]);
            // Adding β² to the variance keeps the mean and scales both precisions by 1/(1 + β²π).
            double a = 1 / (1 + _BetaSquared * fromOther.Precision);
            return GaussianMessage.Replace(_Messages[messageIndex], _Variables[messageIndex],
                GaussianDistribution.FromPrecisionMean(a * fromOther.PrecisionMean, a * fromOther.Precision));
        }

        public override double LogNormalization
        {
            // log ∫ f times both incoming messages equals log ∫ on the first arc, which cancels.
            get { return -GaussianMessage.LogArcNormalization(_Messages[1], _Variables[1]); }
        }
    }
}
