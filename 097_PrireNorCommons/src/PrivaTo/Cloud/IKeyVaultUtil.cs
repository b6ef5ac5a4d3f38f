/*
 * Fetches a key asynchronously given a vault URL and key name, with readSettings defaulting to
 * true.
 */
using System.Threading.Tasks;

namespace PrivaTo.Cloud
{
    public interface IKeyVaultUtil
    {
        Task<string> GetKey(string vaultUrl, string vaultKey, bool readSettings = true);
    }
}
