namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a BaMultiInstanceProperty (the adapters' BaMultiInstanceProperty rows).
    /// </summary>
    public interface IRelationalBaMultiInstanceProperty : IRelationalObject
    {
    }
}
