/*
 * Renders one level of a policy version tree on demand and returns the HTML with a flag saying
 * whether items may be added. Request ids for the policy, its version and the parent version
 * default to Guid.Empty when missing. All three ids are passed with the level and base path to
 * CBPPolicyVersionTree, whose GetPolicyItemOnDemand produces the markup.
 */
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.UtilCommon.JSON;

using System;
using System.Collections;

namespace PrireNor.UI.AJAX.Action.BusinessPolicies
{
    public class GetPolicyItemOnDemand : AJAXAction
    {
        public GetPolicyItemOnDemand(PrireNor.UI.WFBase.CSite context) : base(context)
        {
        }

        /// <summary>
        /// Executes an action
        /// <para>Ajax receives htParams with the request variables</para>
        /// </summary>
        /// <param name="htParams">Hashtable with the request variables</param>
        /// <returns>
        /// JSON Object 
        /// </returns>
        public override JSONObject execute(Hashtable htParams)
        {
            // Check permissions
            CheckUserAuthorization(AuthorizationPages.Vocabularies);

            Guid idPolicy = System.Guid.Empty;
            Guid idParentPolicyVersion = System.Guid.Empty;
            Guid idPolicyVersion = System.Guid.Empty;
            string sPathToBaseDirectory = "";
            int level = 0;

            if (htParams.ContainsKey("idPolicy"))
            {
                // new Guid throws FormatException on a malformed id; there is no fallback here as
                // there is for level.
                idPolicy = new Guid(htParams["idPolicy"].ToString());
            }
            if (htParams.ContainsKey("idParentPolicyVersion"))
            {
                idParentPolicyVersion = new Guid(htParams["idParentPolicyVersion"].ToString());
            }
            if (htParams.ContainsKey("idPolicyVersion"))
            {
                idPolicyVersion = new Guid(htParams["idPolicyVersion"].ToString());
            }
            if (htParams.ContainsKey("level"))
            {
                // A non-numeric level falls back to 0 instead of throwing: "3" gives 3, "x" gives
                // 0.
                level = Int32.TryParse(htParams["level"].ToString(), out level) ? level : 0;
            }
            if (htParams.ContainsKey("sPathToBaseDirectory"))
            {
                sPathToBaseDirectory = htParams["sPathToBaseDirectory"].ToString();
            }

            // This constructor also receives the parent policy version id, which the full-tree
            // action does not pass.
            PrireNor.UI.BusinessPolicies.Tree.CBPPolicyVersionTree tree = new PrireNor.UI.BusinessPolicies.Tree.CBPPolicyVersionTree(context, idPolicy, idPolicyVersion, idParentPolicyVersion, sPathToBaseDirectory);
            string treeHtml = tree.GetPolicyItemOnDemand(level);

            //Wrap and send to client
            JSONObject returnValueJson = new JSONObject();
            returnValueJson.put("policyItemsHTML", treeHtml);
            // AllowAddItems is read from the same tree instance that produced the HTML.
            returnValueJson.put("allowAddItems", tree.AllowAddItems());

            return returnValueJson;
        } //execute
    } //Class
}
