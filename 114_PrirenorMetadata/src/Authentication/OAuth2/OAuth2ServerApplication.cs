using System;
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
    }
}
