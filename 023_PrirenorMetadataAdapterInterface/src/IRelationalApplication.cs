namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of an application (the adapters' application rows).
    /// </summary>
    public interface IRelationalApplication : IRelationalObject
    {
    }
}
