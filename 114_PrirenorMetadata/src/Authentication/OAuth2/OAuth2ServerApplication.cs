using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Authentication.OAuth2
{
    /// <summary>
    /// An OAuth2 server application registered in the catalog.
    /// </summary>
    public class OAuth2ServerApplication : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.OAuth2ServerApplication; }
        }

        public string ApplicationName { get; set; }

        public string Description { get; set; }

        public string Website { get; set; }

        public string RedirectUri { get; set; }

        public string RedirectUriStrategy { get; set; }

        /// <summary>
        /// The scopes, separated by spaces.
        /// </summary>
        public string AllowedScope { get; set; }

        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        public string UsernameCreator { get; set; }

        public string AuthorizationGrantType { get; set; }

        public int TokenLifetimeInMinutes { get; set; }

        /// <summary>
        /// The name of a <see cref="OAuth2.TokenLifetimeType"/> member (see TokenLifetimeTypeParser).
        /// </summary>
        public string TokenLifetimeType { get; set; }

        public string DefaultUserDomain { get; set; }

        public string DefaultUserName { get; set; }

        public DateTime? ModifiedDate { get; set; }
    }

    public static class OAuth2ServerApplicationExtensions
    {
        /// <summary>
        /// The registered application with the id; null when there is none.
        /// </summary>
        public static OAuth2ServerApplication GetOAuth2ServerApplication(this IMetadataManager metadataManager, Guid id)
        {
            return metadataManager.GetById<OAuth2ServerApplication>(id, LoadType.FullLoad);
        }

        /// <summary>
        /// Every registered application.
        /// </summary>
        public static List<OAuth2ServerApplication> GetOAuth2ServerApplications(this IMetadataManager metadataManager)
        {
            return metadataManager.GetAll<OAuth2ServerApplication>(LoadType.FullLoad);
        }
    }
}
