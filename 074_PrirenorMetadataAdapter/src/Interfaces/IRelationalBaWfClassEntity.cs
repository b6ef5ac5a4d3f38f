namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a BaWfClassEntity (the adapters' BaWfClassEntity rows).
    /// </summary>
    public interface IRelationalBaWfClassEntity : IRelationalObject
    {
    }
}
