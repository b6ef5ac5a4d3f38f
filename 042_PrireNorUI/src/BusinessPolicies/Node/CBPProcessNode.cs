/*
 * Builds the business policies tree node for one process, in two modes. The four-argument
 * constructor expects an application node as parent and builds the whole subtree at once: an
 * optional vocabulary node, an optional group of policies, and one workflow node per workflow. The
 * constructor that takes the application directly adds no children. Its click asks the client for
 * the process subtree, and GetVersionsByProcess can add workflow nodes that are built the same
 * lazy way. Both modes resolve the display name through the resource catalog and HTML-encode it.
 */
namespace PrireNor.UI.BusinessPolicies.Node
{
    using System;
    using System.Collections;
    using System.Web;
    using PrireNor.Defs;
    using PrireNor.Defs.AppDomains.Interfaces;
    using PrireNor.Defs.WFES;
    using PrireNor.UI.WFBase;
    using PrireNor.UI.WFBiz.WPControls;
    using Prirenor.BusinessEntities.Rules.Policies;
    using Prirenor.Injection;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;
    using Prirenor.Settings;

    /// <summary>
    /// Business policies tree node for a process
    /// </summary>
    public class CBPProcessNode : CBPGenericNode
    {
        /// <summary>
        /// Read once when the type is first used. Only the exact value "1" turns it on, and later
        /// setting changes are not picked up.
        /// </summary>
        private static bool MULTILANGUAGE = CSettingsFactory.Settings["prirenor.override.languageActivation"] == "1";

        private ProcessVO process;
        private CApplicationVO application;

        /// <summary>
        /// Gets the process of the node
        /// </summary>
        public ProcessVO ValueObject
        {
            get
            {
                return process;
            }
        }

        public CBPProcessNode(CSite oPageContext, CBPGenericNode parentNode, ProcessVO process, string sImageBaseDirectory)
            : base(oPageContext, parentNode, process.ProcessDisplayName, sImageBaseDirectory)
        {
            this.process = process;
            // The cast requires the parent to be a CBPApplicationNode; any other parent throws
            // InvalidCastException.
            application = ((CBPApplicationNode)parentNode).ValueObject;
            imagePath = sImageBaseDirectory + "WFClass.gif";
            hideChildren = true;
            // Looked up by the process class GUID, falling back to the stored process name.
            // GuidWFClass must be a valid GUID string, or the Guid constructor throws.
            displayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(new Guid(process.GuidWFClass), "DisplayName", process.ProcessDisplayName);
            // A null name stays null instead of being encoded.
            displayName = displayName != null ? HttpUtility.HtmlEncode(displayName) : displayName;

            // The vocabulary node is added only when the process has constant definitions for
            // workflow id 0.
            if (MustShowVocabulary())
            {
                childNodes.Add(new CBPVocabularyNode(oPageContext, this, application.Id, process.IdProcess, CResourceManager.RM.GetString("BusinessPolicies_ProcessVocabulary"), sImageBaseDirectory));
            }

            ArrayList policies = GetPolicies();
            // No group node is added when the process has no policies.
            if (policies.Count > 0)
            {
                WPTreeNode policiesNode = new CBPPoliciesNode(oPageContext, this, CResourceManager.RM.GetString("BusinessPolicies_ProcessPolicies"), sImageBaseDirectory);
                childNodes.Add(policiesNode);
                foreach (PolicyVO policy in policies)
                {
                    // Policy nodes are listed under the group node but are given this process node
                    // as their parent.
                    policiesNode.getChildNodes().Add(new CBPPolicyNode(oPageContext, this, policy, sImageBaseDirectory));
                }
            }

            foreach (WorkflowVO workflow in GetWorkflows())
            {
                // Each workflow node reads this node and this node's parent, so this node's parent
                // must be the application node.
                childNodes.Add(new CBPWorkflowNode(oPageContext, this, workflow, sImageBaseDirectory));
            }
        }

        public CBPProcessNode(CSite oPageContext, CBPGenericNode parentNode, CApplicationVO application, ProcessVO process, string sImageBaseDirectory)
            : base(oPageContext, parentNode, process.ProcessDisplayName, sImageBaseDirectory)
        {
            this.process = process;
            this.application = application;
            imagePath = sImageBaseDirectory + "WFClass.gif";
            hideChildren = true;
            // Appends to the inherited click script. For example, application 3 and process 7 add
            // GetElementTree(this, "Process","3-7");.
            onClickSentence = onClickSentence + "GetElementTree(this, \"Process\",\"" + application.Id + "-" + process.IdProcess + "\");";
            // With multi-language on, the DisplayName metadata key is used; otherwise
            // wfClsDisplayName is used. Both fall back to ProcessDisplayName.
            displayName = MULTILANGUAGE
                ? ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(new Guid(process.GuidWFClass), "DisplayName", process.ProcessDisplayName)
                : ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(new Guid(process.GuidWFClass), "wfClsDisplayName", process.ProcessDisplayName);
            displayName = displayName != null ? HttpUtility.HtmlEncode(displayName) : displayName;
        }

        /// <summary>
        /// Adds the workflow versions of the process as child nodes
        /// </summary>
        public void GetVersionsByProcess()
        {
            // Uses the lazy workflow constructor, so each version node has no children until they
            // are requested.
            foreach (WorkflowVO workflow in GetWorkflows())
            {
                childNodes.Add(new CBPWorkflowNode(oPageContext, this, application, process, workflow, sImageBaseDirectory));
            }
        }

        private ArrayList GetPolicies()
        {
            // Passes workflow id 0, the current user's credential and true for the last flag.
            return oPageContext.oBLBusinessPolicy.getPolicies(process.IdProcess, application.Id, 0, (ICredential)oPageContext.oUser.Credential, true);
        }

        private ArrayList GetWorkflows()
        {
            return oPageContext.oBLBusinessPolicy.getProcessWorkflows(process.IdProcess);
        }

        private bool MustShowVocabulary()
        {
            // Checks only for a non-zero count, using the same workflow id 0 as GetPolicies.
            return oPageContext.oBLBusinessPolicy.getConstantDefinitions(application.Id, process.IdProcess, 0).Count > 0;
        }
    }
}
