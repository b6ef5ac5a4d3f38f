using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.UtilCommon.JSON;

using System;
using System.Collections;

namespace PrireNor.UI.AJAX.Action.BusinessPolicies
{
    /// <summary>
    /// Returns the details of one operator by its integer id.
    /// </summary>
    public class GetOperatorAction : AJAXAction
    {
        public GetOperatorAction(PrireNor.UI.WFBase.CSite context) : base(context)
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
            // Check user permissions
            CheckUserAuthorization(AuthorizationPages.Vocabularies);

            //Get parameters from request
            int idOperator = 0;

            // Without idOperator the lookup runs with 0. Int32.Parse throws when the value is not
            // numeric.
            if (htParams.ContainsKey("idOperator"))
            {
                idOperator = Int32.Parse(htParams["idOperator"].ToString());
            }

            //Get data
            OperatorVO definition = getOperatorData(idOperator);

            JSONObject definitionJson = new JSONObject();

            // When the operator is not found, an empty "operator" object is still returned, so the
            // client has to handle missing fields.
            if (definition != null)
            {
                //Prepare params to send to client
                definitionJson.put("id", definition.Id);
                definitionJson.put("name", definition.Name);
                definitionJson.put("displayName", definition.DisplayName);
                definitionJson.put("expression", definition.Expression);
                definitionJson.put("conditionType", (int)definition.ConditionType);
            }

            //Wrap and send to client
            JSONObject returnValueJson = new JSONObject();
            returnValueJson.put("operator", definitionJson);

            return returnValueJson;
        } //execute

        /// <summary>
        /// Gets the operator data.
        /// </summary>
        /// <param name="idOperator">The id operator.</param>
        /// <returns></returns>
        private OperatorVO getOperatorData(int idOperator)
        {
            return OperatorManager.getInstance().getOperator(idOperator);
        }
    } //Class
}
