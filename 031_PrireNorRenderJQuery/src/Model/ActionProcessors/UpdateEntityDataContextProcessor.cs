/*
 * Writes surrogate keys from a JSON mapping into the scope of an entity context. ProcessAction
 * acts only when the context is an EntityScopeContext and the request values hold "h_mapping".
 * SetXpathsToCurrentScope then deserializes that value into a list of Mapping objects. Each
 * mapping that has at least one key, and whose XPath names no collection, is set on the current
 * scope.
 */
namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    using System.Collections.Generic;
    using System.Linq;

    using Newtonsoft.Json;

    using PrireNor.PAL;
    using PrireNor.Render.JQuery.Model.Request;
    using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
    using PrireNor.Render.JQuery.Trace;
    using PrireNor.Web.Interfaces.Entities.Model;
    using PrireNor.WFES;
    using PrireNor.Web.Interfaces.ScopeMapping;

    using Prirenor.Injection;

    /// <summary>
    /// Updates the entity data context with the requested mapping
    /// </summary>
    internal class UpdateEntityDataContextProcessor : ActionHandler
    {
        /// <summary>
        ///     The log.
        /// </summary>
        private static RenderTrace log = new RenderTrace(typeof(NewCaseProcessor));

        /// <summary>
        ///     Process the action for this current request info.
        /// </summary>
        /// <param name="requestInfo">Request info</param>
        /// <returns>New request info image.</returns>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("UpdateEntityDataContextProcessor", new object[] { requestInfo });
            // Any other kind of context gives null here and is passed through unchanged.
            EntityScopeContext entityContext = requestInfo.RequestContext.CurrentScopeContext as EntityScopeContext;

            if (entityContext != null)
            {
                Dictionary<string, object> requestValues = requestInfo.RequestContext.ContextValues;

                if (requestValues.ContainsKey("h_mapping"))
                {
                    // The raw value is turned into a string with ToString, so it must be a JSON
                    // array of mappings.
                    this.SetXpathsToCurrentScope(entityContext, requestValues["h_mapping"].ToString());
                }
            }

            log.LogReturnValue("UpdateEntityDataContextProcessor", requestInfo);
            return requestInfo;
        }

        /// <summary>
        /// Map the xpaths
        /// </summary>
        /// <param name="sfContext">Scope context</param>
        /// <param name="jsonString">Json string</param>
        private void SetXpathsToCurrentScope(EntityScopeContext sfContext, string jsonString)
        {
            // Invalid JSON makes JsonConvert throw here, before any XPath is set.
            var xpaths = JsonConvert.DeserializeObject<List<Mapping>>(jsonString);

            foreach (Mapping mapping in xpaths)
            {
                // Skips mappings with no keys and collection XPaths: "Orders[]" is skipped, while
                // "Customer" with keys [15, 22] is kept.
                if (mapping.SurrogateKey.Count > 0 && !mapping.Xpath.Contains("[]"))
                {
                    // Only the first key is used, so "Customer" with keys [15, 22] is set to 15.
                    sfContext.CurrentScope.setXPath(mapping.Xpath, mapping.SurrogateKey[0]);
                }
            }
        }
    }
}
