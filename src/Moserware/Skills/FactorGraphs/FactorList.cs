/*
 * Keeps factors in insertion order and folds them into one log-normalization total on request.
 */
using System.Collections.Generic;
using System.Linq;

namespace Moserware.Skills.FactorGraphs
{
    /// <summary>
    /// Holds a list of factors and sums up their log normalization.
    /// </summary>
    public class FactorList<TValue>
    {
        private readonly List<Factor<TValue>> _List = new List<Factor<TValue>>();

        public FactorList()
        {
        }

        /// <summary>
        /// Reading this has side effects: it resets every factor's marginals, then sums what each
        /// factor's SendMessage returns for message indexes 0 to NumberOfMessages-1, then adds each
        /// factor's own LogNormalization.
        /// </summary>
        public double LogNormalization
        {
            get
            {
                _List.ForEach(f => f.ResetMarginals());

                double messagesSum = 0.0;
                for (int i = 0; i < _List.Count; i++)
                {
                    Factor<TValue> factor = _List[i];
                    for (int j = 0; j < factor.NumberOfMessages; j++)
                    {
                        messagesSum += factor.SendMessage(j);
                    }
                }

                double factorsSum = _List.Aggregate(0.0, (acc, factor) => acc + factor.LogNormalization);

                return messagesSum + factorsSum;
            }
        }

        public int Count
        {
            get { return _List.Count; }
        }

        public Factor<TValue> AddFactor(Factor<TValue> factor)
        {
            // Returns the argument so it can be added and kept in one expression.
            _List.Add(factor);
            return factor;
        }
    }
}
