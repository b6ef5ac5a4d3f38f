/*
 * Keeps only the first N items, where N is Parameters converted with Convert.ToInt32 when Perform
 * runs. A conversion failure, such as for "abc", becomes oDataRouteInvalidQueryOptionArgument for
 * $top. A value of 0 or below yields no items.
 */
using Prirenor.oData.Core.Exceptions;
using Prirenor.oData.Core.Routing;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.oData.Core.Query.Actions
{
    class TopAction : Action
    {
        int Value
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Parameters);
                }
                catch
                {
                    throw new oDataRouteInvalidQueryOptionArgument("$top", Parameters.ToString());
                }
            }
        }

        protected override IEnumerable<JToken> Perform(oDataRouteResponse original, IEnumerable<JToken> source)
        {
            return source.Take(Value);
        }
    }
}
