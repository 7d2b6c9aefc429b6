using System.Collections.Generic;

namespace Moserware.Skills.FactorGraphs
{
    /// <summary>
    /// Untyped base for factor graph layers. It lets a graph hold and chain layers without knowing
    /// their variable types.
    /// </summary>
    public abstract class FactorGraphLayerBase<TValue>
    {
        /// <summary>
        /// Provides an untyped way to get all factors in the layer
        /// </summary>
        public abstract IEnumerable<Factor<TValue>> UntypedFactors { get; }

        public abstract void BuildLayer();

        /// <summary>
        /// Provides an unstrongly typed interface to the input variables
        /// </summary>
        public abstract void SetRawInputVariablesGroups(object value);

        /// <summary>
        /// Untyped counterpart of SetRawInputVariablesGroups, used to feed one layer's outputs into
        /// the next.
        /// </summary>
        public abstract object GetRawOutputVariablesGroups();

        /// <summary>
        /// Returns null unless overridden, so callers must accept a layer with no prior or
        /// posterior schedule.
        /// </summary>
        public virtual Schedule<TValue> CreatePriorSchedule()
        {
            return null;
        }

        public virtual Schedule<TValue> CreatePosteriorSchedule()
        {
            return null;
        }
    }
}
