namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a Transition (the adapters' Transition rows).
    /// </summary>
    public interface IRelationalTransition : IRelationalObject
    {
    }
}
