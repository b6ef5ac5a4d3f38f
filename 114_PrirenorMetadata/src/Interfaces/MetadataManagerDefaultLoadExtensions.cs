using System.Collections.Generic;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Interfaces
{
    /// <summary>
    /// Name and list look-ups without a parent or load type, as the entity manager (035) calls them:
    /// no parent, full load (the load GetById(id) uses).
    /// </summary>
    public static class MetadataManagerDefaultLoadExtensions
    {
        public static T GetByName<T>(this IMetadataManager metadataManager, string name) where T : MetadataObjectAdapter
        {
            return metadataManager.GetByName<T>(name, null, LoadType.FullLoad);
        }

        /// <summary>Under a parent, full load (017's CInterfacesManager reads schemas so).</summary>
        public static T GetByName<T>(this IMetadataManager metadataManager, string name, System.Guid? parentId) where T : MetadataObjectAdapter
        {
            return metadataManager.GetByName<T>(name, parentId, LoadType.FullLoad);
        }

        /// <summary>
        /// Read from the metadata store itself (075's maintenance window), not through a cache helper.
        /// </summary>
        public static T GetByNameWithoutCache<T>(this IMetadataManager metadataManager, string name) where T : MetadataObjectAdapter
        {
            return metadataManager.GetByName<T>(name, null, LoadType.FullLoad);
        }

        public static List<T> GetAll<T>(this IMetadataManager metadataManager) where T : MetadataObjectAdapter
        {
            return metadataManager.GetAll<T>(LoadType.FullLoad);
        }
    }
}
