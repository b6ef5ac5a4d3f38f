/*
 * Plain data holder for one attribute's metadata, with no behavior; the converter in
 * AttributeMDFacade fills every property from a CAttributeMD except Id and IdEntity.
 */
namespace PrireNor.EntityManager.EntityFacade
{
    public class Attribute
    {
        #region Properties

        public int Id { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public string HelpText { get; set; }

        public int MaxLength { get; set; }

        public string Source { get; set; }

        public int IdEntity { get; set; }

        /// <summary>
        /// Nullable, so an attribute with no related entity carries null rather than an id.
        /// </summary>
        public int? IdEntRelated { get; set; }

        public object DefaultValue { get; set; }

        public int DisplayOrder { get; set; }

        public Prirenor.DA.Defs.EAttributeType AttributeType { get; set; }

        public Prirenor.Metadata.ECM.EcmContentType ECMAttribData { get; set; }

        public System.Guid GuidAttrib { get; set; }

        public int? NumericPrecision { get; set; }

        public int? NumericScale { get; set; }

        public bool Automapped { get; set; }

        #endregion Properties
    }
}
