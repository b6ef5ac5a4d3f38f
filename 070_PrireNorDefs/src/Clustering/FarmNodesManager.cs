/*
 * Gives one process-wide instance that tells whether this server belongs to a configured farm of
 * nodes, and reads farm node records through DataContext.Clustering. The instance is created
 * lazily with double-checked locking on a shared lock object. The same lock guards a one-time
 * cached answer to whether any farm nodes exist. FarmNodesDefined combines that cached flag with
 * the default configuration check and a cloud setting. The node lookups are not cached and query
 * on every call.
 */
using System.Collections.Generic;
using Prirenor.BusinessEntities.Clustering;
using Prirenor.DA;
using Prirenor.DataServices;
using Prirenor.Settings;

namespace PrireNor.Defs.Clustering
{
    public class FarmNodesManager
    {
        #region Singleton

        static readonly object _lockObject = new object();
        /// <summary>
        /// Marked volatile so the first, unlocked null check reads the instance written by another
        /// thread under the lock.
        /// </summary>
        static volatile FarmNodesManager _manager;

        public static FarmNodesManager Manager
        {
            get
            {
                if (_manager == null)
                {
                    lock (_lockObject)
                    {
                        if (_manager == null)
                            _manager = new FarmNodesManager();
                    }
                }

                return _manager;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Whether or not the farm is configured.
        /// Some nodes configurations must be handled differently if the server is part of a farm
        /// </summary>
        public bool FarmNodesDefined
        {
            // && short-circuits left to right, so the farm node query in ExistsFarmNodes runs only
            // once a default configuration is defined. The cloud setting is read only when both
            // earlier checks pass.
            get { return CConfiguration.IsDefaultConfigurationDefined && ExistsFarmNodes && !IsRunningInCloud(); }
        }

        /// <summary>
        /// _isFarmNodesSet records that _existsFarmNodes holds a loaded answer. It is only ever set
        /// to true, so the answer stays fixed for the life of the instance.
        /// </summary>
        volatile bool _isFarmNodesSet;
        volatile bool _existsFarmNodes;

        /// <summary>
        /// Whether there are any configured farm nodes
        /// </summary>
        bool ExistsFarmNodes
        {
            get
            {
                if (!_isFarmNodesSet)
                {
                    lock (_lockObject)
                    {
                        if (!_isFarmNodesSet)
                        {
                            _existsFarmNodes = DataContext.Clustering.AreThereFarmNodes(); 
                            // Set only after _existsFarmNodes is stored, so a thread that sees the
                            // flag true without taking the lock also reads the loaded answer.
                            _isFarmNodesSet = true;
                        }
                    }
                }

                return _existsFarmNodes;
            }
        }
        #endregion

        #region Public methods

        public List<FarmNode> GetFarmNodes()
        {
            return DataContext.Clustering.GetFarmNodes();
        }

        public FarmNode GetMasterNode()
        {
            return DataContext.Clustering.GetMasterNode();
        }

        public FarmNode GetNode(string nodeIdentifier)
        {
            return DataContext.Clustering.GetFarmNode(nodeIdentifier);
        }

        #endregion

        #region Private methods

        private static bool IsRunningInCloud()
        {
            // Reads the EngineRunningInCloud setting, passing false as its default value.
            return CSettingsFactory.GetBoolean("EngineRunningInCloud", false);
        }

        #endregion
    }
}
