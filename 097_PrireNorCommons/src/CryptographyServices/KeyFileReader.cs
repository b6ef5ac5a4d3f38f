/*
 * Downloads a key file from a URL and returns its bytes as a PrirenorSecureString, wiping the
 * managed copy afterwards. The URL's scheme picks the loader, and each loader reads the whole
 * resource in one request with the given credentials.
 */
using System;
using System.IO;
using System.Net;
using Prirenor.UtilCommon.Security;

namespace PrireNor.Commons.CryptographyServices
{
    public class KeyFileReader
    {
        private class WebClientWithCookies : WebClient
        {
            private readonly CookieContainer _container = new CookieContainer();
            protected override WebRequest GetWebRequest(Uri address)
            {
                var request = base.GetWebRequest(address) as HttpWebRequest;
                if (request != null)
                {
                    // Every request made through this client is a POST, and all requests share one
                    // cookie container for the client's lifetime.
                    request.Method = "Post";
                    request.CookieContainer = _container;
                }
                return request;
            }
        }

        public PrirenorSecureString GetData(string fileUrl, ICredentials credentials)
        {
            byte[] data = null;

            try
            {
                data = InternalGetData(fileUrl, credentials);
                return new PrirenorSecureString(data);
            }
            finally
            {
                if (data != null)
                {
                    // Runs after the secure string is built, or after a failure, so the downloaded
                    // bytes never outlive the call in this array.
                    Array.Clear(data, 0, data.Length);
                }
            }
        }

        private static byte[] InternalGetData(string fileUrl, ICredentials credentials)
        {
            // UriBuilder treats a string without a scheme as http, so a bare host and path is
            // downloaded over HTTP.
            var fileBuilder = new UriBuilder(fileUrl);

            switch (fileBuilder.Scheme.ToLowerInvariant())
            {
                case "file":
                    return LoadHttpFile(fileBuilder.Uri, credentials);
                case "http":
                    return LoadHttpFile(fileBuilder.Uri, credentials);
                case "https":
                    return LoadHttpsFile(fileBuilder.Uri, credentials);
                default:
                    // Any other scheme, e.g. ftp, throws before a request is made.
                    throw new UriFormatException("Unsupported Scheme");
            }
        }

        private static byte[] LoadLocalFile(Uri path)
        {
            // Reads the whole file at the URI's local path into memory.
            return File.ReadAllBytes(path.LocalPath);
        }

        private static byte[] LoadHttpFile(Uri address, ICredentials credentials)
        {

            using (var wc = new WebClient { Credentials = credentials })
            {
                return wc.DownloadData(address);
            }
        }

        private static byte[] LoadHttpsFile(Uri address, ICredentials credentials)
        {
            ServicePointManagerUtils.IgnoreCertificateErrorsInDebug();

            using (var wc = new WebClient { Credentials = credentials })
            {
                return wc.DownloadData(address);
            }
        }
    }
}
