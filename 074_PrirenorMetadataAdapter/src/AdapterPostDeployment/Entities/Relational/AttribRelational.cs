/*
 * Holds one attribute row in relational form, keeping GUIDs for the parent object and the related
 * entity next to the integer ids. It implements IRelationalAttrib, but MapFromCatalog always
 * throws NotSupportedException, so the properties must be set directly.
 */
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using Newtonsoft.Json;
using System;
using Prirenor.Metadata.Entities.Enum;
using Newtonsoft.Json.Linq;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational
{
    public class AttribRelational : IRelationalAttrib
    {
        #region Public Properties

        public bool? IsSystem { get; set; }

        /// <summary>
        /// Unlike AttribRelationalAdapter, the parent is kept as a GUID here, alongside the integer
        /// IdEnt.
        /// </summary>
        public Guid GuidObjectParent { get; set; }
        public string AttribName { get; set; }
        public Guid GuidAttrib { get; set; }
        public int AttribType { get; set; }
        public int AttribAttributeType { get; set; }
        public string DataType { get; set; }
        public string AttribSRC { get; set; }
        public string AttribDisplayName { get; set; }
        public string AttribDescription { get; set; }
        public string AttribHelpText { get; set; }
        public int? AttribDisplayOrder { get; set; }
        /// <summary>
        /// Nullable GUID of the related entity; IdEntRelated holds its integer id.
        /// </summary>
        public Guid? RelatedEntity { get; set; }
        public int AttribSize { get; set; }
        public string DefaultValue { get; set; }
        public int? NumericPrecision { get; set; }
        public int? NumericScale { get; set; }
        public short DplyAttrib { get; set; }
        public int IdEnt { get; set; }
        public int? IdEntRelated { get; set; }
        public string AttribExtSrc { get; set; }
        public int AttribExclExtSrc { get; set; }
        public int AttribAutoExtSrc { get; set; }
        public bool Automapped { get; set; }
        public bool? Localizable { get; set; }
        public bool DeployOnParentState { get; set; }
        public Guid? IdContentType { get; set; }
        public bool Deleted { get; set; }

        // Read from the relational tables for MigratorForStudio's AttributeMapper, never mapped from the catalog.
        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // Any code that maps catalog objects through the interface must not pass this type,
            // because the call always fails.
            throw new NotSupportedException();
        }
        #endregion
    }
}
