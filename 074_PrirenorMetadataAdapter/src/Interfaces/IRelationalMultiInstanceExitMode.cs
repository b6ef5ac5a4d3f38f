namespace Prirenor.Metadata.Adapter.Interfaces
{
    /// <summary>
    /// Relational record of a MultiInstanceExitMode (the adapters' MultiInstanceExitMode rows).
    /// </summary>
    public interface IRelationalMultiInstanceExitMode : IRelationalObject
    {
    }
}
