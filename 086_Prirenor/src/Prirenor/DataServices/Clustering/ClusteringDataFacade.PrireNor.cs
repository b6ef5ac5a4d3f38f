using System.Collections.Generic;
using System.Linq;
using PrireNor.DataServices.Catalog;
using Vision.Defs;
using Vision.Persistence;
using Vision.Persistence.Parameter;
using Vision.Settings;
using System;
using PrireNor.BusinessEntities.Clustering;

namespace PrireNor.DataServices.Clustering {
    /// <summary>
    /// Class that implements the functions to retrieve/save data for the FarmNode entities
    /// </summary>
    public sealed class ClusteringDataFacade : BaseDataFacade
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="persistenceManager">Persistence manager to use</param>       
        internal ClusteringDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
            
        }

        /// <summary>
        /// Gets all the FarmNode entities currently stored in the database
        /// </summary>
        /// <returns>List containing the FarmNode entities currently stored in the database</returns>
        public List<FarmNode> GetFarmNodes()
        {
            // An empty filter string makes the query return every stored FarmNode.
            return _persistenceManager.Query<FarmNode>(string.Empty);
        }

        /// <summary>
        /// Returns true if there is at least one farm node stored
        /// </summary>
        /// <returns></returns>
        public bool AreThereFarmNodes()
        {
            // The count comes back as an object, so it is converted before the comparison. The
            // method is true for one or more rows and false for zero.
            return Convert.ToInt32(_persistenceManager.Aggregate<FarmNode>(EAggregateFunction.Count, "idBaFarmNode", String.Empty)) > 0;
        }

        /// <summary>
        /// Gets a FarmNode that match with the giving NodeIdentifier
        /// </summary>
        /// <param name="nodeIdentifier">The key of de farmnode</param>
        /// <returns>A FarmNode</returns>
        public FarmNode GetFarmNode(string nodeIdentifier)
        {
            FarmNode result = null;
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@nodeIdentifier", EDataType.VarChar, 100, nodeIdentifier));

            List<FarmNode> farmNodes = _persistenceManager.Query<FarmNode>(
                "NodeIdentifier = @nodeIdentifier", parameters);

            // Zero matches leave the result null rather than throwing. Callers must handle a null
            // for an unknown identifier.
            if (farmNodes.Count == 1)
            {
                result = farmNodes[0];
            }
            else if (farmNodes.Count > 1)
            {
                // More than one row for the same identifier is treated as a data error and thrown
                // rather than resolved by picking one.
                throw new Exception(string.Format("There are multiple Farmnodes for NodeIdentifier {0}", nodeIdentifier));
            }

            return result;
        }

        /// <summary>
        /// Finds the master by the IsMasterNode flag rather than by the cluster key. Returns null
        /// when no node is flagged and throws when more than one is.
        /// </summary>
        public FarmNode GetMasterNodeOldSchema()
        {
            FarmNode result = null;
            List<VisionParameter> parameters = new List<VisionParameter>();
            parameters.Add(new VisionParameter("@isMasterNode", EDataType.Boolean, 1, true));

            List<FarmNode> farmNodes = _persistenceManager.Query<FarmNode>(
                "IsMasterNode = @isMasterNode", parameters);

            if (farmNodes.Count == 1)
            {
                result = farmNodes[0];
            }
            else if (farmNodes.Count > 1)
            {
                throw new Exception(string.Format("There are multiple Farmnodes master"));
            }

            return result;
        }

        /// <summary>
        /// Creates or updates a farm node
        /// </summary>
        /// <param name="farmNode"></param>
        public int CreateOrUpdateFarmNode(FarmNode farmNode)
        {
            // Whether the call inserts or updates is decided by the persistence manager, which
            // also supplies the returned int.
            return _persistenceManager.CreateOrUpdate(farmNode);
        }

        /// <summary>
        /// Deletes a farmnode
        /// </summary>
        /// <param name="farmNode"></param>
        public void DeleteFarmNode(FarmNode farmNode)
        {
            _persistenceManager.Delete(farmNode);
        }

        /// <summary>
        /// Finds the master from the ClusterManagerKey of the first node returned. The first
        /// element of the '|'-separated key is matched, ignoring case, against each NodeIdentifier.
        /// Returns null when there are no nodes or no node matches.
        /// </summary>
        public FarmNode GetMasterNode()
        {
            List<FarmNode> farmNodes = DataContext.Clustering.GetFarmNodes();

            FarmNode masterNode = null;
         
            if (farmNodes.Count > 0)
            {
                FarmNode farm = farmNodes[0];
                string keyManager = farm.ClusterManagerKey;
                string decrKey;

                // The key may be stored either encrypted or in plain text, so it is decrypted only
                // when CAppSettings recognises it as encrypted.
                if (CAppSettings.IsEncrypted(keyManager))
                    decrKey = CAppSettings.DecryptString(keyManager);
                else
                    decrKey = keyManager;

                // Split always returns at least one element, so splitNodes[0] exists even when the
                // key contains no '|'. For example, "NODEA|NODEB" gives "NODEA" as the master.
                string[] splitNodes = decrKey.Split('|');

                masterNode = farmNodes.Find(node => string.Compare(node.NodeIdentifier, splitNodes[0], true) == 0);
            }

            return masterNode;
        }

        #endregion Constructors
    }
}
