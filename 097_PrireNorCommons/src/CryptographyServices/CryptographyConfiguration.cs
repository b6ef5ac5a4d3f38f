namespace PrireNor.Commons.CryptographyServices
{
    /// <summary>
    /// Cryptography configuration: key data and algorithm parameters
    /// </summary>
    public class CryptographyConfiguration
    {
        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        public KeyData Key { get; set; }

        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        public Parameters Parameters { get; set; }
    }
}
