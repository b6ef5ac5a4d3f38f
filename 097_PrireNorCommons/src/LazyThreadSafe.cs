using System;

namespace PrireNor.Commons
{
    /// <summary>
    /// Represents a threading safe .Net 2 Lazy instance implementation
    /// </summary>   
    public sealed class LazyThreadSafe<T>
    {
        public delegate T CreateInstanceDelegate();
        /// <summary>
        /// monitor object
        /// </summary>
        private readonly object _isValueCreatedMonitor = new object();
        /// <summary>
        /// Has the value created
        /// </summary>
        private bool _isValueCreated;
        /// <summary>
        /// This should never be set or get directly. This field gets the value from the factory
        /// </summary>
        private readonly CreateInstanceDelegate _valueCreator;
        /// <summary>
        /// The store
        /// </summary>
        private T _value;

        /// <summary>
        /// Get the value
        /// </summary>
        public T Value
        {
            get
            {
                // The unlocked check skips locking once the value exists.
                if (_isValueCreated == false)
                {
                    lock (_isValueCreatedMonitor)
                    {
                        // Rechecked under the lock so that only one racing thread calls the
                        // factory.
                        if (_isValueCreated == false)
                        {
                            _value = _valueCreator();
                            // Set after the value is stored; if the factory throws, the flag stays
                            // false and the next read calls it again.
                            _isValueCreated = true;
                        }
                    }
                }
                return _value;
            }
        }

        /// <summary>
        /// Instantiate a lazy threading safe
        /// </summary>
        /// <param name="valueCreator">The factory</param>
        public LazyThreadSafe(CreateInstanceDelegate valueCreator)
        {
            // Fails at construction rather than on first read.
            if (valueCreator == null)
                throw new ArgumentNullException("valueCreator");
            _valueCreator = valueCreator;
        }

        /// <summary>
        /// To the string
        /// </summary>
        /// <returns>The value string from invoking the contained value's to string method</returns>
        public override string ToString()
        {
            // Reading Value here runs the factory if it has not run yet.
            return Value.ToString();
        }
    }
}
