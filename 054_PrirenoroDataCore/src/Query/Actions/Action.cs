/*
 * Chains query steps into a singly linked pipeline: Execute runs this step's Perform on the items
 * and hands the result to NextAction, so steps apply in link order. Parameters holds the step's
 * raw option value, and Model is read from Controller through GetModel(null).
 */
using Prirenor.oData.Controllers;
using Prirenor.oData.Core.Metadata;
using Prirenor.oData.Core.Routing;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Prirenor.oData.Core.Query.Actions
{
    abstract class Action
    {        
        protected abstract IEnumerable<JToken> Perform(oDataRouteResponse original, IEnumerable<JToken> source);
        internal Action NextAction { get; set; }
        internal object Parameters { get; set; }
        internal oDataBaseController Controller { get; set; }
        internal MetadataModel Model { get { return Controller.GetModel(null); } }

        internal IEnumerable<JToken> Execute(oDataRouteResponse original, IEnumerable<JToken> source)
        {
            source = Perform(original, source);
            if (NextAction != null)
            {
                source = NextAction.Execute(original, source);
            }
            return source;
        }
    }
}
