namespace Prirenor.MD.BusinessEntities.Processes
{
    using System;
    using global::Prirenor.Catalog;
    using Vision.Defs;

    /// <summary>
    /// Scope item definition
    /// </summary>
    public class ScopeItemDefinition : MetadataObject
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeItemDefinition"/> class
        /// </summary>
        public ScopeItemDefinition()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeItemDefinition"/> class
        /// </summary>
        /// <param name="id">Metadata object identifier</param>
        /// <param name="name">Metadata object name</param>
        public ScopeItemDefinition(Guid id, string name) : base(id, name)
        {
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override global::Prirenor.Catalog.Objects Type
        {
            // ScopeItemDefinition is reported as Objects.ScopeItemDefinition. IdEntity and
            // DataType are nullable, so either may be unset.
            get { return global::Prirenor.Catalog.Objects.ScopeItemDefinition; }
        }

        /// <summary>
        /// Gets or sets the entity id
        /// </summary>
        public Guid? IdEntity { get; set; }

        /// <summary>
        /// Gets or sets the data type
        /// </summary>
        public EDataType? DataType { get; set; }

        #endregion Properties
    }
}
