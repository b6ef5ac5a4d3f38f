/*
 * Declares an error holder that can be serialized to and filled from a JSON object.
 */
using Newtonsoft.Json.Linq;

namespace PrireNor.Organization.UserSync
{
    public interface IUserSyncErrorResponse
    {
        UserSyncErrorResponse Error { get; set; }
        bool HasError { get; }

        JObject ToJson();

        void PopulateFromJson(JObject json);
    }
}
