namespace PrireNor.PL.PersistenceEngine
{
    /// <summary>
    /// Encapsulates a method with one parameter that returns a value.
    /// </summary>
    public delegate TResult Func<T, TResult>(T arg);
}
