/*
 * Saves a new constant value for a vocabulary definition and returns a localized status message to
 * the client under returnMessage. execute reads the definition id and the value from the request.
 * saveDefinition loads the definition, updates its value through the business layer as the current
 * user, and writes an audit entry. LogVocabularyChange builds that entry from the current
 * request's credential.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using PrireNor.Defs;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Trace.Audit.Logs;
using Prirenor.Trace.Audit.Logs.Model.Business;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;
using PrireNor.UI.WFBase;
using Prirenor.UtilCommon.JSON;

using Newtonsoft.Json;

using System;
using System.Collections;
using System.Web;

namespace PrireNor.UI.AJAX.Action.BusinessPolicies
{
    public class SaveConstantDefinitionAction : AJAXAction
    {
        public SaveConstantDefinitionAction(PrireNor.UI.WFBase.CSite context) : base(context)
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
            Guid idDefinition = Guid.Empty;
            // A missing constantValue key leaves an empty string, which is saved as the new value.
            string constantValue = "";

            if (htParams.ContainsKey("idDefinition"))
            {
                // A malformed id throws FormatException here, outside the try in saveDefinition,
                // so it is not turned into an error message.
                idDefinition = new Guid(htParams["idDefinition"].ToString());
            }
            if (htParams.ContainsKey("constantValue"))
            {
                constantValue = htParams["constantValue"].ToString();
            }

            // Save data
            string returnMessage = saveDefinition(idDefinition, constantValue);

            //Wrap and send to client
            JSONObject returnValueJson = new JSONObject();
            returnValueJson.put("returnMessage", returnMessage);

            return returnValueJson;
        } //execute

        private string saveDefinition(Guid idDefinition, string constantValue)
        {
            var returnValue = "";

            try
            {
                VocabularyDefinition definition = context.oBLBusinessPolicy.getVocabularyDefinition(idDefinition);
                // The previous value is captured before it is overwritten so the audit entry can
                // show both.
                object oldValue = definition.ConstantValue;
                // The value is stored as the raw request string; no conversion to the definition's
                // data type happens here.
                definition.ConstantValue = constantValue;

                context.oBLBusinessPolicy.updateConstantDefinition(definition, context.oUser.idUser);

                // Logging runs inside the same try after the update, so an exception while logging
                // also produces the error message even though the update has already been made.
                LogVocabularyChange(definition, oldValue);

                returnValue = CResourceManager.RM.GetString("BusinessPoliciesAdmin_ConstantDefinitionSaved");
            }
            catch (Exception)
            {
                // Any exception from loading, updating or logging is swallowed and reported only
                // as this localized text.
                returnValue = CResourceManager.RM.GetString("BusinessPoliciesAdmin_ErrorSavingDefinition");
            }
            return returnValue;
        } //saveDefinition

        private static void LogVocabularyChange(VocabularyDefinition definition, object oldValue)
        {
            ICredential credential = ServiceLocator
                 .GlobalLazyComponentForLegacyCode<PrireNor.Authentication.Service.IAuthenticationService>.Service
                 .GetCurrentCredential(HttpContext.Current);

            // The audit details serialize the vocabulary id, the definition id and the old and new
            // values with Json.NET.
            var activity = new AdministratorActivityEvent(EventSubType.AdministratorActivity.VocabulariesUpdate,
                JsonConvert.SerializeObject(new
                {
                    IdVocabulary = definition.GuidVocabulary,
                    DefinitionId = definition.Guid,
                    OldValue = oldValue,
                    NewValue = definition.ConstantValue
                }), credential.UserName, credential.Domain);

            ServiceLocator
                .GlobalLazyComponentForLegacyCode<IAuditLogger>.Service
                .Log(activity);
        }
    } //Class
}
