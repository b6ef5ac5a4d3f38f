/*
 * Returns the HTML of a whole policy version tree and whether items may be added, as JSON with
 * keys policyItemsHTML and allowAddItems. After the vocabulary permission check it reads the
 * policy id, version id and base path from the request, defaulting to Guid.Empty and an empty
 * string. It then renders the tree through CBPPolicyVersionTree.GetHTML.
 */
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.UtilCommon.JSON;

using System;
using System.Collections;

namespace PrireNor.UI.AJAX.Action.BusinessPolicies
{
    public class GetPolicyVersionTree : AJAXAction
    {
        public GetPolicyVersionTree(PrireNor.UI.WFBase.CSite context) : base(context)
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
            Guid idPolicyVersion = System.Guid.Empty;

            string sPathToBaseDirectory = "";

            if (htParams.ContainsKey("idPolicy"))
            {
                // A malformed id makes new Guid throw FormatException, which is not caught here.
                idPolicy = new Guid(htParams["idPolicy"].ToString());
            }
            if (htParams.ContainsKey("idPolicyVersion"))
            {
                idPolicyVersion = new Guid(htParams["idPolicyVersion"].ToString());
            }
            if (htParams.ContainsKey("sPathToBaseDirectory"))
            {
                sPathToBaseDirectory = htParams["sPathToBaseDirectory"].ToString();
            }

            // This constructor takes no parent version id, and GetHTML renders the full tree
            // rather than a single on-demand level.
            PrireNor.UI.BusinessPolicies.Tree.CBPPolicyVersionTree tree = new PrireNor.UI.BusinessPolicies.Tree.CBPPolicyVersionTree(context, idPolicy, idPolicyVersion, sPathToBaseDirectory);
            string treeHtml = tree.GetHTML();

            //Wrap and send to client
            JSONObject returnValueJson = new JSONObject();
            returnValueJson.put("policyItemsHTML", treeHtml);
            returnValueJson.put("allowAddItems", tree.AllowAddItems());

            return returnValueJson;
        } //execute
    } //Class
}
