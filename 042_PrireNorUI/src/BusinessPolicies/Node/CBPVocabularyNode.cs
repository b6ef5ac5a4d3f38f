/*
 * Tree node that, when clicked, opens the constant definitions of an application and process,
 * optionally narrowed to one workflow.
 */
namespace PrireNor.UI.BusinessPolicies.Node
{
    using PrireNor.UI.WFBase;

    /// <summary>
    /// Business policies tree node for a vocabulary
    /// </summary>
    public class CBPVocabularyNode : CBPGenericNode
    {
        public int idApplication;
        public int idProcess;
        public int idWorkflow;

        public CBPVocabularyNode(CSite oPageContext, CBPGenericNode parentNode, int idApplication, int idProcess, int idWorkflow, string sDisplayName, string sImageBaseDirectory)
            : base(oPageContext, parentNode, sDisplayName, sImageBaseDirectory)
        {
            imagePath = sImageBaseDirectory + "Vocabulary.gif";
            // Replaces any inherited click script. For example, application 3, process 7 and
            // workflow 12 give getConstantDefinitions(this, 3, 7, 12).
            onClickSentence = "getConstantDefinitions(this, " + idApplication + ", " + idProcess + ", " + idWorkflow + ")";
            this.idApplication = idApplication;
            this.idProcess = idProcess;
            this.idWorkflow = idWorkflow;
        }

        public CBPVocabularyNode(CSite oPageContext, CBPGenericNode parentNode, int idApplication, int idProcess, string sDisplayName, string sImageBaseDirectory)
            : base(oPageContext, parentNode, sDisplayName, sImageBaseDirectory)
        {
            imagePath = sImageBaseDirectory + "Vocabulary.gif";
            // Process-level variant: the workflow argument is fixed at 0, matching idWorkflow.
            onClickSentence = "getConstantDefinitions(this, " + idApplication + ", " + idProcess + ", 0)";
            this.idApplication = idApplication;
            this.idProcess = idProcess;
            idWorkflow = 0;
        }
    }
}
