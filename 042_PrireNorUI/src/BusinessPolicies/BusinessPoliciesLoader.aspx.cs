/*
 * Answers expansion requests for the business policies tree. GetElementTree checks the user's
 * authorization and then hands the request to one private builder, chosen by the node type. Each
 * builder loads its entity through oBLBusinessPolicy, wraps it in a node object and returns that
 * node's HTML from GetHTMLGlobal. Ids arrive as one string: application and process ids are
 * converted to integers, policy ids are parsed as GUIDs, and composite ids are split on dashes.
 * Every builder uses both image directory fields, passing the first to the node's constructor and
 * the second to GetHTMLGlobal.
 */
using System;
using System.Web;
using System.Web.Security;
using PrireNor.UI.WFBase;
using PrireNor.Defs.WFES;
using PrireNor.UI.BusinessPolicies.Node;
using Prirenor.Metadata;
using Prirenor.BusinessEntities.Rules.Policies;

namespace PrireNor.UI.BusinessPolicies
{
    /// <summary>
    /// Summary description for CBusinessPoliciesLoader.
    /// </summary>
    public class CBusinessPoliciesLoader : PrireNor.UI.WFBiz.CSite
    {
        private String BASE_IMAGE_DIRECTORY = "../../../img/BusinessPolicies/";
        private String toggleImage_DIRECTORY = "../../../img/separador/";

        /// <summary>
        /// The authorization check runs before anything is loaded. A typeNode not in the switch
        /// returns an empty string. Both policy node types go to the same builder because each
        /// names a policy by its GUID.
        /// </summary>
        public String GetElementTree(String typeNode, String idNode)
        {
            CheckUserAuthorization(Prirenor.MD.BusinessEntities.Security.AuthorizationPages.BusinessPolicies);
            String response = string.Empty;

            switch (typeNode)
            {
                case "App":
                    response = GetElementsByApp(idNode);
                    break;
                case "AppPolicyNode":
                    response = GetPoliciesByApp(idNode);
                    break;
                case "AppPolicy":
                    response = GetPolicyVersionsByPolicy(idNode);
                    break;
                case "Process":
                    // Process ids have the form app-class, so idNode needs at least two
                    // dash-separated parts; with fewer, indexing the array throws
                    // IndexOutOfRangeException. For example, "3-17" gives application "3" and
                    // class "17", and any further parts are ignored.
                    string[] changePath = idNode.Split('-');
                    string aApp = changePath[0];
                    string aWfClass = changePath[1];
                    response = GetVersionsByProcess(aApp, aWfClass);
                    break;
                case "ProcessVersion":
                    // Version ids add the workflow as a third part: "3-17-42" gives application 3,
                    // class 17 and workflow 42.
                    string[] changePath1 = idNode.Split('-');
                    string aApp1 = changePath1[0];
                    string aWfClass1 = changePath1[1];
                    string aWorkflow1 = changePath1[2];
                    response = GetElementsByVersion(aApp1, aWfClass1, aWorkflow1);
                    break;
                case "WorkflowPolicyNode":
                    string[] changePath2 = idNode.Split('-');
                    string aApp2 = changePath2[0];
                    string aWfClass2 = changePath2[1];
                    string aWorkflow2 = changePath2[2];
                    response = GetPoliciesByWorkflow(aApp2, aWfClass2, aWorkflow2);
                    break;
                case "WorkflowPolicy":
                    response = GetPolicyVersionsByPolicy(idNode);
                    break;

            }
            return response;
        }

        private string GetElementsByApp(string idApp)
        {
            // Convert.ToInt32 throws FormatException for a non-numeric id. The node is filled with
            // its vocabulary, policy and process children before rendering, so the HTML holds all
            // three branches.
            CApplicationVO aApplication = oBLBusinessPolicy.getApplicationById(Convert.ToInt32(idApp));
            CBPApplicationNode oAppNode = new CBPApplicationNode(this, null, aApplication, BASE_IMAGE_DIRECTORY);
            oAppNode.GetVocabularyAppNode();
            oAppNode.GetPolicyAppNode();
            oAppNode.GetProcessesByApp(this, aApplication);
            return oAppNode.GetHTMLGlobal(toggleImage_DIRECTORY, 1);
        }

