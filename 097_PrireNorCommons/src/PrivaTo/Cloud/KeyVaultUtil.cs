/*
 * Reads a secret from Azure Key Vault. The vault URL comes from the app setting named by vaultUrl.
 * The secret name comes from the setting named by vaultKey, or from vaultKey itself when
 * readSettings is false. The client authenticates through GetAccessTokenAsync using
 * client-credential app settings.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Azure.KeyVault;
using Microsoft.IdentityModel.Clients.ActiveDirectory;

namespace PrivaTo.Cloud
{
    public class KeyVaultUtil : IKeyVaultUtil
    {
        public async Task<string> GetKey(string vaultUrl, string vaultKey, bool readSettings = true)
        {
            try
            {
                var keyVaultClient = new KeyVaultClient(GetAccessTokenAsync, new HttpClient());
                var secret = keyVaultClient.GetSecretAsync(ConfigurationManager.AppSettings[vaultUrl],
                    readSettings ? ConfigurationManager.AppSettings[vaultKey] : vaultKey);

                return (await Task.FromResult(secret)).Result.Value;
            }
            catch (Exception e)
            {
                // Any failure, including missing settings or a rejected token, is traced and
                // becomes a null result, which callers must check.
                Trace.TraceError(e.Message);
            }

            return null;
        }

        /// <summary>
        /// The Key Vault client calls this with the authority and resource it needs a token for;
        /// scope is not used.
        /// </summary>
        private async Task<string> GetAccessTokenAsync(string authority, string resource, string scope)
        {
            var appClientId = ConfigurationManager.AppSettings["KeyV_AppClientId"];
            var appClientSecret = ConfigurationManager.AppSettings["KeyV_AppClientSecret"];
            var credential = new ClientCredential(appClientId, appClientSecret);
            var authContext = new AuthenticationContext(authority, TokenCache.DefaultShared);

            return (await authContext.AcquireTokenAsync(resource, credential)).AccessToken;
        }
    }
}
