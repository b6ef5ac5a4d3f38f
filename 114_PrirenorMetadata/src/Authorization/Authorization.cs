using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.MD.BusinessEntities.Security;

namespace Prirenor.Metadata.Authorization
{
    /// <summary>
    /// The authorization configuration of one object (a page, process, entity, ...) as stored in
    /// the metadata catalog: ParentId is the object it configures, Items the users, groups, roles
    /// and stakeholders with their permissions (057's AuthorizationManagerService reads them).
    /// </summary>
    public class Authorization : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Authorization; }
        }

        /// <summary>The kind of object the configuration belongs to.</summary>
        public AuthorizationObjectType AuthorizationObjectType { get; set; }

        /// <summary>The configured items; null when none were stored.</summary>
        public List<AuthorizationJsonItem> Items { get; set; }
    }
}
