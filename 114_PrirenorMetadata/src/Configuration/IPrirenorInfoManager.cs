using Prirenor.DA;

namespace Prirenor.Metadata.Configuration
{
    /// <summary>
    /// Reads the product information values (the installation's own parameters) by key.
    /// </summary>
    public interface IPrirenorInfoManager
    {
        /// <summary>
        /// Gets the value stored for a key.
        /// </summary>
        /// <param name="key">Information key</param>
        /// <param name="configuration">Database configuration; null for the default one</param>
        /// <param name="forceSearchValueInDB">Read the database instead of the cached value</param>
        /// <returns>The value, or null when the key has none</returns>
        string GetValue(PrirenorInfoKeys key, CConfiguration configuration = null, bool forceSearchValueInDB = true);

        /// <summary>
        /// Stores the value for a key.
        /// </summary>
        void UpdateValue(PrirenorInfoKeys key, string value);
    }
}
