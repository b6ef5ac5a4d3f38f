using System;

using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.PrireNorObjects.Clustering
{
	/// <summary>
	/// Node of the application farm.
	/// </summary>
	[TableAttribute("BAFarmNode", TableContentType.Metadata)]
	public abstract class FarmNode 
	{
        #region Attributes

        /// <summary>
        /// Row ID
        /// </summary>
        [TypeColumnAttribute("Id")]
        [ColumnAttribute("IdBAFarmNode", CanBeNull = false)]
        public abstract int Id { get; set; }

        /// <summary>
        /// Unique identifier of the node
        /// </summary>
        [ColumnAttribute("guidBAFarmNode", CanBeNull = false)]
        [TypeColumnAttribute("Guid")]
        public abstract Guid guidBAFarmNode { get; set; }

        /// <summary>
        /// Name this node will use to identify itself
        /// </summary>
        [ColumnAttribute("NodeIdentifier")]
        public abstract string NodeIdentifier { get; set; }

        /// <summary>
        /// Flag to determine if this node is the master node
        /// </summary>
        [ColumnAttribute("IsMasterNode")]
        public abstract Boolean? IsMasterNode { get; set; }

        /// <summary>
        /// License key for this node
        /// </summary>
        [ColumnAttribute("LicenseKey")]
        public abstract String LicenseKey { get; set; }

        /// <summary>
        /// Deployment value for the node; it is the only required column besides the id and guid.
        /// </summary>
        [ColumnAttribute("dplyBAFarmNode", CanBeNull = false)]
        public abstract int dplyBAFarmNode { get; set; }

        /// <summary>
        /// Cluster key
        /// </summary>
        [ColumnAttribute("ClusterKey")]
        public abstract string ClusterKey { get; set; }

        /// <summary>
        /// Cluster Manager key
        /// </summary>
        [ColumnAttribute("ClusterManagerKey")]
        public abstract string ClusterManagerKey { get; set; }
        #endregion
	}
}
