using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json.Linq;

namespace Prirenor.UtilCommon.Security
{
    public static class ServicePointManagerUtils
    {
        #region Private Properties

        private static RemoteCertificateValidationCallback IgnoreCertificateValidation
        {
            get
            {
                return delegate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
                {
                    return sslPolicyErrors == SslPolicyErrors.None;
                };
            }
        }

        #endregion Private Properties

        public static void IgnoreCertificateErrors()
        {
            ServicePointManager.ServerCertificateValidationCallback = IgnoreCertificateValidation;
        }

        public static void IgnoreCertificateErrorsInDebug()
        {
#if DEBUG
            ServicePointManager.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
#endif
        }
    }
}
