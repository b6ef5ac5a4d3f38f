namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a Task (the adapters' Task rows).
    /// </summary>
    public interface IRelationalTask : IRelationalObject
    {
    }
}
