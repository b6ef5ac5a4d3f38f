using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using PrireNor.Commons.CryptographyServices.Cloud;

namespace PrireNor.Commons.CryptographyServices
{
    /// <summary>
    /// Specifies the interface to implement a cryptography provider factory
    /// </summary>
    public interface ICryptographyProviderFactory
    {
        /// <summary>
        /// List of symetric providers
        /// </summary>
        List<CryptographySymetricProvider> SymetricProviders { get; }

        /// <summary>
        /// Encrypts a data using a target provider
        /// </summary>
        /// <param name="type">Data provider to use</param>
        /// <param name="keyInfo">Key to use for the provider</param>
        /// <param name="strData">String data</param>
        /// <returns>Encrypted data</returns>
        string EncryptData(ECryptographicSymetricProvider type, KeyInfo keyInfo, string strData);

        /// <summary>
        /// Decrypts the specified data using a target provider
        /// </summary>
        /// <param name="type">Data provider to use</param>
        /// <param name="keyInfo">Key to use for the provider</param>
        /// <param name="strData">String data</param>
        /// <returns>Descrypts data</returns>
        string DecryptData(ECryptographicSymetricProvider type, KeyInfo keyInfo, string strData);

        /// <summary>
        /// Encrypts a data using a target provider
        /// </summary>
        /// <param name="type">Data provider to use</param>
        /// <param name="keyInfo">Key to use for the provider</param>
        /// <param name="data">Data</param>
        /// <returns>Encrypted data</returns>
        byte[] EncryptData(ECryptographicSymetricProvider type, KeyInfo keyInfo, byte[] data);

        /// <summary>
        /// Decrypts the specified data using a target provider
        /// </summary>
        /// <param name="type">Data provider to use</param>
        /// <param name="keyInfo">Key to use for the provider</param>
        /// <param name="data">Data</param>
        /// <returns>Descrypts data</returns>
        byte[] DecryptData(ECryptographicSymetricProvider type, KeyInfo keyInfo, byte[] data);

        /// <summary>
        /// Obtains the size to use when encrypting a data
        /// </summary>
        /// <param name="type">Data provider to use</param>
        /// <param name="dataSize">Value to estimate</param>
        /// <returns>Estimated size</returns>
        int GetEstimatedEncryptedDataSize(ECryptographicSymetricProvider type, int dataSize);
    }
}
