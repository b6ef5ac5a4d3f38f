using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Clustering
{
    /// <summary>
    /// Defines a farm node
    /// </summary>
    [Table(Name = "BAFARMNODE")]
    public class FarmNode
    {
        #region Fields
        private int _id;
        private string _nodeIdentifier;
        private string _licenseKey;
        private string _clusterKey;
        private string _clusterManagerKey;
        /// <summary>
        /// Only a flag per row; nothing in this class keeps a single master node.
        /// </summary>
        private bool _isMasterNode;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public FarmNode() { }
        #endregion

        /// <summary>
        /// Farm Node identifier
        /// </summary>
        [Column(Name = "IdBAFarmNode", IsPrimaryKey = true, IsDbGenerated = true)]
        public int IdBAFarmNode
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Farm node identifier
        /// </summary>
        [Column(Name = "NodeIdentifier")]
        public string NodeIdentifier
        {
            get { return _nodeIdentifier; }
            set { _nodeIdentifier = value; }
        }

        /// <summary>
        /// License key associated with this node
        /// </summary>
        [Column(Name = "LicenseKey")]
        public string LicenseKey
        {
            get { return _licenseKey; }
            set { _licenseKey = value; }
        }

        /// <summary>
        /// Cluster key
        /// </summary>
        [Column(Name = "ClusterKey", CanBeNull = false)]
        public string ClusterKey
        {
            get { return _clusterKey; }
            set { _clusterKey = value; }
        }

        /// <summary>
        /// Cluster Manager key
        /// </summary>
        [Column(Name = "ClusterManagerKey", CanBeNull = false)]
        public string ClusterManagerKey
        {
            get { return _clusterManagerKey; }
            set { _clusterManagerKey = value; }
        }

        /// <summary>
        /// Determines whether the current node is the master node or not
        /// </summary>
        [Column(Name = "IsMasterNode")]
        public bool IsMasterNode
        {
            get { return _isMasterNode; }
            set { _isMasterNode = value; }
        }
    }
}
