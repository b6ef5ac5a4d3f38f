/*
 * Collects string values joined by a separator, optionally wrapped in a prefix and a suffix, and
 * passes the joined text to a callback whenever the buffer grows past a length limit. FinalExecute
 * sends whatever remains, and each send restarts the buffer from the prefix.
 */
using System;
using System.Text;

namespace Prirenor.LDAP
{
    internal sealed class StringAccumulator
    {
        /// <summary>
        /// Inside this class, this nested delegate hides System.Action.
        /// </summary>
        public delegate void Action(string accumulatedText);

        private StringBuilder _builder;
        private string _separator;
        private string _prefix;
        private string _suffix;
        private int _maxLen;
        private int _counter;
        private Action _action;

        public StringAccumulator(string separator, int maxLen, Action action) : this(separator, maxLen, null, null, action) { }

        public StringAccumulator(string separator, int maxLen, string prefix, string suffix, Action action)
        {
            _separator = separator;
            _prefix = string.IsNullOrEmpty(prefix) ? null : prefix;
            _suffix = string.IsNullOrEmpty(suffix) ? null : suffix;
            _maxLen = maxLen;
            _action = action;

            Reset();
        }

        public void AccumulateAndExecute(string newValue)
        {
            // A separator is added before every value except the first in each batch.
            if (_counter++ > 0) _builder.Append(_separator);
            _builder.Append(newValue);

            // The length is checked after appending, so with a limit of 2500 a batch is sent at
            // 2501 characters or more; it can exceed the limit by up to one value, plus the
            // suffix.
            if (_builder.Length > _maxLen)
            {
                Execute();
            }
        }

        public void FinalExecute()
        {
            Execute();
        }

        public void Reset()
        {
            // The limit also serves as the builder's initial capacity.
            _builder = _prefix != null ? new StringBuilder(_prefix, _maxLen) : new StringBuilder(_maxLen);
            _counter = 0;
        }

        private void Execute()
        {
            // With nothing accumulated, the callback is not called, so FinalExecute on an empty
            // buffer only resets it.
            if (_counter > 0)
            {
                if (_suffix != null) _builder.Append(_suffix);
                _action(_builder.ToString());
            }

            Reset();
        }
    }
}
