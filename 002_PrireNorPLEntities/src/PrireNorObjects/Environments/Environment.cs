using System;
using PrireNor.PL.Entities.PrireNorObjects.Environments.Constant;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Environments
{
    /// <summary>
    /// Represents a PrireNor object that describes eventual environment besides the current one
    /// </summary>
    [Table("BAEnvironment", TableContentType.Metadata)]
    public abstract class Environment
    {
        /// <summary>
        /// Gets or sets the priamry key/identifier.
        /// </summary>
        /// <value>The id.</value>
        [Column("idBAEnvironment", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [Column("envName")]
        [TypeColumn("Name")]
        public abstract String Name { get; set; }

        /// <summary>
        /// Gets or sets the env type.
        /// </summary>
        /// <value>The env type.</value>
        [Column("idEnvType")]
        [ReferenceRelationUsed(true)]
        public abstract EnvironmentType EnvType { get; set; }

        /// <summary>
        /// Gets or sets the is current env.
        /// </summary>
        /// <value>The is current env.</value>
        [Column("isCurrentEnv", CanBeNull = false)]
        public abstract Boolean IsCurrentEnv { get; set; }

        /// <summary>
        /// Gets or sets the conn string.
        /// </summary>
        /// <value>The conn string.</value>
        [Column("connString")]
        public abstract String ConnString { get; set; }

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>The GUID.</value>
        [Column("guidBAEnvironment", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets the deploment state.
        /// </summary>
        /// <value>The deploment state.</value>
        [Column("dplyBAEnvironment", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }
    }
}
