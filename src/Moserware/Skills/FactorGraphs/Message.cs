using System.Linq;

namespace Moserware.Skills.FactorGraphs
{
    /// <summary>
    /// This encapsulates a message to or from a node in the factor graph.
    /// </summary>
    public class Message<T>
    {
        private readonly string _NameFormat;
        private readonly object[] _NameFormatArgs;
        private T _Value;

        /// <summary>
        /// With a null format, ToString falls back to object's ToString.
        /// </summary>
        public Message() : this(default(T), null) { }

        public Message(T value, string nameFormat, params object[] args)
        {
            _NameFormat = nameFormat;
            _NameFormatArgs = args;
            // The value is set through the property, so any logic added to the setter also applies
            // at construction.
            Value = value;
        }

        /// <summary>
        /// The value of the message.
        /// </summary>
        public T Value
        {
            get { return _Value;}
            set { _Value = value; }
        }

        /// <summary>
        /// A readable name of the message for debugging purposes.
        /// </summary>
        public override string ToString()
        {
            // The arguments are formatted on every call, so changes to mutable arguments show up
            // in the name.
            return _NameFormat == null ? base.ToString() : string.Format(_NameFormat, _NameFormatArgs);
        }
    }
}
