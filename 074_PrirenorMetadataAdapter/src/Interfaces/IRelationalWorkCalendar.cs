namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a WorkCalendar (the adapters' WorkCalendar rows).
    /// </summary>
    public interface IRelationalWorkCalendar : IRelationalObject
    {
    }
}
