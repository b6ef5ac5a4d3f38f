/*
 * Projects each item lazily into a new JObject that holds only the comma-separated fields named in
 * Parameters, each trimmed. A field the item lacks still appears, with a JSON null value. Fields
 * is split again on every pass of the loop.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.oData.Core.Routing;

namespace Prirenor.oData.Core.Query.Actions
{
    class SelectAction : Action
    {
        #region Properties

        string[] Fields
        {
            get
            {
                return Parameters.ToString().Split(',');
            }
        }

        #endregion

        protected override IEnumerable<JToken> Perform(oDataRouteResponse original, IEnumerable<JToken> source)
        {
            return source.Select(j =>
                Select(j)
            );
        }

        private JToken Select(JToken j)
        {
            var jObject = new JObject();
            for (int i = 0; i < Fields.Length; i++)
            {
                var key = Fields[i].Trim();
                jObject[key] = j[key];
            }
            return jObject;
        }
    }
}