        private string GetPoliciesByApp(string idApp)
        {
            CApplicationVO aApplication = oBLBusinessPolicy.getApplicationById(Convert.ToInt32(idApp));
            CBPApplicationNode oAppNode = new CBPApplicationNode(this, null, aApplication, BASE_IMAGE_DIRECTORY);
            oAppNode.GetPoliciesByApp(this, aApplication);
            return oAppNode.GetHTMLGlobal(toggleImage_DIRECTORY, 2);
        }

        private string GetPolicyVersionsByPolicy(string guidPolicy)
        {
            // Guid.Parse throws FormatException when the id is not a GUID string. The policy node
            // is rendered without loading any further children.
            PolicyVO policy = oBLBusinessPolicy.getPolicyByGuid(Guid.Parse(guidPolicy));
            CBPPolicyNode oPolicyNode = new CBPPolicyNode(this, null, policy, BASE_IMAGE_DIRECTORY);
            return oPolicyNode.GetHTMLGlobal(toggleImage_DIRECTORY, 5);
        }

        private string GetVersionsByProcess(string idApp, string idWfClass)
        {
            CApplicationVO aApplication = oBLBusinessPolicy.getApplicationById(Convert.ToInt32(idApp));
            ProcessVO aWfClassDefinition = oBLBusinessPolicy.getProcessDefinition(Convert.ToInt32(idWfClass));
            CBPProcessNode aWorkflowClassVersionNode = new CBPProcessNode(this, null, aApplication, aWfClassDefinition, BASE_IMAGE_DIRECTORY);
            aWorkflowClassVersionNode.GetVersionsByProcess();
            return aWorkflowClassVersionNode.GetHTMLGlobal(toggleImage_DIRECTORY, 2);

        }

        private string GetElementsByVersion(string idApp, string idWfClass, string idWorkflow)
        {
            CApplicationVO aApplication = oBLBusinessPolicy.getApplicationById(Convert.ToInt32(idApp));
            ProcessVO aWfClassDefinition = oBLBusinessPolicy.getProcessDefinition(Convert.ToInt32(idWfClass));
            WorkflowVO oWorkflow = new WorkflowVO(Convert.ToInt32(idWorkflow), "1");
            CBPWorkflowNode oWorkflowNode = new CBPWorkflowNode(this, null, aApplication, aWfClassDefinition, oWorkflow, BASE_IMAGE_DIRECTORY);
            // The workflow node gets both vocabulary and policy children, as the application
            // builder does one level up.
            oWorkflowNode.GetVocabularyWorkflowNode(this);
            oWorkflowNode.GetPolicyWorkflowNode(this);
            return oWorkflowNode.GetHTMLGlobal(toggleImage_DIRECTORY, 3);
        }

        private string GetPoliciesByWorkflow(string idApp, string idWfClass, string idWorkflow)
        {
            CApplicationVO aApplication = oBLBusinessPolicy.getApplicationById(Convert.ToInt32(idApp));
            ProcessVO aWfClassDefinition = oBLBusinessPolicy.getProcessDefinition(Convert.ToInt32(idWfClass));
            WorkflowVO oWorkflow = new WorkflowVO(Convert.ToInt32(idWorkflow), "1");
            CBPWorkflowNode oWorkflowNode = new CBPWorkflowNode(this, null, aApplication, aWfClassDefinition, oWorkflow, BASE_IMAGE_DIRECTORY);

            // Only policy children are loaded here, unlike GetElementsByVersion, which also adds
            // vocabulary.
            oWorkflowNode.GetPoliciesByWorkflow(this, false);

            return oWorkflowNode.GetHTMLGlobal(toggleImage_DIRECTORY, 4);
        }
    }

}
