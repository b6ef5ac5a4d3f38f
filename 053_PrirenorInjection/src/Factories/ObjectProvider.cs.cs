namespace Prirenor.Injection.Factories
{
    /// <summary>
    /// Interface to identify the object who provides a mapped object
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ObjectProvider<out T> where T : class
    {
        /// <summary>
        /// Gets an instance of the object
        /// </summary>
        T GetInstance();
    }
}
