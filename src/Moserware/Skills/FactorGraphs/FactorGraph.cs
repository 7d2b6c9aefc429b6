#region Using directives


#endregion

namespace Moserware.Skills.FactorGraphs
{    
    // This class provides a convenient framework when using factor graphs.
    public class FactorGraph<TSelf, TValue, TVariable> 
        where TSelf : FactorGraph<TSelf, TValue, TVariable> 
        where TVariable : Variable<TValue>
    {
        /// <summary>
        /// Gets or sets the variable factory to use when creating variables in this graph.
        /// </summary>
        /// <value>The variable factory.</value>
        public VariableFactory<TValue> VariableFactory { get; protected set; }        
    }
}
