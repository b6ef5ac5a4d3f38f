namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment
{
    using System;
    using PrireNor.PL.PersistenceEngine.Attributes;

    /// <summary>
    /// Production Baseline class 
    /// </summary>
    [Table("BADplProdBaseline", TableContentType.Metadata)]
    public abstract class ProductionBaseline
    {
        /// <summary>
        /// Initializes a new instance of the ProductionBaseline class.
        /// </summary>
        protected ProductionBaseline()
        {
        }

        /// <summary>
        /// Gets or sets the Id property.
        /// </summary>
        /// <value>The Id.</value>
        [Column("idProdBaseline", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        /// <summary>
        /// Gets or sets the Guid property.
        /// </summary>
        /// <value>The Guid.</value>
        [Column("guidProdBaseline", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets the Name property.
        /// </summary>
        /// <value>The Name.</value>
        [Column("pbName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract string Name { get; set; }

        /// <summary>
        /// Gets or sets the Version property.
        /// </summary>
        /// <value>The Version.</value>
        [Column("pbVersion", CanBeNull = false)]
        public abstract int Version { get; set; }

        /// <summary>
        /// Gets or sets the CreationDate property.
        /// </summary>
        /// <value>The CreationDate.</value>
        [Column("pbCreationDate", CanBeNull = false)]
        public abstract DateTime CreationDate { get; set; }

        /// <summary>
        /// Gets or sets the BasicContent property.
        /// </summary>
        /// <value>The BasicContent.</value>
        [Column("pbBasicData")]
        public abstract byte[] BasicContent { get; set; }

        /// <summary>
        /// Gets or sets the DeploymentState property.
        /// </summary>
        /// <value>The DeploymentState.</value>
        [Column("dplyProdBaseline", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }
    }
}
