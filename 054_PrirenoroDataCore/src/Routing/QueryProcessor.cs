using Prirenor.oData.Controllers;
using Prirenor.oData.Core.Query.Actions;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Action = Prirenor.oData.Core.Query.Actions.Action;

namespace Prirenor.oData.Core.Routing
{
    /// <summary>
    /// Turns query options into a chain of actions and runs the chain over the route's result.
    /// </summary>
    internal class QueryProcessor
    {
        internal oDataBaseController Controller { get; set; }

        /// <summary>
        /// Only these option names produce actions; other parameters are ignored by the processor.
        /// </summary>
        Dictionary<string, Type> ActionMapping = new Dictionary<string, Type>
        {
            { "$top", typeof(TopAction) },
            { "$skip", typeof(SkipAction) },
            { "$orderby", typeof(OrderByAction) },
            { "$select", typeof(SelectAction) },
            { "$filter", typeof(FilterAction) },
            { "$search", typeof(SearchAction) },
            { "$expand", typeof(ExpandAction) },
            { "$totalcount", typeof(TotalCountAction) }
        };

        internal QueryProcessor(oDataBaseController controller)
        {
            Controller = controller;
        }

        /* calls the query processor */
        internal void Process(JObject queryString, SortedSet<string> managedQueryOptions, oDataRouteResponse response)
        {
            var theToken = response.Value;
            bool isSingleValue = false;

            // no need for further processing
            if (response.Value is JValue)
                return;

            // if it single value we must convert it to a multiple selection so we can filter right
            if (response.Value is JObject)
            {
                // A single entity is wrapped in an array so the actions can run over it, and then
                // unwrapped to its first result. That result is null if every item was filtered
                // out.
                theToken = new JArray(theToken);
                isSingleValue = true;
            }


            // transform the query in a chain of actions
            var JSONStream = (JArray)theToken;
            var source = JSONStream.AsEnumerable();
            var action = CreateActions(queryString, managedQueryOptions, source, response.ManageQueryOptions);

            // if there is no query options just return (no actions created)
            if (action == null)
                return;


            // execute the chain
            if (!isSingleValue)
            {
                response.Value = new JArray(action.Execute(response, source).ToArray());
            }
            else
            {
                // For a single value, FirstOrDefault drops any other items the chain produced.
                response.Value = action.Execute(response, source).FirstOrDefault();
            }
        }

        /* brakes down the content of the queryString into actions */
        private Action CreateActions(JObject queryString, SortedSet<string> managedQueryOptions, IEnumerable<JToken> source, bool alwaysManageQueryOptions)
        {
            var queryOptions = GetQueryOptions(queryString);

            if (queryOptions == null)
                return null;

            Action first = null;
            Action current = null;

            // iterate throw the query options to extract the actions
            // and diregard of the ones managed by the controller
            foreach (var j in queryOptions)
            {
                var name = j.Name.ToLowerInvariant();
                var value = j.Value == null ? null : j.Value.ToString();
                
                // ignore parameter if controller already managed it
                bool ignoreManageOption = managedQueryOptions != null && managedQueryOptions.Contains(name);

                // Options that the route already handled are skipped, unless the response asks for
                // all options to be applied.
                if (!alwaysManageQueryOptions && ignoreManageOption)
                    continue;

                // is it an action? 
                if ((String.IsNullOrEmpty(value)) || (!ActionMapping.ContainsKey(name)))
                    continue;

                // create a new action and set the query option
                var actionClass = ActionMapping[name];
                // Actions run in the order the options appear in the query string, each one
                // chained to the next.
                var action = (Action)Activator.CreateInstance(actionClass);
                action.Controller = Controller;
                action.Parameters = value;


                // chain the action with the others and create the action chain
                if (first == null)
                    first = action;
                else
                    current.NextAction = action;

                current = action;
            }

            return first;
        }

        /* returns a list of query options */
        private static IEnumerable<JProperty> GetQueryOptions(JObject queryString)
        {
            if (queryString == null)
                return null;

            // The options are cloned so that the reordering below does not change the caller's
            // query string.
            var queryOptions = (JObject)queryString.DeepClone();

            // by default oData respond in order set in url, so we need to reverse order to have a stack like operation
            var top = queryOptions["$top"];
            var skip = queryOptions["$skip"];
            queryOptions.Remove("$top");
            queryOptions.Remove("$skip");
            queryOptions.Remove("$totalcount");
            // $totalcount is always added after the other options but before paging, so the count
            // reflects filtering and not $skip or $top. Because of this, any non-null query string
            // produces at least one action.
            queryOptions.Add("$totalcount", "true");

            // $skip is re-added before $top. For example, $top=2&$skip=4 skips 4 items and then
            // takes 2, whatever their order in the URL.
            if (skip != null)
                queryOptions.Add("$skip", skip);

            if (top != null)
                queryOptions.Add("$top", top);

            return queryOptions.Properties();
        }



    }
}
