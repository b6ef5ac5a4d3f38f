namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a TransitionCondition (the adapters' TransitionCondition rows).
    /// </summary>
    public interface IRelationalTransitionCondition : IRelationalObject
    {
    }
}
