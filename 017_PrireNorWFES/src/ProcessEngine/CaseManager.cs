using System.Collections;
using System.IO;
using System.Xml;
using Prirenor.Injection.Attributes;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.BL;
using Case = PrireNor.WFES.ProcessEngine.Entities.Case;

namespace PrireNor.WFES.ProcessEngine
{
    /// <summary>
    /// Creates the portal's cases (072's case and process facades) through the workflow manager, as
    /// WorkFlowManagerProxy does for its forms, with all the data the portal gives at once: the
    /// organization of the new case, the entities context (the engine's entities XML, as the SOA
    /// createCases passes it), the parent case and the first attribute values (XPath, value).
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class CaseManager : ICaseManager
    {
        public Case CreateCase(int idWFClass, ICredential credential, int idOrganization, string entitiesContext, int idParentCase)
        {
            return CreateCase(idWFClass, credential, idOrganization, entitiesContext, idParentCase, null);
        }

        public Case CreateCase(int idWFClass, ICredential credential, int idOrganization, string entitiesContext, int idParentCase, Hashtable caseInfo)
        {
            var cred = (CCredential)credential;
            // No organization given (0 or -1): the credential's own stays, as in the forms without one.
            if (idOrganization > 0)
            {
                cred.iIdOrganizationNewCase = WorkFlowManagerProxy.ValidateIfOrganizationIdExist(cred, idOrganization);
            }

            var process = CWorkflowManager.WfManager.createProcessInstance(cred, idWFClass, EPriority.Normal, ESeverity.Low,
                idParentCase, 0, 0, ESubProcessType.None, true, caseInfo, null, ReadEntities(entitiesContext));

            return new Case
            {
                Id = process.Id,
                IdProcess = process.ProcessDefinition.ProcDefClassId,
                CaseScope = process.caseScope,
                IdEnt = process.ProcessDefinition.GetProcessEntityId(),
                RadNumber = process.RadicationNumber
            };
        }

        public int GetParentParentCase(ICredential credential, int idCase, string radNumber)
        {
            return CWorkflowManager.WfManager.GetParentParentCase((CCredential)credential, idCase, radNumber);
        }

        /// <summary>The entities XML of the context, read without DTDs or outside entities; none when empty.</summary>
        private static XmlNode ReadEntities(string entitiesContext)
        {
            if (string.IsNullOrWhiteSpace(entitiesContext))
            {
                return null;
            }

            var document = new XmlDocument { XmlResolver = null };
            using (var reader = XmlReader.Create(new StringReader(entitiesContext), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                document.Load(reader);
            }

            return document.DocumentElement;
        }
    }
}
