using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.Rules;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Metadata.Rules.Policies;
using Prirenor.UtilCommon.JSON;

using System;
using System.Collections;

namespace PrireNor.UI.AJAX.Action.BusinessPolicies
{
    /// <summary>
    /// Returns a function's signature: return type, name and typed arguments.
    /// </summary>
    public class GetFunctionAction : AJAXAction
    {
        public GetFunctionAction(PrireNor.UI.WFBase.CSite context) : base(context)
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
            // Check group permissions
            CheckUserAuthorization(AuthorizationPages.Vocabularies);

            //Get parameters from request
            Guid idFunction = Guid.Empty;

            if (htParams.ContainsKey("idFunction"))
            {
                idFunction = new Guid(htParams["idFunction"].ToString());
            }

            //Get data
            FunctionManagerVO function = getFunctionData(idFunction);

            //Prepare params to send to client
            JSONObject functionJson = new JSONObject();
            functionJson.put("id", function.Id.ToString());
            functionJson.put("name", function.Name);
            functionJson.put("displayName", function.DisplayName);
            functionJson.put("dataType", (int)function.DataType);
            // The argument loop runs over NumberOfParameters, so Arguments must hold at least that
            // many items or indexing throws.
            functionJson.put("numberOfArguments", function.NumberOfParameters);

            //Create a JSON array with the arguments
            var arguments = new JSONArray();

            for (int i = 0; i < function.NumberOfParameters; i++)
            {
                ArgumentManagerVO argument = function.Arguments[i];
                JSONObject argumentJson = new JSONObject();

                // Each argument's rule type is mapped to the data-type enum used by definitions
                // before it is sent as an integer.
                argumentJson.put("dataType", (int)FunctionVOMapper.GetDataType(argument.RuleType));
                argumentJson.put("displayName", argument.DisplayName);

                arguments.put(argumentJson);
            }
            functionJson.put("arguments", arguments);

            //Wrap and send to client
            JSONObject returnValueJson = new JSONObject();
            returnValueJson.put("Function", functionJson);

            return returnValueJson;
        } //execute

        /// <summary>
        /// Gets the function data.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        private FunctionManagerVO getFunctionData(Guid id)
        {
            // The function manager comes from the service locator and not from the site context.
            IFunctionManager manager = ServiceLocator.GlobalLazyComponentForLegacyCode<IFunctionManager>.Service;

            return manager.getFunction(id);
        }
    } //Class
}
