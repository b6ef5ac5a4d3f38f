/*
 * Renders the vocabulary tree of constant definitions for an application, process and workflow
 * scope, and returns its HTML together with editable and visible flags from the same tree. Each
 * numeric id defaults to 0 when the request omits it, and the base directory path defaults to an
 * empty string. All four values go to CBPVocabularyTree.
 */
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.UtilCommon.JSON;

using System.Collections;

namespace PrireNor.UI.AJAX.Action.BusinessPolicies
{
    public class GetVocabularyTree : AJAXAction
    {
        public GetVocabularyTree(PrireNor.UI.WFBase.CSite context) : base(context)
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
            // Check Permissions
            CheckUserAuthorization(AuthorizationPages.Vocabularies);

            int idApplication = 0;
            int idProcess = 0;
            int idWorkflow = 0;
            string sPathToBaseDirectory = "";

            if (htParams.ContainsKey("idApplication"))
            {
                // int.Parse throws FormatException on an empty or non-numeric value; only a
                // missing key yields 0.
                idApplication = int.Parse(htParams["idApplication"].ToString());
            }
            if (htParams.ContainsKey("idProcess"))
            {
                idProcess = int.Parse(htParams["idProcess"].ToString());
            }
            if (htParams.ContainsKey("idWorkflow"))
            {
                idWorkflow = int.Parse(htParams["idWorkflow"].ToString());
            }
            if (htParams.ContainsKey("sPathToBaseDirectory"))
            {
                sPathToBaseDirectory = htParams["sPathToBaseDirectory"].ToString();
            }

            // All three ids may be 0 at once; the tree receives them unchanged.
            PrireNor.UI.BusinessPolicies.Tree.CBPVocabularyTree tree = new PrireNor.UI.BusinessPolicies.Tree.CBPVocabularyTree(context, idApplication, idProcess, idWorkflow, sPathToBaseDirectory);
            string treeHtml = tree.GetHTML();

            //Wrap and send to client
            JSONObject returnValueJson = new JSONObject();
            returnValueJson.put("constantDefinitionsHTML", treeHtml);
            // Both flags are read from the tree instance that rendered treeHtml.
            returnValueJson.put("editable", tree.IsEditable());
            returnValueJson.put("visible", tree.IsVisible());

            return returnValueJson;
        } //execute
    } //Class
}
