/*
 * Describes a registered OAuth2 server application: its identity, client credentials, allowed
 * scopes, redirect settings, default user and token lifetime. The JsonProperty attributes fix each
 * serialized name to the property name, so renaming a property in C# does not change the JSON.
 * ToJson produces a JObject by serializing and then parsing. Clone builds a new instance with all
 * twenty properties copied one by one.
 */
using Prirenor.Metadata.Authentication.OAuth2;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PrireNor.Defs.Authentication.OAuth2.Model
{
    public class OAuth2ServerApp
    {
        #region Attributes

        [JsonProperty("Id")]
        public Guid? Id { get; set; }

        [JsonProperty("ParentId")]
        public Guid? ParentId { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("CatalogName")]
        public string CatalogName { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }

        [JsonProperty("Website")]
        public string Website { get; set; }

        [JsonProperty("RedirectUri")]
        public string RedirectUri { get; set; }

        /// <summary>
        /// Serialized as a JSON array of scope names, such as the ones OAuth2ScopeParser produces.
        /// </summary>
        [JsonProperty("AllowedScope")]
        public List<string> AllowedScope { get; set; }

        [JsonProperty("ClientId")]
        public string ClientId { get; set; }

        [JsonProperty("ClientSecret")]
        public string ClientSecret { get; set; }

        [JsonProperty("UsernameCreator")]
        public string UsernameCreator { get; set; }

        [JsonProperty("AuthorizationGrantType")]
        public string AuthorizationGrantType { get; set; }

        [JsonProperty("AccessTokenLifetimeInMinutes")]
        public int? AccessTokenLifetimeInMinutes { get; set; }

        [JsonProperty("DefaultUserDomain")]
        public string DefaultUserDomain { get; set; }

        [JsonProperty("DefaultUserName")]
        public string DefaultUserName { get; set; }

        [JsonProperty("RedirectUriStrategy")]
        public string RedirectUriStrategy { get; set; }

        [JsonProperty("IsNative")]
        public bool IsNative { get; set; }

        [JsonProperty("PrirenorServerUrl")]
        public string PrirenorServerUrl { get; set; }

        [JsonProperty("ModifiedDate")]
        public DateTime? ModifiedDate { get; set; }

        /// <summary>
        /// StringEnumConverter writes and reads this value as the enum member name rather than its
        /// number. A JSON string that matches no TokenLifetimeType member makes Json.NET throw when
        /// it deserializes.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty("TokenLifetimeType")]
        public TokenLifetimeType TokenLifetimeType { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Serializes every public property, ClientSecret included, with default Json.NET settings,
        /// then parses the text into a JObject.
        /// </summary>
        public JObject ToJson()
        {
            return JObject.Parse(JsonConvert.SerializeObject(this));
        }

        /// <summary>
        /// A property added to this class must also be added here, or clones will silently keep its
        /// default value. AllowedScope is assigned by reference, so the clone and the original
        /// share the same List instance.
        /// </summary>
        public OAuth2ServerApp Clone()
        {
            return new OAuth2ServerApp
            {
                AccessTokenLifetimeInMinutes = AccessTokenLifetimeInMinutes,
                AllowedScope = AllowedScope,
                AuthorizationGrantType = AuthorizationGrantType,
                ClientId = ClientId,
                ClientSecret = ClientSecret,
                DefaultUserDomain = DefaultUserDomain,
                DefaultUserName = DefaultUserName,
                Description = Description,
                Id = Id,
                ParentId = ParentId,
                IsNative = IsNative,
                Name = Name,
                CatalogName = CatalogName,
                RedirectUri = RedirectUri,
                RedirectUriStrategy = RedirectUriStrategy,
                UsernameCreator = UsernameCreator,
                Website = Website,
                PrirenorServerUrl = PrirenorServerUrl,
                ModifiedDate = ModifiedDate,
                TokenLifetimeType = TokenLifetimeType
            };
        }

        #endregion


    }
}
