/*
 * Base for hashing algorithms. Each subclass supplies the Prefix that marks its output, and the
 * IEncryptUtil is passed through to EncryptBase.
 */
using System.Security.Cryptography;

namespace PrireNor.Commons.Encrypt.Implementation.Hashing
{
    public abstract class HasingBase : EncryptBase
    {
        /// <summary>
        /// Obtiene la cadena que antecede al texto encriptado
        /// </summary>
        protected abstract string Prefix
        {
            get;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected HasingBase(IEncryptUtil encryptUtil)
            : base(encryptUtil)
        {
        }
    }
}
