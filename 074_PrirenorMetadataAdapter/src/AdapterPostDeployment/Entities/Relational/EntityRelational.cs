/*
 * Holds an entity row in relational form. Most references, such as the parent entity, forms,
 * extends-from, class, provider and replication, are kept as nullable GUIDs rather than integer
 * ids. Business keys and entity keys are lists of nullable GUIDs. MapFromCatalog always throws
 * NotSupportedException, so every property must be set directly.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Interfaces;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational
{
    public class EntityRelational : IRelationalEntity
    {
        #region Public Properties

        public bool? IsSystem { get; set; }

        public string Entdisplayattrib { get; set; }

        public string Entname { get; set; }

        public Guid Guident { get; set; }

        public short DplyEnt { get; set; }

        public int EntcontentType { get; set; }

        public int Enttype { get; set; }

        public int Entsrctype { get; set; }

        public string Entsrc { get; set; }

        public string Entsurrogatekey { get; set; }

        public string Entdescription { get; set; }

        public string Entdisplayname { get; set; }

        public bool Entlogged { get; set; }

        public string Pkname { get; set; }

        /// <summary>
        /// The display attribute is referenced by GUID, while Entdisplayattrib keeps a string form;
        /// the two are set independently.
        /// </summary>
        public Guid? Displayattribute { get; set; }

        public bool? Entadministrable { get; set; }

        public Guid? GuidParentEntity { get; set; }

        public int Formsversion { get; set; }

        public Guid? IdAddForm { get; set; }

        public Guid? IdEditForm { get; set; }

        public Guid? IdDisplayForm { get; set; }

        public Guid? Extendsfrom { get; set; }

        public string Creationmodetype { get; set; }

        public Guid? Creationmodevalue { get; set; }

        /// <summary>
        /// Declared as IList while EntityKeys is a concrete List. Both stay null until assigned and
        /// may hold null entries, so readers must check both.
        /// </summary>
        public IList<Guid?> BussinessKeys { get; set; }

        public int? EntSrcCacheTimeOut { get; set; }

        public Guid? GuidClass { get; set; }

        public string EntExtSrc { get; set; }

        public int? EntSrcGlobalTimeOut { get; set; }

        public Guid? GuidReplication { get; set; }

        public Guid? GuidProvider { get; set; }

        public string EntEKSrc { get; set; }

        public string EntXML { get; set; }

        public List<Guid?> EntityKeys { get; set; }

        public bool DeployOnParentState { get; set; }

        public bool Deleted { get; set; }

        // Read from the relational tables for MigratorForStudio's EntityMapper, never mapped from the catalog.
        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // Any code that maps catalog objects through IRelationalEntity must leave this type
            // out, since the call always throws.
            throw new NotSupportedException();
        }

        #endregion
    }
}
