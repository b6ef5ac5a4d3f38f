using Prirenor.oData.Core.Routing;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.oData.Core.Query.Actions
{
    /// <summary>
    /// Records the full element count before paging actions reduce the source.
    /// </summary>
    class TotalCountAction : Action
    {
        protected override IEnumerable<JToken> Perform(oDataRouteResponse original, IEnumerable<JToken> source)
        {
            // bi-10243 : use the existing Count property first to store the original target's full element count.
            //            The Count property is only calculated while it has no value yet, so iterated calls
            //            (e.g. previews of dynamic entities) do not overwrite it with the count of an already reduced source.
            try
            {
                if (original.Count == -1)
                {
                    // This enumerates the source here, so earlier lazy actions such as filter are
                    // evaluated once for counting and again when the results are read.
                    original.Count = source.Count();
                }
                return source;
            }
            catch (System.ArgumentException)
            {
                throw new System.ArgumentException("Invalid argument. Please check url parameters.");
            }
        }
    }
}
