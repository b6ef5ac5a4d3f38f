namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a WfConfig (the adapters' WfConfig rows).
    /// </summary>
    public interface IRelationalWfConfig : IRelationalObject
    {
    }
}
