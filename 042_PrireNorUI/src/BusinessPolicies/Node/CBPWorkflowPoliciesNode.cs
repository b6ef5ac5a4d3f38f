/*
 * Groups the policies of one workflow version in a node that builds no children itself. It starts
 * collapsed, and its click appends a GetElementTree request of type WorkflowPolicyNode for the
 * application-process-workflow id, so the client can load the policies.
 */
namespace PrireNor.UI.BusinessPolicies.Node
{
    using PrireNor.Defs.WFES;
    using PrireNor.UI.WFBase;
    using Prirenor.BusinessEntities.Rules.Policies;

    /// <summary>
    /// Business policies tree node grouping the policies of a workflow
    /// </summary>
    public class CBPWorkflowPoliciesNode : CBPGenericNode
    {
        private WorkflowVO workflow;
        private CApplicationVO application;
        private ProcessVO process;

        public CBPWorkflowPoliciesNode(CSite oPageContext, CBPGenericNode parentNode, CApplicationVO application, ProcessVO process, WorkflowVO workflow, string sDisplayName, string sImageBaseDirectory)
            : base(oPageContext, parentNode, sDisplayName, sImageBaseDirectory)
        {
            this.workflow = workflow;
            this.application = application;
            this.process = process;
            // For example, application 3, process 7 and workflow 12 give the id "3-7-12", the same
            // format the workflow node uses but under a different type name.
            onClickSentence = onClickSentence + "GetElementTree(this, \"WorkflowPolicyNode\",\"" + application.Id + "-" + process.IdProcess + "-" + workflow.Id + "\");";
            imagePath = sImageBaseDirectory + "BusinessPolicies.gif";
            hideChildren = true;
        }
    }
}
