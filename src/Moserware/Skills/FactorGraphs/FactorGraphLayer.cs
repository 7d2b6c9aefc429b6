/*
 * Base for one layer of a factor graph. It receives input variable groups, records the factors it
 * creates, and keeps its own output groups. The raw setter and getter use object, so code typed
 * only as FactorGraphLayerBase<TValue> can pass groups between layers of different variable types.
 */
using System.Collections.Generic;
using System.Linq;

namespace Moserware.Skills.FactorGraphs
{
    /// <summary>
    /// A layer of a graph: the factors it puts on its input variables, and the output variables
    /// it makes for the next layer, in groups.
    /// </summary>
    public abstract class FactorGraphLayer<TParentGraph, TValue, TBaseVariable, TInputVariable, TFactor, TOutputVariable>
        : FactorGraphLayerBase<TValue>
        where TParentGraph : FactorGraph<TParentGraph, TValue, TBaseVariable>
        where TBaseVariable : Variable<TValue>
        where TInputVariable : TBaseVariable
        where TFactor : Factor<TValue>
        where TOutputVariable : TBaseVariable
    {
        private readonly List<TFactor> _LocalFactors = new List<TFactor>();
        private readonly List<IList<TOutputVariable>> _OutputVariablesGroups = new List<IList<TOutputVariable>>();
        private IList<IList<TInputVariable>> _InputVariablesGroups;

        protected FactorGraphLayer(TParentGraph parentGraph)
        {
            ParentFactorGraph = parentGraph;
        }

        protected TParentGraph ParentFactorGraph { get; private set; }

        protected IList<IList<TInputVariable>> InputVariablesGroups
        {
            get { return _InputVariablesGroups; }
        }

        public IList<IList<TOutputVariable>> OutputVariablesGroups
        {
            get { return _OutputVariablesGroups; }
        }

        protected IList<TFactor> LocalFactors
        {
            get { return _LocalFactors; }
        }

        public override IEnumerable<Factor<TValue>> UntypedFactors
        {
            // Cast gives a lazy view over the live factor list, upcasting each TFactor to
            // Factor<TValue>.
            get { return _LocalFactors.Cast<Factor<TValue>>(); }
        }

        public override void SetRawInputVariablesGroups(object value)
        {
            // IList is invariant, so the output list of another layer casts here only if its
            // output type is exactly TInputVariable; otherwise the cast throws. Until this runs,
            // InputVariablesGroups is null.
            _InputVariablesGroups = (IList<IList<TInputVariable>>)value;
        }

        public override object GetRawOutputVariablesGroups()
        {
            // This returns the live list, not a copy, so groups added later are seen by whoever
            // holds it.
            return _OutputVariablesGroups;
        }

        protected void AddLayerFactor(TFactor factor)
        {
            _LocalFactors.Add(factor);
        }
    }
}
