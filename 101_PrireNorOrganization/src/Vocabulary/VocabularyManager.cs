/*
 * Exposes vocabularies to web callers, working through the injected business policy for every
 * lookup. It returns a tree of the global and per-application vocabularies with view and modify
 * permissions, the process and workflow vocabularies of one application, and the definitions of a
 * vocabulary. It also updates a definition's constant value. Reading definitions and writing are
 * gated by the credential's vocabulary permissions, and each successful update is written to the
 * audit log with its old and new value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.BusinessRules.Vocabularies;
using Prirenor.Trace.Audit.Logs;
using Prirenor.Trace.Audit.Logs.Model.Business;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;
using PrireNor.Web.Interfaces.Vocabulary;
using PrireNor.Web.Interfaces.Vocabulary.Model;
using Newtonsoft.Json;

namespace PrireNor.Organization.Vocabulary
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class VocabularyManager : IVocabularyFacade
    {
        private readonly IBLBusinessPolicy _blBusinessPolicy;
        private readonly IAuthenticationService _authenticationService;
        private readonly IAuditLogger _auditLogger;
        public VocabularyManager(IBLBusinessPolicy blBusinessPolicy, IAuthenticationService authenticationService, IAuditLogger auditLogger)
        {
            _blBusinessPolicy = blBusinessPolicy;
            _authenticationService = authenticationService;
            _auditLogger = auditLogger;
        }

        /// <summary>
        /// The global entry uses permissions requested with all three ids set to 0; each
        /// application then gets its own entry, with null vocabulary info when no vocabulary is
        /// attached to it.
        /// </summary>
        public VocabularyApplicationsVO GetAllApplicationsNode(ICredential credential)
        {
            VocabularyJson vocabularyJson = _blBusinessPolicy.GetGlobalVocabulary();
            VocabularyPermissions permissions = _blBusinessPolicy.getVocabularyPermissions(0, 0, 0, credential);

            var globalInfo = new VocabularyInfo(vocabularyJson.Id.Value, vocabularyJson.CatalogName, new PermissionInfo(permissions.bCanViewData, permissions.bCanModifyRecords));

            var applicationsInfo = new List<ApplicationInfo>();
            foreach (PrireNor.Defs.WFES.CApplicationVO process in _blBusinessPolicy.getAllApplications().Items)
            {
                var vocabularyApplication = _blBusinessPolicy.GetVocabularyByApllication(process.Guid);
                permissions = _blBusinessPolicy.getVocabularyPermissions(process.Id, 0, 0, credential);
                if (null != vocabularyApplication)
                {
                    applicationsInfo.Add(new ApplicationInfo(process.Guid, process.DisplayName, new VocabularyInfo(vocabularyApplication.Id.Value, vocabularyApplication.CatalogName, new PermissionInfo(permissions.bCanViewData, permissions.bCanModifyRecords))));
                }
                else
                {
                    applicationsInfo.Add(new ApplicationInfo(process.Guid, process.DisplayName, null));
                }
                
            }
            return new VocabularyApplicationsVO(globalInfo, applicationsInfo);
        }

        /// <summary>
        /// Walks application, then its processes, then each process's workflows, producing one
        /// entry per process that lists its workflow versions. A workflow without a vocabulary gets
        /// null info and no permission lookup.
        /// </summary>
        public List<VocabularyProcessesVO> GetProcessesByApplications(Guid application, ICredential credential)
        {
            List<VocabularyProcessesVO> vocabularyProcessesesVO = new List<VocabularyProcessesVO>();
            var applicationInfo = _blBusinessPolicy.getAllApplicationById(application);

            foreach (ProcessVO _process in _blBusinessPolicy.getApplicationProcesses(applicationInfo.Id))
            {
                List<WorkflowInfo> listWorkflowsInfo = new List<WorkflowInfo>();
                foreach (WorkflowCompleteVO _workflow in _blBusinessPolicy.getProcessWorkflow(_process.IdProcess))
                {
                    var vocabularyWorkFlow = _blBusinessPolicy.GetVocabularyByWorkFlow(_workflow.GuidWorkflow);
                    if (null != vocabularyWorkFlow)
                    {
                        // Permissions are resolved with the application, process and workflow ids
                        // together, so each workflow can carry different rights from its siblings.
                        var permissions = _blBusinessPolicy.getVocabularyPermissions(applicationInfo.Id, _process.IdProcess, _workflow.Id, credential);
                        listWorkflowsInfo.Add(new WorkflowInfo(_workflow.WorkflowVersion, new VocabularyInfo(vocabularyWorkFlow.Id.Value, vocabularyWorkFlow.CatalogName, new PermissionInfo(permissions.bCanViewData, permissions.bCanModifyRecords)))); 
                    }
                    else
                    {
                        listWorkflowsInfo.Add(new WorkflowInfo(_workflow.WorkflowVersion, null));
                    }
                    
                }
                // The process name comes from the resource catalog's DisplayName metadata for the
                // process class guid, with the process's own display name passed as the third
                // argument.
                vocabularyProcessesesVO.Add(new VocabularyProcessesVO(Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(new Guid(_process.GuidWFClass), "DisplayName", _process.ProcessDisplayName), listWorkflowsInfo));
            }

            return vocabularyProcessesesVO;
        }

        /// <summary>
        /// Without view permission the result is an empty list rather than an error.
        /// </summary>
        public List<DefinitionInfo> GetDefinitionsByVocabulary(Guid vocabulary, ICredential credential)
        {
            var definitions = new List<DefinitionInfo>();
            if (_blBusinessPolicy.GetVocabularyPermissions(vocabulary, credential).bCanViewData)
            {
                var definitionsArray = _blBusinessPolicy.GetDefinitionsByVocabulary(vocabulary);
                 definitions = ProcessDefinitions(definitionsArray);
            }
            return definitions;
        }
        /// <summary>
        /// Each element of the untyped list is cast to VocabularyDefinition, so an element of
        /// another type throws InvalidCastException.
        /// </summary>
        private List<DefinitionInfo> ProcessDefinitions(ArrayList definitionsArray)
        {
            List<DefinitionInfo> info = new List<DefinitionInfo>();
            foreach (Prirenor.BusinessEntities.Rules.Policies.VocabularyDefinition definition in definitionsArray)
            {
                info.Add(new DefinitionInfo()
                {
                    Id = definition.Guid,
                    DataType = GetDataType(definition.DataType),
                    DisplayName = definition.DisplayName,
                    Description = definition.Description,
                    Value = definition.ConstantValue
                });
            }
            return info;
        }
        /// <summary>
        /// Enum member name in upper case, e.g. a member named String becomes "STRING".
        /// </summary>
        private static string GetDataType(Prirenor.DA.Defs.EDataType DataType)
        {
            return DataType.ToString().ToUpper();
        }

        /// <summary>
        /// Returns true only when the credential may modify records in the vocabulary, the
        /// definition exists, and the definition belongs to that vocabulary. If any of these fails
        /// it returns false and changes nothing. Exceptions from the policy reach the caller.
        /// </summary>
        public bool UpdateDefinitionAction(Guid vocabulary, Guid guidDefinition, string value, ICredential credential)
        {
            var updated = false;
            try
            {
                if (_blBusinessPolicy.GetVocabularyPermissions(vocabulary, credential).bCanModifyRecords)
                {
                    Prirenor.BusinessEntities.Rules.Policies.VocabularyDefinition definition = _blBusinessPolicy.getVocabularyDefinition(guidDefinition);

                    // The ownership check stops a caller with rights on one vocabulary from
                    // changing a definition that belongs to another vocabulary.
                    if (definition != null && vocabulary.Equals(definition.GuidVocabulary))
                    {
                        // Captured before the assignment so the audit entry can show the value
                        // being replaced.
                        var oldValue = definition.ConstantValue;

                        definition.ConstantValue = value;
                        _blBusinessPolicy.updateConstantDefinition(definition, credential.UserId);
                        // Logging comes after the update, so an update that throws leaves no audit
                        // entry.
                        LogVocabularyChange(definition, oldValue, credential);
                        updated = true;
                    }
                    else
                    {
                        updated = false;
                    }
                }
                else
                {
                    updated = false;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return updated;


        }

        private void LogVocabularyChange(Prirenor.BusinessEntities.Rules.Policies.VocabularyDefinition definition ,object oldValue, ICredential credential)
        {
            // The event detail is a JSON object with the vocabulary and definition guids and the
            // old and new values, attributed to the credential's user name and domain.
            var logEvent = new AdministratorActivityEvent(EventSubType.AdministratorActivity.VocabulariesUpdate, 
                JsonConvert.SerializeObject(new {VocabularyId = definition.GuidVocabulary, DefinitionId = definition.Guid, OldValue = oldValue,NewValue = definition.ConstantValue}), credential.UserName,  credential.Domain);

            _auditLogger.Log(logEvent);
        }
    }

}
