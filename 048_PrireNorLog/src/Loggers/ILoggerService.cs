namespace PrireNor.Log
{
    /// <summary>
    /// Marks a business-log service (local database, table storage or file); the log migrators
    /// take any of them as their source.
    /// </summary>
    public interface ILoggerService
    {
    }
}
