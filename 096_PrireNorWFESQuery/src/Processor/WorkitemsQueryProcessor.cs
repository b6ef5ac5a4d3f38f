/*
 * Runs case-style queries in work item mode: it tags each query as a work item search, keys its
 * cache with the WI_ prefix, and rewrites assignee columns after execution. Post-processing sends
 * the case ids to ProcessAssigneesByCases in chunks that share one dictionary. It then reads that
 * dictionary to overwrite the current-user name, full name and location of matching work item rows
 * with one localized resource message. The overload without a cache manager runs the same path
 * with a NullQueryCacheManager.
 */
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.WFES.Query.Processor;
using Prirenor.Injection;
using PrireNor.Resources;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Linq;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Query.Processor
{
    internal class WorkitemsQueryProcessor : CCasesQueryProcessor, IQueryProcessor
    {
        public WorkitemsQueryProcessor(IBLAuthorization oBLAuthorization, CCredential oUser, CultureInfo currentUICulture, CultureInfo currencyCulture)
            : base(oBLAuthorization, oUser, currentUICulture, currencyCulture)
        {
            // Assigned after the base constructor has run, so this value replaces whatever the
            // base set.
            CacheProcessorPrefix = "WI_";
        }

        public WorkitemsQueryProcessor(IBLAuthorization oBLAuthorization, CCredential oUser, CultureInfo currentUICulture, CultureInfo currencyCulture, bool useInvariantCulture)
            : base(oBLAuthorization, oUser, currentUICulture, currencyCulture, useInvariantCulture)
        {
            CacheProcessorPrefix = "WI_";
        }

        protected override void ConfigQuery(CBaseQuery querySettings, NameValueCollection nvKeyValuesList)
        {
            // Base configuration runs first; the cast then requires a CWorkItemQuery and throws
            // InvalidCastException for any other CBaseQuery.
            base.ConfigQuery(querySettings, nvKeyValuesList);
            ((CWorkItemQuery)querySettings).QuerySearchType = EQuerySearchType.Workitems;
        }
        public override DataSet ExecuteQuery(out CBaseQuery querySettings, NameValueCollection nvKeyValuesList)
        {
            return ExecuteQuery(out querySettings, nvKeyValuesList, new NullQueryCacheManager<DataSet>());
        }
        public override DataSet ExecuteQuery(out CBaseQuery querySettings, NameValueCollection nvKeyValuesList, IQueryCacheManager<DataSet> cacheManager)
        {
            return base.ExecuteQuery(out querySettings, nvKeyValuesList, cacheManager);
        }

        protected override bool IsThereDataToSave(DataSet dsCase)
        {
            // True only when the first table holds two or more rows; a single-row or empty table
            // means there is nothing to save.
            return dsCase.Tables[0].Rows.Count > 1;
        }

        protected override DataSet PostProcessResults(DataSet dsCase)
        {
            // Expects a table named CASETABLE in the data set; these column checks decide which
            // assignee fields may be overwritten, and if none of them exists the data set is
            // returned untouched.
            bool currentUserNameColumn = dsCase.Tables["CASETABLE"].Columns.Contains("CurrentUserName");
            bool currentUserFullNameColumn = dsCase.Tables["CASETABLE"].Columns.Contains("CurrentFullName");
            bool currentUserLocationColumn = dsCase.Tables["CASETABLE"].Columns.Contains("CurrentLocation");

            // Process assignees 
            if (currentUserNameColumn || currentUserFullNameColumn || currentUserLocationColumn)
            {
                var chunkinSize = 5000;

                List<string> casesIds = dsCase.Tables["CASETABLE"].AsEnumerable().Select(row => row["IdCase"].ToString()).ToList();

                IDictionary<long, long> workItemsWithMultipleAssignees = new Dictionary<long, long>();

                // Sends ids in slices of at most chunkinSize: for 12,000 ids the loop calls
                // ProcessAssigneesByCases with 5,000, then 5,000, then 2,000 ids, sharing one
                // dictionary across the calls.
                while (casesIds.Count > 0)
                {
                    if (casesIds.Count() > chunkinSize)
                    {
                        ProcessAssigneesByCases(casesIds.Take(chunkinSize).ToList(), workItemsWithMultipleAssignees);
                        casesIds.RemoveRange(0, casesIds.Count() > chunkinSize ? chunkinSize : casesIds.Count());
                    }
                    else
                    {
                        ProcessAssigneesByCases(casesIds, workItemsWithMultipleAssignees);
                        casesIds = new List<string>();
                    }
                }

                // The message is fetched only when some entry counts above 1; the loop below then
                // visits every key in the dictionary and matches rows by idWorkItem converted to
                // Int64.
                if (workItemsWithMultipleAssignees.Any(workitem => workitem.Value > 1))
                {
                    var massiveOwnershipMessage = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service
		            .GetResource("knowing-case-ownership-current-user");
                    if (workItemsWithMultipleAssignees.Count() > 0)
                    {
                        var tableCases = dsCase.Tables["CASETABLE"].AsEnumerable();
                        foreach (var item in workItemsWithMultipleAssignees)
                        {
                            foreach (var row in tableCases.Where(row => Convert.ToInt64(row["idWorkItem"]) == item.Key))
                            {
                                if (row != null)
                                {
                                    if( currentUserNameColumn)
                                        row["CurrentUserName"] = massiveOwnershipMessage;
                                }
                                if (currentUserFullNameColumn)
                                    row["CurrentFullName"] = massiveOwnershipMessage;
                                if (currentUserLocationColumn)
                                    row["CurrentLocation"] = massiveOwnershipMessage;
                            }
                        }
                    }
                }
            }

            return dsCase;
        }
    }
}
