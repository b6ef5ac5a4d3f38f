/*
 * Runs an entity constructor through the IConstructorsManager service and returns a fixed success
 * JSON object. The parameters arrive as a JSON object of string values. eval adds a default parent
 * work item id before calling Execute.
 */
using Prirenor.Injection;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Defs;
using Prirenor.UtilCommon.JSON;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using PrireNor.Web.Interfaces.Rest.EntityConstructors;
using PrireNor.PAL.XPath.Parser;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.PAL.XPath
{
    public class ExecuteConstructorExpression : AbstractXPathExpression
    {
        private Guid _guidConstructor;
        private string _parameters;
        private ICredential _credential;

        private IScopeable _scope;

        // Create the class
        public ExecuteConstructorExpression(Guid guidConstructor, string parameters, ICredential credential, IScopeable scope)
        {
            _guidConstructor = guidConstructor;
            _credential = credential;
            _parameters = parameters;
            _scope = scope;
        }
      
        public override object eval()
        {
            Dictionary<string, string> parameters = JsonConvert.DeserializeObject<Dictionary<string, string>>(_parameters);
            // A missing idParentWorkitem is filled in as "0"; a value that is already present is
            // kept as given.
            if (!parameters.ContainsKey("idParentWorkitem"))
                parameters.Add("idParentWorkitem", "0");

            ServiceLocator.GlobalLazyComponentForLegacyCode<IConstructorsManager>.Service.Execute(_guidConstructor, parameters, _credential, _scope);

            // The same success object is returned whenever Execute completes. An exception from
            // Execute or from parsing the parameters propagates to the caller instead.
            JSONObject response = new JSONObject("{ \"response\": \"success\" }");

            return response;
        }
    }
}
