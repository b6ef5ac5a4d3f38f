namespace Prirenor.Metadata.Cache
{
    /// <summary>
    /// Wraps a metadata object for the cache so that a cached "not found" (Value null) can be told
    /// apart from a cache miss (no wrapper at all).
    /// </summary>
    public class NullableWrapper<T> where T : class
    {
        public NullableWrapper()
        {
        }

        public NullableWrapper(T value)
        {
            Value = value;
        }

        public T Value { get; set; }

        public static implicit operator NullableWrapper<T>(T value)
        {
            return new NullableWrapper<T>(value);
        }

        public static implicit operator T(NullableWrapper<T> wrapper)
        {
            return wrapper?.Value;
        }
    }
}
