namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a FunctionalArea (the adapters' FunctionalArea rows).
    /// </summary>
    public interface IRelationalFunctionalArea : IRelationalObject
    {
    }
}
