/*
 * Serves Blue Prism, Automation Anywhere and UiPath metadata (processes, queues, bots, their
 * instances and connections), plus Automation Anywhere tokens and service instances, from the
 * cache region "RPA". On a miss it loads from the metadata manager. Every getter builds a key from
 * a fixed prefix and a lowercased id and reads the cache. On a miss it takes one lock, reads
 * again, and only then hands a loader delegate to the cache's Get. All getters share that lock, so
 * a slow load for one key holds up misses on every other key of the same manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

using Prirenor.Commons.Clients.RPA.AAE;
using Prirenor.Commons.Clients.RPA.AAE.Model;

using Prirenor.Metadata;
using Prirenor.Metadata.RPA.BluePrism;
using BluePrismConnection = Prirenor.Metadata.RPA.BluePrism.BluePrismConnection;
using Prirenor.Metadata.RPA.UiPath;
using UiPathConnection = Prirenor.Metadata.RPA.UiPath.RpaConnection;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using PrireNor.Interop.Utils;
using Prirenor.Metadata.Interop.RPA.AutomationAnywhere;

using Prirenor.Commons.Clients.RPA.UiPath;
using Prirenor.Commons.Clients.RPA.UiPath.Model;
using System.ServiceModel;

namespace PrireNor.Interop.Rpa
{
    /// <summary>
    /// Keeps no data of its own: values live in the injected cache, so two managers over one cache
    /// see the same entries but do not share a lock.
    /// </summary>
    public class RPACacheManager
    {
        /// <summary>
        /// Cache behind every read and write here; all entries go in the "RPA" region.
        /// </summary>
        private readonly Prirenor.Metadata.Cache.ICacheManager _cacheManager;
        /// <summary>
        /// Source for every load on a miss; only GetById and GetByParentId with LoadType.FullLoad
        /// are used.
        /// </summary>
        private readonly Prirenor.Metadata.Interfaces.IMetadataManager _metadataManager;
        /// <summary>
        /// Supplies the web proxy passed to every AaeService built in GetInstanceAaeService.
        /// </summary>
        private readonly PrireNor.Interop.Utils.IProxyUtil _proxyUtil;

        /// <summary>
        /// One lock for every getter, token and version path; it is an instance field, not static,
        /// so it serializes loads only within this manager.
        /// </summary>
        private object _catalogLockingObject = new object();


        /// <summary>
        /// Stores the collaborators as given; none is checked, so a null one fails only when a
        /// getter first uses it.
        /// </summary>
        public RPACacheManager(
            ICacheManager cacheManager,
            IMetadataManager metadataManager,
            IProxyUtil proxyUtil
        )
        {
            _cacheManager = cacheManager;
            _metadataManager = metadataManager;
            _proxyUtil = proxyUtil;
        }

        /// <summary>
        /// Gets the blue prism process instances by task.
        /// </summary>
        public List<BluePrismProcessInstance> GetBluePrismProcessInstancesByTask(Guid taskGuid)
        {
            // With the prefix below the key reads "RPA_PROC_INSTANCE_TASK_BP_<guid>"; the "_BP_",
            // "_AAQ_", "_AAB_" and "_UIP_" infixes keep the four per-task lists apart for the same
            // task guid.
            string key = "_BP_" + taskGuid.ToString().ToLower();
            // Fast path without the lock: a hit returns at once.
            var result = _cacheManager.GetData<List<BluePrismProcessInstance>>("RPA", "RPA_PROC_INSTANCE_TASK" + key);
            if (result == null)
            {
                lock (_catalogLockingObject)
                {
                    // Read again under the lock, because another thread may have loaded this key
                    // while this one waited; without it the loader would run once for each waiting
                    // thread.
                    result = _cacheManager.GetData<List<BluePrismProcessInstance>>("RPA", "RPA_PROC_INSTANCE_TASK" + key);
                    if (result == null)
                    {
                        // The loader fetches every instance whose parent is the task; if Get
                        // yields null, a new empty list is returned instead, so this method never
                        // returns null.
                        result = _cacheManager.Get<List<BluePrismProcessInstance>>("RPA", "RPA_PROC_INSTANCE_TASK" + key, () => _metadataManager.GetByParentId<BluePrismProcessInstance>(taskGuid, LoadType.FullLoad)) ?? new List<BluePrismProcessInstance>();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the blue prism process instance.
        /// </summary>
        public BluePrismProcessInstance GetBluePrismProcessInstance(Guid rpaInstanceId)
        {
            // Single-item keys are "_" plus the lowercased id, e.g. "RPA_PROC_INSTANCE_<guid>".
            string key = "_" + rpaInstanceId.ToString().ToLower();
            // A null here, whether the entry is absent or holds null, sends the call down the
            // locked path again on every call.
            var result = _cacheManager.GetData<BluePrismProcessInstance>("RPA", "RPA_PROC_INSTANCE" + key);
            if (result == null)
            {
                lock (_catalogLockingObject)
                {
                    result = _cacheManager.GetData<BluePrismProcessInstance>("RPA", "RPA_PROC_INSTANCE" + key);
                    // Loads by id with a full load; an unknown id leaves null as the result.
                    if (result == null)
                        result = _cacheManager.Get<BluePrismProcessInstance>("RPA", "RPA_PROC_INSTANCE" + key, () => _metadataManager.GetById<BluePrismProcessInstance>(rpaInstanceId, LoadType.FullLoad)) ?? null;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the blue prim process.
        /// </summary>
        public BluePrismProcess GetBluePrismProcess(Guid rpaProcessId)
        {
            // Same double-checked lookup as the instance getter, keyed "RPA_PROCESS_<guid>".
            string key = "_" + rpaProcessId.ToString().ToLower();
            var result = _cacheManager.GetData<BluePrismProcess>("RPA", "RPA_PROCESS" + key);
            if (result == null)
            {
                lock (_catalogLockingObject)
                {
                    result = _cacheManager.GetData<BluePrismProcess>("RPA", "RPA_PROCESS" + key);
                    // Loader runs only when the entry is still missing after the locked re-read.
                    if (result == null)
                        result = _cacheManager.Get<BluePrismProcess>("RPA", "RPA_PROCESS" + key, () => _metadataManager.GetById<BluePrismProcess>(rpaProcessId, LoadType.FullLoad)) ?? null;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the blue prism connection.
        /// </summary>
        public BluePrismConnection GetBluePrismConnection(Guid rpaConnectionId)
        {
            // Connections use the "RPA_CONN_<guid>" key form.
            string key = "_" + rpaConnectionId.ToString().ToLower();
            var result = _cacheManager.GetData<BluePrismConnection>("RPA", "RPA_CONN" + key);
            if (result == null)
            {
                lock (_catalogLockingObject)
                {
                    result = _cacheManager.GetData<BluePrismConnection>("RPA", "RPA_CONN" + key);
                    // A missing connection record yields null to the caller.
                    if (result == null)
                        result = _cacheManager.Get<BluePrismConnection>("RPA", "RPA_CONN" + key, () => _metadataManager.GetById<BluePrismConnection>(rpaConnectionId, LoadType.FullLoad)) ?? null;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the automation anywhere queue instances by task.
        /// </summary>
        public List<AutomationAnywhereQueueInstance> GetAutomationAnywhereQueueInstancesByTask(Guid taskGuid)
        {
            // "_AAQ_" separates per-task queue-instance lists from the other per-task lists under
            // the same prefix.
            string key = "_AAQ_" + taskGuid.ToString().ToLower();
            var result = _cacheManager.GetData<List<AutomationAnywhereQueueInstance>>("RPA", "RPA_PROC_INSTANCE_TASK" + key);
            if (result == null)
            {
                lock (_catalogLockingObject)
                {
                    result = _cacheManager.GetData<List<AutomationAnywhereQueueInstance>>("RPA", "RPA_PROC_INSTANCE_TASK" + key);
                    if (result == null)
                    {
                        // Null from Get becomes an empty list, so callers can iterate without a
                        // null check.
                        result = _cacheManager.Get<List<AutomationAnywhereQueueInstance>>(
                            "RPA", "RPA_PROC_INSTANCE_TASK" + key,
                            () => _metadataManager.GetByParentId<AutomationAnywhereQueueInstance>(taskGuid, LoadType.FullLoad)
                            ) ?? new List<AutomationAnywhereQueueInstance>();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the automation anywhere bot instances by task.
        /// </summary>
        public List<AutomationAnywhereBotInstance> GetAutomationAnywhereBotInstancesByTask(Guid taskGuid)
        {
            // "_AAB_" separates per-task bot-instance lists from the queue-instance list of the
            // same task.
            string key = "_AAB_" + taskGuid.ToString().ToLower();
            var result = _cacheManager.GetData<List<AutomationAnywhereBotInstance>>("RPA", "RPA_PROC_INSTANCE_TASK" + key);
            if (result == null)
            {
                lock (_catalogLockingObject)
                {
                    result = _cacheManager.GetData<List<AutomationAnywhereBotInstance>>("RPA", "RPA_PROC_INSTANCE_TASK" + key);
                    if (result == null)
                    {
                        // As with queue instances, a null load result becomes an empty list.
                        result = _cacheManager.Get<List<AutomationAnywhereBotInstance>>(
                            "RPA", "RPA_PROC_INSTANCE_TASK" + key,
                            () => _metadataManager.GetByParentId<AutomationAnywhereBotInstance>(taskGuid, LoadType.FullLoad)
                            ) ?? new List<AutomationAnywhereBotInstance>();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the automation anywhere queue instance.
        /// </summary>
        public AutomationAnywhereQueueInstance GetAutomationAnywhereQueueInstance(Guid rpaInstanceId)
        {
            // Same "RPA_PROC_INSTANCE_" plus lowercased id key form as the Blue Prism and UiPath
            // instance getters.
            string key = "_" + rpaInstanceId.ToString().ToLower();
            var result = _cacheManager.GetData<AutomationAnywhereQueueInstance>("RPA", "RPA_PROC_INSTANCE" + key);
            if (result == null)
            {
                lock (_catalogLockingObject)
                {
                    result = _cacheManager.GetData<AutomationAnywhereQueueInstance>("RPA", "RPA_PROC_INSTANCE" + key);
                    if (result == null)
                        result = _cacheManager.Get<AutomationAnywhereQueueInstance>(
                            "RPA", "RPA_PROC_INSTANCE" + key,
                            () => _metadataManager.GetById<AutomationAnywhereQueueInstance>(rpaInstanceId, LoadType.FullLoad)
                        ) ?? null;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the automation anywhere bot instance.
        /// </summary>
        public AutomationAnywhereBotInstance GetAutomationAnywhereBotInstance(Guid rpaInstanceId)
        {
            // Bot instances use the same key form as queue instances, the id being the only
            // varying part.
            string key = "_" + rpaInstanceId.ToString().ToLower();
            var result = _cacheManager.GetData<AutomationAnywhereBotInstance>("RPA", "RPA_PROC_INSTANCE" + key);
            if (result == null)
            {
                lock (_catalogLockingObject)
                {
                    result = _cacheManager.GetData<AutomationAnywhereBotInstance>("RPA", "RPA_PROC_INSTANCE" + key);
                    if (result == null)
                        result = _cacheManager.Get<AutomationAnywhereBotInstance>(
                            "RPA", "RPA_PROC_INSTANCE" + key,
                            () => _metadataManager.GetById<AutomationAnywhereBotInstance>(rpaInstanceId, LoadType.FullLoad)
                        ) ?? null;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the automation anywhere queue.
        /// </summary>
        public AutomationAnywhereQueue GetAutomationAnywhereQueue(Guid rpaQueueId)
        {
            // Queues are cached under the "RPA_PROCESS" prefix, as processes and bots are.
            string key = "_" + rpaQueueId.ToString().ToLower();
            var result = _cacheManager.GetData<AutomationAnywhereQueue>("RPA", "RPA_PROCESS" + key);
            if (result == null)
            {
                lock (_catalogLockingObject)
                {
                    result = _cacheManager.GetData<AutomationAnywhereQueue>("RPA", "RPA_PROCESS" + key);
                    if (result == null)
                        result = _cacheManager.Get<AutomationAnywhereQueue>(
                            "RPA", "RPA_PROCESS" + key,
                            () => _metadataManager.GetById<AutomationAnywhereQueue>(rpaQueueId, LoadType.FullLoad)
                        ) ?? null;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the automation anywhere bot.
        /// </summary>
        public AutomationAnywhereBot GetAutomationAnywhereBot(Guid rpaBotId)
        {
            // Bots use the "RPA_PROCESS_<guid>" key form.
            string key = "_" + rpaBotId.ToString().ToLower();
            var result = _cacheManager.GetData<AutomationAnywhereBot>("RPA", "RPA_PROCESS" + key);
            if (result == null)
            {
                lock (_catalogLockingObject)
                {
                    result = _cacheManager.GetData<AutomationAnywhereBot>("RPA", "RPA_PROCESS" + key);
                    if (result == null)
                        result = _cacheManager.Get<AutomationAnywhereBot>(
                            "RPA", "RPA_PROCESS" + key,
                            () => _metadataManager.GetById<AutomationAnywhereBot>(rpaBotId, LoadType.FullLoad)
                        ) ?? null;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the automation anywhere connection.
        /// </summary>
        public AutomationAnywhereConnection GetAutomationAnywhereConnection(Guid automationAnywhereConnectionId)
        {
            // Connection key "RPA_CONN_<guid>", looked up with the same double check.
            string key = "_" + automationAnywhereConnectionId.ToString().ToLower();
            var result = _cacheManager.GetData<AutomationAnywhereConnection>("RPA", "RPA_CONN" + key);
            if (result == null)
            {
                lock (_catalogLockingObject)
                {
                    result = _cacheManager.GetData<AutomationAnywhereConnection>("RPA", "RPA_CONN" + key);
                    if (result == null)
                        result = _cacheManager.Get<AutomationAnywhereConnection>("RPA", "RPA_CONN" + key, () => _metadataManager.GetById<AutomationAnywhereConnection>(automationAnywhereConnectionId, LoadType.FullLoad)) ?? null;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the cached control room token, authenticating when none is cached.
        /// </summary>
        public string GetToken(AaeService rpaService, ControlRoom controlRoomCredentials, bool removeCache = false, string inputToken = null)
        {
            // BaseAddress "Host" and Username "Bot" give "RPA_TOKEN_host_bot", so each
            // control-room account has its own entry; both values must be non-null for ToLower to
            // succeed.
            var tokenkey = string.Format("{0}_{1}_{2}", "RPA_TOKEN", controlRoomCredentials.BaseAddress.ToLower(), controlRoomCredentials.Username.ToLower());
            if (removeCache)
            {
                // Dropping the entry first forces the miss path below, so the value then comes
                // from inputToken or a fresh authentication.
                _cacheManager.Remove("RPA", tokenkey);
            }
            var result = _cacheManager.GetData<string>("RPA", tokenkey);
            // An empty string counts as missing here, unlike the object getters, which test only
            // for null.
            if (string.IsNullOrEmpty(result))
            {
                lock (_catalogLockingObject)
                {
                    result = _cacheManager.GetData<string>("RPA", tokenkey);
                    if (string.IsNullOrEmpty(result))
                        result = _cacheManager.Get<string>("RPA", tokenkey, () => inputToken ?? rpaService.Authenticate(controlRoomCredentials) ?? null);
                }
            }
            return result;
        }
        /// <summary>
        /// Gets the AaeService instance for the cached control room version; when no version is cached the latest one is resolved and cached.
        /// </summary>
        public AaeService GetInstanceAaeService(ControlRoom controlRoomCredentials, bool removeCache = false)
        {
            AaeService rpaService = null;
            // Version key uses the same account parts as the token key, e.g.
            // "RPA_AA_VERSION_host_bot".
            var versionkey = string.Format("{0}_{1}_{2}", "RPA_AA_VERSION", controlRoomCredentials.BaseAddress.ToLower(), controlRoomCredentials.Username.ToLower());
            if (removeCache)
            {
                _cacheManager.Remove("RPA", versionkey);
            }
            
            var result = _cacheManager.GetData<string>("RPA", versionkey);
            // The proxy is fetched on every call, hit or miss, and handed to whichever service is
            // built below.
            var proxyAaeServer = _proxyUtil.GetWebProxy();
            if (string.IsNullOrEmpty(result))
            {
                lock (_catalogLockingObject)
                {
                    result = _cacheManager.GetData<string>("RPA", versionkey);
                    if (string.IsNullOrEmpty(result))
                    {
                        // No cached version, so null is passed for it and the version is read from
                        // the created service afterwards.
                        rpaService = AutomationFactory.GetInstance(controlRoomCredentials, null, proxyAaeServer);
                        // removeCache true plus rpaService.Token replaces any cached token for
                        // this account with the one the new service holds; the returned token is
                        // ignored. The nested lock inside GetToken does not deadlock, because the
                        // owning thread may re-enter a C# lock.
                        GetToken(rpaService, controlRoomCredentials, true, rpaService.Token);
                        // Caching Version lets later calls take the fast path and pass it to the
                        // factory.
                        result = _cacheManager.Get<string>("RPA", versionkey, () => rpaService.Version ?? null);
                    }
                    else
                    {
                        // Another thread cached the version while this one waited, so the service
                        // is built with it and no token is replaced.
                        rpaService = AutomationFactory.GetInstance(controlRoomCredentials, result, proxyAaeServer);
                    }
                }
            }
            else
            {
                // Fast path: with a cached version the service is built directly and the cached
                // token is left as is.
                rpaService = AutomationFactory.GetInstance(controlRoomCredentials, result, proxyAaeServer);
            }
            return rpaService;

        }

        /// <summary>
        /// Gets the UIPath process instances by task.
        /// </summary>
        public List<RpaUiPathProcessInstance> GetUIPathProcessInstancesByTask(Guid taskGuid)
        {
            // "_UIP_" keeps UiPath per-task lists apart from the Blue Prism and Automation
            // Anywhere lists for the same task.
            string key = "_UIP_" + taskGuid.ToString().ToLower();
            var result = _cacheManager.GetData<List<RpaUiPathProcessInstance>>("RPA", "RPA_PROC_INSTANCE_TASK" + key);
            if (result == null)
            {
                lock (_catalogLockingObject)
                {
                    result = _cacheManager.GetData<List<RpaUiPathProcessInstance>>("RPA", "RPA_PROC_INSTANCE_TASK" + key);
                    if (result == null)
                    {
                        // A null from Get becomes an empty list, as in the other per-task getters.
                        result = _cacheManager.Get<List<RpaUiPathProcessInstance>>("RPA", "RPA_PROC_INSTANCE_TASK" + key, () => _metadataManager.GetByParentId<RpaUiPathProcessInstance>(taskGuid, LoadType.FullLoad)) ?? new List<RpaUiPathProcessInstance>();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the UIPath process instance.
        /// </summary>
        public RpaUiPathProcessInstance GetUiPathProcessInstance(Guid rpaInstanceId)
        {
            // Same instance key form as the other platforms' instance getters.
            string key = "_" + rpaInstanceId.ToString().ToLower();
            var result = _cacheManager.GetData<RpaUiPathProcessInstance>("RPA", "RPA_PROC_INSTANCE" + key);
            if (result == null)
            {
                lock (_catalogLockingObject)
                {
                    result = _cacheManager.GetData<RpaUiPathProcessInstance>("RPA", "RPA_PROC_INSTANCE" + key);
                    if (result == null)
                        result = _cacheManager.Get<RpaUiPathProcessInstance>("RPA", "RPA_PROC_INSTANCE" + key, () => _metadataManager.GetById<RpaUiPathProcessInstance>(rpaInstanceId, LoadType.FullLoad)) ?? null;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the UI path process.
        /// </summary>
        public RpaUiPathProcess GetUiPathProcess(Guid rpaProcessId)
        {
            // UiPath processes share the "RPA_PROCESS" prefix.
            string key = "_" + rpaProcessId.ToString().ToLower();
            var result = _cacheManager.GetData<RpaUiPathProcess>("RPA", "RPA_PROCESS" + key);
            if (result == null)
            {
                lock (_catalogLockingObject)
                {
                    result = _cacheManager.GetData<RpaUiPathProcess>("RPA", "RPA_PROCESS" + key);
                    if (result == null)
                        result = _cacheManager.Get<RpaUiPathProcess>("RPA", "RPA_PROCESS" + key, () => _metadataManager.GetById<RpaUiPathProcess>(rpaProcessId, LoadType.FullLoad)) ?? null;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the UI path connection.
        /// </summary>
        public UiPathConnection GetUiPathConnection(Guid rpaConnectionId)
        {
            // Connection key "RPA_CONN_<guid>"; UiPathConnection is the alias for the UiPath
            // RpaConnection type.
            string key = "_" + rpaConnectionId.ToString().ToLower();
            var result = _cacheManager.GetData<UiPathConnection>("RPA", "RPA_CONN" + key);
            if (result == null)
            {
                lock (_catalogLockingObject)
                {
                    result = _cacheManager.GetData<UiPathConnection>("RPA", "RPA_CONN" + key);
                    if (result == null)
                        result = _cacheManager.Get<UiPathConnection>("RPA", "RPA_CONN" + key, () => _metadataManager.GetById<UiPathConnection>(rpaConnectionId, LoadType.FullLoad)) ?? null;
                }
            }
            return result;
        }
    }
}
