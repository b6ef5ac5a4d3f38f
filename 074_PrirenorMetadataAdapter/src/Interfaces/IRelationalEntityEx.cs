namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a EntityEx (the adapters' EntityEx rows).
    /// </summary>
    public interface IRelationalEntityEx : IRelationalObject
    {
    }
}
