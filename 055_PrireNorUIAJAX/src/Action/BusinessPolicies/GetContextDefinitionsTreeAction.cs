/*
 * Builds the HTML for the context definitions tree of a business policy and returns it as JSON
 * under contextDefinitionItemsHTML. After the vocabulary permission check, it loads the policy's
 * vocabularies and the vocabulary contexts named in a comma-separated id list. It then hands both,
 * with the base directory path, to CBPContextDefinitionTree, which renders the markup.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.UtilCommon.JSON;

using System;
using System.Collections;
using System.Collections.Generic;

namespace PrireNor.UI.AJAX.Action.BusinessPolicies
{
    public class GetContextDefinitionsTreeAction : AJAXAction
    {
        public GetContextDefinitionsTreeAction(PrireNor.UI.WFBase.CSite context) : base(context)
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
            // Check the permissions of the user
            CheckUserAuthorization(AuthorizationPages.Vocabularies);

            // Get parameters from request
            Guid idPolicy = System.Guid.Empty;
            // Absent keys leave empty strings; an empty context list skips the lookup loop below.
            String sVocabularyContexts = "";
            String sPathToBaseDirectory = "";

            if (htParams.ContainsKey("idPolicy"))
            {
                idPolicy = new Guid(htParams["idPolicy"].ToString());
            }
            if (htParams.ContainsKey("sVocabularyContexts"))
            {
                sVocabularyContexts = htParams["sVocabularyContexts"].ToString();
            }
            if (htParams.ContainsKey("sPathToBaseDirectory"))
            {
                sPathToBaseDirectory = htParams["sPathToBaseDirectory"].ToString();
            }

            // Get data
            List<VocabularyContext> contextDefinitions = new List<VocabularyContext>();
            // idPolicy stays Guid.Empty when the request omits it, and that value is passed to the
            // business layer as is.
            ArrayList vocabularies = context.oBLBusinessPolicy.getVocabulariesForPolicy(idPolicy);

            if (sVocabularyContexts.Length > 0)
            {
                // Contexts are added in the order the ids appear, e.g. "a,b" yields [context a,
                // context b]; each piece must be a full Guid, so an empty piece such as one left
                // by a trailing comma makes new Guid throw FormatException.
                foreach (string id in sVocabularyContexts.Split(','))
                {
                    Guid guid = new Guid(id);
                    contextDefinitions.Add(context.oBLBusinessPolicy.getVocabularyContext(guid));
                }
            }

            PrireNor.UI.BusinessPolicies.Tree.CBPContextDefinitionTree tree = new PrireNor.UI.BusinessPolicies.Tree.CBPContextDefinitionTree(context, vocabularies, contextDefinitions, sPathToBaseDirectory);
            string treeHTML = tree.GetHTML();

            // Wrap and send to client
            var returnValueJson = new JSONObject();
            returnValueJson.put("contextDefinitionItemsHTML", treeHTML);

            return returnValueJson;
        } //execute
    }
}
