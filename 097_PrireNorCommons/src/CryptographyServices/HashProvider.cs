/*
 * Describes one hash algorithm available for key derivation: its id, display name, description and
 * the HashAlgorithm instance used to hash the secret.
 */
using System;
using System.Security.Cryptography;

namespace PrireNor.Commons.CryptographyServices
{
    /// <summary>
    /// Represents a Cryptography Hash Provider
    /// </summary>
    public class HashProvider
    {
        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public ECryptographicHashProvider Type { get; private set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the algorithm.
        /// </summary>
        /// <value>
        /// The algorithm.
        /// </value>
        internal HashAlgorithm Algorithm { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="HashProvider" /> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="algorithm">The algorithm.</param>
        internal HashProvider(ECryptographicHashProvider type, 
            string name, 
            string description,
            HashAlgorithm algorithm)
        {
            // The setters are private, so an instance never changes after construction.
            Type = type;
            Name = name;
            Description = description;
            // The algorithm instance is the one HashProviderManager created; PrirenorHashAlgorithm
            // calls ComputeHash on it each time a key is generated.
            Algorithm = algorithm;
        }

        /// <summary>
        /// Gets the provider from the provider name (Can be found in the common config file).
        /// </summary>
        /// <param name="provider">The provider name.</param>
        /// <returns>Hash provider for the provider name</returns>
        public static ECryptographicHashProvider GetFromDisplayName(string provider)
        {
            // Display names use hyphens where enum names use underscores, so "SHA-256" becomes
            // "SHA_256" and parses to that value; the parse is case-sensitive, an unknown name
            // throws ArgumentException, and a null name throws before parsing.
            return (ECryptographicHashProvider)Enum.Parse(typeof(ECryptographicHashProvider), provider.ToString().Replace("-", "_"));
        }        
    }
}
