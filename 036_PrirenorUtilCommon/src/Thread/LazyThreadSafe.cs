/*
 * Creates a value on first read through a supplied delegate and reuses it afterwards, using a lock
 * so concurrent first reads run the delegate once.
 */
using System;
using System.Security.AccessControl;
using System.Security.Policy;

namespace Prirenor.UtilCommon.Thread
{
    public sealed class LazyThreadSafe<T>
    {
        public delegate T CreateInstanceDelegate();

        private readonly object _isValueCreatedMonitor = new object();
        private readonly CreateInstanceDelegate _valueCreator;
        private T _value;
        private bool _isValueCreated;

        public LazyThreadSafe(CreateInstanceDelegate valueCreator)
        {
            if (valueCreator == null)
            {
                throw new ArgumentNullException("valueCreator");
            }

            _valueCreator = valueCreator;
        }

        public T Value
        {
            get
            {
                // The unlocked check skips locking once the value exists; the second check inside
                // the lock stops a thread that waited from creating it again.
                if (!_isValueCreated)
                {
                    lock (_isValueCreatedMonitor)
                    {
                        if (!_isValueCreated)
                        {
                            // If the delegate throws, the flag stays false and the next read
                            // retries.
                            _value = _valueCreator();
                            _isValueCreated = true;
                        }
                    }
                }

                return _value;
            }
        }

        /// <summary>
        /// Forces creation of the value.
        /// </summary>
        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
