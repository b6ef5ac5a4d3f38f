namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a WfClass (the adapters' WfClass rows).
    /// </summary>
    public interface IRelationalWfClass : IRelationalObject
    {
    }
}
