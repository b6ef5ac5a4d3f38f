using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.oData.Core.Routing;

namespace Prirenor.oData.Core.Query.Actions
{
    class OrderByAction : Action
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
            // Fields is re-split on every access, including each loop check. A direction other
            // than asc or desc leaves that field unsorted.
            for (int i = 0; i < Fields.Length; i++)
            {
                var field = Fields[i].Trim().Split(' ');
                var key = field[0].Trim();
                if (field.Length == 1 || field[1].Equals("asc", StringComparison.InvariantCultureIgnoreCase))
                    source = (i == 0) ? source.OrderBy(j => GetOrderToken(j, key)) :
                                        (source as IOrderedEnumerable<JToken>).ThenBy(j => GetOrderToken(j, key));
                else if (field.Length == 2 && field[1].Equals("desc", StringComparison.InvariantCultureIgnoreCase))
                    source = (i == 0) ? source.OrderByDescending(j => GetOrderToken(j, key)) :
                                        (source as IOrderedEnumerable<JToken>).ThenByDescending(j => GetOrderToken(j, key));
            }

            return source;
        }

        private JToken GetOrderToken(JToken j, string key)
        {
            if (String.IsNullOrEmpty(key))
            {
                return null;
            }

            // Path segments that are missing are skipped, so "x/a" on an object without x sorts by
            // a. A path that ends on no value (the item itself, an object or an array) gives
            // null, as direct indexing does for a missing key, so such items sort first.
            var keys = key.Split('/');
            foreach(string k in keys)
            {
                var r = j[k];
                if (r != null)
                {
                    j = j[k];
                }                
            }
            return j as JValue;
        }
    }
}
