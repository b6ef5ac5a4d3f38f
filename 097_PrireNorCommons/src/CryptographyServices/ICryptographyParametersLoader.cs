namespace PrireNor.Commons.CryptographyServices
{
    /// <summary>
    /// Specifies the interface to implement a parameter loader
    /// </summary>
    public interface ICryptographyParametersLoader
    {
        /// <summary>
        /// Loads the current configuration
        /// </summary>
        /// <returns>Configuration</returns>
        CryptographyConfiguration LoadConfiguration();

        void Clear();
    }
}
