/*
 * Models a user-sync error as an object with an error code, a description and the affected user
 * identifiers. Newtonsoft serializes it under the keys error, error_description and
 * usersWithError. UserSyncErrors builds the instances with fixed codes, and ToJson and
 * PopulateFromJson convert to and from JObject. Copying from JSON fills only the code and the
 * description, so the user list is kept only through direct assignment or serializer
 * deserialization.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrireNor.Organization.UserSync
{
    public class UserSyncErrorResponse : IUserSyncErrorResponse
    {
        [JsonProperty("error")]
        public string Name { get; set; }

        [JsonProperty("error_description")]
        public string ErrorDescription { get; set; }

        [JsonProperty("usersWithError")]
        public IEnumerable<string> UsersWithError { get; set; }

        public UserSyncErrorResponse()
        {
        }
        public UserSyncErrorResponse(JObject json)
        {
            PopulateFromJson(json);
        }

        /// <summary>
        /// Returns the instance itself; assigning copies only Name and ErrorDescription from the
        /// given object by way of its JSON form, leaving UsersWithError unchanged.
        /// </summary>
        [JsonIgnore]
        public UserSyncErrorResponse Error
        {
            get { return this; }
            set
            {
                PopulateFromJson(value.ToJson());
            }
        }

        /// <summary>
        /// Fixed at true, since an instance of this type always represents an error.
        /// </summary>
        [JsonIgnore]
        public bool HasError
        {
            get { return true; }
        }

        public JObject ToJson()
        {
            // Round-trips through a JSON string so the JsonProperty names (error,
            // error_description, usersWithError) become the JObject keys.
            return JObject.Parse(JsonConvert.SerializeObject(this));
        }

        public void PopulateFromJson(JObject json)
        {
            // A null object leaves all properties as they are; a key absent from the object also
            // leaves its matching property untouched.
            if (null != json)
            {
                if(json.TryGetValue("error", out JToken tokenError))
                    Name = tokenError.Value<string>();

                if (json.TryGetValue("error_description", out JToken tokenErrorDesc))
                    ErrorDescription = tokenErrorDesc.Value<string>();
            }
        }
    }

    public class UserSyncErrors
    {
        /// <summary>
        /// Code "3000" is stored as text in Name, the property serialized as error.
        /// </summary>
        public static UserSyncErrorResponse GenericError(string message, IEnumerable<string> users)
            => new UserSyncErrorResponse()
            {
                Name = 3000.ToString(),
                ErrorDescription = message,
                UsersWithError = users
            };

        /// <summary>
        /// Same code as the overload above, with an empty sequence instead of a caller list so
        /// UsersWithError serializes as an empty array.
        /// </summary>
        public static UserSyncErrorResponse GenericError(string message)
            => new UserSyncErrorResponse()
            {
                Name = 3000.ToString(),
                ErrorDescription = message,
                UsersWithError = Enumerable.Empty<string>()
            };

        /// <summary>
        /// The count is prefixed to the message, e.g. three users give "3 users do not have all the
        /// required attributes"; a null list counts as 0.
        /// </summary>
        public static UserSyncErrorResponse MissingRequiredAttribute(IEnumerable<string> users)
            => new UserSyncErrorResponse()
            {
                Name = 3001.ToString(),
                ErrorDescription = (users?.Count() ?? 0) + $" users do not have all the required attributes",
                UsersWithError = users
            };

        /// <summary>
        /// Count() enumerates the users sequence here, so a lazy query passed in is evaluated once
        /// for the count and again whenever UsersWithError is read or serialized.
        /// </summary>
        public static UserSyncErrorResponse ErrorAddingUsers(string error, IEnumerable<string> users)
            => new UserSyncErrorResponse()
            {
                Name = 3002.ToString(),
                ErrorDescription = (users?.Count() ?? 0) + $" users could not be added, detail of the error: {error}",
                UsersWithError = users
            };

        /// <summary>
        /// Mirrors ErrorAddingUsers with code "3003", e.g. two users and error "timeout" give "2
        /// users could not be updated, detail of the error: timeout".
        /// </summary>
        public static UserSyncErrorResponse ErrorUpdatingUsers(string error, IEnumerable<string> users)
            => new UserSyncErrorResponse()
            {
                Name = 3003.ToString(),
                ErrorDescription = (users?.Count() ?? 0) + $" users could not be updated, detail of the error: {error}",
                UsersWithError = users
            };
    }
}
