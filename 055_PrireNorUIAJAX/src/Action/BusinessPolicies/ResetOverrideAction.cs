/*
 * Resets an overridden business policy object back to its non-overridden state and tells the
 * client the outcome. execute parses the object type and id, and resetOverrideData dispatches to
 * the business layer, with a vocabulary-specific path that also writes an audit entry.
 * createReturnValue turns the type and success flag into a localized message plus a refreshPage
 * hint. Parsing failures short-circuit through cancelResetOverride, which reports failure without
 * calling the business layer.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using PrireNor.Defs;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Metadata.BusinessRules.Vocabularies;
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
    public class ResetOverrideAction : AJAXAction
    {
        public ResetOverrideAction(PrireNor.UI.WFBase.CSite context) : base(context)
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

            // Get parameters from request
            EOverridablePolicyObject objectType = EOverridablePolicyObject.None;
            // objectType starts as None and stays None if the request has no objectType key; in
            // that case the reset call still runs with None, and the reply uses the generic error
            // message.
            Guid idObject = System.Guid.Empty;

            if (htParams.ContainsKey("objectType"))
            {
                string sObjectType = htParams["objectType"].ToString();

                // An empty type string returns a failure reply at once, before the id is read.
                if (string.IsNullOrEmpty(sObjectType))
                {
                    return cancelResetOverride();
                }
                try
                {
                    // Parsing ignores case, so "vocabulary" and "Vocabulary" map to the same
                    // member; any parse exception becomes a failure reply rather than an error.
                    objectType = (EOverridablePolicyObject)Enum.Parse(typeof(EOverridablePolicyObject), sObjectType, true);
                }
                catch (Exception)
                {
                    return cancelResetOverride();
                }
            }
            if (htParams.ContainsKey("idObject"))
            {
                // A missing id leaves Guid.Empty; a malformed one throws FormatException out of
                // execute.
                idObject = new Guid(htParams["idObject"].ToString());
            }

            // Reset override
            bool result = resetOverrideData(objectType, idObject);

            // Prepare params to send to client
            return createReturnValue(objectType, result);
        } //execute

        /// <summary>
        /// Resets the override data.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="idObject">The id object.</param>
        /// <returns></returns>
        private bool resetOverrideData(EOverridablePolicyObject objectType, Guid idObject)
        {
            // Vocabulary resets take a separate path because they also need an audit entry with
            // the old and new constant values.
            if (EOverridablePolicyObject.Vocabulary.Equals(objectType))
            {
                return resetVocabularyOverrideData(objectType, idObject);
            }

            return context.oBLBusinessPolicy.resetOverride(objectType, idObject, context.oUser.idUser);
        } //resetOverrideData

        /// <summary>
        /// The old constant value must be read before resetOverride runs, and the definition is
        /// fetched again afterwards so that the audit entry's NewValue comes from a fresh read
        /// after the reset.
        /// </summary>
        private bool resetVocabularyOverrideData(EOverridablePolicyObject objectType, Guid idObject)
        {
            object oldValue = context.oBLBusinessPolicy.getVocabularyDefinition(idObject).ConstantValue;
            bool result = context.oBLBusinessPolicy.resetOverride(objectType, idObject, context.oUser.idUser);

            // No audit entry is written when the reset reports failure.
            if (result)
            {
                LogVocabularyChange(context.oBLBusinessPolicy.getVocabularyDefinition(idObject), oldValue);
            }

            return result;
        } //resetVocabularyOverrideData

        /// <summary>
        /// Cancels the reset override.
        /// </summary>
        /// <returns></returns>
        private JSONObject cancelResetOverride()
        {
            return createReturnValue(EOverridablePolicyObject.None, false);
        }

        /// <summary>
        /// Creates the return value.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="result">if set to <c>true</c> [result].</param>
        /// <returns></returns>
        private JSONObject createReturnValue(EOverridablePolicyObject objectType, bool result)
        {
            string messageReturnValue = string.Empty;
            // refreshPage is true for every type except Vocabulary, including the default branch.
            bool refreshPage = true;

            switch (objectType)
            {
                case EOverridablePolicyObject.Vocabulary:
                    // The resource key is picked by result; for example, a successful Vocabulary
                    // reset yields the ResetOverrideDefinitionOK text with refreshPage false.
                    messageReturnValue = CResourceManager.RM.GetString(result ?
                        "BusinessPoliciesAdmin_ResetOverrideDefinitionOK" :
                        "BusinessPoliciesAdmin_ResetOverrideDefinitionERROR");
                    refreshPage = false;
                    break;

                case EOverridablePolicyObject.Policy:
                    messageReturnValue = CResourceManager.RM.GetString(result ?
                        "BusinessPoliciesAdmin_ResetOverridePolicyOK" :
                        "BusinessPoliciesAdmin_ResetOverridePolicyERROR");
                    break;

                case EOverridablePolicyObject.PolicyVersion:
                    messageReturnValue = CResourceManager.RM.GetString(result ?
                        "BusinessPoliciesAdmin_ResetOverridePolicyVersionOK" :
                        "BusinessPoliciesAdmin_ResetOverridePolicyVersionERROR");
                    break;

                // All four policy item kinds share one message pair.
                case EOverridablePolicyObject.ExpressionPolicyItem:
                case EOverridablePolicyObject.TreePolicyItem:
                case EOverridablePolicyObject.DecisionPolicyItem:
                case EOverridablePolicyObject.CalculationPolicyItem:
                    messageReturnValue = CResourceManager.RM.GetString(result ?
                        "BusinessPoliciesAdmin_ResetOverridePolicyItemOK" :
                        "BusinessPoliciesAdmin_ResetOverridePolicyItemERROR");
                    break;

                default:
                    // None and any other unlisted type get the generic error text regardless of
                    // result.
                    messageReturnValue = CResourceManager.RM.GetString("BusinessPoliciesAdmin_ResetOverrideERROR");
                    break;
            }

            JSONObject returnValueJson = new JSONObject();
            // The reply always has these three keys, whatever path produced it.
            returnValueJson.put("returnValue", result);
            returnValueJson.put("refreshPage", refreshPage);
            returnValueJson.put("returnMessage", messageReturnValue);

            return returnValueJson;
        } //createReturnValue

        private static void LogVocabularyChange(VocabularyDefinition definition, object oldValue)
        {
            // The credential comes from the current HTTP request, so this must run inside a
            // request where HttpContext.Current is set.
            ICredential credential = ServiceLocator
                 .GlobalLazyComponentForLegacyCode<PrireNor.Authentication.Service.IAuthenticationService>.Service
                 .GetCurrentCredential(HttpContext.Current);

            // The details are a Json.NET serialization of an anonymous object, giving properties
            // IdVocabulary, DefinitionId, OldValue and NewValue.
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
