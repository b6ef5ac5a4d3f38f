namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Deployment
{
    using System;
    using PrireNor.PL.PersistenceEngine.Attributes;

    /// <summary>
    /// Deployment Package
    /// </summary>
    [Table("BADplyPackage", TableContentType.Metadata)]
    public abstract class DeploymentPackage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:DeploymentPackage"/> class.
        /// </summary>
        protected DeploymentPackage()
        {
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        [Column("idDeploymentPackage", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>
        /// The GUID.
        /// </value>
        [Column("guidDeploymentPackage", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [Column("dpkName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract string Name { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        /// <value>
        /// The creation date.
        /// </value>
        [Column("dpkCreationDate", CanBeNull = false)]
        public abstract DateTime CreationDate { get; set; }

        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        [Column("dpkOptions")]
        public abstract byte[] BasicContent { get; set; }

        /// <summary>
        /// Gets or sets the state of the deployment.
        /// </summary>
        /// <value>
        /// The state of the deployment.
        /// </value>
        [Column("dplyDeploymentPackage", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }
    }
}
