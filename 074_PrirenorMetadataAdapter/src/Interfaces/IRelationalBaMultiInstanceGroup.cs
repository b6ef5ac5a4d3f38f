namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a BaMultiInstanceGroup (the adapters' BaMultiInstanceGroup rows).
    /// </summary>
    public interface IRelationalBaMultiInstanceGroup : IRelationalObject
    {
    }
}
