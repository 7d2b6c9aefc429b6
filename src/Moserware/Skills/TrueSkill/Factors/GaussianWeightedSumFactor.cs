using System.Collections.Generic;
using Moserware.Numerics;
using Moserware.Skills.FactorGraphs;

namespace Moserware.Skills.TrueSkill.Factors
{
    /// <summary>
    /// sum = Σ weights[i]·variablesToSum[i]. Message 0 goes to the sum and message i + 1 to
    /// variablesToSum[i]; each solves the sum for its own variable.
    /// </summary>
    public class GaussianWeightedSumFactor : GaussianFactor
    {
        // The sum written as Σ c[k]·x[k] = 0 over all variables, with c[0] = -1.
        private readonly List<double> _Coefficients = new List<double> { -1 };

        public GaussianWeightedSumFactor(Variable<GaussianDistribution> sumVariable, IList<Variable<GaussianDistribution>> variablesToSum, IList<double> weights)
            : base(string.Format("Weighted sum going to {0}", sumVariable))
        {
            CreateVariableToMessageBinding(sumVariable);
            for (int i = 0; i < variablesToSum.Count; i++)
            {
                CreateVariableToMessageBinding(variablesToSum[i]);
                _Coefficients.Add(weights[i]);
            }
        }

        public override double UpdateMessage(int messageIndex)
        {
            // x[j] = Σ -(c[k]/c[j])·x[k] over k ≠ j, so its mean and variance add up from the other
            // variables' messages.
            double mean = 0;
            double variance = 0;
            for (int k = 0; k < _Coefficients.Count; k++)
            {
                if (k == messageIndex)
                {
                    continue;
                }
                GaussianDistribution fromVariable = GaussianMessage.FromVariable(_Messages[k], _Variables[k]);
                double b = -_Coefficients[k] / _Coefficients[messageIndex];
                mean += b * fromVariable.Mean;
                variance += b * b * fromVariable.Variance;
            }

            return GaussianMessage.Replace(_Messages[messageIndex], _Variables[messageIndex],
                GaussianDistribution.FromPrecisionMean(mean / variance, 1 / variance));
        }

        public override double LogNormalization
        {
            get
            {
                // log ∫ f times the incoming messages equals log ∫ on the sum's arc, which cancels.
                double result = 0;
                for (int k = 1; k < _Messages.Count; k++)
                {
                    result -= GaussianMessage.LogArcNormalization(_Messages[k], _Variables[k]);
                }
                return result;
            }
        }
    }
}
