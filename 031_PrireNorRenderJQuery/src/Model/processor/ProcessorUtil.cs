/*
 * Static helpers for list requests. They turn the JSON metadata sent by the client into ListInfo
 * or XPathListInfo, fetch entity lists by entity id or by XPath through the XPath Util class, and
 * sort entity lists. Every helper logs its parameters through the shared trace, and the parsers
 * also log their result.
 */
using System.Collections.Generic;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.Render.JQuery.Metadata;
using Prirenor.UtilCommon.JSON;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.XPath;
using PrireNor.Render.JQuery.Trace;
using System;
using PrireNor.Render.JQuery.Metadata.Entities;

namespace PrireNor.Render.JQuery.Model.Processor
{
    using Util = PrireNor.Render.JQuery.XPath.Util; // not the namespace PrireNor.Render.JQuery.Util
    internal class ProcessorUtil
    {
        private static RenderTrace _log = new RenderTrace(typeof(ProcessorUtil));

        /// <summary>
        /// Ordena una lista de entidades
        /// </summary>
        public static List<BaseEntity> SortEntityList(List<BaseEntity> sourceList, List<SortColumn> sortInfo)
        {
            // Sorts with EntityComparer using the sort columns in their given order. The sort
            // happens in place and the same list instance is returned, so callers holding the
            // input see it reordered.
            _log.LogParameters("SortEntityList", sourceList, sortInfo);
            var comparer = new EntityComparer();
            comparer.Columns.AddRange(sortInfo);
            sourceList.Sort(comparer);
            _log.LogReturnValue("SortEntityList", sourceList);
            return sourceList;
        }

        /// <summary>
        /// Gets the Entity List
        /// </summary>
        /// <param name="idEntity">Entity name</param>
        /// <param name="filter">Filter</param>
        public static List<BaseEntity> GetEntities(int idEntity, string filter)
        {
            _log.LogParameters("GetEntities", idEntity, filter);
            // A new Util is created per call; nothing is kept between calls.
            var xpathUtil = new Util();
            return xpathUtil.GetEntities(idEntity, filter);
        }

        /// <summary>
        /// Gets Entity list collection
        /// </summary>
        /// <param name="scope">scope</param>
        /// <param name="xpath">XPath</param>
        public static List<BaseEntity> GetXPathCollection(IScopeable scope, string xpath)
        {
            _log.LogParameters("GetXPathCollection", scope, xpath);
            var xpathUtil = new Util();
            // The scope is handed to Util as an IXPathable, which IScopeable is assignable to.
            IXPathable scopeQuery = scope;
            return xpathUtil.GetXPathCollection(scopeQuery, xpath);
        }

        /// <summary>
        /// Gets the list info
        /// </summary>
        public static ListInfo GetListInfo(string metadata)
        {
            _log.LogParameters("GetListInfo", metadata);
            var metadataInfo = new ListInfo();

            // Example:
            // {"idEnt":"7","columns":["name"],"include-disabled":"false","order-columns":["name"]}
            // gives IdEntity 7, one column, IncludeDisabled false and one sort column.
            var jsonMetadata = new JSONObject(metadata);

            //Get idEnt
            string idEnt = jsonMetadata.get("idEnt").ToString();
            // Only filter is checked with has before it is read; idEnt, columns, include-disabled
            // and order-columns are read without such a check.
            metadataInfo.IdEntity = Convert.ToInt32(idEnt);

            //Get columns
            var columnsArray = (JSONArray)jsonMetadata.get("columns");
            // Each entry must be a JSON string; the cast throws InvalidCastException for any other
            // type.
            for (int i = 0; i < columnsArray.length(); i++)
            {
                var item = (string)columnsArray.get(i);
                metadataInfo.Columns.Add(item);

            }

            // Get filter
            string filter = "";
            if (jsonMetadata.has("filter"))
                filter = jsonMetadata.get("filter").ToString();
            metadataInfo.Filter = filter;

            // Get Include Disabled
            string includeDisabled = jsonMetadata.get("include-disabled").ToString();
            // Convert.ToBoolean accepts "true" or "false" in any case and throws FormatException
            // on other text.
            metadataInfo.IncludeDisabled = Convert.ToBoolean(includeDisabled);

            // Get Order Columns

            var orderColumnsArray = (JSONArray)jsonMetadata.get("order-columns");
            for (int i = 0; i < orderColumnsArray.length(); i++)
            {
                var item = (string)orderColumnsArray.get(i);
                // Each entry goes to the SortColumn constructor as one string.
                metadataInfo.OrderColumns.Add(new SortColumn(item));

            }
            

            // return info
            _log.LogReturnValue("GetListInfo", metadataInfo);
            return metadataInfo;
        }

        /// <summary>
        /// Gets the xpath list info.
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        public static XPathListInfo GetXPathListInfo(string metadata)
        {
            _log.LogParameters("GetXPathListInfo", metadata);

            XPathListInfo xpathInfo = new XPathListInfo();

            var jsonMetadata = new JSONObject(metadata);

            //Get Xpath
            xpathInfo.Xpath = jsonMetadata.getString("xpath");

            // Get columns
            var columnsArray = (JSONArray)jsonMetadata.get("columns");
            for (int i = 0; i < columnsArray.length(); i++)
            {
                var item = (string)columnsArray.get(i);
                xpathInfo.Columns.Add(item);
            }

            // Get paged option
            xpathInfo.IsPaged = false;
            xpathInfo.PageIndex = 1;
            if (jsonMetadata.has("paged"))
            {
                bool isPaged = Convert.ToBoolean(jsonMetadata.get("paged"));
                xpathInfo.IsPaged = isPaged;
                if (jsonMetadata.has("page"))
                {
                    xpathInfo.PageIndex = Convert.ToInt32(jsonMetadata.get("page"));
                }

                // Get order info
                string sortString = "";
                // Sort columns are read only for a non-empty sortColumn value.
                if (jsonMetadata.has("sortColumn") && ((string)jsonMetadata.get("sortColumn")).Length > 0)
                {

                    // sortColumn and sortOrder are joined with a space and then split on commas,
                    // so the order only attaches to the last column. Example: "name,date" with
                    // "desc" gives "name,date desc", i.e. name ascending and date descending.
                    sortString = (string)jsonMetadata.get("sortColumn");
                    sortString += " ";

                    if (jsonMetadata.has("sortOrder"))
                        sortString += (string)jsonMetadata.get("sortOrder");

                    // Populate sort informati						
                    string[] sortColumns = sortString.Split(',');
                    foreach (var item in sortColumns)
                    {
                        // Each piece is trimmed and split on spaces. The first word is the column,
                        // and only a second word equal to desc, in any case, makes it descending;
                        // anything else keeps it ascending.
                        var pairSortColumn = item.Trim().Split(' ');
                        bool asc = true;

                        if (pairSortColumn.Length > 1 && pairSortColumn[1].Equals("desc", StringComparison.CurrentCultureIgnoreCase))
                            asc = false;

                        xpathInfo.SortColumns.Add(new SortColumn(pairSortColumn[0], asc));
                    }

                }

                // Get rows per page
                if (jsonMetadata.has("rowsPerPage"))
                {
                    // Without rowsPerPage, the XPathListInfo default of 10 stays.
                    xpathInfo.RowsPerPage = Convert.ToInt32(jsonMetadata.get("rowsPerPage"));
                }
            }

            _log.LogReturnValue("GetXPathListInfo", xpathInfo);

            return xpathInfo;
        }
    }
}
