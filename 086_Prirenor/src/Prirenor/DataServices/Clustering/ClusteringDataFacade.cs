using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Clustering;
using Prirenor.Persistence;
using Prirenor.Settings;

using Prirenor.Persistence.Parameter;
using Prirenor.DA.Defs;

namespace Prirenor.DataServices.Clustering
{
    /// <summary>
    /// Clustering Data Facade
    /// </summary>
    public sealed class ClusteringDataFacade : BaseDataFacade
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ClusteringDataFacade"/> class.
        /// </summary>
        /// <param name="persistenceManager">The persistence manager.</param>
        /// <param name="parentDataContext">The parent data context.</param>
        internal ClusteringDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        #endregion

        #region Methods

        #region Public methods

        #region Queries
        /// <summary>
        /// Gets the farm nodes.
        /// </summary>
        /// <returns></returns>
        public List<FarmNode> GetFarmNodes()
        {
            return _persistenceManager.Query<FarmNode>(string.Empty);
        }

        /// <summary>
        /// Checks whether there are farm nodes.
        /// </summary>
        /// <returns></returns>
        public Boolean AreThereFarmNodes()
        {
            // Counts idBaFarmNode over all rows; an empty filter means no restriction.
            return Convert.ToInt32(_persistenceManager.Aggregate<FarmNode>(EAggregateFunction.Count, "idBaFarmNode", "")) > 0;
        }

        /// <summary>
        /// Gets the farm node.
        /// </summary>
        /// <param name="nodeIdentifier"></param>
        /// <returns>The farm node</returns>
        public FarmNode GetFarmNode(string nodeIdentifier)
        {
            FarmNode result = null;

            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@nodeIdentifier", EDataType.VarChar, 100, nodeIdentifier));

            List<FarmNode> lResult = _persistenceManager.Query<FarmNode>("NodeIdentifier = @nodeIdentifier", parameters);
            // Returns null when no node matches and throws when several share the identifier.
            if (lResult.Count == 1)
            {
                result = lResult[0];
            }
            else
            {
                if (lResult.Count > 1)
                {
                    throw new Exception(string.Format("There are multiple Farmnodes for NodeIdentifier {0}", nodeIdentifier));
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the farm master node
        /// </summary>
        /// <returns>The farm node</returns>
        public FarmNode GetMasterNodeOldSchema()
        {
            FarmNode result = null;

            List<VisionParameter> parameters = new List<VisionParameter>();
            // The old schema marks the master with an IsMasterNode flag. GetMasterNode derives it
            // from ClusterManagerKey instead.
            parameters.Add(new VisionParameter("@isMasterNode", EDataType.Boolean, 1, true));

            List<FarmNode> lResult = _persistenceManager.Query<FarmNode>("IsMasterNode = @isMasterNode", parameters);
            if (lResult.Count == 1)
            {
                result = lResult[0];
            }
            else 
            {
                if (lResult.Count > 1)
                {
                    // Exactly one flagged node is expected; zero gives null.
                    throw new Exception(string.Format("There are multiple Farmnodes master"));
                }
            }
            return result;
        }

        #endregion

        #region Create or Update
        /// <summary>
        /// Creates a new Farm Node or updates it if it exists
        /// </summary>
        /// <param name="farmNode">FarmNode instance</param>
        /// <returns>Id</returns>
        public int CreateOrUpdateFarmNode(FarmNode farmNode)
        {
            return _persistenceManager.CreateOrUpdate(farmNode);
        }
        #endregion

        #region Delete
        /// <summary>
        /// Deletes a Farm Node
        /// </summary>
        /// <param name="farmNode">FarmNode instance</param>
        public void DeleteFarmNode(FarmNode farmNode)
        {
            _persistenceManager.Delete(farmNode);
        }
        #endregion
        #endregion
        #endregion

        #region Custom methods

        /// <summary>
        /// Gets the master FarmNode from the list of database FarmNodes
        /// </summary>
        /// <returns>The master FarmNode</returns>
        public FarmNode GetMasterNode()
        {
            // Returns null when there are no nodes or when no node's identifier matches the key.
            List<FarmNode> farmnodes = this._parentDataContext.Clustering.GetFarmNodes();
            FarmNode result = null;

            if (farmnodes.Count > 0)
            {
                //The manager key (that contains the info about the master) is stored in all the FarmNode's
                //We get this info from the first node in the list
                string encryptedManagerKey = farmnodes[0].ClusterManagerKey;
                string decryptedManagerKey;

                //Decrypt the key
                if (CAppSettings.IsEncrypted(encryptedManagerKey))
                {
                    // The stored key may be plain or encrypted; both forms are accepted.
                    decryptedManagerKey = Prirenor.Settings.CAppSettings.DecryptString(encryptedManagerKey);
                }
                else
                {
                    decryptedManagerKey = encryptedManagerKey;
                }

                // Split it the string with the manager key to obtain the FarmNode's node identifier 
                // that correspond to the master name
                string[] splitNodes = decryptedManagerKey.Split('|');

                // The master is the first '|'-separated segment, compared without regard to case.
                // For "NODEA|NODEB", the node "nodea" is the master.
                result = farmnodes.Find(delegate(FarmNode node) { return String.Compare(node.NodeIdentifier, splitNodes[0], true) == 0; });
            }

            return result;
        }
        #endregion

    }
}
