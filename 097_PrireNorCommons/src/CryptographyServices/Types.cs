namespace PrireNor.Commons.CryptographyServices
{
    /// <summary>
    /// Describes the available hash providers.
    /// </summary>
    public enum ECryptographicHashProvider
    {
        /// <summary>
        /// None is 0, so a default Parameters value names no hash algorithm.
        /// </summary>
        None = 0,
        SHA1 = 1,
        SHA_256 = 2
    }

    /// <summary>
    /// Describes the available symetric cryptographic providers.
    /// </summary>
    public enum ECryptographicSymetricProvider
    {
        /// <summary>
        /// Values are explicit and not ordered by key size: AES_256 is 2 and AES_128 is 5. Numeric
        /// order says nothing about strength.
        /// </summary>
        None = 0,
        DES = 1,
        AES_256 = 2,
        TDEA_2 = 3,
        TDEA_1 = 4,
        AES_128 = 5,
        AES_192 = 6
    }

    /// <summary>
    /// Describes the type of encryption parameters to obtain
    /// </summary>
    public enum ECryptographyParameters
    {
        /// <summary>
        /// AttributeParameters is 0 and is the default value. PasswordParameters is implicitly 1.
        /// </summary>
        AttributeParameters = 0,
        PasswordParameters,
    }

    /// <summary>
    /// Defines a structure where the configuration parameter are stored
    /// </summary>
    public struct Parameters
    {
        /// <summary>
        /// Provides the default symetric algorithm to use
        /// </summary>
        public ECryptographicSymetricProvider SymetricAlgorithm;

        /// <summary>
        /// Provides the default hash algorithm to use
        /// </summary>
        public ECryptographicHashProvider HashAlgorithm;
    }
}
