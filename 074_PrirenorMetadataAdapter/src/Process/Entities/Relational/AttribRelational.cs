/*
 * Carries one attribute row as a flat set of settable properties. Unlike the catalog-mapped
 * relational types beside it, it has no behaviour and no mapping method.
 */
namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    internal class AttribRelational
    {
        public int idAttrib { get; set; }
        public string attribName { get; set; }
        public string attribDisplayName { get; set; }
        public string attribDescription { get; set; }
        public string attribHelpText { get; set; }
        public int attribType { get; set; }
        public string attribSrc { get; set; }
        public int idEnt { get; set; }
        /// <summary>
        /// The related entity, calculation rule and constraint rule ids are nullable, so an
        /// attribute may lack any of them.
        /// </summary>
        public int? idEntRelated { get; set; }
        public int? idCalcRule { get; set; }
        public int? idConstraintRule { get; set; }
        public System.Guid guidAttrib { get; set; }
        public string attribExtSrc { get; set; }
        public int attribExclExtSrc { get; set; }
        public int attribAutoExtSrc { get; set; }
        public short dplyAttrib { get; set; }
        public int? attribDisplayOrder { get; set; }
        public int attribAttributeType { get; set; }
        public int attribSize { get; set; }
        public bool? hasDefaultValue { get; set; }
        public string defaultValue { get; set; }
        public string dataType { get; set; }
        /// <summary>
        /// Precision and scale are nullable and stay null when not set.
        /// </summary>
        public int? numericPrecision { get; set; }
        public int? numericScale { get; set; }
    }
}
