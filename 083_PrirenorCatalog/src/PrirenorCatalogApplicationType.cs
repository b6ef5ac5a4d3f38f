namespace Prirenor.Catalog
{
    /// <summary>
    /// Defines the PrirenorCatalogApplicationType
    /// </summary>
    public class PrirenorCatalogApplicationType
    {
        /// <summary>
        /// Gets or sets a value indicating whether IsBasCatalogViewSupported
        /// </summary>
        public static bool IsBasCatalogViewSupported { get; set; }
    }
}
