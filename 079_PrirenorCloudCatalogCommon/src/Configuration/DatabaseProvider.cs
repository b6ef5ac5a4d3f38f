namespace Prirenor.Cloud.Catalog.Common.Configuration
{ 
    /// <summary>
    /// Defines database providers 
    /// </summary>
    public enum DatabaseProvider
    {
        /// <summary>
        /// SqlServer is 0 and Oracle is 1 by declaration order; keep that order if the value is
        /// persisted.
        /// </summary>
        SqlServer,
        Oracle,
    }
}
