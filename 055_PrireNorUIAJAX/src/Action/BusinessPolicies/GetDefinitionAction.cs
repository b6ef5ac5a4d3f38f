using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.UtilCommon.JSON;

using System;
using System.Collections;

namespace PrireNor.UI.AJAX.Action.BusinessPolicies
{
    /// <summary>
    /// Returns a vocabulary definition with a display name that carries its context prefix.
    /// </summary>
    public class GetDefinitionAction : AJAXAction
    {
        public GetDefinitionAction(PrireNor.UI.WFBase.CSite context) : base(context)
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

            // Without idDefinition the lookup runs with Guid.Empty.
            if (htParams.ContainsKey("idDefinition"))
            {
                idDefinition = new Guid(htParams["idDefinition"].ToString());
            }

            // Get data
            DefinitionVO definition = getDefinitionData(idDefinition);

            // Prepare params to send to client
            var definitionJson = new JSONObject();
            definitionJson.put("id", definition.Guid.ToString());
            definitionJson.put("name", definition.Name);
            definitionJson.put("displayName", definition.DisplayName);
            // The definition's Use is sent under the key "destinationUse".
            definitionJson.put("destinationUse", (int)definition.Use);
            definitionJson.put("dataType", (int)definition.DataType);
            definitionJson.put("idRelatedEntity", definition.IdRelatedEntity);

            // Wrap and send to client
            var returnValueJson = new JSONObject();
            returnValueJson.put("definition", definitionJson);

            return returnValueJson;
        } //execute

        /// <summary>
        /// Gets the definition data.
        /// </summary>
        /// <param name="idDefinition">The id definition.</param>
        /// <returns></returns>
        private DefinitionVO getDefinitionData(Guid idDefinition)
        {
            VocabularyDefinition definitionData = context.oBLBusinessPolicy.getVocabularyDefinition(idDefinition);

            // The display name is qualified by its context when there is one. For example, context
            // "Customer" and definition "Age" give "Customer.Age".
            string sFullName = definitionData.DisplayName;

            // Guid.Empty marks a definition with no context, and then the bare display name is
            // used.
            if (definitionData.GuidVocabularyContext != Guid.Empty)
            {
                VocabularyContext vocabularyContext = getVocabularyContextData(definitionData.GuidVocabularyContext);
                sFullName = vocabularyContext.DisplayName + "." + sFullName;
            }

            DefinitionVO returnValue = new DefinitionVO(definitionData.Id, definitionData.Name, sFullName, definitionData.Description, definitionData.DataType, definitionData.Use, definitionData.IdRelatedEntity);
            // Guid and InOverride are set after the constructor because it does not take them.
            returnValue.Guid = definitionData.Guid;
            returnValue.InOverride = definitionData.InOverride;
            return returnValue;
        } //getDefinitionData

        /// <summary>
        /// Gets the vocabulary context data.
        /// </summary>
        /// <param name="idVocabularyContext">The id vocabulary context.</param>
        /// <returns></returns>
        private VocabularyContext getVocabularyContextData(Guid idVocabularyContext)
        {
            return context.oBLBusinessPolicy.getVocabularyContext(idVocabularyContext);
        }
    } //Class
}
