using System;

namespace PrireNor.Commons.CryptographyServices
{
    /// <summary>
    /// Cryptography service exception
    /// </summary>
    public class CryptographyServiceException : Exception
    {
        /// <summary>
        /// Cryptography service exception
        /// </summary>
        /// <param name="message">The message.</param>
        public CryptographyServiceException(string message):base(message)
        {
            
        }
    }
}
