using System.Collections.Generic;

namespace Moserware.Skills.FactorGraphs
{
    /// <summary>
    /// A factor node. It keeps one message to each variable it touches, message i going to
    /// variable i.
    /// </summary>
    public abstract class Factor<T>
    {
        protected readonly List<Message<T>> _Messages = new List<Message<T>>();
        protected readonly List<Variable<T>> _Variables = new List<Variable<T>>();
        private readonly string _Name;

        protected Factor(string name)
        {
            _Name = name;
        }

        /// <summary>
        /// The factor's share of the log evidence once every message has been sent: log ∫ f times
        /// the variables' messages to it, less log ∫ of each pair of messages on its arcs.
        /// </summary>
        public virtual double LogNormalization
        {
            get { return 0; }
        }

        public int NumberOfMessages
        {
            get { return _Messages.Count; }
        }

        /// <summary>
        /// Works out the message to variable messageIndex from the other messages and returns how
        /// far the variable's marginal moved.
        /// </summary>
        public abstract double UpdateMessage(int messageIndex);

        public void ResetMarginals()
        {
            _Variables.ForEach(v => v.ResetToPrior());
        }

        /// <summary>
        /// Multiplies the current message into its variable and returns the log normalization of
        /// that product.
        /// </summary>
        public double SendMessage(int messageIndex)
        {
            return SendMessage(_Messages[messageIndex], _Variables[messageIndex]);
        }

        protected abstract double SendMessage(Message<T> message, Variable<T> variable);

        public abstract Message<T> CreateVariableToMessageBinding(Variable<T> variable);

        protected Message<T> CreateVariableToMessageBinding(Variable<T> variable, Message<T> message)
        {
            _Messages.Add(message);
            _Variables.Add(variable);
            return message;
        }

        public override string ToString()
        {
            return _Name;
        }
    }
}
