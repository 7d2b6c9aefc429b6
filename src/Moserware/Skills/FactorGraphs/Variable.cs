namespace Moserware.Skills.FactorGraphs
{
    /// <summary>
    /// A variable node: its current marginal, which every factor touching it multiplies its
    /// message into, and the prior a reset returns it to.
    /// </summary>
    public class Variable<TValue>
    {
        private readonly string _Name;
        private readonly TValue _Prior;

        public Variable(string name, TValue prior)
        {
            _Name = name;
            _Prior = prior;
            Value = prior;
        }

        public TValue Value { get; set; }

        public void ResetToPrior()
        {
            Value = _Prior;
        }

        public override string ToString()
        {
            return _Name;
        }
    }

    /// <summary>
    /// The output variable type of a layer that makes no variables.
    /// </summary>
    public class DefaultVariable<TValue> : Variable<TValue>
    {
        public DefaultVariable()
            : base("Default", default(TValue))
        {
        }
    }

    /// <summary>
    /// Makes a graph's variables, all starting from the same prior.
    /// </summary>
    public class VariableFactory<TValue>
    {
        private readonly TValue _Prior;

        public VariableFactory(TValue prior)
        {
            _Prior = prior;
        }

        public Variable<TValue> CreateBasicVariable(string nameFormat, params object[] args)
        {
            return new Variable<TValue>(string.Format(nameFormat, args), _Prior);
        }
    }
}
