namespace PrireNor.PL.Entities.PrireNorObjects.Settings.Lobs.VOs.BusinessParameterValueItems
{
    /// <summary>
    /// Defines the type business of BusinessParam value
    /// </summary>
    public interface IBusinessParameterValueItem
    {
        /// <summary>
        /// The value is read-only through this interface.
        /// </summary>
        string Value { get; }
    }
}
