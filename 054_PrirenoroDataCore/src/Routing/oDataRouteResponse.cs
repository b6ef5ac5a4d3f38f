/*
 * Carries a route's raw result between routing, query processing and response wrapping; query
 * processing replaces Value with its filtered result.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Prirenor.oData.Core.Routing
{
    /* Contains the response from the controller */
    internal class oDataRouteResponse
    {
        internal JToken Value;
        internal Int32 Count;
        internal String Url;
        internal bool ManageQueryOptions;
        internal Dictionary<string, object> ExtraProperties;
    }
}
