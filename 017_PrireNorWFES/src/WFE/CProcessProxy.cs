/*
 * Builds a process-engine Process entity for a workflow class. It loads the class's process
 * definition with the caller's credential, then copies the identifiers, duration estimates, case
 * access type, scope support and display name onto a new object.
 */
using PrireNor.Authentication;
using PrireNor.Defs;
using Prirenor.Injection.Attributes;

namespace PrireNor.WFES.WFE
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class CProcessProxy : ICProcessProxy
    {
        public PrireNor.WFES.ProcessEngine.Entities.Process GetProcess(int idWfClass, ICredential credential)
        {
            // The credential is cast to CCredential, so an ICredential of any other type throws
            // InvalidCastException here.
            var processDefinition = CProcessDefinitionManager.getProcessDefinition((CCredential)credential, idWfClass);
            return new PrireNor.WFES.ProcessEngine.Entities.Process
            {
                IdWFclass = processDefinition.ProcDefClassId,
                IdWorkFlow = processDefinition.Id,
                GuidWorkflow = processDefinition.Guid,
                GuidWfClass = processDefinition.GuidWfClass,
                EstimatedDuration = processDefinition.EstimatedDuration,
                ExtendedEstimatedDuration = processDefinition.ExtendedEstimatedDuration,
                CaseAccessType = (ProcessEngine.Entities.CaseAccessType)processDefinition.CaseAccessType,
                SupportsScopes = processDefinition.SupportsScopes,
                DisplayName = processDefinition.DisplayName
            };
        }
    }
}
