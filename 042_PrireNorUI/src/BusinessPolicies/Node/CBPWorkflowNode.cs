/*
 * Builds the tree node for one workflow version of a process. The four-argument constructor reads
 * the application and process from its parent chain, then immediately adds a workflow vocabulary
 * node and a policies group filled with policy nodes. The six-argument constructor takes the
 * application and process directly, adds no children, and gives the node a click that asks the
 * client for its subtree. GetVocabularyWorkflowNode, GetPolicyWorkflowNode and
 * GetPoliciesByWorkflow then add children on demand. Every policy query goes through GetPolicies
 * with the node's process, application and workflow ids.
 */
namespace PrireNor.UI.BusinessPolicies.Node
{
    using System.Collections;
    using PrireNor.Defs;
    using PrireNor.Defs.WFES;
    using PrireNor.UI.WFBase;
    using PrireNor.UI.WFBiz.WPControls;
    using Prirenor.BusinessEntities.Rules.Policies;

    /// <summary>
    /// Business policies tree node for a workflow version
    /// </summary>
    public class CBPWorkflowNode : CBPGenericNode
    {
        private WorkflowVO workflow;
        private CApplicationVO application;
        private ProcessVO process;

        /// <summary>
        /// Gets the workflow of the node
        /// </summary>
        public WorkflowVO ValueObject
        {
            get
            {
                return workflow;
            }
        }

        public CBPWorkflowNode(CSite oPageContext, CBPGenericNode parentNode, WorkflowVO workflow, string sImageBaseDirectory)
            : base(oPageContext, parentNode, workflow.WorkflowVersion, sImageBaseDirectory)
        {
            this.workflow = workflow;
            // Requires a CBPProcessNode parent whose own parent is a CBPApplicationNode; otherwise
            // the casts throw InvalidCastException.
            application = ((CBPApplicationNode)parentNode.ParentNode).ValueObject;
            process = ((CBPProcessNode)parentNode).ValueObject;
            imagePath = sImageBaseDirectory + "Workflow.png";
            hideChildren = true;
            // The version string is used as is, with no resource lookup or HTML encoding.
            displayName = workflow.WorkflowVersion;

            childNodes.Add(new CBPVocabularyNode(oPageContext, this, application.Id, process.IdProcess, workflow.Id, CResourceManager.RM.GetString("BusinessPolicies_WorkflowVocabulary"), sImageBaseDirectory));

            // Unlike the process node, this node adds the group even when the workflow has no
            // policies.
            WPTreeNode policiesNode = new CBPPoliciesNode(oPageContext, this, CResourceManager.RM.GetString("BusinessPolicies_WorkflowPolicies"), sImageBaseDirectory);
            childNodes.Add(policiesNode);
            foreach (PolicyVO policy in GetPolicies(true))
            {
                policiesNode.getChildNodes().Add(new CBPPolicyNode(oPageContext, this, policy, sImageBaseDirectory));
            }
        }

        public CBPWorkflowNode(CSite oPageContext, CBPGenericNode parentNode, CApplicationVO application, ProcessVO process, WorkflowVO workflow, string sImageBaseDirectory)
            : base(oPageContext, parentNode, workflow.WorkflowVersion, sImageBaseDirectory)
        {
            this.workflow = workflow;
            this.application = application;
            this.process = process;
            imagePath = sImageBaseDirectory + "Workflow.png";
            hideChildren = true;
            displayName = workflow.WorkflowVersion;
            // For example, application 3, process 7 and workflow 12 append GetElementTree(this,
            // "ProcessVersion","3-7-12");.
            onClickSentence = onClickSentence + "GetElementTree(this, \"ProcessVersion\",\"" + application.Id + "-" + process.IdProcess + "-" + workflow.Id + "\");";
        }

        /// <summary>
        /// Adds the vocabulary node of the workflow
        /// </summary>
        public void GetVocabularyWorkflowNode(CSite oPageContext)
        {
            // The page context argument goes only to the new node.
            childNodes.Add(new CBPVocabularyNode(oPageContext, this, application.Id, process.IdProcess, workflow.Id, CResourceManager.RM.GetString("BusinessPolicies_WorkflowVocabulary"), sImageBaseDirectory));
        }

        /// <summary>
        /// Adds the policies node of the workflow
        /// </summary>
        public void GetPolicyWorkflowNode(CSite oPageContext)
        {
            // Adds a group node with no children. Its own click requests the workflow's policies
            // from the client.
            childNodes.Add(new CBPWorkflowPoliciesNode(oPageContext, this, application, process, workflow, CResourceManager.RM.GetString("BusinessPolicies_WorkflowPolicies"), sImageBaseDirectory));
        }

        /// <summary>
        /// Adds the policies of the workflow as child nodes
        /// </summary>
        public void GetPoliciesByWorkflow(CSite oPageContext, bool isNeccesaryLoadAllPolicies = true)
        {
            // Each policy becomes a CBPWorkflowPolicyNode directly under this node. The page
            // context argument goes only to the new nodes, and the flag is passed to GetPolicies
            // unchanged.
            foreach (PolicyVO policy in GetPolicies(isNeccesaryLoadAllPolicies))
            {
                childNodes.Add(new CBPWorkflowPolicyNode(oPageContext, this, policy, sImageBaseDirectory));
            }
        }

        private ArrayList GetPolicies(bool isNeccesaryLoadAllPolicies = true)
        {
            // Queries by this node's process, application and workflow id, using the current
            // user's credential and this node's oPageContext field.
            return oPageContext.oBLBusinessPolicy.getPolicies(process.IdProcess, application.Id, workflow.Id, (ICredential)oPageContext.oUser.Credential, isNeccesaryLoadAllPolicies);
        }
    }
}
