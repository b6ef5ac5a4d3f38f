using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.UtilCommon.JSON;

using System;
using System.Collections;

namespace PrireNor.UI.AJAX.Action.BusinessPolicies
{
    /// <summary>
    /// Returns one vocabulary definition with its constant value, for the vocabulary administration
    /// page.
    /// </summary>
    public class GetConstantDefinitionAction : AJAXAction
    {
        public GetConstantDefinitionAction(PrireNor.UI.WFBase.CSite context) : base(context)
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
            // Check if the user has permissions to administer vocabulary
            CheckUserAuthorization(AuthorizationPages.Vocabularies);

            // Get parameters from request
            Guid idDefinition = Guid.Empty;

            // Without idDefinition the lookup runs with Guid.Empty. A value that is not a valid
            // Guid makes the Guid constructor throw.
            if (htParams.ContainsKey("idDefinition"))
            {
                idDefinition = new Guid(htParams["idDefinition"].ToString());
            }

            // Get data
            VocabularyDefinition definition = getDefinitionData(idDefinition);

            // Prepare params to send to client
            var definitionJson = new JSONObject();
            definitionJson.put("id", definition.Guid.ToString());
            definitionJson.put("idVocabulary", definition.GuidVocabulary.ToString());
            // Enums are sent as their integer values, so the client must use the same numbering.
            definitionJson.put("definitionType", (int)definition.DefinitionType);
            definitionJson.put("definitionName", definition.Name);
            definitionJson.put("xPathExpression", definition.XPathExpression);
            // The formatted form of the constant is sent here. The raw value is what the save
            // handler writes back.
            definitionJson.put("constantValue", definition.FormattedConstantValue);
            definitionJson.put("dataType", (int)definition.DataType);
            definitionJson.put("use", (int)definition.Use);
            definitionJson.put("idRelatedEntity", definition.IdRelatedEntity);

            // Wrap and send to client
            var returnValueJson = new JSONObject();
            // The client reads the data under the "vocabularyData" key.
            returnValueJson.put("vocabularyData", definitionJson);

            return returnValueJson;
        } //execute

        /// <summary>
        /// Gets the definition data.
        /// </summary>
        /// <param name="idDefinition">The id definition.</param>
        /// <returns></returns>
        private VocabularyDefinition getDefinitionData(Guid idDefinition)
        {
            return context.oBLBusinessPolicy.getVocabularyDefinition(idDefinition);
        }
    } //Class
}
