using Prirenor.Injection.Attributes;

namespace PrireNor.EntityManager.Cryptography
{
    using PrireNor.Commons.CryptographyServices;
    using Prirenor.Settings;

    using System;
    using System.Text;

    /// <summary>
    /// Parameters for cryptographic transformations that are const and stored in environment parameters.
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class PasswordCryptographyParameters : ICryptographyParametersLoader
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
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            // The flag is lowered before the lock so readers stop trusting the cached value at
            // once; a load already running under the lock can still set it true again afterwards.
            _isLoaded = false;
            lock (LockObject)
            {
                _configuration = null;
            }
        }

        /// <summary>
        /// Loads the parameters creating a critical section for thread safety.
        /// </summary>
        private void LoadParametersSynchronized()
        {
            // Double-checked load: the first test skips the lock once loaded, and the second test
            // inside the lock stops two waiting threads from both loading.
            if (_isLoaded)
            {
                return;
            }

            lock (LockObject)
            {
                if (_isLoaded)
                {
                    return;
                }

                LoadParameters();
                _isLoaded = true;
            }
        }

        /// <summary>
        /// Loads the parameters.
        /// </summary>
        private void LoadParameters()
        {
            // A missing or blank setting falls back to a key built from a fixed Guid, so loading
            // never fails for lack of this setting.
            string encryptionKey = CSettingsFactory.Settings["EncryptPasswordKey"];

            KeyData key = new KeyData(
                !string.IsNullOrWhiteSpace(encryptionKey)
                    ? new PrirenorSecureString(Encoding.UTF8.GetBytes(encryptionKey))
                    : new PrirenorSecureString(new Guid("00000000-0000-0000-0000-000000000000")));
            // The algorithms for passwords are fixed in code, unlike the attribute parameters,
            // which read theirs from environment parameters.
            ECryptographicSymetricProvider symmetricAlgorithm = ECryptographicSymetricProvider.AES_256;
            ECryptographicHashProvider hashAlgorithm = ECryptographicHashProvider.SHA_256;

            Parameters parameters = new Parameters
            {
                SymetricAlgorithm = symmetricAlgorithm,
                HashAlgorithm = hashAlgorithm,
            };
            this._configuration = new CryptographyConfiguration
            {
                Key = key,
                Parameters = parameters,
            };

            // Setting the flag here as well as in the caller is harmless; the caller sets it again
            // under the same lock.
            this._isLoaded = true;
        }

        /// <summary>
        /// Loads the cryptography configuration.
        /// </summary>
        /// <returns>The cryptography configuration.</returns>
        public CryptographyConfiguration LoadConfiguration()
        {
            // Returns null if a call to Clear runs between this check and the return.
            if (!this._isLoaded)
            {
                LoadParametersSynchronized();
            }

            return this._configuration;
        }
    }
}
