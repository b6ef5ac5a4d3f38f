/*
 * Represents a registered client application whose JSON names equal its property names. ToJson
 * serialises it through Json.NET into a JObject, writing TokenLifetimeType as its enum name. Clone
 * copies every property into a new instance.
 */
using Prirenor.Metadata.Authentication.OAuth2;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace PrireNor.OAuth2.Model
{
    public class OAuth2ServerApp
    {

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
        /// A list is a reference type, so Clone shares this list rather than copying it.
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
        /// <summary>
        /// Null means no lifetime was set; the int? keeps that distinct from 0.
        /// </summary>
        [JsonProperty("AccessTokenLifetimeInMinutes")]
        public int? AccessTokenLifetimeInMinutes { get; set; }
        [JsonProperty("DefaultUserDomain")]
        public string DefaultUserDomain { get; set; }
        [JsonProperty("DefaultUserName")]
        public string DefaultUserName { get; set; }
        [JsonProperty("RedirectUriStrategy")]
        public string RedirectUriStrategy { get; set; }
        /// <summary>
        /// IsNative defaults to false when not set.
        /// </summary>
        [JsonProperty("IsNative")]
        public bool IsNative { get; set; }
        [JsonProperty("PrirenorServerUrl")]
        public string PrirenorServerUrl { get; set; } 
        [JsonProperty("ModifiedDate")]
        public DateTime? ModifiedDate { get; set; }
        /// <summary>
        /// StringEnumConverter writes the enum member's name; being non-nullable, the property
        /// holds the enum's zero value when not set.
        /// </summary>
        [JsonProperty("TokenLifetimeType"), JsonConverter(typeof(StringEnumConverter))]
        public TokenLifetimeType TokenLifetimeType { get; set; }

        public JObject ToJson()
        {
            return JObject.Parse(JsonConvert.SerializeObject(this));
        }
        /// <summary>
        /// The copy is shallow: the new instance gets the same AllowedScope list, so adding or
        /// removing scopes through either object changes both. A property added to the class must
        /// also be listed here, or the copy leaves it at its default.
        /// </summary>
        public OAuth2ServerApp Clone()
        {
            var appClone = new OAuth2ServerApp
            {
                AccessTokenLifetimeInMinutes = this.AccessTokenLifetimeInMinutes,
                AllowedScope = this.AllowedScope,
                AuthorizationGrantType = this.AuthorizationGrantType,
                ClientId = this.ClientId,
                ClientSecret = this.ClientSecret,
                DefaultUserDomain = this.DefaultUserDomain,
                DefaultUserName = this.DefaultUserName,
                Description = this.Description,
                Id = this.Id,
                ParentId = this.ParentId,
                IsNative = this.IsNative,
                Name = this.Name,
                CatalogName = this.CatalogName,
                RedirectUri = this.RedirectUri,
                RedirectUriStrategy = this.RedirectUriStrategy,
                UsernameCreator = this.UsernameCreator,
                Website = this.Website,
                PrirenorServerUrl = this.PrirenorServerUrl,
                ModifiedDate = this.ModifiedDate,
                TokenLifetimeType = this.TokenLifetimeType
            };
            return appClone;
        }
    }
}
