namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a Workflow (the adapters' Workflow rows).
    /// </summary>
    public interface IRelationalWorkflow : IRelationalObject
    {
    }
}
