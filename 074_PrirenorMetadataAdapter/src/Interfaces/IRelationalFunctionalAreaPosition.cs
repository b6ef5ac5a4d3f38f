namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a FunctionalAreaPosition (the adapters' FunctionalAreaPosition rows).
    /// </summary>
    public interface IRelationalFunctionalAreaPosition : IRelationalObject
    {
    }
}
