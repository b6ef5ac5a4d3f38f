/*
 * Holds one attribute row read for migration. A row belongs either to an entity or to a fact
 * through GuidObjectParent. It carries type codes, size and numeric precision, default value,
 * display texts and deploy state.
 */
using System;

namespace Prirenor.Metadata.Adapter.Migrator.Entities.Relational
{
    public class AttribRelational:IMigratorObject
    {
        public bool? IsSystem { get; set; }
        /// <summary>
        /// GuidEnt / GuidFact
        /// </summary>
        public Guid GuidObjectParent { get; set; }

        public string AttribName { get; set; }
        public Guid GuidAttrib { get; set; }
        /// <summary>
        /// AttribType and AttribAttributeType are the two inputs that
        /// IAttributeDataTypeResolver.ResolveAttribTypeFrom takes.
        /// </summary>
        public int AttribType { get; set; }
        public int  AttribAttributeType { get; set; }
        public string DataType { get; set; }
        public string AttribSRC { get; set; }
        public string AttribDisplayName { get; set; }
        public string AttribDescription { get; set; }
        public string AttribHelpText { get; set; }
        public int? AttribDisplayOrder { get; set; }
        /// <summary>
        /// The related entity appears both as a nullable GUID and as the nullable integer
        /// IdEntRelated; both are null when there is no relation.
        /// </summary>
        public Guid? RelatedEntity { get; set; }
        public int AttribSize { get; set; }
        public string DefaultValue { get; set; }
        /// <summary>
        /// Precision and scale are nullable, so a row with no numeric type can leave them unset.
        /// </summary>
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
    }
}
