namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a EntityBizKey (the adapters' EntityBizKey rows).
    /// </summary>
    public interface IRelationalEntityBizKey : IRelationalObject
    {
    }
}
