using System;
using System.Collections;
using System.Text;
using System.Web;
using System.Web.Security;
using PrireNor.UI.BusinessPolicies.Node;
using PrireNor.UI.WFBiz.WPControls;
using PrireNor.Defs.WFES;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.Render.Util;

namespace PrireNor.UI.BusinessPolicies
{
    /// <summary>
    /// Summary description for CBusinessPoliciesSelector.
    /// </summary>
    public class CBusinessPoliciesSelector : PrireNor.UI.WFBiz.CSite
    {
        private String BASE_IMAGE_DIRECTORY;

        /// <summary>
        /// Returns a xml with the system tree for policies selection
        /// </summary>
        /// <returns>Tree XML string</returns>
        public string GetSelectorTreeHTML()
        {
            CheckUserAuthorization(Prirenor.MD.BusinessEntities.Security.AuthorizationPages.BusinessPolicies);
            // This must be set before GetApplications runs, because every application node takes
            // this directory.
            BASE_IMAGE_DIRECTORY = sDots + "img/BusinessPolicies/";

            WPTree tree = new WPTree(sDots + "img/separador/", CResourceManager.RM.GetString("BusinessPolicies"));
            tree.topMargin = 0;
            // The ids 0, 0 are used for the global vocabulary, which belongs to no application.
            tree.rootNodes.Add(new CBPVocabularyNode(this, null, 0, 0, CResourceManager.RM.GetString("BusinessPolicies_GlobalVocabulary"), BASE_IMAGE_DIRECTORY));

            // A WorkflowException from the application lookup is swallowed. The tree still
            // renders, with a placeholder node in place of the applications.
            try
            {
                // Get the applications to add as node children (root nodes)
                foreach (WPTreeNode oTreeChildNode in GetApplications())
                {
                    tree.rootNodes.Add(oTreeChildNode);
                }
            }
            catch (WorkflowException)
            {
                // If a workflow exception was thrown, show that there are no applications
                tree.rootNodes.Add(new CBPGenericNode(this, null, CResourceManager.RM.GetString("BusinessPolicies_NoApplications"), BASE_IMAGE_DIRECTORY));
            }

            return tree.GetHTML();
        }

        /// <summary>
        ///  Gets the applications for user
        /// </summary>
        public ArrayList GetApplications()
        {
            ArrayList oApplications = new ArrayList();
            foreach (CApplicationVO aApplication in oBLBusinessPolicy.getAllApplications().Items)
            {
                oApplications.Add(new CBPApplicationNode(this, null, aApplication, BASE_IMAGE_DIRECTORY));
            }
            return oApplications;
        }

        /// <summary>
        /// Returns the html code for rendering the context menu associated to
        /// a precondition node
        /// </summary>
        protected String GetPreconditionContextMenu()
        {
            // The id "popupPreconditionMenu" and the JavaScript handler names have to match
            // functions defined in the page script.
            WPContextMenu oContextMenu = new WPContextMenu("popupPreconditionMenu", 200);
            oContextMenu.AddItem(new WPContextMenuItem(CResourceManager.RM.GetString("BusinessPolicies_AddPrecondition"), PathToBaseDirectory + "img/BusinessPolicies/Precondition.gif", "addChildPrecondition();"));
            oContextMenu.AddItem(new WPContextMenuItem(CResourceManager.RM.GetString("BusinessPolicies_AddPolicyRule"), PathToBaseDirectory + "img/BusinessPolicies/BusinessPolicyRule.gif", "addChildPolicyRule();"));
            oContextMenu.AddItem(new WPContextMenuItem(CResourceManager.RM.GetString("BusinessPolicies_AddDecisionTable"), PathToBaseDirectory + "img/BusinessPolicies/DecisionTable.gif", "addChildDecisionTable();"));
            oContextMenu.AddItem(new WPContextMenuItem(CResourceManager.RM.GetString("BusinessPolicies_AddRuleGroup"), PathToBaseDirectory + "img/BusinessPolicies/BusinessRuleTable.gif", "addChildRuleTable();"));
            // The separator keeps the add actions apart from the documentation entry.
            oContextMenu.AddSeparator();
            oContextMenu.AddItem(new WPContextMenuItem(CResourceManager.RM.GetString("BusinessPolicies_Documentation"), PathToBaseDirectory + "img/BusinessPolicies/Documentation.gif", "showPolicyItemDocumentation();"));
            return oContextMenu.GetHTML();
        }

        /// <summary>
        /// Returns the html code for rendering the context menu associated to
        /// a policy item node
        /// </summary>
        protected String GetPolicyItemContextMenu()
        {
            WPContextMenu oContextMenu = new WPContextMenu("popupItemDocumentationMenu", 200);
            oContextMenu.AddItem(new WPContextMenuItem(CResourceManager.RM.GetString("BusinessPolicies_Documentation"), PathToBaseDirectory + "img/BusinessPolicies/Documentation.gif", "showPolicyItemDocumentation();"));
            return oContextMenu.GetHTML();
        }

        /// <summary>
        /// Returns the html code for rendering the context menu associated to
        /// a policy node
        /// </summary>
        protected String GetPolicyContextMenu()
        {
            // Unlike the item menu, this one calls showPolicyDocumentation and not
            // showPolicyItemDocumentation.
            WPContextMenu oContextMenu = new WPContextMenu("popupPolicyDocumentationMenu", 200);
            oContextMenu.AddItem(new WPContextMenuItem(CResourceManager.RM.GetString("BusinessPolicies_Documentation"), PathToBaseDirectory + "img/BusinessPolicies/Documentation.gif", "showPolicyDocumentation();"));
            return oContextMenu.GetHTML();
        }
    }
}
