namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a EntitySchemaXsl (the adapters' EntitySchemaXsl rows).
    /// </summary>
    public interface IRelationalEntitySchemaXsl : IRelationalObject
    {
    }
}
