namespace Prirenor.Injection.Factories
{
    /// <summary>
    /// Interface to identify the object who provides a mapped object
    /// </summary>
    public interface ILazyObject
    {
        /// <summary>
        /// Check if the object is already loaded
        /// </summary>
        bool IsLoaded { get; }
    }

    /// <summary>
    /// Interface to identify the object who provides a mapped object
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface LazyObject<out T> : ILazyObject
        where T : class
    {
        /// <summary>
        /// Gets the store object
        /// </summary>
        T Value { get; }
    }
}
