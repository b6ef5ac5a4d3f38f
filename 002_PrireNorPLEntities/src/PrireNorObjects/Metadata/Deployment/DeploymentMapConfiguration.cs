namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment
{
    using System;
    using PrireNor.PL.PersistenceEngine.Attributes;

    /// <summary>
    /// Deployment Map Configuration
    /// </summary>
    [Table("BaDplyConfig", TableContentType.Metadata)]
    public abstract class DeploymentMapConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:DeploymentMapConfiguration"/> class.
        /// </summary>
        protected DeploymentMapConfiguration()
        {
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        [Column("idBaDplyConfig", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        [Column("baDplyConfigFile", CanBeNull = false)]
        public abstract byte[] Content { get; set; }

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>
        /// The GUID.
        /// </value>
        [Column("guidBADplyConfig", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets the state of the deployment.
        /// </summary>
        /// <value>
        /// The state of the deployment.
        /// </value>
        [Column("dplyBADplyConfig", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }

        /// <summary>
        /// Gets or sets the Diagram Config File Version
        /// </summary>
        /// <value>
        /// The diagram config file version.
        /// </value>
        [Column("dcFileVersion", CanBeNull = false)]
        public abstract int dcFileVersion { get; set; }

        /// <summary>
        /// Gets or sets the Diagram Type
        /// </summary>
        /// <value>
        /// The diagram type.
        /// </value>
        [Column("dcMapType", CanBeNull = false)]
        public abstract int dcMapType { get; set; }
    }
}
