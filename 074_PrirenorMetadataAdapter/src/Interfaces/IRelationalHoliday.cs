namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a Holiday (the adapters' Holiday rows).
    /// </summary>
    public interface IRelationalHoliday : IRelationalObject
    {
    }
}
