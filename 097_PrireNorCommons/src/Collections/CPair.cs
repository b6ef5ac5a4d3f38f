using System;
using System.Text;

namespace PrireNor.Commons.Collections
{
    /// <summary>
    /// Provides a simple class to make binary tuples or two-valued join types.
    /// </summary>
    [Serializable]
    public class CPair<TFirst, TSecond>
    {
        /// <summary>
        /// The class is [Serializable], so both field types must also be serializable for a pair to
        /// pass through binary serialization, for example CloneObjectSerializable.
        /// </summary>
        private TFirst _first;
        private TSecond _second;

        /// <summary>
        /// Defines a new pair instance
        /// </summary>
        public CPair(TFirst first, TSecond second)
        {
            _first = first;
            _second = second;
        }

        /// <summary>
        /// Gets or sets the first value
        /// </summary>
        public TFirst First
        {
            get { return _first; }
            set { _first = value; }
        }

        /// <summary>
        /// Gets or sets the second value
        /// </summary>
        public TSecond Second
        {
            get { return _second; }
            set { _second = value; }
        }

        /// <summary>
        /// Returns a readable object descriptor for this instance.
        /// </summary>
        public override string ToString()
        {
            // A null member renders as empty text. First = 5 and Second = null gives "[5, ]".
            StringBuilder sb = new StringBuilder();
            sb.Append('[');
            if (First != null) { sb.Append(First.ToString()); }
            sb.Append(", ");
            if (Second != null) { sb.Append(Second.ToString()); }
            sb.Append(']');
            return sb.ToString();
        }
    }
}
