/*
 * Serves the REST smart inbox operations: it creates, updates, deletes, lists and shares saved
 * inbox definitions, and turns their stored columns and filters into SmartInboxColumn and
 * FilterParameter objects for case queries. A user's personal inboxes are one JSON array stored in
 * the binary data catalog under the user's guid with the SmartInbox_User setting. Each default
 * inbox is its own JSON object stored under the inbox guid with the SmartInbox_Default setting.
 * Both kinds are cached in the "SMART_INBOX" region of the global cache for 30 minutes. Every
 * write serializes the whole definition back through BinaryDataCatalogDA and then removes the
 * matching cache keys, so the next read reloads from the catalog. Lookups by id try the personal
 * array first and fall back to default inboxes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using Prirenor.BlobStorage;
using Prirenor.BusinessEntities.Entities;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Entities;
using Prirenor.Metadata;
using Prirenor.Metadata.BusinessRules.Vocabularies;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Organization;
using Prirenor.Metadata.Workportal.CustomColumns;
using Prirenor.Organization;
using Prirenor.UtilCommon;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.Authorization;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.EntityManager.Entities;
using PrireNor.Defs.Mail;
using PrireNor.Defs.SmartInbox;
using PrireNor.Defs.WFES;
using PrireNor.EntityManager;
using PrireNor.EntityManager.EntityFacade;
using PrireNor.Organization;
using PrireNor.Organization.DA;
using PrireNor.Organization.DataCatalog;
using PrireNor.PAL.Util;
using PrireNor.Render.CaseList;
using PrireNor.Rules.BusinessPolicies;
using PrireNor.Web.Interfaces.PAL;
using PrireNor.Web.Interfaces.PAL.Model;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.WFES;
using PrireNor.WFES.Messaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IResourceCatalog = PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog;
using ParameterMetadata = PrireNor.Defs.SmartInbox.ParameterMetadata;
using PrireNor.WFES.Query.Facade;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.MD.BusinessEntities.Security;

namespace PrireNor.Web.Services.Rest.SmartInboxHandler
{
    /// <summary>
    /// Registered as the default implementation with a lifetime-scoped instance, so the injected
    /// fields belong to one scope while the two lock objects below are static and shared by every
    /// instance.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class SmartInboxHandlerFacade : ISmartInboxHandlerFacade
    {
        /// <summary>
        /// Serializes the read, check and append in CreateUserSmartInbox across all instances and
        /// users; UpdateSmartInbox and DeleteSmartInbox lock the loaded JArray instance instead.
        /// </summary>
        private static readonly object _lockObject = new object();
        /// <summary>
        /// Guards the writes of default inboxes and the rebuild of the cached guid list in
        /// GetAllDefaultSmartInboxData, so a write and a full reload cannot run at the same time.
        /// </summary>
        private static readonly object _lockAdminSmartInbox = new object();
        private readonly IDataCatalogManager _dataCatalogManager;
        private readonly IStakeHoldeManager _stakeHoldeManager;
        private readonly ICustomColumnFacade _customColumnFacade;
        private readonly IAuthenticationService _authenticationService;
        private readonly IWebAppPolicyManager _webAppPolicyManager;
        private readonly IMetadataManager _metadataManager;
        /// <summary>
        /// Sends the share notice in ShareSmartInbox to the collected user ids.
        /// </summary>
        private readonly IMailService _mailService;
        private readonly ISystemMessagesService _systemMessagesService;
        private readonly IUserManagerFactory _userManagerFactory;
        private readonly IEntityMDFacade _entityMdFacade;
        /// <summary>
        /// Checks access to the WORKPORTAL_DESIGNER_MANAGER page, which gates every create, update
        /// and delete of default inboxes.
        /// </summary>
        private readonly IBLAuthorization _authService;
        private readonly IUserGroupManager _userGroupManager;
        /// <summary>
        /// Supplies process definitions and the per-process user task tables read by the task
        /// picker methods.
        /// </summary>
        private readonly IProcessDefinitionServices _processDefinitionServices;
        /// <summary>
        /// Resolves an attribute from a context entity guid and an xpath; used both for column
        /// types and for filter metadata.
        /// </summary>
        private readonly IBACEntityManagerUtilServices _BACEntityManagerUtilServices;

        /// <summary>
        /// Upper bound on personal inboxes per user: CreateUserSmartInbox refuses a new one when
        /// the array already holds exactly this many, so a user with 20 saved inboxes gets
        /// "exceededLimit" for the 21st.
        /// </summary>
        private const int SMARTINBOX_LIMIT = 20;

        public SmartInboxHandlerFacade(IDataCatalogManager dataCatalogManager,
                                       IStakeHoldeManager stakeHoldeManager,
                                       ICustomColumnFacade customColumnFacade,
                                       IAuthenticationService authenticationService,
                                       IWebAppPolicyManager webAppPolicyManager,
                                       IMetadataManager metadataManager,
                                       IMailService mailService,
                                       ISystemMessagesService systemMessagesService,
                                       IUserManagerFactory userManagerFactory,
                                       IEntityMDFacade entityMdFacade,
                                       IBLAuthorization authService,
                                       IUserGroupManager userGroupManager,
                                       IProcessDefinitionServices processDefinitionServices,
                                       IBACEntityManagerUtilServices BACEntityManagerUtilServices)
        {
            _dataCatalogManager = dataCatalogManager;
            _stakeHoldeManager = stakeHoldeManager;
            _customColumnFacade = customColumnFacade;
            _authenticationService = authenticationService;
            _webAppPolicyManager = webAppPolicyManager;
            _metadataManager = metadataManager;
            _mailService = mailService;
            _systemMessagesService = systemMessagesService;
            _userManagerFactory = userManagerFactory;
            _entityMdFacade = entityMdFacade;
            _authService = authService;
            _userGroupManager = userGroupManager;
            _processDefinitionServices = processDefinitionServices;
            _BACEntityManagerUtilServices = BACEntityManagerUtilServices;
        }

        /// <summary>
        /// Appends a new personal inbox to the caller's array. Returns false only when an inbox
        /// with the same id exists; in every other handled case it returns true, with error empty
        /// after saving, "existingName" when another inbox has the same name, or "exceededLimit" at
        /// the limit, and in those error cases nothing is stored. The id property must parse as a
        /// Guid, otherwise Guid.Parse throws before the lock is taken.
        /// </summary>
        public bool CreateUserSmartInbox(JObject newContent, out string error)
        {
            error = string.Empty;
            var credential = _authenticationService.LoadCredential();
            var userId = credential.GuidUser;
            var smartInboxId = Guid.Parse(newContent.Value<string>("id"));
            lock (_lockObject)
            {
                try
                {
                    // When the user has no stored catalog text GetUserSmartInboxData returns null
                    // and a new array is used, so the first inbox skips all checks below.
                    var userSmartInboxData = GetUserSmartInboxData(userId) ?? new JArray();

                    if (userSmartInboxData.Length() > 0)
                    {
                        if (userSmartInboxData.Exists(obj => Guid.Parse(obj.Value<string>("id")) == smartInboxId))
                        {
                            return false;
                        }

                        // Name comparison is exact and case-sensitive, so "Open" and "open" can
                        // both be saved.
                        if (userSmartInboxData.Length() > 0 && userSmartInboxData.Exists(obj => obj.Value<string>("name") == newContent.Value<string>("name")))
                        {
                            error = "existingName";
                            return true;
                        }

                        // Uses equality against the limit; with 20 entries the call returns here
                        // before anything is appended or written.
                        if (userSmartInboxData.Length() == SMARTINBOX_LIMIT)
                        {
                            error = "exceededLimit";
                            return true;
                        }
                    }

                    // The whole array, including the new entry, is serialized and merged under the
                    // user's guid; the user's cache key is then removed so the next read parses
                    // the stored text again.
                    userSmartInboxData.Add(newContent);
                    var dataAccess = new BinaryDataCatalogDA();
                    dataAccess.MergeUserDataCatalog(userId, EDataCatalogSetting.SmartInbox_User.ToString(), JsonConvert.SerializeObject(userSmartInboxData));
                    CCacheManager.GlobalCache.Remove("SMART_INBOX", string.Format("{0}", userId));
                    return true;
                }
                catch (Exception exception)
                {
                    // On any failure the user's cache key is dropped as well, so the next read
                    // reloads from the catalog instead of an array that may already hold the
                    // unsaved entry; the exception is then rethrown.
                    CCacheManager.GlobalCache.Remove("SMART_INBOX", string.Format("{0}", userId));
                    throw exception;
                }
            }
        }

        /// <summary>
        /// Stores a new default inbox; only callers with WORKPORTAL_DESIGNER_MANAGER access get
        /// past the check, others receive an ApplicationException. Returns false when a default
        /// inbox with that id already exists, true with "existingName" when any default inbox
        /// already uses the name, and true with an empty error after saving.
        /// </summary>
        public bool CreateDefaultSmartInbox(JObject newContent, out string error)
        {
            error = string.Empty;
            var credential = _authenticationService.LoadCredential();
            if (_authService.HasAccessToPage(credential, AuthorizationPages.WORKPORTAL_DESIGNER_MANAGER))
            {
                var smartInboxId = Guid.Parse(newContent.Value<string>("id"));
                // The id and name checks run before _lockAdminSmartInbox is taken; only the
                // catalog write and cache removal happen under the lock.
                var savedSmartInbox = GetDefaultSmartInboxData(smartInboxId);
                if (savedSmartInbox != null)
                {
                    return false;
                }

                var savedSmartInboxes = GetAllDefaultSmartInboxData();
                if (savedSmartInboxes.Exists(obj => obj.Value<string>("name") == newContent.Value<string>("name")))
                {
                    error = "existingName";
                    return true;
                }

                lock (_lockAdminSmartInbox)
                {
                    var dataAccess = new BinaryDataCatalogDA();
                    // Each default inbox is one catalog row keyed by its own guid. Removing both
                    // the per-inbox key and the cached guid list makes the next
                    // GetAllDefaultSmartInboxData reload every row, so the new id appears in
                    // listings.
                    dataAccess.MergeUserDataCatalog(smartInboxId, EDataCatalogSetting.SmartInbox_Default.ToString(), JsonConvert.SerializeObject(newContent));
                    CCacheManager.GlobalCache.Remove("SMART_INBOX", smartInboxId.ToString());
                    CCacheManager.GlobalCache.Remove("SMART_INBOX", EDataCatalogSetting.SmartInbox_Default.ToString());
                }

                return true;
            }
            throw new ApplicationException("The current user doesn't have access to delete the SmartInbox.");
        }

        /// <summary>
        /// Replaces or patches a saved inbox. The ownerType property of newContent chooses the
        /// store: "default" goes to UpdateDefaultSmartInbox, "user" updates the caller's own array,
        /// and a missing or other value throws. Returns false when the caller has no personal inbox
        /// with that id.
        /// </summary>
        public bool UpdateSmartInbox(Guid smartInboxId, JObject newContent, bool isPartial = false)
        {
            if (newContent["ownerType"] == null ||
                (newContent.Value<string>("ownerType") != OWNERTYPE.user.ToString()
                 && newContent.Value<string>("ownerType") != OWNERTYPE.@default.ToString()))
            {
                throw new ApplicationException("The smartInbox metadata has an invalid value for the 'ownerType' property.");
            }

            if (newContent.Value<string>("ownerType") == OWNERTYPE.@default.ToString())
            {
                return UpdateDefaultSmartInbox(smartInboxId, newContent, isPartial);
            }

            JArray userSmartInboxData = null;
            var credential = _authenticationService.LoadCredential();
            var userId = credential.GuidUser;

            userSmartInboxData = GetUserSmartInboxData(userId);

            if (userSmartInboxData == null || !userSmartInboxData.Any(obj => Guid.Parse(obj.Value<string>("id")) == smartInboxId))
            {
                return false;
            }

            // Locks on the array instance itself. The saved entry is removed and appended again,
            // so an updated inbox always moves to the end of the stored array.
            lock (userSmartInboxData)
            {
                var savedJob = (JObject)userSmartInboxData.Where(obj => Guid.Parse(obj.Value<string>("id")) == smartInboxId).FirstOrDefault();
                userSmartInboxData.Remove(savedJob);
                // A partial update copies each top-level property of newContent onto the saved
                // object, overwriting those it names and keeping the rest; e.g. saved {id, name
                // "A", pinned false} patched with {pinned true, ownerType "user"} keeps name "A".
                // A full update stores newContent exactly as sent.
                if (isPartial)
                {
                    foreach (var newProperty in newContent.Properties())
                    {
                        savedJob[newProperty.Name] = newProperty.Value;
                    }
                    userSmartInboxData.Add(savedJob);
                }
                else
                {
                    userSmartInboxData.Add(newContent);
                }
                var dataAccess = new BinaryDataCatalogDA();
                // The whole array is rewritten under the user's guid, and the user's cache key is
                // removed so readers reload the new text.
                dataAccess.MergeUserDataCatalog(userId, EDataCatalogSetting.SmartInbox_User.ToString(), JsonConvert.SerializeObject(userSmartInboxData));
                CCacheManager.GlobalCache.Remove("SMART_INBOX", string.Format("{0}", userId));
                return true;
            }
        }

        /// <summary>
        /// Deletes an inbox by id, first among the caller's personal inboxes and otherwise among
        /// default inboxes. For a default inbox the caller needs WORKPORTAL_DESIGNER_MANAGER
        /// access: with it the method returns false when no such default exists and true after
        /// deleting. With no personal match and no such access it throws ApplicationException.
        /// </summary>
        public bool DeleteSmartInbox(Guid smartInboxId)
        {
            bool deleteResult = true;
            var dataAccess = new BinaryDataCatalogDA();
            var credential = _authenticationService.LoadCredential();
            var userId = credential.GuidUser;

            var userSmartInboxData = GetUserSmartInboxData(userId);

            // Personal inboxes are searched first, so when a personal and a default inbox share an
            // id only the personal one is removed.
            if (userSmartInboxData == null || !userSmartInboxData.Any(obj => Guid.Parse(obj.Value<string>("id")) == smartInboxId))
            {
                if (_authService.HasAccessToPage(credential, AuthorizationPages.WORKPORTAL_DESIGNER_MANAGER))
                {
                    if (GetDefaultSmartInboxData(smartInboxId) == null)
                    {
                        return false;
                    }

                    lock (_lockAdminSmartInbox)
                    {
                        // Deletes the inbox's own catalog row, then clears its cache key and the
                        // cached guid list so listings reload without it.
                        dataAccess.DeleteUserDataCatalog(smartInboxId, EDataCatalogSetting.SmartInbox_Default.ToString());
                        CCacheManager.GlobalCache.Remove("SMART_INBOX", smartInboxId.ToString());
                        CCacheManager.GlobalCache.Remove("SMART_INBOX", EDataCatalogSetting.SmartInbox_Default.ToString());
                    }
                    return true;
                }
                // Reaching this point means no personal match and no designer access; deleteResult
                // false skips the block below and leads to the exception at the end.
                deleteResult = false;
            }

            if (deleteResult)
            {
                // Here the array is non-null and holds the id, because the null or missing case
                // either returned earlier or set deleteResult to false.
                lock (userSmartInboxData)
                {
                    try
                    {
                        var smartInbox = userSmartInboxData.Where(obj => Guid.Parse(obj.Value<string>("id")) == smartInboxId).FirstOrDefault();
                        userSmartInboxData.Remove(smartInbox);
                        // The remaining array is rewritten in full; deleting the last inbox stores
                        // "[]" rather than removing the row.
                        dataAccess.MergeUserDataCatalog(userId, EDataCatalogSetting.SmartInbox_User.ToString(), JsonConvert.SerializeObject(userSmartInboxData));
                        CCacheManager.GlobalCache.Remove("SMART_INBOX", string.Format("{0}", userId));
                        return true;
                    }
                    finally
                    {
                        dataAccess.Dispose();
                    }
                }
            }

            throw new ApplicationException("The current user doesn't have access to delete the SmartInbox.");
        }

        /// <summary>
        /// Builds the caller's visible inbox list: all personal inboxes, plus each default inbox
        /// whose access list names one of the caller's user groups, enabled associated stakeholder
        /// entities or roles. Items are anonymous objects with id, name, order, pinned,
        /// resultsPerPage and ownerType.
        /// </summary>
        public List<object> GetAllSmartInbox()
        {
            var listSmartInbox = new List<dynamic>();
            var listUsrOrgObjs = new List<Guid>();
            var credential = _authenticationService.LoadCredential();

            AddUserSmartInboxData(credential.GuidUser, listSmartInbox);
            var listUserGroups = GetGroupsByUser(credential.UserId);
            listUsrOrgObjs.AddRange(listUserGroups);

            var listStakeholders = _stakeHoldeManager.GetEnabledStakeHolderAssociatedUser(credential.UserId);
            listUsrOrgObjs.AddRange(listStakeholders.Select(obj => obj.GuidEntity).ToList());

            // The credential is cast to CCredential to read its roles; another credential type
            // would raise InvalidCastException.
            var listRoles = ((CCredential)credential).Roles;
            listUsrOrgObjs.AddRange(listRoles.Cast<CRole>().Select(obj => obj.GuidRole).ToList());

            AddDefaultSmartInboxData(listUsrOrgObjs, listSmartInbox);

            // Personal and default items are merged into one list sorted by name, so ownerType is
            // the only field that tells the two kinds apart.
            return listSmartInbox.OrderBy(item => item.name).ToList();
        }

        /// <summary>
        /// Lists every default inbox for the designer view with its id, display name and resolved
        /// access entries, the entries sorted by type then display name and the inboxes by display
        /// name. Each stored inbox needs an access array, because GetAccessDefinition iterates it
        /// directly.
        /// </summary>
        public List<object> GetDefaultSmartInbox()
        {
            var defaultSmartInbox = new List<dynamic>();
            var smartInboxCollection = GetAllDefaultSmartInboxData();

            foreach (JObject smartInbox in smartInboxCollection)
            {
                defaultSmartInbox.Add(new
                {
                    id = smartInbox.Value<string>("id"),
                    displayName = smartInbox.Value<string>("name"),
                    data = GetAccessDefinition(smartInbox.Value<JArray>("access")).OrderBy(item => item.type).ThenBy(item => item.displayName).ToList()
                });
            }

            return defaultSmartInbox.OrderBy(item => item.displayName).ToList();
        }

        /// <summary>
        /// Returns the profiles that can be granted access to a default inbox: user groups, roles
        /// and stakeholder entities. Each has an id, a displayName localized from the resource
        /// catalog with the stored name as fallback, and a type string that GetAccessDefinition
        /// later switches on. A null or empty wildcard, or "%%%", returns everything; otherwise a
        /// case-insensitive substring match on displayName filters, e.g. "sal" keeps "Sales Team".
        /// </summary>
        public List<object> GetProfiles(string wildCard)
        {
            var profiles = new List<dynamic>();
            var userGroups = GetUserGroups();
            if (userGroups != null)
            {
                profiles.AddRange(userGroups.Select(obj => new
                {
                    id = obj.Id,
                    displayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrDefault(string.Format("{0}:{1}", (obj.Id), "DisplayName"), obj.DisplayName),
                    type = "usergroup"
                }).ToList());
            }

            var roles = GetRoles();

            if (roles != null)
            {
                profiles.AddRange(roles.Select(obj => new
                {
                    id = obj.Id,
                    displayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrDefault(string.Format("{0}:{1}", (obj.Id), "DisplayName"), obj.DisplayName),
                    type = "role"
                }).ToList());
            }

            var stakeHolders = GetStakeHolders();

            if (stakeHolders != null)
            {
                profiles.AddRange(stakeHolders.Select(obj => new
                {
                    id = obj.Guid,
                    displayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrDefault(string.Format("{0}:{1}", (obj.Guid), "DisplayName"), obj.DisplayName),
                    type = "stakeholder"
                }).ToList());
            }

            if (string.IsNullOrEmpty(wildCard) || wildCard.ToLower() == "%%%")
            {
                return profiles.OrderBy(obj => obj.displayName).ToList();
            }

            return profiles.Where(obj => obj.displayName.IndexOf(wildCard, StringComparison.OrdinalIgnoreCase) >= 0).OrderBy(obj => obj.displayName).ToList();
        }

        /// <summary>
        /// Returns true with the inbox JObject when it is found among the owner's personal inboxes,
        /// the caller's when ownerId is null, or among default inboxes; otherwise false with null.
        /// </summary>
        public bool TryGetSmartInbox(Guid smartInboxId, Guid? ownerId, out object contentJson)
        {
            contentJson = GetSmartInboxById(smartInboxId, ownerId);

            return (contentJson != null) ? true : false;
        }

        /// <summary>
        /// Lists the process definitions returned for EStatus.Draft, each with its guid and the
        /// localized display names of the process, its category and its application, sorted by
        /// process display name. The casts to CWorkflowClassVO, CCategoryVO and CApplicationVO
        /// supply the stored display names used as fallbacks.
        /// </summary>
        public List<object> GetProcesses()
        {
            var creationList = new List<dynamic>();
            var credential = (CCredential)_authenticationService.LoadCredential();

            var data = _processDefinitionServices.getAllProcessDefinitionList(PrireNor.Defs.EStatus.Draft);
            foreach (CProcessDefinition p in data)
            {
                creationList.Add(new
                {
                    id = p.GuidWfClass.ToString(),
                    displayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(p.GuidWfClass, "DisplayName", ((CWorkflowClassVO)p).DisplayName),
                    categoryName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata((Guid)p.Category.GuidCategory, "DisplayName", ((CCategoryVO)p.Category).DisplayName),
                    applicationName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(((CApplicationVO)p.Category.Application).Guid, "DisplayName", ((CApplicationVO)p.Category.Application).DisplayName)
                });
            }

            return creationList.OrderBy(item => item.displayName).ToList();
        }

        /// <summary>
        /// Collects the user tasks of the given processes, or of the guids in the inbox's processes
        /// array when wfClassList is null, for a task filter picker. Tasks are keyed and sorted by
        /// display name, so two rows with the same display name collapse into the one read last.
        /// </summary>
        public List<object> GetUserTasksForSmartInboxFilter(Guid smartInboxId, List<Guid> wfClassList = null)
        {
            var userTasks = new SortedDictionary<string, object>();
            var resourceCatalogService = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;
            if (wfClassList == null)
            {
                wfClassList = GetSmartInboxById(smartInboxId, null).Value<JArray>("processes").Select(item => Guid.Parse(item.Value<string>())).ToList();
            }

            foreach (var wfClassGuid in wfClassList)
            {
                var query = _processDefinitionServices.GetUserTasksByProcess(wfClassGuid);
                foreach (DataRow row in query.Rows)
                {
                    dynamic userTask = new ExpandoObject();

                    string displayName = resourceCatalogService.GetStringMetadata(UtilCommons.NullToGuid(row["guidTask"]), "DisplayName", UtilCommons.NullToString(row["tskDisplayName"], ""));

                    // With more than one process the task name is prefixed as "Process - Task",
                    // e.g. "Claims - Review", and processName is set; this keeps same-named tasks
                    // of different processes apart. With one process the plain name is used and
                    // the object has no processName.
                    if (wfClassList.Count > 1)
                    {
                        var wfClassGuidTemp = wfClassGuid;
                        displayName = resourceCatalogService.GetStringMetadata(wfClassGuidTemp, "DisplayName", UtilCommons.NullToString(row["wfClsDisplayName"], "")) + " - " + displayName;
                        userTask.processName = UtilCommons.NullToString(row["wfClsName"], "");
                    }

                    // id is the numeric task id as text and internalId the task's internal name;
                    // BuildFilterParameter later reads internalId and processName back from picked
                    // values.
                    userTask.id = UtilCommons.NullToString(row["idTask"], "");
                    userTask.internalId = UtilCommons.NullToString(row["tskName"], "");
                    userTask.displayName = displayName;

                    userTasks[displayName] = userTask;
                }
            }

            return userTasks.Select(obj => obj.Value).ToList();
        }

        /// <summary>
        /// Same mapping as GetUserTasksForSmartInboxFilter for one numeric process id. When
        /// wfClassId is -1, each row's own guidWFClass supplies the "Process - Task" prefix and
        /// processName is set, in the same shape the multi-process case produces.
        /// </summary>
        public List<object> GetUserTasksForProcessInboxFilter(int wfClassId)
        {
            var userTasks = new SortedDictionary<string, object>();
            var resourceCatalogService = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;
            var query = _processDefinitionServices.GetUserTasksByProcess(wfClassId);
            foreach (DataRow row in query.Rows)
            {
                dynamic userTask = new ExpandoObject();

                string displayName = resourceCatalogService.GetStringMetadata(UtilCommons.NullToGuid(row["guidTask"]), "DisplayName", UtilCommons.NullToString(row["tskDisplayName"], ""));

                if (wfClassId == -1)
                {
                    var guidWFClass = UtilCommons.NullToGuid(row["guidWFClass"]);
                    displayName = resourceCatalogService.GetStringMetadata(guidWFClass, "DisplayName", UtilCommons.NullToString(row["wfClsDisplayName"], "")) + " - " + displayName;

                    userTask.processName = UtilCommons.NullToString(row["wfClsName"], "");
                }
                userTask.id = UtilCommons.NullToString(row["idTask"], "");
                userTask.internalId = UtilCommons.NullToString(row["tskName"], "");
                userTask.displayName = displayName;

                userTasks[displayName] = userTask;
            }

            return userTasks.Select(obj => obj.Value).ToList();
        }

        /// <summary>
        /// Builds the column catalogue for a set of processes: each process's custom columns
        /// through AddColumns, merging compatible columns of the same name across processes, then
        /// six built-in columns. Entries are keyed and sorted by display name. A null processList
        /// returns an empty list, and the built-in columns are added only when the list is
        /// non-null.
        /// </summary>
        public List<object> GetCustomizedColumns(List<Guid> processList)
        {
            var columnsResult = new SortedDictionary<string, object>();

            if (processList != null)
            {
                var addedColumns = new Dictionary<string, Tuple<string, string, Guid?>>();
                foreach (var process in processList)
                {
                    var columnFacade = _customColumnFacade.GetCustomizedColumn(process, true);

                    // Processes without a customized column definition contribute no custom
                    // columns.
                    if (columnFacade != null)
                    {
                        AddColumns(process, columnFacade.Id.Value, columnFacade.Columns, columnsResult, addedColumns);
                    }
                }
                // Built-in columns are keyed by their captions, so one replaces any custom column
                // whose display name equals that caption. The two flags are alwaysVisible and
                // isOptional: case number and current task are always visible, the three dates are
                // optional.
                AddDefaultColumn(CCaseList.GetColumnCaption("RADNUMBER"), EInternalColumns.CaseRadNumber, true, false, columnsResult);
                AddDefaultColumn(CCaseList.GetColumnCaption("WFCLSDISPLAYNAME"), EInternalColumns.CaseBAWorkflowClass, false, false, columnsResult);
                AddDefaultColumn(CCaseList.GetColumnCaption("CURRENTTASK"), EInternalColumns.CurrentTask, true, false, columnsResult);
                AddDefaultColumn(CCaseList.GetColumnCaption("CASCREATIONDATE"), EInternalColumns.CaseCreationDate, false, true, columnsResult);
                AddDefaultColumn(CCaseList.GetColumnCaption("CASSOLUTIONDATE"), EInternalColumns.CaseSolutionDate, false, true, columnsResult);
                AddDefaultColumn(CCaseList.GetColumnCaption("WIESTIMATEDSOLUTIONDATE"), EInternalColumns.WiEstimatedSolutionDate, false, true, columnsResult);
            }

            return columnsResult.Select(obj => obj.Value).ToList();
        }

        /// <summary>
        /// Turns an inbox's saved columns into SmartInboxColumn lists grouped by process guid, with
        /// built-in columns under Guid.Empty. Order comes from one running counter shared by all
        /// groups, so it reflects the saved column order across processes; the first entry of the
        /// sort array marks the sort column and its direction.
        /// </summary>
        public Dictionary<Guid, List<SmartInboxColumn>> GetCustomizedColumnsBySmartInbox(Guid smartInboxId)
        {
            var columnsResult = new Dictionary<Guid, List<SmartInboxColumn>>();

            var cont = 0;
            // The inbox is looked up among the caller's personal inboxes, then among defaults; its
            // processes and columns arrays are read without null checks.
            var smartInbox = GetSmartInboxById(smartInboxId);
            var processList = ((JObject)smartInbox).Value<JArray>("processes").Select(item => Guid.Parse(item.Value<string>())).ToList();
            List<dynamic> customColumns = GetCustomizedColumns(processList);
            // Only the first sort entry counts; a missing or empty sort array leaves every column
            // unflagged.
            var defaultSorting = smartInbox["sort"] != null && smartInbox.Value<JArray>("sort").Count > 0 ? smartInbox.Value<JArray>("sort")[0] : null;
            foreach (JObject column in smartInbox.Value<JArray>("columns"))
            {
                var colName = column.Value<string>("name");
                // Saved built-in columns carry isDefault true; they get no Id and are always
                // placed under Guid.Empty.
                if (column["isDefault"] != null && column.Value<bool>("isDefault"))
                {
                    var isSortColumn = defaultSorting != null && column.Value<string>("name") == defaultSorting.Value<string>("column");
                    var col = new SmartInboxColumn
                    {
                        Name = colName,
                        IsSortColumn = isSortColumn,
                        IsSortAscending = isSortColumn && (defaultSorting.Value<string>("type") == SortingType.ascending.ToString()),
                        Order = ++cont,
                        IsDefaultColumn = true
                    };

                    if (columnsResult.ContainsKey(Guid.Empty))
                    {
                        columnsResult[Guid.Empty].Add(col);
                    }
                    else
                    {
                        columnsResult[Guid.Empty] = new List<SmartInboxColumn> { col };
                    }
                }
                else
                {
                    // A saved custom column is matched by name to the current catalogue from
                    // GetCustomizedColumns; a saved column no longer in the catalogue produces no
                    // output.
                    var metadata = customColumns.FirstOrDefault(item => item.name == colName);

                    // Each saved from entry names the process and the custom column id that the
                    // saved column draws on.
                    var references = column.Value<JArray>("from").Select(obj => (object)new
                    {
                        process = Guid.Parse(obj.Value<string>("process")),
                        column = Guid.Parse(obj.Value<string>("column"))
                    }).ToList();

                    if (metadata != null)
                    {
                        dynamic colMetatada = metadata;
                        List<object> metadataReferences = colMetatada.from;

                        // If any saved reference is missing from the catalogue's current
                        // references, the current list replaces the saved one: saved [A,B] against
                        // catalogue [A,C] becomes [A,C], while saved [A] against [A,C] stays [A].
                        if (!references.All(item => metadataReferences.Exists(obj => ((dynamic)obj).column == ((dynamic)item).column)))
                        {
                            references = metadataReferences;
                        }

                        // One SmartInboxColumn is emitted per reference, each taking the next
                        // Order and landing under its own process guid; IsMixedColumn is set
                        // whenever the column spans more than one reference.
                        foreach (dynamic reference in references)
                        {
                            var process = reference.process;
                            var isSortColumn = defaultSorting != null && column.Value<string>("name") == defaultSorting.Value<string>("column");
                            var col = new SmartInboxColumn
                            {
                                Id = reference.column,
                                Name = colName,
                                IsSortColumn = isSortColumn,
                                IsSortAscending = isSortColumn && (defaultSorting.Value<string>("type") == SortingType.ascending.ToString()),
                                IsMixedColumn = (references.Count > 1),
                                Order = ++cont
                            };

                            // Entity-typed catalogue columns are flagged IsEntity and take their
                            // entity guid from the catalogue entry's entity property.
                            if (colMetatada.type.ToString() == ECustomColumnTypes.entity.ToString())
                            {
                                col.IsEntity = true;
                                col.EntityGuid = Guid.Parse(colMetatada.entity.ToString());
                            }

                            if (columnsResult.ContainsKey(process))
                            {
                                columnsResult[process].Add(col);
                            }
                            else
                            {
                                columnsResult[process] = new List<SmartInboxColumn>
                                {
                                    col
                                };
                            }
                        }
                    }
                }
            }

            return columnsResult;
        }

        /// <summary>
        /// Lists one process's custom columns in their defined order, named by their raw
        /// DisplayName. An attribute-bound column is flagged as an entity column when the last
        /// xpath segment is the display attribute of the entity that owns it, e.g. "Customer.Name"
        /// where Name is Customer's display attribute.
        /// </summary>
        public List<SmartInboxColumn> GetCustomizedColumnsByProcess(Guid wfClassGuid)
        {
            var cont = 0;
            var result = new List<SmartInboxColumn>();
            var columnFacade = _customColumnFacade.GetCustomizedColumn(wfClassGuid, false);

            if (columnFacade?.Columns != null && columnFacade.Columns.Count > 0)
            {
                foreach (var column in columnFacade.Columns)
                {
                    var col = new SmartInboxColumn
                    {
                        Id = column.Id,
                        Name = column.DisplayName,
                        Order = ++cont
                    };

                    if (column.Attribute != null)
                    {
                        // GetQueryEntity follows all but the last segment, so for a one-segment
                        // xpath the context entity itself is tested.
                        var entity = GetQueryEntity(column.Attribute.ContextEntity.Value, column.Attribute.Xpath);
                        var array = column.Attribute.Xpath.Split('.');
                        if (entity.Type == EntityType.Entity || entity.Type == EntityType.AttributeSetEntity)
                        {
                            var att = array[array.Length - 1];
                            if (entity.DisplayAttrib == att)
                            {
                                col.IsEntity = true;
                                col.EntityGuid = entity.GuidEnt;
                            }
                        }
                    }

                    result.Add(col);
                }
            }

            return result;
        }

        /// <summary>
        /// Combines an inbox's saved filter array with an optional live filter, sent as
        /// Base64-encoded UTF-8 JSON, into FilterParameter objects. Custom columns of every process
        /// in the inbox are gathered first, together with a map from each non-internal custom
        /// column id to a process, which later gives the root entity. Saved parameters come before
        /// live ones, because OrderBy puts false first and keeps the original order within each
        /// group.
        /// </summary>
        public List<FilterParameter> GetFilterParameters(Guid smartInboxId, string liveFilter = null)
        {
            var parameters = new List<FilterParameter>();
            var smartInbox = GetSmartInboxById(smartInboxId);
            var persistedFilter = ((JObject)smartInbox).Value<JArray>("filter");
            JArray currentFilter = null;
            liveFilter = ToBase64Decode(liveFilter);
            // A null, empty or "[]" live filter is ignored; only the saved filter is used.
            if (liveFilter != null && liveFilter != "[]")
            {
                currentFilter = JArray.Parse(liveFilter);
            }

            if ((persistedFilter != null && persistedFilter.Count > 0) || (currentFilter != null && currentFilter.Count > 0))
            {
                var processList = new List<CustomizedColumnResult>();

                // The first process that declares a custom column id keeps it; the same id from a
                // later process is not mapped again.
                var customizedColumnProcessMap = new Dictionary<Guid, Guid>();
                // Shared by both passes, so an internal column reached through custom columns in
                // the saved filter is skipped when the live filter names it again.
                var addedInternalColumns = new List<EInternalColumns>();
                var smartInboxColumns = ((JObject)smartInbox).Value<JArray>("columns").Select(obj => obj.Value<string>("name")).ToList();
                foreach (JToken process in ((JObject)smartInbox).Value<JArray>("processes"))
                {
                    var processGuid = Guid.Parse(process.ToString());
                    var processCustomColumns = _customColumnFacade.GetCustomizedColumn(processGuid, true)?.Columns;

                    if (processCustomColumns != null)
                    {
                        processList.AddRange(processCustomColumns);
                        foreach (var processCustomColumn in processCustomColumns)
                        {
                            if (processCustomColumn.InternalColumn == null && !customizedColumnProcessMap.ContainsKey(processCustomColumn.Id))
                            {
                                customizedColumnProcessMap.Add(processCustomColumn.Id, processGuid);
                            }
                        }
                    }
                }

                if (persistedFilter != null && persistedFilter.Count > 0)
                {
                    parameters.AddRange(GetFilterParameters(persistedFilter, false, smartInboxColumns, processList, addedInternalColumns, customizedColumnProcessMap));
                }

                if (currentFilter != null && currentFilter.Count > 0)
                {
                    parameters.AddRange(GetFilterParameters(currentFilter, true, smartInboxColumns, processList, addedInternalColumns, customizedColumnProcessMap));
                }
            }
            return parameters.OrderBy(obj => obj.IsLiveFilter).ToList();
        }

        /// <summary>
        /// Builds live filter parameters for one process, or, when wfClass is null, for the
        /// application in the first row of GetApplicationData(-1). The Base64 filter content is
        /// matched entry by entry against custom column display names first, then against the
        /// EInternalColumns names; entries matching neither are dropped.
        /// </summary>
        public List<FilterParameter> GetFilterParametersByProcess(Guid? wfClass, string filterContent)
        {
            var parameters = new List<FilterParameter>();
            if (filterContent != null && filterContent.Length > 0)
            {
                var currentFilter = JArray.Parse(ToBase64Decode(filterContent));
                if (currentFilter != null && currentFilter.Count > 0)
                {
                    var internalColumns = Enum.GetNames(typeof(EInternalColumns)).ToList();
                    var processList = new List<CustomizedColumnResult>();

                    int? rootEntity = null;
                    if (wfClass != null)
                    {
                        // The root entity for every parameter is taken from the process's
                        // application.
                        rootEntity = CApplicationUtils.GetEntityPV(CApplicationUtils.GetProcessApplication(wfClass.Value));

                        var processCustomColumns = _customColumnFacade.GetCustomizedColumn(wfClass.Value, false)?.Columns;
                        if (processCustomColumns != null)
                        {
                            processList.AddRange(processCustomColumns);
                        }
                    }
                    else
                    {
                        // With no application rows the custom column list stays empty and the root
                        // entity null, so only internal column entries produce parameters.
                        var applications = CApplicationUtils.GetApplicationData(-1);
                        if (applications?.Rows.Count > 0)
                        {
                            var applicationGuid = Guid.Parse(applications.Rows[0]["guidApplication"].ToString());
                            rootEntity = CApplicationUtils.GetEntityPV(applicationGuid);

                            var applicationCustomColumns = _customColumnFacade.GetApplication(applicationGuid)?.Columns;
                            if (applicationCustomColumns != null)
                            {
                                processList.AddRange(applicationCustomColumns);
                            }
                        }
                    }
                    foreach (JObject column in currentFilter)
                    {
                        string displayName = column.Value<string>("column");
                        var customColumnDescription = processList.FirstOrDefault(obj => obj.DisplayName == displayName);
                        if (customColumnDescription != null)
                        {
                            var metadata = GetCustomizedColumnMetadata(customColumnDescription);
                            if (column.Value<string>("type") == ECustomColumnTypes.entity.ToString())
                            {
                                if (column.Value<string>("operator") == SearchType.@in.ToString() || column.Value<string>("operator") == "not-in")
                                {
                                    // For in and not-in on entity columns the last xpath segment
                                    // becomes id so values compare as ids, e.g. "Customer.Name"
                                    // becomes "Customer.id". The xpath must contain a dot,
                                    // otherwise LastIndexOf returns -1 and Substring throws.
                                    metadata.Xpath = metadata.Xpath.Substring(0, metadata.Xpath.LastIndexOf(".")) + ".id";
                                }
                            }
                            parameters.Add(BuildFilterParameter(column, rootEntity, metadata, false, true));
                        }
                        else if (internalColumns.Contains(displayName))
                        {
                            var metadata = new ParameterMetadata
                            {
                                Xpath = displayName,
                                IsInternalColumn = true
                            };
                            parameters.Add(BuildFilterParameter(column, rootEntity, metadata, false, true));
                        }
                    }
                }
            }
            return parameters;
        }

        /// <summary>
        /// Returns entity instances as id and localized displayName for a lookup list. A non-empty
        /// wildcard becomes a like '%...%' filter on the display attribute with single quotes
        /// doubled, e.g. O'Neil gives like '%O''Neil%'; wildcard must not be null. At most rows
        /// items are kept, or 50 when rows is zero or negative, and the limit is applied after the
        /// data table is read.
        /// </summary>
        public List<dynamic> GetEntityInstances(Guid entityGuid, string wildcard, int rows)
        {
            var resourceCatalogService = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;
            var entity = CEntityManager.GetEntity(entityGuid);
            string filter = wildcard.Length > 0 ? entity.DisplayAttrib + " like '%" + wildcard.Replace("'", "''") + "%'" : "";
            return entity
                .GetDataTable("*", "", null, entity.DisplayAttrib, filter)
                .AsEnumerable()
                .Select(row => new
                {
                    id = row[entity.SurrogateKey],
                    displayName = resourceCatalogService.GetStringMetadata(UtilCommons.NullToGuid(row[entity.SurrogateGuidKey]), entity.DisplayAttrib, UtilCommons.NullToString(row[entity.DisplayAttrib], ""))
                })
                .Take(rows > 0 ? rows : 50)
                .ToList<dynamic>();
        }

        /// <summary>
        /// Emails a share notice for one of the caller's personal inboxes to the given addresses.
        /// Returns false when the caller owns no personal inbox with that id, and true otherwise,
        /// with errors grouping rejected addresses under "currentUser", "disabledUsers" or
        /// "usersNotFound". The mail is sent only when no address was rejected, so one bad address
        /// stops the whole send.
        /// </summary>
        public bool ShareSmartInbox(Guid smartInboxId, List<string> recipients, out Dictionary<string, List<string>> errors)
        {
            errors = new Dictionary<string, List<string>>();
            var credential = _authenticationService.LoadCredential();

            var userId = credential.GuidUser;
            var userSmartInboxData = GetUserSmartInboxData(userId);

            if (userSmartInboxData == null || !userSmartInboxData.Any(obj => Guid.Parse(obj.Value<string>("id")) == smartInboxId))
            {
                return false;
            }

            string subject;
            string message;
            var smartInbox = GetSmartInboxById(smartInboxId);
            // Subject and body come from the system messages service, built from the inbox name,
            // the sender's full name and the contactemail user property.
            _systemMessagesService.GetShareSmartInboxText(smartInboxId, userId, smartInbox.Value<string>("name"), credential.FullName, credential.UserProperties["contactemail"].ToString(), out subject, out message);
            var userMgr = _userManagerFactory.CreateUserManager();
            var user = userMgr.getUser(userId);

            var usersIds = new List<object>();
            foreach (var recipient in recipients)
            {
                try
                {
                    // Sharing with oneself is rejected by an exact, case-sensitive comparison with
                    // the caller's stored email.
                    if (user.Email == recipient)
                    {
                        SetEmailValidation(errors, "currentUser", recipient);
                        continue;
                    }

                    var recipientUser = userMgr.getUserByEmail(recipient);
                    if (!recipientUser.Enabled)
                    {
                        SetEmailValidation(errors, "disabledUsers", recipient);
                        continue;
                    }
                    usersIds.Add(recipientUser.Id);
                }
                catch (UserNotFoundException)
                {
                    SetEmailValidation(errors, "usersNotFound", recipient);
                }
                catch (UserNotEnabledException)
                {
                    SetEmailValidation(errors, "disabledUsers", recipient);
                }
            }

            if (errors.Count == 0)
            {
                _mailService.SendMessageMultipleRecipients(usersIds.ToArray(), subject, message);
            }

            return true;
        }

        /// <summary>
        /// Appends value to the list for code, creating the list on first use; repeated addresses
        /// are kept as duplicates.
        /// </summary>
        private void SetEmailValidation(Dictionary<string, List<string>> errors, string code, string value)
        {
            if (errors.ContainsKey(code))
            {
                errors[code].Add(value);
            }
            else
            {
                var list = new List<string>
                {
                    value
                };
                errors[code] = list;
            }
        }

        /// <summary>
        /// Adds one process's non-internal custom columns to columnsResult, keyed by display name,
        /// and records each alias in addedColumns as (type, display-name key, entity guid). The
        /// alias is the display name with spaces turned into underscores. A column whose alias,
        /// type and, for entity columns, entity match an earlier one is merged by appending this
        /// process's reference to that column's from list; an alias clash that does not match gets
        /// a process-prefixed alias and display name instead.
        /// </summary>
        private void AddColumns(Guid wfClassGuid, Guid customColumnId, List<CustomizedColumnResult> columns,
            SortedDictionary<string, object> columnsResult, Dictionary<string, Tuple<string, string, Guid?>> addedColumns)
        {
            foreach (var column in columns)
            {
                if (column.InternalColumn == null)
                {
                    var alias = column.DisplayName.Replace(" ", "_");
                    var columnType = GetCustomizedColumnType(column);
                    Guid? entity = null;
                    if (column.Attribute != null)
                    {
                        var entityAttrib = GetQueryEntity(column.Attribute.ContextEntity.Value, column.Attribute.Xpath);
                        var array = column.Attribute.Xpath.Split('.');
                        if (entityAttrib.Type == EntityType.Entity || entityAttrib.Type == EntityType.AttributeSetEntity)
                        {
                            var att = array[array.Length - 1];
                            if (entityAttrib.DisplayAttrib == att)
                            {
                                // A column whose xpath ends in the owning entity's display
                                // attribute is reclassified as entity type, which changes both the
                                // merge rule and the reported type.
                                columnType = ECustomColumnTypes.entity.ToString();
                                entity = entityAttrib.GuidEnt;
                            }
                        }
                    }

                    if (IsMergeableColumn(addedColumns, alias, columnType, entity))
                    {
                        ((dynamic)columnsResult[addedColumns[alias].Item2]).from.Add(new
                        {
                            process = wfClassGuid,
                            column = column.Id
                        });
                    }
                    else
                    {
                        var displayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(customColumnId, $"{column.Id}:DisplayName", column.DisplayName);
                        // Same alias but a different type or entity: e.g. alias "Amount" already
                        // taken, met again in a process whose internal name is Claims, becomes
                        // "Claims_Amount" with the display name "process display name - Amount".
                        if (addedColumns.ContainsKey(alias))
                        {
                            var wfClass = _processDefinitionServices.getProcessDefinitionByWfClassGuid(wfClassGuid);
                            var processDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(wfClass.GuidWfClass, "DisplayName", ((CWorkflowClassVO)wfClass).DisplayName);
                            alias = $"{((CWorkflowClassVO)wfClass).Name}_{alias}";
                            displayName = $"{processDisplayName} - {displayName}";
                        }
                        dynamic columnResult = new ExpandoObject();
                        columnResult.displayName = displayName;
                        columnResult.name = alias;
                        columnResult.type = columnType;
                        columnResult.from = new List<object> {
                            new {
                                process = wfClassGuid,
                                column = column.Id
                            }
                        };
                        if (entity != null)
                        {
                            columnResult.entity = entity;
                        }
                        columnsResult[displayName] = columnResult;
                        // The plain alias keeps pointing at the first column registered under it,
                        // so later columns merge only with that first one.
                        addedColumns.Add(alias, Tuple.Create(columnType, displayName, entity));
                    }
                }
            }
        }

        /// <summary>
        /// Adds a built-in column keyed by its caption and flagged isDefault, which custom column
        /// entries never carry; its type comes from GetInternalColumnType.
        /// </summary>
        private void AddDefaultColumn(string displayName, EInternalColumns internalColumn, bool alwaysVisible, bool isOptional, SortedDictionary<string, object> columnsResult)
        {
            dynamic column = new ExpandoObject();
            column.displayName = displayName;
            column.name = internalColumn.ToString();
            column.type = GetInternalColumnType(internalColumn);
            column.alwaysVisible = alwaysVisible;
            column.isOptional = isOptional;
            column.isDefault = true;
            columnsResult[displayName] = column;
        }

        /// <summary>
        /// Columns merge only when the alias is already registered with the same type string;
        /// entity columns must also reference the same entity guid, so two "Customer" entity
        /// columns on different entities stay separate.
        /// </summary>
        private bool IsMergeableColumn(Dictionary<string, Tuple<string, string, Guid?>> addedColumns, string alias, string columnType, Guid? entity)
        {
            if (addedColumns.ContainsKey(alias) && addedColumns[alias].Item1 == columnType)
            {
                if (columnType.Equals(ECustomColumnTypes.entity.ToString()))
                {
                    return addedColumns[alias].Item3 == entity;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the EDataType name of a custom column: internal columns use the fixed mapping
        /// below, attribute-bound columns the attribute's type code, and the rest the data type of
        /// their vocabulary definition. The codes are cast to EDataType, so a code with no matching
        /// member prints as its number.
        /// </summary>
        private string GetCustomizedColumnType(CustomizedColumnResult column)
        {
            int metadataType = 0;
            if (column.InternalColumn != null)
            {
                return GetInternalColumnType((EInternalColumns)column.InternalColumn.Value);
            }

            if (column.Attribute != null)
            {
                metadataType = _BACEntityManagerUtilServices.GetAttribByXPath(column.Attribute.ContextEntity.Value, column.Attribute.Xpath).AttributeTypeInt;
            }
            else if (column.InternalColumn == null && column.Attribute == null)
            {
                metadataType = (int)_webAppPolicyManager.GetDefinition(column.VocabularyDefinition.Value).DataType.Value;
            }

            return ((EDataType)metadataType).ToString();
        }

        /// <summary>
        /// Date columns report DateTime; every other internal column, listed here or not, reports
        /// VarChar.
        /// </summary>
        private string GetInternalColumnType(EInternalColumns internalColumn)
        {
            switch (internalColumn)
            {
                case EInternalColumns.CaseCreationDate:
                case EInternalColumns.CaseSolutionDate:
                case EInternalColumns.REQUESTEDCASSOLUTIONDATE:
                case EInternalColumns.WiEstimatedSolutionDate:
                    return EDataType.DateTime.ToString();
                case EInternalColumns.CASESLABEL:
                case EInternalColumns.CaseRadNumber:
                case EInternalColumns.CaseBAWorkflowClass:
                case EInternalColumns.CurrentTask:
                    return EDataType.VarChar.ToString();
                default:
                    return EDataType.VarChar.ToString();
            }
        } 

        /// <summary>
        /// Builds query metadata for a custom column. Internal columns use the enum name as xpath
        /// and are flagged internal; attribute-bound columns use their xpath, attribute id and
        /// attribute type; vocabulary columns use the definition's xpath and data type, plus the
        /// attribute id when the xpath resolves to an entity attribute.
        /// </summary>
        private ParameterMetadata GetCustomizedColumnMetadata(CustomizedColumnResult column)
        {
            var metadata = new ParameterMetadata();
            if (column.InternalColumn != null)
            {
                metadata.Xpath = column.InternalColumn.ToString();
                metadata.IsInternalColumn = true;
            }
            else if (column.Attribute != null)
            {
                var att = _BACEntityManagerUtilServices.GetAttribByXPath(column.Attribute.ContextEntity.Value, column.Attribute.Xpath);
                metadata.Xpath = column.Attribute.Xpath;
                metadata.AttributeId = att.Id;
                metadata.AttributeType = att.AttributeTypeInt;
            }
            else if (column.InternalColumn == null && column.Attribute == null)
            {
                var definition = _webAppPolicyManager.GetDefinition(column.VocabularyDefinition.Value);
                metadata.AttributeType = (int)definition.DataType.Value;
                metadata.Xpath = definition.XPath.Xpath;
                var att = GetAttributeForVocabulary(definition);
                if (att != null)
                {
                    metadata.AttributeId = att.Id;
                }
            }
            return metadata;
        }

        /// <summary>
        /// Resolves the attribute that a vocabulary xpath reaches from the vocabulary's context
        /// entity. Returns null when the context entity is empty, when the path does not resolve,
        /// or when any exception occurs.
        /// </summary>
        private CAttribute GetAttributeForVocabulary(DefinitionJson definition)
        {
            try
            {
                CAttribute eaRet = null;

                // Load the vocabulary entity
                Guid vocEntity = definition.XPath.ContextEntity.Value;
                if (vocEntity != Guid.Empty)
                {
                    // Convert the xpath to this new context
                    BACEntityManagerUtil.TryGetEMAttXPath(CEntityManager.GetEntity(vocEntity), definition.XPath.Xpath, out eaRet);
                }

                return eaRet;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Projects each personal inbox to the list item shape GetAllSmartInbox returns; missing
        /// order or resultsPerPage read as 0 and missing pinned as false.
        /// </summary>
        private void AddUserSmartInboxData(Guid owner, List<object> smartInboxList)
        {
            var smartInboxCollection = GetUserSmartInboxData(owner);

            if (smartInboxCollection != null)
            {
                lock (smartInboxCollection)
                {
                    smartInboxList.AddRange(smartInboxCollection.Select(obj => new
                    {
                        id = obj.Value<string>("id"),
                        name = obj.Value<string>("name"),
                        order = obj.Value<int>("order"),
                        pinned = obj.Value<bool>("pinned"),
                        resultsPerPage = obj.Value<int>("resultsPerPage"),
                        ownerType = OWNERTYPE.user.ToString()
                    }));
                }
            }
        }

        /// <summary>
        /// Includes a default inbox only when a value guid in its access array is in
        /// userOrgObjectList; a default inbox without an access array is never listed here.
        /// </summary>
        private void AddDefaultSmartInboxData(List<Guid> userOrgObjectList, List<object> smartInboxList)
        {
            var smartInboxCollection = GetAllDefaultSmartInboxData();
            if (smartInboxCollection != null)
            {
                foreach (JObject smartInbox in smartInboxCollection)
                {
                    var smartInboxAccess = smartInbox["access"] != null ? ((JArray)smartInbox.Value<JArray>("access")).Select(obj => Guid.Parse(obj.Value<string>("value"))).ToList() : null;

                    if (smartInboxAccess != null && smartInboxAccess.Intersect(userOrgObjectList).Any())
                    {
                        smartInboxList.Add(new
                        {
                            id = smartInbox.Value<string>("id"),
                            name = smartInbox.Value<string>("name"),
                            order = smartInbox.Value<int>("order"),
                            pinned = smartInbox.Value<bool>("pinned"),
                            resultsPerPage = smartInbox.Value<int>("resultsPerPage"),
                            ownerType = OWNERTYPE.@default.ToString()
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Requires WORKPORTAL_DESIGNER_MANAGER access, returns false when no default inbox has
        /// that id, then patches or replaces it the same way as UpdateSmartInbox and rewrites its
        /// catalog row under _lockAdminSmartInbox, clearing its cache key and the cached guid list.
        /// </summary>
        private bool UpdateDefaultSmartInbox(Guid smartInboxId, JObject newContent, bool isPartial = false)
        {
            JObject smartInbox = null;
            var credential = _authenticationService.LoadCredential();
            if (_authService.HasAccessToPage(credential, AuthorizationPages.WORKPORTAL_DESIGNER_MANAGER))
            {
                smartInbox = GetDefaultSmartInboxData(smartInboxId);
                if (smartInbox == null)
                {
                    return false;
                }
            }
            else
            {
                throw new ApplicationException("The current user doesn't have access to modify the SmartInbox.");
            }

            // The partial patch edits the loaded object property by property before it is saved; a
            // full update saves newContent as sent.
            if (isPartial)
            {
                foreach (var newProperty in newContent.Properties())
                {
                    smartInbox[newProperty.Name] = newProperty.Value;
                }
            }
            else
            {
                smartInbox = newContent;
            }

            lock (_lockAdminSmartInbox)
            {
                var dataAccess = new BinaryDataCatalogDA();
                dataAccess.MergeUserDataCatalog(smartInboxId, EDataCatalogSetting.SmartInbox_Default.ToString(), JsonConvert.SerializeObject(smartInbox));
                CCacheManager.GlobalCache.Remove("SMART_INBOX", smartInboxId.ToString());
                CCacheManager.GlobalCache.Remove("SMART_INBOX", EDataCatalogSetting.SmartInbox_Default.ToString());
            }
            return true;
        }

        /// <summary>
        /// Looks among the owner's personal inboxes, the caller's when ownerId is null, and falls
        /// back to the default inbox with that id; returns null when neither holds it.
        /// </summary>
        private JObject GetSmartInboxById(Guid smartInboxId, Guid? ownerId = default)
        {
            var credential = _authenticationService.LoadCredential();
            JArray userSmartInboxCollection;
            userSmartInboxCollection = GetUserSmartInboxData(ownerId ?? credential.GuidUser);

            if (userSmartInboxCollection == null || !userSmartInboxCollection.Exists(obj => Guid.Parse(obj.Value<string>("id")) == smartInboxId))
            {
                return GetDefaultSmartInboxData(smartInboxId);
            }

            lock (userSmartInboxCollection)
            {
                return (JObject)userSmartInboxCollection.Where(obj => Guid.Parse(obj.Value<string>("id")) == smartInboxId).FirstOrDefault();
            }
        }

        /// <summary>
        /// This method Gets all User SmartInbox Metadata
        /// </summary>
        /// <param name="owner">Param that indicates the user or profile guid that is the SmartInbox owner</param>
        /// <returns>Returns a list of JObjects that represent the SmartInboxes structure</returns>
        private JArray GetUserSmartInboxData(Guid owner)
        {
            // The cache key is the owner guid as text in the "SMART_INBOX" region. On a miss the
            // stored text is parsed and cached for 30 minutes; with no stored text nothing is
            // cached and null is returned, so each call for such a user reads the catalog again.
            var result = (JArray)CCacheManager.GlobalCache.GetData("SMART_INBOX", string.Format("{0}", owner));
            if (result == null)
            {
                var dataAccess = new BinaryDataCatalogDA();
                var resultCatalog = dataAccess.GetUserDataCatalog(owner, EDataCatalogSetting.SmartInbox_User.ToString());
                if (!string.IsNullOrEmpty(resultCatalog))
                {
                    result = JArray.Parse(resultCatalog);
                    CCacheManager.GlobalCache.Add("SMART_INBOX", string.Format("{0}", owner), result, new TimeSpan(0, 30, 0));
                }
                dataAccess.Dispose();
            }
            return result;
        }

        private JObject GetDefaultSmartInboxData(Guid smartInboxGuid)
        {
            // Same read-through caching for one default inbox, keyed by the inbox guid text;
            // returns null when no SmartInbox_Default row exists for that guid.
            var result = (JObject)CCacheManager.GlobalCache.GetData("SMART_INBOX", smartInboxGuid.ToString());
            if (result == null)
            {
                var dataAccess = new BinaryDataCatalogDA();
                string resultCatalog = dataAccess.GetUserDataCatalog(smartInboxGuid, EDataCatalogSetting.SmartInbox_Default.ToString());
                if (!string.IsNullOrEmpty(resultCatalog))
                {
                    result = JObject.Parse(resultCatalog);
                    CCacheManager.GlobalCache.Add("SMART_INBOX", smartInboxGuid.ToString(), result, new TimeSpan(0, 30, 0));
                }
                dataAccess.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Returns all default inboxes sorted by name. Under _lockAdminSmartInbox it reads the
        /// cached guid list; on a miss it loads every SmartInbox_Default row, caches each inbox
        /// under its id and then caches the list of their guids, all for 30 minutes. On a hit each
        /// guid is resolved through GetDefaultSmartInboxData, which reloads a single inbox whose
        /// own entry has expired.
        /// </summary>
        private List<JObject> GetAllDefaultSmartInboxData()
        {
            var smartInboxList = new List<JObject>();
            lock (_lockAdminSmartInbox)
            {
                var guidCollection = (List<Guid>)CCacheManager.GlobalCache.GetData("SMART_INBOX", EDataCatalogSetting.SmartInbox_Default.ToString());
                if (guidCollection == null)
                {
                    guidCollection = new List<Guid>();
                    var dataAccess = new BinaryDataCatalogDA();
                    var smartInboxCollection = dataAccess.GetUserDataCatalogByType(EDataCatalogSetting.SmartInbox_Default.ToString());
                    foreach (string smartInboxContent in smartInboxCollection)
                    {
                        var smartInbox = JObject.Parse(smartInboxContent);
                        guidCollection.Add(Guid.Parse(smartInbox.Value<string>("id")));
                        smartInboxList.Add(smartInbox);
                        CCacheManager.GlobalCache.Add("SMART_INBOX", smartInbox["id"].ToString(), smartInbox, new TimeSpan(0, 30, 0));
                    }
                    CCacheManager.GlobalCache.Add("SMART_INBOX", EDataCatalogSetting.SmartInbox_Default.ToString(), guidCollection, new TimeSpan(0, 30, 0));
                    dataAccess.Dispose();
                }
                else
                {
                    guidCollection.ForEach(obj => { smartInboxList.Add(GetDefaultSmartInboxData(obj)); });
                }

                return smartInboxList.OrderBy(item => item.Value<string>("name")).ToList();
            }
        }

        /// <summary>
        /// Walks all but the last xpath segment from the root entity and returns the entity that
        /// owns the final segment. Each segment is tried first as an attribute, following its
        /// related entity, then as a fact, following its right entity; one-to-one facts and unknown
        /// names throw ApplicationException with a localized message. E.g. xpath
        /// "Customer.Address.City" follows Customer, then Address, and returns the Address entity.
        /// </summary>
        private CEntity GetQueryEntity(Guid idRootEntity, string xpath)
        {
            var entity = CEntityManager.GetEntity(idRootEntity);
            var arrayName = xpath.Split('.');
            if (arrayName.Length > 1)
            {
                for (int i = 0; i < arrayName.Length - 1; i++)
                {
                    var name = arrayName[i];
                    var att = CEMUtil.GetAttributeByKey(entity, name);

                    if (!UtilCommons.IsNull(att))
                    {
                        entity = att.RelatedEntity;
                    }
                    else if (entity.Facts.ContainsKey(name))
                    {
                        var item = entity.Facts[name];
                        if (item.RelationType != FactRelationType.Single_Single)
                        {
                            entity = item.RightEntity;
                        }
                        else
                        {
                            throw new ApplicationException(string.Format(Prirenor.UtilCommon.CResources.GetResourceString("CWorkItemQueryDA_CannotSearchSSFact", "Cannot Search 1-1 Facts"), xpath));
                        }
                    }
                    else
                    {
                        throw new ApplicationException(string.Format(Prirenor.UtilCommon.CResources.GetResourceString("CWorkItemQueryDA_InvalidEntityPath", "Invalid Entity Path"), entity.Name, xpath));
                    }
                }
            }
            return entity;
        }

        /// <summary>
        /// Decodes Base64 to a UTF-8 string; null or empty input is returned unchanged, and
        /// malformed Base64 makes Convert.FromBase64String throw FormatException.
        /// </summary>
        private string ToBase64Decode(string base64EncodedText)
        {
            if (string.IsNullOrEmpty(base64EncodedText))
            {
                return base64EncodedText;
            }
            var encodedDataAsBytes = System.Convert.FromBase64String(base64EncodedText);
            return System.Text.Encoding.UTF8.GetString(encodedDataAsBytes);
        }

        /// <summary>
        /// Resolves each access entry, a value guid and a type, into id, localized displayName and
        /// lower-cased type. Entries naming a user group, role or stakeholder that no longer exists
        /// are skipped by continue; an unrecognised type is kept with an empty displayName.
        /// </summary>
        private List<dynamic> GetAccessDefinition(JArray definition)
        {
            var resultDefinition = new List<object>();
            foreach (JToken access in definition)
            {
                var value = Guid.Parse(access.Value<string>("value"));
                var type = access.Value<string>("type").ToLower();
                var displayName = "";
                switch (type)
                {
                    case "usergroup":
                        {
                            var userGourp = GetUserGroups().FirstOrDefault(obj => obj.Id == value);
                            if (userGourp == null)
                            {
                                continue;
                            }
                            displayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrDefault(string.Format("{0}:{1}", (userGourp.Id), "DisplayName"), userGourp.DisplayName);
                        }
                        break;
                    case "role":
                        {
                            var role = GetRoles().FirstOrDefault(obj => obj.Id == value);

                            if (role == null)
                            {
                                continue;
                            }
                            displayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrDefault(string.Format("{0}:{1}", (role.Id), "DisplayName"), role.DisplayName);
                        }
                        break;
                    case "stakeholder":
                        {
                            var stakeHolder = GetStakeHolders().FirstOrDefault(obj => obj.Guid == value);
                            if (stakeHolder == null)
                            {
                                continue;
                            }
                            displayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrDefault(string.Format("{0}:{1}", (stakeHolder.Guid), "DisplayName"), stakeHolder.DisplayName);
                        }
                        break;
                    default:
                        break;
                }

                resultDefinition.Add(new
                {
                    id = value,
                    displayName = displayName,
                    type = type
                });
            }

            return resultDefinition;
        }

        /// <summary>
        /// Non-ad hoc user groups from metadata, cached under "USGRP" and "METADATA" with no
        /// TimeSpan argument, unlike the inbox entries.
        /// </summary>
        private List<UserGroup> GetUserGroups()
        {
            var userGroups = (List<UserGroup>)CCacheManager.GlobalCache.GetData("USGRP", "METADATA");
            if (userGroups == null)
            {
                userGroups = _metadataManager.GetByTag<UserGroup>("isAdhoc = false");
                CCacheManager.GlobalCache.Add("USGRP", "METADATA", userGroups);
            }
            return userGroups;
        }

        /// <summary>
        /// Returns the guids of the groups whose included users contain userId, making one
        /// GetIncludedUsers call per group.
        /// </summary>
        private List<Guid> GetGroupsByUser(int userId)
        {
            var userGroups = new List<Guid>();
            foreach (var userGroup in GetUserGroups())
            {
                if (_userGroupManager.GetIncludedUsers(userGroup.Id.Value).Exists(id => id == userId))
                {
                    userGroups.Add((Guid)userGroup.Id);
                }
            }
            return userGroups;
        }

        /// <summary>
        /// All roles from metadata, cached under "BAR" and "METADATA" with no TimeSpan argument.
        /// </summary>
        private List<Role> GetRoles()
        {
            var roles = (List<Role>)CCacheManager.GlobalCache.GetData("BAR", "METADATA");
            if (roles == null)
            {
                roles = _metadataManager.GetRoles().ToList();
                CCacheManager.GlobalCache.Add("BAR", "METADATA", roles);
            }
            return roles;
        }

        /// <summary>
        /// All stakeholder entities, cached under "Stakeholders" and "METADATA" with no TimeSpan
        /// argument.
        /// </summary>
        private List<Entity> GetStakeHolders()
        {
            var stakeHolders = (List<Entity>)CCacheManager.GlobalCache.GetData("Stakeholders", "METADATA");
            if (stakeHolders == null)
            {
                stakeHolders = _entityMdFacade.GetAllStakeHolderEntitiesInfo();
                CCacheManager.GlobalCache.Add("Stakeholders", "METADATA", stakeHolders);
            }
            return stakeHolders;
        }

        /// <summary>
        /// Converts one filter array into parameters. Each entry's column name is matched against
        /// custom column display names both as sent and with underscores turned back into spaces,
        /// since aliases swap spaces for underscores; e.g. "Due_Date" matches "Due Date". A column
        /// found in several processes yields one parameter per distinct xpath, each flagged mixed.
        /// Names with no custom match fall back to the EInternalColumns names, and other entries
        /// are dropped; columns not shown in the inbox are marked auxiliar.
        /// </summary>
        private List<FilterParameter> GetFilterParameters(JArray filterData, bool isLiveFilter, List<string> smartInboxColumns, List<CustomizedColumnResult> customizedColumns, List<EInternalColumns> addedInternalColumns, Dictionary<Guid, Guid> customizedColumnProcessMap)
        {
            var parameters = new List<FilterParameter>();
            var internalColumns = Enum.GetNames(typeof(EInternalColumns)).ToList();
            foreach (JObject col in filterData)
            {
                var isAuxiliar = !smartInboxColumns.Contains(col.Value<string>("column"));
                var displayName = col.Value<string>("column").Replace("_", " ");
                var customColumnDescriptions = customizedColumns.Where(obj => obj.DisplayName == displayName || obj.DisplayName == col.Value<string>("column"));

                if (customColumnDescriptions.Count() > 0)
                {
                    var addedMetadataXpath = new List<string>();
                    foreach (var customColumnDescription in customColumnDescriptions)
                    {
                        var metadata = GetCustomizedColumnMetadata(customColumnDescription);
                        // Skips descriptions whose xpath was already emitted for this filter
                        // entry, so processes sharing one attribute path give a single parameter.
                        if (!addedMetadataXpath.Contains(metadata.Xpath))
                        {
                            int? rootEntity = null;
                            if (customColumnDescription.InternalColumn != null)
                            {
                                // An internal column reached through custom columns is added only
                                // once across the saved and live passes and gets no root entity.
                                if (addedInternalColumns.Contains((EInternalColumns)customColumnDescription.InternalColumn.Value))
                                {
                                    continue;
                                }
                                addedInternalColumns.Add((EInternalColumns)customColumnDescription.InternalColumn.Value);
                            }
                            else
                            {
                                // Non-internal columns take the root entity of the application of
                                // the process mapped to this column id; every non-internal custom
                                // column the caller gathered is in that map.
                                rootEntity = CApplicationUtils.GetEntityPV(CApplicationUtils.GetProcessApplication(customizedColumnProcessMap[customColumnDescription.Id]));
                            }

                            if (col.Value<string>("type") == ECustomColumnTypes.entity.ToString())
                            {
                                if (col.Value<string>("operator") == SearchType.@in.ToString() || col.Value<string>("operator") == "not-in")
                                {
                                    metadata.Xpath = metadata.Xpath.Substring(0, metadata.Xpath.LastIndexOf(".")) + ".id";
                                }
                            }

                            parameters.Add(BuildFilterParameter(col, rootEntity, metadata, isAuxiliar, isLiveFilter, customColumnDescriptions.Count() > 1));
                            addedMetadataXpath.Add(metadata.Xpath);
                        }
                    }
                }
                else if (internalColumns.Contains(displayName))
                {
                    var metadata = new ParameterMetadata
                    {
                        Xpath = displayName,
                        IsInternalColumn = true
                    };
                    parameters.Add(BuildFilterParameter(col, null, metadata, isAuxiliar, isLiveFilter));
                }
            }
            return parameters;
        }

        /// <summary>
        /// Builds one FilterParameter from a filter entry. An operator containing "between" gives a
        /// from/to range. Otherwise value becomes a list: array objects yield a (processName,
        /// internalId) tuple when both are present, or else internalId or id, and plain values go
        /// through FormatStringValue. Any tuple marks the filter composite, and entity-typed
        /// non-range filters are always auxiliar.
        /// </summary>
        private FilterParameter BuildFilterParameter(JObject col, int? rootEntityId, ParameterMetadata metadata, bool isAuxiliar, bool isLiveFilter, bool isMixedColumn = false)
        {
            var param = new FilterParameter();
            var displayName = col.Value<string>("column");

            if (col.Value<string>("operator").Contains(SearchType.between.ToString()))
            {
                param.IsRangeValue = true;
                param.RangeValue = Tuple.Create(col.Value<string>("from"), col.Value<string>("to"));
            }
            else
            {
                var value = new List<object>();
                if (col["value"] != null)
                {
                    if (col["value"] is JArray)
                    {
                        foreach (var valueItem in col["value"])
                        {
                            if (valueItem is JObject)
                            {
                                if (valueItem["internalId"] != null && valueItem["processName"] != null)
                                {
                                    // E.g. a picked task {processName "Claims", internalId
                                    // "Review"} becomes the tuple ("Claims", "Review"), the shape
                                    // the task pickers produce when several processes are
                                    // involved.
                                    value.Add(Tuple.Create(((dynamic)valueItem)["processName"].ToString(), ((dynamic)valueItem)["internalId"].ToString()));
                                }
                                else
                                {
                                    // Object values without internalId must carry an id property.
                                    value.Add(valueItem["internalId"] != null ? ((dynamic)valueItem)["internalId"].ToString() : ((dynamic)valueItem)["id"].ToString());
                                }
                            }
                            else
                            {
                                value.Add(FormatStringValue(valueItem.ToString()));
                            }
                        }
                    }
                    else
                    {
                        value.Add(FormatStringValue(col.Value<string>("value")));
                    }
                }
                param.Value = value;
                if (value.Any(obj => obj is Tuple<string, string>) == true)
                {
                    param.IsCompositeFilter = true;
                }

                if (col.Value<string>("type") == ECustomColumnTypes.entity.ToString())
                {
                    isAuxiliar = true;
                }
            }

            param.Field = displayName;
            param.SearchType = col.Value<string>("operator");
            param.RootEntityId = rootEntityId;
            param.IsAuxiliar = isAuxiliar;
            param.Metadata = metadata;
            param.IsLiveFilter = isLiveFilter;
            param.IsMixedColumn = isMixedColumn;

            if (metadata.IsInternalColumn)
            {
                // Enum.Parse needs the xpath to be an exact EInternalColumns name; both internal
                // paths in this class set it from an enum name.
                var columnEnum = (EInternalColumns)Enum.Parse(typeof(EInternalColumns), metadata.Xpath);
                // Display-attribute filtering is used for the case label and process columns
                // always, and for the current task except with the in and not-in operators.
                param.UseDisplayAttribAsFilter = (columnEnum == EInternalColumns.CASESLABEL || columnEnum == EInternalColumns.CaseBAWorkflowClass || (columnEnum == EInternalColumns.CurrentTask && param.SearchType != SearchType.@in.ToString() && param.SearchType != "not-in"));
            }

            return param;
        }

        /// <summary>
        /// Replace the special characters in the filter values
        /// </summary>
        /// <param name="value">value to format</param>
        /// <returns>the format value</returns>
        private string FormatStringValue(string value)
        {
            // Only for SQL Server, brackets and percent signs are wrapped in brackets so they
            // match literally inside a LIKE pattern, e.g. "50%[a]" becomes "50[%][[]a]". The
            // bracket replacement runs first so the brackets added around % are not escaped again;
            // other providers get the value unchanged.
            if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.SqlServer)
            {
                if (value.Contains("["))
                {
                    value = value.Replace("[", "[[]");
                }

                if (value.Contains("%"))
                {
                    value = value.Replace("%", "[%]");
                }
            }
            return value;
        }

    }
}
