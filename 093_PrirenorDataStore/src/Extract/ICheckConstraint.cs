namespace Prirenor.DataStore.Extract
{
    /// <summary>
    /// A statement that turns checking of a named constraint back on.
    /// </summary>
    public interface ICheckConstraint : IConstraint, IScript
    {
    }
}
