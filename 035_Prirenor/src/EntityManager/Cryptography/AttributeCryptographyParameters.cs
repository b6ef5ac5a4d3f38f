/*
 * Builds one cryptography configuration from the environment parameters given by the configuration
 * manager, then caches it: a key plus the chosen symmetric and hash algorithms. LoadConfiguration
 * is the entry point. On the first call it goes through LoadParametersSynchronized, which checks
 * the loaded flag both before and inside a static lock, so LoadParameters runs once. Later calls
 * return the cached object until Clear drops it. The key is read from a file named in a serialized
 * authentication setting, using either explicit network credentials or the process's default
 * credentials.
 */
using Prirenor.Injection.Attributes;

namespace PrireNor.EntityManager.Cryptography
{
    using PrireNor.Commons.CryptographyServices;
    using PrireNor.Configuration;

    using System;
    using System.Net;

    /// <summary>
    /// Parameters for cryptographic transformations that are configured for each tenant using the attribute entity.
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class AttributeCryptographyParameters : ICryptographyParametersLoader
    {
        /// <summary>
        /// Critical section for synchronized methods.
        /// </summary>
        private static readonly object LockObject = new object();

        /// <summary>
        /// Indicates whether the instance is loaded or not.
        /// </summary>
        private bool _isLoaded;

        /// <summary>
        /// The settings.
        /// </summary>
        private CryptographyConfiguration _configuration;

        /// <summary>
        /// The configuration manager.
        /// </summary>
        private IConfigurationManager _configurationManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeCryptographyParameters"/> class.
        /// </summary>
        /// <param name="configurationManager">The configuration manager.</param>
        public AttributeCryptographyParameters(IConfigurationManager configurationManager)
        {
            // The manager is only read later, inside LoadParameters, so building this object reads
            // no configuration.
            this._configurationManager = configurationManager;
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            // Resetting the flag sends the next LoadConfiguration call down the locked load path.
            // The null assignment takes the same lock as loading, so it cannot run between the
            // steps of a reload.
            this._isLoaded = false;
            lock (LockObject)
            {
                this._configuration = null;
            }
        }

        /// <summary>
        /// Loads the parameters creating a critical section for thread safety.
        /// </summary>
        private void LoadParametersSynchronized()
        {
            // Fast path: once loaded, callers return without taking the lock.
            if (this._isLoaded)
            {
                return;
            }

            lock (LockObject)
            {
                // Second check inside the lock: a thread that waited here may find that another
                // thread has already loaded, so the key file is not read twice.
                if (this._isLoaded)
                {
                    return;
                }

                this.LoadParameters();
                this._isLoaded = true;
            }
        }

        /// <summary>
        /// Loads the parameters.
        /// </summary>
        private void LoadParameters()
        {
            // All three settings come from the same environment parameters object.
            Prirenor.Metadata.Configuration.Environment.EnvironmentParameters environmentParams = this._configurationManager.GetEnvironmentParams().Params;
            string keyUrl = environmentParams.CryptographyKeyUrl;
            string symmetricAlgorithm = environmentParams.CryptographyEncryptionAlgorithm;
            string hashAlgorithm = environmentParams.CryptographyHashAlgorithm;

            AuthenticationConfiguration authenticationConfiguration = new AuthenticationConfiguration();
            try
            {
                // The CryptographyKeyUrl value is not used as a plain address. It is deserialized
                // into settings that carry the key file name and optional credentials.
                authenticationConfiguration.Deserialize(keyUrl);
            }
            catch (Exception ex)
            {
                // Any deserialization failure becomes an ArgumentException that names the
                // parameter and keeps the original as its inner exception.
                throw new ArgumentException("Invalid configuration for CryptographyKeyUrl parameter: " + ex.Message, ex);
            }

            // The process's default credentials are used unless ConfigureAuthentication asks for
            // explicit ones.
            ICredentials credentials = CredentialCache.DefaultCredentials;
            if (authenticationConfiguration.ConfigureAuthentication)
            {
                // A blank or whitespace Domain picks the two-argument credential. For example,
                // UserName "svc" with Domain "" yields a credential with no domain; Domain "corp"
                // adds it.
                credentials = string.IsNullOrWhiteSpace(authenticationConfiguration.Domain)
                    ? new NetworkCredential(authenticationConfiguration.UserName, authenticationConfiguration.Password)
                    : new NetworkCredential(authenticationConfiguration.UserName, authenticationConfiguration.Password, authenticationConfiguration.Domain);
            }

            KeyData key = null;
            // With no file name configured, no file is read and the key is built from a fixed Guid
            // instead.
            if (string.IsNullOrWhiteSpace(authenticationConfiguration.UrlFileName))
            {
                key = new KeyData(new PrirenorSecureString(new Guid("00000000-0000-0000-0000-000000000000")));
            }
            else
            {
                var keyFileReader = new KeyFileReader();
                // The file is fetched with the credentials chosen above.
                key = new KeyData(keyFileReader.GetData(authenticationConfiguration.UrlFileName, credentials));
            }

            // Both algorithm settings are display names, mapped here to provider enum values.
            ECryptographicSymetricProvider symetricAlgorithm = CryptographySymetricProvider.GetFromDisplayName(symmetricAlgorithm);
            ECryptographicHashProvider hashingAlgorithm = HashProvider.GetFromDisplayName(hashAlgorithm);

            Parameters parameters = new Parameters
            {
                SymetricAlgorithm = symetricAlgorithm,
                HashAlgorithm = hashingAlgorithm,
            };
            // Key and parameters are bundled into the single object that LoadConfiguration hands
            // back unchanged on every later call.
            this._configuration = new CryptographyConfiguration
            {
                Key = key,
                Parameters = parameters,
            };
            this._isLoaded = true;
        }

        /// <summary>
        /// Loads the cryptography configuration.
        /// </summary>
        /// <returns>The cryptography configuration.</returns>
        public CryptographyConfiguration LoadConfiguration()
        {
            // If LoadParameters throws, the flag stays false and the old configuration is
            // untouched, so the next call tries the whole load again.
            if (!this._isLoaded)
            {
                this.LoadParametersSynchronized();
            }

            return this._configuration;
        }
    }
}
