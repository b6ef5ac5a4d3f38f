namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a TransitionDiagram (the adapters' TransitionDiagram rows).
    /// </summary>
    public interface IRelationalTransitionDiagram : IRelationalObject
    {
    }
}
