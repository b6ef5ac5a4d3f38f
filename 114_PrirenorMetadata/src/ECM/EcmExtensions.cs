using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.ECM
{
    /// <summary>
    /// Reads the content manager catalog: repository, then folder, then content type.
    /// </summary>
    public static class EcmExtensions
    {
        /// <summary>
        /// The repository that holds the folder of the content type.
        /// </summary>
        public static EcmRepository GetEcmRepositoryByIdContentType(this IMetadataManager metadataManager, Guid idContentType)
        {
            EcmContentType contentType = metadataManager.GetById<EcmContentType>(idContentType);
            EcmFolder folder = metadataManager.GetById<EcmFolder>(contentType.ParentId.Value);
            return metadataManager.GetById<EcmRepository>(folder.ParentId.Value, LoadType.FullLoad);
        }

        /// <summary>
        /// The content types of the given document type under the same folder.
        /// </summary>
        public static List<EcmContentType> GetEcmContentTypeByTypeByParent(this IMetadataManager metadataManager, string contentType, Guid parentId)
        {
            return metadataManager.GetByParentId<EcmContentType>(parentId).Where(x => x.ContentType == contentType).ToList();
        }
    }
}
