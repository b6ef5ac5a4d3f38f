/*
 * Manages ad hoc processes through their Draft, Pilot, Published, Versioning, Versioned and
 * Deleted states, along with their authorization, copying, versioning, search and attribute
 * dependency analysis. Most public operations first load the process through ValidateAction, which
 * asks the collaboration service whether the credential may perform the action. They then change
 * the loaded object and persist it inside liveProcessEngineClient.ExecuteChangeSet, usually with
 * callbacks that purge categories and repository data. Versioning and copying share CloneProcess:
 * it clones the process record and its tasks to build a map from old to new task ids, then uses
 * that map to rewire the diagram, assignations and e-mail definitions. Dependency lookup walks
 * task forms as JSON, assignation preconditions, e-mail definitions and gateway conditions to
 * report where one data-schema attribute is used.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.AdHoc;
using Prirenor.Metadata.Forms;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;
using System.Linq;
using PrireNor.Defs;
using Prirenor.Trace.Audit.Logs;
using Prirenor.Trace.Audit.Logs.Model;
using Prirenor.Trace.Audit.Logs.Model.Business;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Newtonsoft.Json;
using LanguageExt;
using Prirenor.Metadata.ProcessEngine.CaseNumbering;
using Prirenor.Metadata.ProcessEngine.Assignations;
using Newtonsoft.Json.Linq;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;


namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Service
{
    using Assignations = Prirenor.Metadata.ProcessEngine.Assignations.Assignations;
    using Condition = Prirenor.Metadata.Process.AdHoc.Condition;

    /// <summary>
    ///     Business Logic Manager Process, Tasks and their Diagram
    /// </summary>
    [DefaultInterfaceImplementationAttribute(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class LiveProcessService : ILiveProcessService
    {
        /// <summary>
        /// Injected collaborators. processRepository and authorizationRepository persist process
        /// records and their authorization child, while liveProcessEngineClient runs changesets,
        /// cache eviction, case handling and storage of forms and other child metadata.
        /// </summary>
        private readonly ILiveProcessTaskService taskService;
        private readonly ILiveProcessDiagramService diagramService;
        private readonly ILiveProcessCollaborationService collaborationService;
        private readonly IResourceCatalog resourceManager;
        private readonly ILiveProcessRepository processRepository;
        private readonly ILiveProcessSingleChildrenRepository<AdhocAuthorization> authorizationRepository;
        private readonly ILiveProcessEngineClient liveProcessEngineClient;
        private readonly ILiveProcessEmailService emailService;

        /// <summary>
        /// Upper bound on prefix length plus suffix length for a customised case number, checked
        /// only when both affixes are present.
        /// </summary>
        private const int CASE_NUMBER_AFFIXES_MAX_LENGTH = 10;

        public LiveProcessService(
            ILiveProcessTaskService taskService,
            ILiveProcessDiagramService diagramService,
            ILiveProcessCollaborationService collaborationService,
            IResourceCatalog resourceManager,
            ILiveProcessRepository processRepository,
            ILiveProcessSingleChildrenRepository<AdhocAuthorization> authorizationRepository,
            ILiveProcessEngineClient liveProcessEngineClient,
            ILiveProcessEmailService emailService
        )
        {
            this.emailService = emailService;
            this.taskService = taskService;
            this.diagramService = diagramService;
            this.collaborationService = collaborationService;
            this.resourceManager = resourceManager;
            this.liveProcessEngineClient = liveProcessEngineClient;
            this.processRepository = processRepository;
            this.authorizationRepository = authorizationRepository;
        }

        /// <summary>
        /// Loads the process and lets the collaboration service check that the credential may
        /// perform the action. The loaded instance is returned so callers can change and save it
        /// without a second load.
        /// </summary>
        public AdhocProcess ValidateAction(ICredential credential, Guid processId, LiveProcessAction action)
        {
            AdhocProcess processRaw = processRepository.Get(processId);
            collaborationService.ValidateAction(credential, processRaw, action);
            return processRaw;
        }

        private string LocalizeKey(string key)
        {
            // Resolves a resource key for the current thread's UI culture name, so validation
            // messages follow the caller's language.
            return resourceManager.GetResource(Thread.CurrentThread.CurrentUICulture.Name, key);
        }

        private void ValidateProcessDisplayName(Guid? processId, Guid? processGroup, string displayName)
        {
            // Blank or whitespace-only names are rejected before any lookup.
            if (string.IsNullOrWhiteSpace(displayName))
            {
                throw new ArgumentException("The process display name can't be empty");
            }

            // Trimming makes ' Sales ' collide with an existing 'Sales' in both checks below.
            displayName = displayName.Trim();

            // A clash counts only against other processes (different Id) outside this version
            // group that are still active, meaning not Versioned or Deleted. The comparison
            // ignores case, so 'sales' matches 'Sales'. When called from CreateProcess, both
            // processId and processGroup are null.
            var alreadyExistsInThisWorkspace = GetAllProcesses().Any(p => p.Id != processId &&
                p.ProcessGroup != processGroup &&
                p.State != ProcessState.Versioned &&
                p.State != ProcessState.Deleted &&
                displayName.Equals(p.DisplayName, StringComparison.InvariantCultureIgnoreCase));

            if (alreadyExistsInThisWorkspace)
            {
                throw new ArgumentException(LocalizeKey("prirenor-quickprocess-message-live-process-name-exist"));
            }

            // Names must also be unique among the processes listed by the engine client, again
            // ignoring case; no id or group is excluded in this check.
            var alreadyExistsInProcessModeler = liveProcessEngineClient.ListPrirenorProcesses().Any(p => displayName.Equals(p.DisplayName, StringComparison.InvariantCultureIgnoreCase));

            if (alreadyExistsInProcessModeler)
            {
                throw new ArgumentException(LocalizeKey("prirenor-quickprocess-message-process-name-exist"));
            }
        }

        private void ValidateCaseNumberAffixesLength(string caseNumberPrefix, string caseNumberSuffix)
        {
            // The check applies only when both affixes are non-empty. Prefix 'ABCDEF' plus suffix
            // '12345' totals 11 and throws, 'ABCDE' plus '12345' totals 10 and passes, and a
            // 15-character prefix with an empty suffix passes.
            if (!String.IsNullOrEmpty(caseNumberPrefix) && !String.IsNullOrEmpty(caseNumberSuffix) && (caseNumberPrefix.Length + caseNumberSuffix.Length > CASE_NUMBER_AFFIXES_MAX_LENGTH))
            {
                throw new ArgumentException("Make sure Prefix plus Suffix characters are less than " + CASE_NUMBER_AFFIXES_MAX_LENGTH);
            }
        }

        /// <summary>
        /// Creates a Draft process at version 1 under the workspace id returned by the engine
        /// client. It is stored inside a changeset whose two follow-up callbacks are null.
        /// </summary>
        public AdhocProcess CreateProcess(ICredential credential, string displayName)
        {
            ValidateProcessDisplayName(null, null, displayName);

            Guid id = Guid.NewGuid();

            // The same id appears in Id and in the catalog name 'Id_{id}'. A fresh ProcessGroup
            // starts a new version chain that later versions of this process share.
            var process = new AdhocProcess
            {
                Id = id,
                State = ProcessState.Draft,
                DisplayName = displayName,
                ParentId = liveProcessEngineClient.GetWorkspaceId(),
                DeployOnParent = false,
                CreationDate = DateTime.Now,
                CatalogName = string.Format("Id_{0}", id),
                Version = 1,
                ProcessGroup = Guid.NewGuid(),
                UserCreatorId = credential.UserId
            };

            liveProcessEngineClient.ExecuteChangeSet(() =>
            {
                processRepository.Create(process);
            }, null, null);

            return process;
        }

        public AdhocTask GetTask(Guid taskId)
        {
            return taskService.GetTask(taskId);
        }

        public AdhocProcess GetProcess(Guid processId)
        {
            return processRepository.Get(processId);
        }

        /// <summary>
        /// Name checks, copy naming, publication, deletion and search all filter this full list in
        /// memory.
        /// </summary>
        public IList<AdhocProcess> GetAllProcesses()
        {
            return processRepository.GetAll();
        }

        /// <summary>
        /// Validation and field copying run inside the action built by UpdateProcessAction, which
        /// the changeset executes. The second callback purges categories and the third calls
        /// PurgeAll on the process repository.
        /// </summary>
        public void UpdateProcess(ICredential credential, AdhocProcessVO rawProcess)
        {
            AdhocProcess processRaw = ValidateAction(credential, rawProcess.Id, LiveProcessAction.UpdateProcess);

            liveProcessEngineClient.ExecuteChangeSet(UpdateProcessAction(processRaw, rawProcess),
                                            () => { liveProcessEngineClient.PurgeCategories(); },
                                            () => { processRepository.PurgeAll(); });
        }

        private Action UpdateProcessAction(AdhocProcess process, AdhocProcessVO rawProcess)
        {
            return () =>
            {
                // The process's own id and version group are excluded, so keeping the current name
                // or sharing it with other versions does not clash.
                ValidateProcessDisplayName(rawProcess.Id, process.ProcessGroup, rawProcess.DisplayName);
                // Affix lengths are checked even when customised case numbering is being switched
                // off.
                ValidateCaseNumberAffixesLength(rawProcess.CaseNumberPrefix, rawProcess.CaseNumberSuffix);

                process.DisplayName = rawProcess.DisplayName;
                process.Description = rawProcess.Description;
                process.Category = rawProcess.Category;
                process.EnableCustomizedCaseNumber = rawProcess.EnableCustomizedCaseNumber;

                // Affixes are saved only when customised numbering is enabled; disabling it leaves
                // previously stored affixes untouched here.
                if (process.EnableCustomizedCaseNumber)
                    liveProcessEngineClient.SaveCaseNumber(rawProcess.Id, rawProcess.CaseNumberPrefix, rawProcess.CaseNumberSuffix);

                processRepository.Update(process);

                // Removes the cached process definition class for this id after the record is
                // updated.
                liveProcessEngineClient.RemoveProcDefClassFromCache(rawProcess.Id);
            };
        }

        public string GetNextCaseNumber(Guid processId, ICAPIWorkItem apiWorkItem)
        {
            AdhocProcess process = processRepository.Get(processId);
            // The process is read only for its EnableCustomizedCaseNumber flag, which goes to the
            // engine client with the work item and id.
            return liveProcessEngineClient.GetNextCaseNumber(apiWorkItem, process.EnableCustomizedCaseNumber, processId);
        }

        public AdhocDataSchema GetAdhocDataSchema(Guid processId)
        {
            // Only the first schema child of the process is used; the result is null if there is
            // none.
            return liveProcessEngineClient.GetByParentId<AdhocDataSchema>(processId).FirstOrDefault();
        }

        public void MoveToDraft(ChangeStateVO changeStateVO)
        {
            // Returning to Draft also re-enables case creation and, inside the same changeset,
            // aborts the process's live cases.
            AdhocProcess processRaw = ValidateAction(changeStateVO.Credential, changeStateVO.ProcessId, LiveProcessAction.ReturnToDraft);

            processRaw.Disabled = false;
            processRaw.State = ProcessState.Draft;

            liveProcessEngineClient.ExecuteChangeSet(() =>
            {
                processRepository.Update(processRaw);
                liveProcessEngineClient.AbortLiveProcessCases(changeStateVO.Credential, changeStateVO.ProcessId);
            },
                () => { liveProcessEngineClient.PurgeCategories(); },
                () => { processRepository.PurgeAll(); });
        }

        public void MoveToPilot(ChangeStateVO changeStateVO)
        {
            // Pilot promotion changes only the state. Its second callback also evicts the
            // process's tasks from the engine cache, unwrapping each task's nullable Id.
            AdhocProcess processRaw = ValidateAction(changeStateVO.Credential, changeStateVO.ProcessId, LiveProcessAction.PromoteToPilot);

            processRaw.State = ProcessState.Pilot;

            liveProcessEngineClient.ExecuteChangeSet(() =>
            {
                processRepository.Update(processRaw);
            },
                () =>
                {
                    liveProcessEngineClient.PurgeCategories();
                    var tasks = taskService.GetTasksByProcess(processRaw.Id.Value);
                    liveProcessEngineClient.RemoveTasksFromCache(tasks.Map(t => t.Id.Value).ToArray());
                },
                () => { processRepository.PurgeAll(); });
        }

        public void MoveToPublished(ChangeStateVO changeStateVO)
        {
            AdhocProcess processRaw = ValidateAction(changeStateVO.Credential, changeStateVO.ProcessId, LiveProcessAction.PromoteToPublished);

            // Beyond the PromoteToPublished action check, publication also needs the credential to
            // pass IsOwnerOrAdmon.
            if (!collaborationService.IsOwnerOrAdmon(changeStateVO.Credential, processRaw))
            {
                throw new ArgumentException(LocalizeKey("prirenor-quickprocess-message-publication-not-allowed"));
            }

            // A null InvalidateCases is treated as true, so live cases are aborted unless the
            // caller explicitly passes false.
            liveProcessEngineClient.ExecuteChangeSet(MoveToPublishedAction(changeStateVO.Credential, changeStateVO.InvalidateCases ?? true, processRaw),
                () => { liveProcessEngineClient.PurgeCategories(); },
                () => { processRepository.PurgeAll(); });
        }

        private Action MoveToPublishedAction(ICredential credential, bool invalidateCases, AdhocProcess process)
        {
            return () =>
            {
                // Finds the previous version that NewVersionOfProcess left in Versioning within
                // the same group and retires it to Versioned before this process becomes
                // Published. Versioned processes then drop out of name checks and default
                // searches.
                var oldPublished = GetAllProcesses()
                    .Where(p => p.ProcessGroup == process.ProcessGroup && p.State == ProcessState.Versioning);

                foreach (var published in oldPublished)
                {
                    published.State = ProcessState.Versioned;
                    processRepository.Update(published);
                }

                process.State = ProcessState.Published;
                processRepository.Update(process);

                if (invalidateCases)
                {
                    liveProcessEngineClient.AbortLiveProcessCases(credential, process.Id.Value);
                }
            };
        }

        public Form GetSummaryForm(Guid processId)
        {
            AdhocProcess process = processRepository.Get(processId);

            // SummaryForm holds a form id that the engine client resolves to the form.
            return liveProcessEngineClient.GetSummaryForm(process.SummaryForm);
        }

        public List<Tuple<string, bool>> DeleteProcess(ICredential credential, Guid processId)
        {
            AdhocProcess processRaw = ValidateAction(credential, processId, LiveProcessAction.DeleteProcess);

            if (!collaborationService.IsOwnerOrAdmon(credential, processRaw))
            {
                throw new ArgumentException(LocalizeKey("prirenor-quickprocess-message-deletion-not-allowed"));
            }

            // Cases are aborted before the changeset and outside it. Their result list is returned
            // to the caller.
            var result = liveProcessEngineClient.AbortLiveProcessCases(credential, processId);

            liveProcessEngineClient.ExecuteChangeSet(Delete(credential, processRaw),
                     () => { liveProcessEngineClient.PurgeCategories(); },
                     () => { processRepository.PurgeAll(); });

            return result;
        }

        private Action Delete(ICredential credential, AdhocProcess process)
        {
            return () =>
            {
                // Reverses the versioning step: a version left in Versioning within the same group
                // goes back to Published, and then this process is marked Deleted. Deleted
                // processes drop out of name checks, copy naming and default searches.
                var oldDraft = GetAllProcesses()
                    .Where(p => p.ProcessGroup == process.ProcessGroup && p.State == ProcessState.Versioning);

                foreach (var draft in oldDraft)
                {
                    draft.State = ProcessState.Published;
                    processRepository.Update(draft);
                }

                process.State = ProcessState.Deleted;
                processRepository.Update(process);

            };
        }

        /// <summary>
        /// Callers treat a null result as meaning no authorization has been stored yet.
        /// </summary>
        public AdhocAuthorization GetAuthorization(Guid processId)
        {
            return authorizationRepository.Get(processId);
        }

        public void SaveAuthorization(ICredential credential, Guid processId, AdhocAuthorization newAuth)
        {
            // The returned process is discarded; this call only enforces the permission check.
            ValidateAction(credential, processId, LiveProcessAction.UpdateAuthorization);

            AdhocAuthorization auth = GetAuthorization(processId);
            if (auth == null)
            {
                // A missing authorization is created with a fresh id and the catalog name
                // 'Authorization_{processId}', parented to the process.
                auth = new AdhocAuthorization
                {
                    Id = Guid.NewGuid(),
                    DeployOnParent = false,
                    CatalogName = string.Format("Authorization_{0}", processId),
                    ParentId = processId
                };
            }

            // The event type compares list sizes. With 2 stored entries and 3 new ones it logs
            // LPAddUser; with 3 and 3, or 3 and 2, it logs LPRemoveUser. A missing stored list
            // counts as an addition, while a null newAuth makes the lifted comparison false.
            var eventType = auth?.Values == null || auth.Values.Count < newAuth?.Values.Count ? EventSubType.PermissionChanges.LPAddUser : EventSubType.PermissionChanges.LPRemoveUser;
            // Logged before auth.Values is overwritten, so the entry captures both the old and the
            // new lists.
            AddToAuditLog(credential, eventType, processId, auth.Values, newAuth?.Values);

            auth.Values = newAuth?.Values;

            // The second callback purges categories and the third calls PurgeAll on the
            // authorization repository.
            liveProcessEngineClient.ExecuteChangeSet(() =>
            {
                authorizationRepository.Save(auth);
            },
            () => { liveProcessEngineClient.PurgeCategories(); },
            () => { authorizationRepository.PurgeAll(); });
        }

        public void DeleteAuthorization(Guid processId)
        {
            // Unlike SaveAuthorization, this uses no permission check, audit entry or changeset.
            // It saves an empty list directly, creating the authorization first if none exists.
            AdhocAuthorization auth = GetAuthorization(processId);
            if (auth == null)
            {
                auth = new AdhocAuthorization
                {
                    Id = Guid.NewGuid(),
                    DeployOnParent = false,
                    CatalogName = string.Format("Authorization_{0}", processId),
                    ParentId = processId
                };
            }

            auth.Values = new List<AuthorizationItem>();

            authorizationRepository.Save(auth);
        }

        public void DisableToCreateCases(ICredential credential, Guid idProcess, bool disable)
        {
            // Toggles case creation without changing the state; passing true sets Disabled.
            AdhocProcess processRaw = ValidateAction(credential, idProcess, LiveProcessAction.DisableProcess);

            processRaw.Disabled = disable;

            liveProcessEngineClient.ExecuteChangeSet(() =>
            {
                processRepository.Update(processRaw);
            },
                () => { liveProcessEngineClient.PurgeCategories(); },
                () => { processRepository.PurgeAll(); });
        }

        public void AddToAuditLog(ICredential credential, EventSubType.PermissionChanges eventSubType, Guid processId, List<AuthorizationItem> oldAuth, List<AuthorizationItem> currentAuth)
        {
            // The payload is a JSON object with processId, oldAuth and currentAuth properties, and
            // the user name and domain come from the credential.
            ILogEvent<EventSubType.PermissionChanges> logEvent =
                new PermissionChangesEvent(eventSubType, JsonConvert.SerializeObject(new { processId, oldAuth, currentAuth }),
                credential.UserName, credential.Domain);

            // The audit logger is resolved through the global service locator rather than the
            // constructor.
            ServiceLocator
                .GlobalLazyComponentForLegacyCode<IAuditLogger>
                .Service
                .Log(logEvent);
        }

        /// <summary>
        /// Scans the supplied metadata for uses of one data-schema attribute and sorts them into
        /// five lists. Nothing is loaded here, so callers must pass the process's diagram, forms,
        /// tasks and assignations. If the schema has no property with exactly that name, all five
        /// lists come back empty.
        /// </summary>
        public AdhocAttibutesDependencesVO GetAttributeDependences(Guid processId, string attribute, AdhocDataSchema schemaLP, AdhocDiagram adhocDiagram, List<Form> formsParent, IList<AdhocTask> adhocTasks, List<Form> formsByTask, List<Assignations> assignationsByTask)
        {
            AdhocAttibutesDependencesVO dependences = new AdhocAttibutesDependencesVO();
            List<DependencesDetailsVO> dependencesForms = new List<DependencesDetailsVO>();
            List<DependencesDetailsVO> dependencesExpressions = new List<DependencesDetailsVO>();
            List<DependencesDetailsVO> dependencesAllocations = new List<DependencesDetailsVO>();
            List<DependencesDetailsVO> dependencesAllocationsUnused = new List<DependencesDetailsVO>();
            List<DependencesDetailsVO> dependencesNotifications = new List<DependencesDetailsVO>();

            if (schemaLP.Properties.Any(prop => prop.Name == attribute))
            {
                foreach (var task in adhocTasks)
                {

                    // Human, generic and send tasks can own forms and assignations, and their
                    // matches are recorded under the task's display name.
                    if (task.TaskType == AdhocTaskType.HumanEvent || task.TaskType == AdhocTaskType.Generic || task.TaskType == AdhocTaskType.SendTask)
                    {
                        formsByTask.ForEach(frm =>
                        {
                            // Forms and assignations are matched to the task through ParentId.
                            if (frm.ParentId == task.Id) FindDependences(frm.Json, attribute, dependencesForms, task.DisplayName);
                        });

                        assignationsByTask.ForEach(assignation =>
                        {
                            if (assignation.ParentId == task.Id) FindDependencesInAssignations(assignation, attribute, dependencesAllocations, dependencesAllocationsUnused, task);
                        });

                        // Only send tasks have their e-mail definitions checked.
                        if (task.TaskType == AdhocTaskType.SendTask)
                        {
                            FindDependencesInNotifications(dependencesNotifications, task, attribute);
                        }
                    }
                    else if (task.TaskType == AdhocTaskType.Exclusive || task.TaskType == AdhocTaskType.Inclusive)
                    {
                        // Exclusive and inclusive gateways reference the attribute through
                        // conditions on their outgoing successors. Successors without an
                        // expression or conditions are skipped.
                        if (task.Successors != null && task.Successors.Count > 0)
                        {
                            foreach (var successor in task.Successors)
                            {
                                if (successor.Expression != null)
                                {
                                    successor.Expression.Conditions?.ForEach((condition) =>
                                    {
                                        AddDependencesForExpressions(attribute, adhocDiagram, adhocTasks, condition, dependencesExpressions, task, successor);
                                    });
                                }
                            }
                        }
                    }
                }

                // Forms belonging to the process itself are recorded in the expressions list,
                // named by the displayName read from their JSON.
                formsParent.ForEach(frm =>
                {
                    FindDependences(frm.Json, attribute, dependencesExpressions, GetDisplayNameFromForm(frm.Json));
                });
            }

            // Every list is assigned even when empty, so the result never carries null lists.
            dependences.forms = dependencesForms;
            dependences.expressions = dependencesExpressions;
            dependences.allocations = dependencesAllocations;
            dependences.allocationsUnused = dependencesAllocationsUnused;
            dependences.notifications = dependencesNotifications;
            return dependences;
        }


        private void FindDependencesInNotifications(List<DependencesDetailsVO> dependencesNotifications, AdhocTask task, string attribute)
        {
            Guid idTask = task.Id.Value;
            var getEmailDef = emailService.GetByParentId(idTask);
            // A task without an e-mail definition is checked against a new empty definition
            // instead of None.
            var emailDef = getEmailDef.Some(k => k).None(new AdhocEmailDefinition());
            if (DefinitionContainsAttribute(emailDef, attribute))
            {
                dependencesNotifications.Add(new DependencesDetailsVO { name = task.DisplayName, connector = null, Assignation = null});
            }
        }

        private bool DefinitionContainsAttribute(AdhocEmailDefinition emailDef, string attribute)
        {
            // Subject and body reference an attribute as a tag, so attribute 'Amount' is found in
            // 'Total <Amount>'. Recipient lists instead need a value equal to 'Amount' itself.
            string attributeLink = "<" + attribute + ">";

            bool existRecipientTo = emailDef.To != null && emailDef.To.Any(recipient => recipient.Value.Equals(attribute));
            bool existRecipientCc = emailDef.Cc != null && emailDef.Cc.Any(recipient => recipient.Value.Equals(attribute));
            bool existRecipientBcc = emailDef.Bcc != null && emailDef.Bcc.Any(recipient => recipient.Value.Equals(attribute));
            bool existInSubject = !String.IsNullOrEmpty(emailDef.Subject) && emailDef.Subject.Contains(attributeLink);
            bool existInContent = !String.IsNullOrEmpty(emailDef.Content) && emailDef.Content.Contains(attributeLink);

            return existRecipientTo || existRecipientCc || existRecipientBcc || existInSubject || existInContent;
        }

        private string GetDisplayNameFromForm(string objectJson)
        {
            // Returns an empty string when properties.displayName is absent; objectJson must be a
            // JSON object, or JObject.Parse throws.
            JObject jsonQuery = JObject.Parse(objectJson);
            string displayName = string.Empty;

            if (jsonQuery["properties"] != null && jsonQuery["properties"]["displayName"] != null)
            {
                displayName = jsonQuery["properties"]["displayName"].ToString();
            }

            return displayName;
        }

        private void FindDependences(string objectJson, string attribute, List<DependencesDetailsVO> dependences, string adhocTaskDisplayName)
        {
            // A dotted attribute names a table column. 'Orders.Total' looks for xpath 'Total'
            // inside a grid bound to 'Orders', while 'Name' is searched as it stands. With more
            // than one dot, only the first two segments are used.
            string[] attributeSplit = attribute.Split('.');

            var attributeXpath = attributeSplit.Count() > 1 ? attributeSplit[1] : attribute;

            // The walk starts from the top-level 'elements' array of the form JSON.
            var elements = JObject.Parse(objectJson)["elements"];
            bool isInTable = attributeSplit.Count() > 1;
            GetDependences(dependences, adhocTaskDisplayName, attributeSplit, attributeXpath, elements, isInTable);
        }

        private Precondition FindPreconditionProperty(Assignations assignations)
        {
            // Picks the first precondition of the additional-attribute performer type, or null
            // when there are no preconditions.
            return assignations.Preconditions?.Find(f => f.Type == PerformersType.aditionalAttribute);
        }

        private void FindDependencesInAssignations(Assignations assignation, string attribute, List<DependencesDetailsVO> dependencesAllocations, List<DependencesDetailsVO> dependencesAllocationsUnused, AdhocTask adhocTask)
        {
             var precondition = FindPreconditionProperty(assignation);
             // A rule matches when its data binding xpath contains the attribute as a substring,
             // so 'Name' also matches an xpath containing 'CustomerName'.
             var exist = precondition?.Condition?.Rules?.Find(r => r.DataBinding.Xpath.Contains(attribute));

             if (exist != null)
             {
                // A precondition that references the attribute while a different performer type is
                // selected counts as unused, and that entry carries the assignation.
                if (assignation.SelectedPerformerType != PerformersType.aditionalAttribute)
                {
                    dependencesAllocationsUnused.Add(new DependencesDetailsVO { name = adhocTask.DisplayName, connector = null, Assignation = assignation });
                }
                else
                {
                        dependencesAllocations.Add(new DependencesDetailsVO { name = adhocTask.DisplayName, connector = null });
                }
             }
        }

        private static void GetDependences(List<DependencesDetailsVO> dependences, string adhocTaskDisplayName, string[] attributeSplit, string attributeXpath, JToken elements, bool isInTable)
        {
            // Recursive walk over one form element array. Containers (adhocgroup,
            // adhoccontentpanel, horizontal, panel) have their direct children checked and are
            // then descended into, and tabs are descended page by page. Other elements are checked
            // as a grid during a column search, or as a plain field or link otherwise. A match
            // ends the scan of the current array only.
            for (int i = 0; i < elements.Length(); i++)
            {
                if (elements != null && (elements[i]["type"]?.ToString() == "adhocgroup" || elements[i]["type"]?.ToString() == "adhoccontentpanel" || elements[i]["type"]?.ToString() == "horizontal" || elements[i]["type"]?.ToString() == "panel"))
                {
                    var subElements = elements[i]["elements"];

                    for (int j = 0; j < subElements.Length(); j++)
                    {
                        // A direct child bound to the attribute's xpath records the task name once
                        // and stops scanning this array.
                        if (attributeXpath == subElements[j]["properties"]["xpathAdhoc"]?["xpath"].ToString())
                        {
                            if (!dependences.Any(dependence => dependence.name == adhocTaskDisplayName))
                            {
                                dependences.Add(new DependencesDetailsVO { name = adhocTaskDisplayName });
                            }

                            return;
                        }
                        else if (isInTable)
                        {
                            // During a column search, each child is also tried as a grid bound to
                            // the table part.
                            ValidateDependencesInTable(dependences, adhocTaskDisplayName, attributeSplit, attributeXpath, subElements[j]);
                        }
                    }

                    // Recursion reaches containers nested deeper than one level, since the loop
                    // above only looks at direct children.
                    GetDependences(dependences, adhocTaskDisplayName, attributeSplit, attributeXpath, elements[i]["elements"], isInTable);
                    continue;
                }
                else if (elements[i]["type"].ToString() == "adhoctab")
                {
                    // Each child of a tab element is a page whose own elements are walked.
                    var subElements = elements[i]["elements"];

                    for (int j = 0; j < subElements.Length(); j++)
                    {
                        var subSubElements = elements[i]["elements"][j]["elements"];
                        GetDependences(dependences, adhocTaskDisplayName, attributeSplit, attributeXpath, subSubElements, isInTable);
                    }
                } else if (isInTable)
                {
                    // During a column search, the element itself is tried as the grid, and the
                    // walk of this array stops once the task is recorded.
                    ValidateDependencesInTable(dependences, adhocTaskDisplayName, attributeSplit, attributeXpath, elements[i]);

                    if (dependences.Any(dependence => dependence.name == adhocTaskDisplayName))
                    {
                        return;
                    }
                }
                else if (IsAdhoclinkAndContainsXpath(attributeXpath, elements, i) || (elements != null && attributeXpath == elements[i]["properties"]["xpathAdhoc"]?["xpath"]?.ToString()))
                {
                    if (!dependences.Any(dependence => dependence.name == adhocTaskDisplayName))
                    {
                        dependences.Add(new DependencesDetailsVO { name = adhocTaskDisplayName });
                    }

                    return;
                }
            }
        }

        private static void ValidateDependencesInTable(List<DependencesDetailsVO> dependences, string adhocTaskDisplayName, string[] attributeSplit, string attributeXpath, JToken elements)
        {
            // The element qualifies only as an adhocgrid whose xpathAdhoc.xpath equals the table
            // part (attributeSplit[0]) and which has child elements. Its columns then match by
            // their own xpath or, for adhoccolumnlink, by the nested link path. The task name is
            // added at most once.
            for (int j = 0; j < elements.Length(); j++)
            {
                if (elements["type"].ToString() == "adhocgrid" && (elements["properties"]["xpathAdhoc"]?["xpath"].ToString() == attributeSplit[0] && elements["elements"] != null))
                {
                    var subElements = elements["elements"];

                    for (int k = 0; k < subElements.Length(); k++)
                    {
                        if (IsAdhoccolumnlinkAndContainsXPath(attributeXpath, subElements, k) || subElements[k]["properties"]["xpathAdhoc"]?["xpath"]?.ToString() == attributeXpath)
                        {
                            if (!dependences.Any(dependence => dependence.name == adhocTaskDisplayName))
                            {
                                dependences.Add(new DependencesDetailsVO { name = adhocTaskDisplayName });
                            }

                            return;
                        }
                    }
                }
            }
        }

        private static bool IsAdhoclinkAndContainsXpath(string attributeXpath, JToken elements, int index)
        {
            // Only adhoclink elements qualify, and the compared value sits at
            // properties.link.xpath.xpath.baxpath.xpath.
            if (elements[index]["type"]?.ToString() == "adhoclink")
            {
                return attributeXpath == elements[index]["properties"]["link"]?["xpath"]?["xpath"]?["baxpath"]?["xpath"].ToString();
            }

            return false;
        }


        private static bool IsAdhoccolumnlinkAndContainsXPath(string attributeXpath, JToken subElements, int subIndex)
        {
            // Column counterpart of IsAdhoclinkAndContainsXpath, applied to adhoccolumnlink
            // elements inside a grid.
            if (subElements[subIndex]["type"]?.ToString() == "adhoccolumnlink")
            {
                return attributeXpath == subElements[subIndex]["properties"]["link"]?["xpath"]?["xpath"]?["baxpath"]?["xpath"].ToString();
            }

            return false;
        }

        private static void AddDependencesForExpressions(string attribute, AdhocDiagram adhocDiagram, IList<AdhocTask> adhocTasks, Condition condition, List<DependencesDetailsVO> dependencesExpressions, AdhocTask task, Successor successor)
        {
            // A condition naming the attribute records the successor task's display name and the
            // label of the connector from this gateway to that successor. Either value is null
            // when the task, the diagram element or the connector is not found.
            if (condition.Property == attribute)
            {
                AdhocTask taskSuccessor = adhocTasks.FirstOrDefault(tarea => tarea.Id.ToString() == successor.Task.ToString());
                AdhocDiagramElement getSuccessor = adhocDiagram.Elements.FirstOrDefault(suc => suc.Id == task.Id);
                string taskConnectorName = getSuccessor?.Connectors.FirstOrDefault(conn => conn.Successor == successor.Task)?.DisplayName;
                dependencesExpressions.Add(new DependencesDetailsVO { name = taskSuccessor?.DisplayName, connector = taskConnectorName});
            }
        }

        public bool IsWfUserEntity(Guid? relatedEntity)
        {
            return liveProcessEngineClient.IsWfUserEntity(relatedEntity);
        }

        public AdhocProcess NewVersionOfProcess(ChangeStateVO changeStateVO)
        {
            // The new version is cloned as a Draft in the same group with Version plus one, and
            // the current process moves to Versioning until the new one is published or deleted.
            // Both steps share one changeset whose second callback is null and whose third calls
            // PurgeAll on the engine client.
            AdhocProcess process = ValidateAction(changeStateVO.Credential, changeStateVO.ProcessId, LiveProcessAction.VersionProcess);

            var newProcessId = Guid.NewGuid();
            liveProcessEngineClient.ExecuteChangeSet(() =>
            {
                CloneProcess(changeStateVO.Credential, process, newProcessId, true);
                MoveToVersioned(process);
            },
                null,
                () => { liveProcessEngineClient.PurgeAll(); });

            // The new process is reloaded by id after the changeset rather than taken from the
            // clone.
            return GetProcess(newProcessId);
        }

        public AdhocProcess CopyProcess(ICredential credential, Guid processId)
        {
            // A copy is an independent process with a new group, a derived name and customised
            // numbering off; the source keeps its state.
            AdhocProcess process = ValidateAction(credential, processId, LiveProcessAction.CopyProcess);

            var newProcessId = Guid.NewGuid();
            liveProcessEngineClient.ExecuteChangeSet(() =>
            {
                CloneProcess(credential, process, newProcessId, false);
            },
                null,
                () => { liveProcessEngineClient.PurgeAll(); });

            return GetProcess(newProcessId);
        }

        public Option<JObject> GetFormContent(ICredential credential, Guid taskId)
        {
            // A null Json converts implicitly to None, so a task without a form yields None rather
            // than a parse error. Only the first form child is read.
            Option<string> maybeFormJson = liveProcessEngineClient.GetByParentId<Form>(taskId).FirstOrDefault()?.Json;

            return maybeFormJson.Map(s => JObject.Parse(s));
        }

        private void CloneProcess(ICredential credential, AdhocProcess process, Guid newProcessId, bool newVersion)
        {
            // Order matters here. CloneBasicInfo persists the new process record that later
            // children point to, and CloneTasks returns the old-to-new task id map needed to
            // rewire the diagram, assignations and e-mail definitions. Ownership of the source is
            // read once and shared by the basic-info and collaboration steps.
            bool isOwner = collaborationService.IsOwner(credential, process);
            AdhocProcess newProcess = CloneBasicInfo(credential, process, newProcessId, newVersion, isOwner);
            Dictionary<Guid, Guid> taskMap = CloneTasks(process, newProcess);
            CloneDiagram(process, newProcess, taskMap);
            CloneDataSchema(process, newProcess);
            CloneCaseNumber(process, newProcess, newVersion);
            CloneAuthorization(process, newProcess);
            CloneAssignations(taskMap);
            CloneCollaboration(process, newProcess, newVersion, isOwner);
            CloneEmailNotification(taskMap);
        }

        private void MoveToVersioned(AdhocProcess process)
        {
            // Versioning marks the source as superseded but still live. MoveToPublishedAction
            // later turns it into Versioned, or Delete restores it to Published.
            process.State = ProcessState.Versioning;
            processRepository.Update(process);
        }

        private string GetCopyName(string displayName)
        {
            // Collects the text after 'Name - Copy' from every non-deleted process whose name
            // starts with it. With 'Plan - Copy' and 'Plan - Copy (2)' present, the suffixes are
            // '' and ' (2)', count rises to 3 and the result is 'Plan - Copy (3)'.
            String newName = displayName + " - Copy";

            List<String> names = new List<string>();

            // First, obtain other existing names   
            foreach (AdhocProcess p in this.GetAllProcesses())
            {
                if (p.State != ProcessState.Deleted && p.DisplayName.StartsWith(newName))
                {
                    names.Add(p.DisplayName.Substring(newName.Length));
                }
            }

            int count = 2;
            if (names.Contains(""))
            {
                // It's not the first copy
                while (names.Contains(" (" + count + ")"))
                {
                    count++;
                }
            }
            else
            {
                // Without an exact 'Plan - Copy' the unnumbered name is returned, even if numbered
                // copies exist.
                count = 0;
            }

            return count <= 0 ? newName : newName + " (" + count + ")";
        }

        private AdhocProcess CloneBasicInfo(ICredential credential, AdhocProcess process, Guid newProcessId, bool newVersion, bool isOwner)
        {
            // Starts from a JSON deep copy carrying the new id, so every other field comes from
            // the source. Cloning version 3 as a new version gives Version 4 and catalog name
            // 'Id_{newId}_4', while a copy stays at 3 with 'Id_{newId}_3'.
            AdhocProcess newProcess = this.DeepClone(newProcessId, process);
            var newVersionNumber = process.Version;

            if (newVersion)
            {
                newVersionNumber++;
            }
            else
            {
                // Copies get a unique name, their own version group and no customised numbering. A
                // non-owner who copies becomes the creator, while an owner keeps the original
                // creator id.
                newProcess.DisplayName = GetCopyName(newProcess.DisplayName);
                newProcess.ProcessGroup = Guid.NewGuid();
                newProcess.EnableCustomizedCaseNumber = false;
                if(!isOwner) newProcess.UserCreatorId = credential.UserId;
            }
            
            // In both cases the clone starts enabled, in Draft, with the current time as its
            // creation date.
            newProcess.Disabled = false;
            newProcess.State = ProcessState.Draft;
            newProcess.CreationDate = DateTime.Now;
            newProcess.CatalogName = string.Format("Id_{0}_{1}", newProcess.Id, newVersionNumber);
            newProcess.Version = newVersionNumber;

            // The summary form is cloned before saving, so the new record stores the new form's
            // id.
            if (process.SummaryForm.HasValue)
            {
                CloneSummaryForm(process, newProcess);
            }

            // The new record is persisted through Update, not Create.
            processRepository.Update(newProcess);

            return newProcess;
        }

        private Guid CloneForm(Form form, Guid parentObjectGuid, Guid? parentProcessGuid, Guid? oldParentProcessGuid)
        {
            // Creates a form with a fresh id and catalog name 'Form_{id}', parented to
            // parentObjectGuid, with its JSON rewritten to point at the new process.
            Guid newGuid = Guid.NewGuid();
            string name = string.Format("Form_{0}", newGuid);
            Form newForm = new Form { Id = newGuid, CatalogName = name };
            newForm.Json = ChangeProcessGuid(parentProcessGuid, oldParentProcessGuid, form.Json);
            newForm.ParentId = parentObjectGuid;
            newForm.DeployOnParent = false;

            liveProcessEngineClient.SaveForm(newForm);

            return newGuid;
        }

        private string ChangeProcessGuid(Guid? parentProcessGuid, Guid? oldParentProcessGuid, string formJson)
        {
            // Rewriting happens only when both ids are given and the JSON mentions a combo, column
            // combo or suggest control. It replaces the exact text '"processguid":"<old id>"' with
            // the new id.
            if (parentProcessGuid.HasValue && oldParentProcessGuid.HasValue)
            {
                if (formJson.Contains("adhoccolumncombo") || formJson.Contains("adhoccombo") || formJson.Contains("adhocsuggest"))
                {
                    string oldProcessGuid = "\"processguid\":\"" + oldParentProcessGuid.ToString() + "\"";
                    string newProcessGuid = "\"processguid\":\"" + parentProcessGuid.ToString() + "\"";

                    formJson = formJson.Replace(oldProcessGuid, newProcessGuid);
                }
            }

            return formJson;
        }

        private void CloneSummaryForm(AdhocProcess process, AdhocProcess newProcess)
        {
            // Returns early when the summary form cannot be resolved, leaving the clone's
            // SummaryForm equal to the source's id.
            Form summaryForm = GetSummaryForm(process.Id.Value);
            if (summaryForm == null)
            {
                return;
            }

            Guid summaryFormGuid = CloneForm(summaryForm, newProcess.Id.Value, newProcess.Id.Value, process.Id);

            newProcess.SummaryForm = summaryFormGuid;
        }

        private Dictionary<Guid, Guid> CloneTasks(AdhocProcess process, AdhocProcess newProcess)
        {
            // Ids are allocated for every task before any clone is made, so successors that point
            // to a later task can already be remapped. Every successor must refer to a task of the
            // same process, or the dictionary lookup throws KeyNotFoundException.
            var tasks = taskService.GetTasksByProcess(process.Id.Value);

            // Preparing new Ids
            Dictionary<Guid, Guid> taskMap = new Dictionary<Guid, Guid>();
            foreach (AdhocTask t in tasks)
            {
                taskMap[t.Id.Value] = Guid.NewGuid();
            }

            // Clone
            foreach (AdhocTask t in tasks)
            {
                AdhocTask newTask = this.DeepClone(taskMap[t.Id.Value], t);
                newTask.ParentId = newProcess.Id;

                // Mapping
                newTask.Successors.ForEach(s => { s.Task = taskMap[s.Task]; });

                liveProcessEngineClient.Save(newTask);

                // Forms
                List<Form> forms = liveProcessEngineClient.GetByParentId<Form>(t.Id);
                // Only the first form of each task is cloned, pointed at the new task and the new
                // process.
                if (forms.Any())
                {
                    CloneForm(forms[0], newTask.Id.Value, newProcess.Id, process.Id);
                }
            }

            return taskMap;
        }

        private void CloneDiagram(AdhocProcess process, AdhocProcess newProcess, Dictionary<Guid, Guid> taskMap)
        {
            // Every element id, successor, predecessor, rule target and connector successor is
            // remapped through taskMap. The diagram must therefore reference only tasks of this
            // process, or an unknown id throws KeyNotFoundException. A missing diagram is skipped.
            AdhocDiagram diagram = diagramService.GetProcessDiagram(process.Id.Value);
            if (diagram == null)
            {
                return;
            }

            AdhocDiagram newDiagram = this.DeepClone(Guid.NewGuid(), diagram);

            foreach (AdhocDiagramElement ele in newDiagram.Elements)
            {
                List<Guid> successors = new List<Guid>();
                ele.Successors.ForEach(guid => { successors.Add(taskMap[guid]); });

                List<Guid> predecessors = new List<Guid>();
                ele.Predecessors.ForEach(guid => { predecessors.Add(taskMap[guid]); });

                ele.Id = taskMap[ele.Id];
                ele.Successors = successors;
                ele.Predecessors = predecessors;
                ele.Rules.ForEach(rule => { rule.Target = taskMap[rule.Target]; });
                ele.Connectors.ForEach(succesor => { succesor.Successor = taskMap[succesor.Successor]; });
            }
            newDiagram.ParentId = newProcess.Id;
            newDiagram.CatalogName = string.Format("Diagram_{0}", newProcess.Id);

            liveProcessEngineClient.Save(newDiagram);
        }

        private void CloneDataSchema(AdhocProcess process, AdhocProcess newProcess)
        {
            List<AdhocDataSchema> dataSchemaList = liveProcessEngineClient.GetByParentId<AdhocDataSchema>(process.Id);
            if (dataSchemaList == null || dataSchemaList.Count == 0)
            {
                return;
            }

            // Only the first schema is cloned, and only when it has at least one property.
            if (dataSchemaList[0].Properties == null || (dataSchemaList[0].Properties != null && dataSchemaList[0].Properties.Count == 0))
            {
                return;
            }

            AdhocDataSchema newDataSchema = this.DeepClone(Guid.NewGuid(), dataSchemaList[0]);
            newDataSchema.ParentId = newProcess.Id;

            liveProcessEngineClient.Save(newDataSchema);
        }

        private void CloneCaseNumber(AdhocProcess process, AdhocProcess newProcess, bool newVersion)
        {
            List<CaseNumber> caseNumberList = liveProcessEngineClient.GetByParentId<CaseNumber>(process.Id);
            if (caseNumberList == null || caseNumberList.Count == 0)
            {
                return;
            }

            // Case number settings carry over only into new versions. Copies start without them,
            // consistent with EnableCustomizedCaseNumber being cleared in CloneBasicInfo.
            if (newVersion)
            {
                CaseNumber newCaseNumber = this.DeepClone(Guid.NewGuid(), caseNumberList[0]);
                newCaseNumber.ParentId = newProcess.Id;

                liveProcessEngineClient.Save(newCaseNumber);
            }
        }

        private void CloneAuthorization(AdhocProcess process, AdhocProcess newProcess)
        {
            // The authorization list is cloned for both new versions and copies.
            AdhocAuthorization auth = GetAuthorization(process.Id.Value);
            if (auth == null)
            {
                return;
            }

            AdhocAuthorization newAuthorization = this.DeepClone(Guid.NewGuid(), auth);
            newAuthorization.ParentId = newProcess.Id;

            authorizationRepository.Save(newAuthorization);
        }

        private void CloneAssignations(Dictionary<Guid, Guid> taskMap)
        {
            // Each source task's assignations are cloned under the matching new task id.
            Clone(taskMap, (key) =>
            {
                return liveProcessEngineClient.FindAssignationsByTask(key);
            });
        }

        private void CloneEmailNotification(Dictionary<Guid, Guid> taskMap)
        {
            Clone(taskMap, (key) =>
            {
                return liveProcessEngineClient.GetByParentId<AdhocEmailDefinition>(key).FirstOrDefault();
            });
        }

        private void Clone<T>(Dictionary<Guid, Guid> taskMap, Func<Guid, T> provider) where T : MetadataObjectAdapter
        {
            // For each old-to-new task pair, this fetches one child of the old task, deep copies
            // it with a fresh id and saves it under the new task. Tasks with no such child are
            // skipped.
            foreach (KeyValuePair<Guid, Guid> pair in taskMap)
            {
                var element = provider.Invoke(pair.Key);

                if (element != null)
                {
                    var newElement = this.DeepClone(Guid.NewGuid(), element);
                    newElement.ParentId = pair.Value;
                    liveProcessEngineClient.Save(newElement);
                }
            }
        }

        private void CloneCollaboration(AdhocProcess process, AdhocProcess newProcess, bool newVersion, bool isOwner)
        {
            AdhocCollaboration existingCollaboration = collaborationService.GetCollaboration(process.Id.Value);
            AdhocCollaboration newCollaboration;
            // A fresh collaboration is built when the source has none or when a non-owner makes a
            // copy. New versions and owner copies keep a deep copy of the existing collaboration.
            if (existingCollaboration == null || (!newVersion && !isOwner))
            {
                newCollaboration = collaborationService.GetNewCollaboration(newProcess);
            }
            else
            {
                newCollaboration = this.DeepClone(Guid.NewGuid(), existingCollaboration);
                newCollaboration.ParentId = newProcess.Id;
            }

            liveProcessEngineClient.Save(newCollaboration);
            authorizationRepository.PurgeAll();
        }

        private T DeepClone<T>(Guid id, T toClone) where T : MetadataObjectAdapter
        {
            // Round-trips the object through Newtonsoft JSON, producing a separate object graph so
            // edits to the clone's children do not reach the source. Members the serializer skips
            // are not carried over, and only Id is replaced afterwards.
            T obj = JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(toClone));
            obj.Id = id;
            return obj;
        }

        public IEnumerable<AdhocProcess> SearchProcesses(ICredential credential, AdhocPaginationInfo paginationInfo, string state, Guid? category)
        {
            // Filters, then computes TotalPages, which may lower PageNumber, then sorts and pages
            // using the adjusted values; this order of calls matters.
            var allProcesses = this.GetAllProcesses();
            var processes = FilterResult(credential, state, category, allProcesses);
            CalculateTotalPages(paginationInfo, processes);
            processes = PaginateResult(paginationInfo, processes);
            return processes;
        }

        private IEnumerable<AdhocProcess> FilterResult(ICredential credential, string state, Guid? category, IList<AdhocProcess> allProcesses)
        {
            Func<AdhocProcess, bool> filterByState;
            if (category != null)
            {
                // A Guid.Empty category selects processes with no category. Without a state,
                // Versioned and Deleted processes are hidden; with a state, only processes whose
                // state name equals it exactly, such as 'Pilot', are kept.
                category = category == Guid.Empty ? null : category;
                if (state == null)
                {
                    filterByState = (obj) => obj.Category == category && obj.State != ProcessState.Versioned && obj.State != ProcessState.Deleted;
                }
                else
                {
                    filterByState = (obj) => obj.Category == category && obj.State.ToString() == state;
                }
            }
            else if (state == null)
            {
                filterByState = (obj) => obj.State != ProcessState.Versioned && obj.State != ProcessState.Deleted;
            }
            else
            {
                filterByState = (obj) => obj.State.ToString() == state;
            }

            // The result is then limited to processes the credential may update.
            return allProcesses
                .Where(filterByState)
                .Where(p => collaborationService.CanUpdateProcess(credential, p));
        }

        private void CalculateTotalPages(AdhocPaginationInfo paginationInfo, IEnumerable<AdhocProcess> processes)
        {
            if (paginationInfo == null || paginationInfo.PageNumber <= 0 || paginationInfo.PageSize <= 0)
            {
                return;
            }

            // Ceiling division: 25 processes with page size 10 give (25 + 9) / 10 = 3 pages, and a
            // requested page 5 is lowered to 3. An empty result gives 0 pages and PageNumber 0,
            // which makes PaginateResult skip paging.
            paginationInfo.TotalPages = processes.Any() ? ((processes.Count() + paginationInfo.PageSize - 1) / paginationInfo.PageSize) : 0;

            if (paginationInfo.PageNumber > paginationInfo.TotalPages)
            {
                paginationInfo.PageNumber = paginationInfo.TotalPages;
            }
        }

        private IEnumerable<AdhocProcess> PaginateResult(AdhocPaginationInfo paginationInfo, IEnumerable<AdhocProcess> processes)
        {
            // Without pagination info or an OrderBy value, results are sorted by state, then name,
            // and returned unpaged.
            if (paginationInfo == null || paginationInfo.OrderBy == null)
            {
                return processes.OrderBy(p => p.State).ThenBy(p => p.DisplayName);
            }

            // An unknown OrderBy value leaves the order unchanged, but paging still applies.
            switch (paginationInfo.OrderBy)
            {
                case "displayName":
                    processes = OrderListBy(processes, (obj) => obj.DisplayName, paginationInfo.OrderType);
                    break;
                case "creationDate":
                    processes = OrderListBy(processes, (obj) => obj.CreationDate, paginationInfo.OrderType);
                    break;
                case "state":
                    processes = OrderListBy(processes, (obj) => obj.State, paginationInfo.OrderType);
                    break;
            }

            if (paginationInfo.PageNumber > 0 && paginationInfo.PageSize > 0)
            {
                // Page 3 with size 10 skips 20 processes and takes 10.
                processes = processes
                    .Skip(paginationInfo.PageSize * (paginationInfo.PageNumber - 1))
                    .Take(paginationInfo.PageSize);
            }

            return processes;
        }

        private IEnumerable<AdhocProcess> OrderListBy(IEnumerable<AdhocProcess> processes, Func<AdhocProcess, object> parameter, string orderType)
        {
            // Any orderType other than exactly 'Desc', including null, sorts ascending.
            return orderType != "Desc" ? processes.OrderBy(parameter) : processes.OrderByDescending(parameter);
        }
    }

}
