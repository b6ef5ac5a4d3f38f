/*
 * Lists the items of one policy version as tree nodes. GetHTML builds them as a full titled
 * WPTree, and GetPolicyItemOnDemand returns bare node HTML for a deeper level loaded on demand.
 * Both fetch items from the business-policy service by policy, version and parent Guid with the
 * current user's credential, and let CBPPolicyItemNodeFactory choose the node type for each item.
 * AllowAddItems reports whether that credential may modify the policy.
 */
using System;
using System.Collections;
using System.Text;
using System.Web;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Xml.Xsl;
using PrireNor.Defs;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.MD.BusinessEntities.Policies;
using PrireNor.UI.BusinessPolicies.Node;
using PrireNor.UI.WFBase;
using PrireNor.UI.WFBiz.WPControls;

namespace PrireNor.UI.BusinessPolicies.Tree
{
    /// <summary>
    /// Class used for create the vocabulary context HTML tree
    /// </summary>
    public class CBPPolicyVersionTree
    {
        private string sPathToBaseDirectory; // Physical image base directory
        private CSite oPageContext; // PageContext used 
        private Guid idPolicyVersion;
        private Guid idPolicy;
        /// <summary>
        /// Left as Guid.Empty by the four-argument constructor, so with that overload GetHTML makes
        /// the same query as the parameterless GetPolicyItems.
        /// </summary>
        private Guid idParentPolicy;

        public CBPPolicyVersionTree(CSite oPageContext, Guid idPolicy, Guid idPolicyVersion, string sPathToBaseDirectory)
        {
            this.oPageContext = oPageContext;
            this.sPathToBaseDirectory = sPathToBaseDirectory;
            this.idPolicy = idPolicy;
            this.idPolicyVersion = idPolicyVersion;
        }

        public CBPPolicyVersionTree(CSite oPageContext, Guid idPolicy, Guid idPolicyVersion, Guid idParentPolicy, string sPathToBaseDirectory)
        {
            this.oPageContext = oPageContext;
            this.sPathToBaseDirectory = sPathToBaseDirectory;
            this.idPolicy = idPolicy;
            this.idPolicyVersion = idPolicyVersion;
            this.idParentPolicy = idParentPolicy;
        }


        /// <summary>
        /// GetHTML method for CBPTree. Retrieves an html string to show the current application
        /// </summary>
        /// <returns>
        /// Return an String with basic html tags
        /// </returns>
        public String GetHTML()
        {
            string sImageBaseDirectory = sPathToBaseDirectory + "img/BusinessPolicies/";
            WPTree tree = new WPTree(sPathToBaseDirectory + "img/separador/", CResourceManager.RM.GetString("BusinessPolicies_PolicyItems"));
            tree.topMargin = 0;

            // Uses the idParentPolicy field set by the constructor.
            ArrayList alPolicyItems = GetPolicyItems(idParentPolicy);

            foreach (PolicyItemVO policyItem in alPolicyItems)
            {
                // Root items are created with no parent node and at level 0.
                CBPGenericNode oCBPPolicytItemNode = CBPPolicyItemNodeFactory.createNode(oPageContext, null, policyItem, sImageBaseDirectory, 0);
                tree.rootNodes.Add(oCBPPolicytItemNode);
            }

            // An empty item list yields a message node instead of an empty tree.
            if (alPolicyItems.Count == 0)
            {
                CBPGenericNode oCBPMessageNode = new CBPGenericNode(oPageContext, null, CResourceManager.RM.GetString("BusinessPolicies_NoMorePolicyItems"), sImageBaseDirectory);
                tree.rootNodes.Add(oCBPMessageNode);
            }

            return tree.GetHTML();
        }

        /// <summary>
        /// Takes the level of the node being expanded and renders its children one level deeper:
        /// passing 0 builds and renders nodes at level 1. The output is the nodes' HTML joined
        /// together without a WPTree wrapper.
        /// </summary>
        public string GetPolicyItemOnDemand(int level)
        {
            level++;
            StringBuilder HTML = new StringBuilder();
            // This local hides the field and already includes the separator image folder, which is
            // what the node's GetHTML receives.
            string sPathToBaseDirectory = this.sPathToBaseDirectory + "img/separador/";
            string sImageBaseDirectory = this.sPathToBaseDirectory + "img/BusinessPolicies/";

            ArrayList alPolicyItems = GetPolicyItems(idParentPolicy);

            foreach (PolicyItemVO policyItem in alPolicyItems)
            {
                CBPGenericNode oCBPPolicytItemNode = CBPPolicyItemNodeFactory.createNode(oPageContext, null, policyItem, sImageBaseDirectory, level);
                HTML.Append(oCBPPolicytItemNode.GetHTML(sPathToBaseDirectory, level));
            }
            return HTML.ToString();
        }

        /// <summary>
        /// Loads All Policy items list
        /// </summary>
        public ArrayList GetPolicyItems()
        {
            // Always uses Guid.Empty as the parent, whatever idParentPolicy holds.
            return oPageContext.oBLBusinessPolicy.getPolicyItems(
                                    this.idPolicy,
                                    this.idPolicyVersion,
                                    Guid.Empty,
                                    (ICredential)oPageContext.oUser.Credential);

        }

        /// <summary>
        /// Loads All Policy items list
        /// </summary>
        public ArrayList GetPolicyItems(Guid idParentPolicy)
        {
            return oPageContext.oBLBusinessPolicy.getPolicyItems(
                                    this.idPolicy,
                                    this.idPolicyVersion,
                                    idParentPolicy,
                                    (ICredential)oPageContext.oUser.Credential);

        }

        public bool AllowAddItems()
        {
            // Reads only bCanModifyRecords; view permission is not checked.
            PolicyPermissions permission = oPageContext.oBLBusinessPolicy.getPolicyPermissions(idPolicy, (ICredential)oPageContext.oUser.Credential);
            return permission.bCanModifyRecords;
        }
    }

}
