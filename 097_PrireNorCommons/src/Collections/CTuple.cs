namespace PrireNor.Commons.Collections
{
    /// <summary>
    /// Provides a simple class to make tuples or join types.
    /// </summary>
    public class CTuple<T1>
    {
        /// <summary>
        /// Each arity derives from the one below, so a CTuple&lt;T1, T2, T3&gt; can be used where a
        /// CTuple&lt;T1, T2&gt; is expected. There is no [Serializable] and no Equals override, so
        /// tuples compare by reference and cannot go through binary cloning.
        /// </summary>
        private T1 _first;

        /// <summary>
        /// Defines a new tuple instance
        /// </summary>
        public CTuple(T1 first)
        {
            _first = first;
        }

        /// <summary>
        /// Gets or sets the first value
        /// </summary>
        public T1 First
        {
            get { return _first; }
            set { _first = value; }
        }
    }

    /// <summary>
    /// Provides a simple class to make tuples or join types.
    /// </summary>
    public class CTuple<T1, T2> : CTuple<T1>
    {
        private T2 _second;

        /// <summary>
        /// Defines a new tuple instance
        /// </summary>
        public CTuple(T1 first, T2 second)
            : base(first)
        {
            _second = second;
        }

        /// <summary>
        /// Gets or sets the second value
        /// </summary>
        public T2 Second
        {
            get { return _second; }
            set { _second = value; }
        }
    }

    /// <summary>
    /// Provides a simple class to make tuples or join types.
    /// </summary>
    public class CTuple<T1, T2, T3> : CTuple<T1, T2>
    {
        private T3 _third;

        /// <summary>
        /// Defines a new tuple instance
        /// </summary>
        public CTuple(T1 first, T2 second, T3 third)
            : base(first, second)
        {
            _third = third;
        }

        /// <summary>
        /// Gets or sets the third value
        /// </summary>
        public T3 Third
        {
            get { return _third; }
            set { _third = value; }
        }
    }

    /// <summary>
    /// Provides a simple class to make tuples or join types.
    /// </summary>
    public class CTuple<T1, T2, T3, T4> : CTuple<T1, T2, T3>
    {
        private T4 _fourth;

        /// <summary>
        /// Defines a new tuple instance
        /// </summary>
        public CTuple(T1 first, T2 second, T3 third, T4 fourth)
            : base(first, second, third)
        {
            _fourth = fourth;
        }

        /// <summary>
        /// Gets or sets the fourth value
        /// </summary>
        public T4 Fourth
        {
            get { return _fourth; }
            set { _fourth = value; }
        }
    }

    /// <summary>
    /// Provides a simple class to make tuples or join types.
    /// </summary>
    public class CTuple<T1, T2, T3, T4, T5> : CTuple<T1, T2, T3, T4>
    {
        private T5 _fifth;

        /// <summary>
        /// Defines a new tuple instance
        /// </summary>
        public CTuple(T1 first, T2 second, T3 third, T4 fourth, T5 fifth)
            : base(first, second, third, fourth)
        {
            _fifth = fifth;
        }

        /// <summary>
        /// Gets or sets the fifth value
        /// </summary>
        public T5 Fifth
        {
            get { return _fifth; }
            set { _fifth = value; }
        }
    }

    /// <summary>
    /// The factories infer type arguments from the values. There is no single-value New, so use the
    /// constructor for CTuple&lt;T1&gt;.
    /// </summary>
    public static class CTuple
    {
        public static CTuple<T1, T2> New<T1, T2>(T1 first, T2 second)
        {
            return new CTuple<T1, T2>(first, second);
        }
        public static CTuple<T1, T2, T3> New<T1, T2, T3>(T1 first, T2 second, T3 third)
        {
            return new CTuple<T1, T2, T3>(first, second, third);
        }
        public static CTuple<T1, T2, T3, T4> New<T1, T2, T3, T4>(T1 first, T2 second, T3 third, T4 fourth)
        {
            return new CTuple<T1, T2, T3, T4>(first, second, third, fourth);
        }
        public static CTuple<T1, T2, T3, T4, T5> New<T1, T2, T3, T4, T5>(T1 first, T2 second, T3 third, T4 fourth, T5 fifth)
        {
            return new CTuple<T1, T2, T3, T4, T5>(first, second, third, fourth, fifth);
        }
    }
}
