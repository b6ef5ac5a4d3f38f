/*
 * Runs an entity query with a filter, a sort and output columns, and returns its rows as lists of
 * values. The constructor unquotes the entity name, sort and condition; eval resolves the
 * condition into a filter against the context, builds an EntityQueryDefinition, runs it through
 * IQueryFacade and reads every result page. Each returned row holds the first values of the query
 * row, one per requested column. EvalOverride, when set, replaces the whole evaluation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection;
using PrireNor.PAL.Util;
using PrireNor.PAL.XPath.Parser;
using PrireNor.WFES.Query.Facade;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.JSON;
using PrireNor.Defs;

using PrireNor.WFES.Query;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.PAL.XPath
{
    public class SortedSearchExpression : AbstractXPathExpression
    {
        private string _entName;
        private string _condExpr;
        private object _context;
        private string _sort;
        private string _xpathContext;
        private IEnumerable<object> _columns;

        /// <summary>
        /// When non-null, eval returns this delegate's result for the stored fields and runs no
        /// query; being static, it applies to every instance at once.
        /// </summary>
        internal static Func<object, string, string, string, string, IEnumerable<object>, object> EvalOverride { get; set; }

        public SortedSearchExpression(object context,
            string entName,
            string sort,
            string condExpr,
            string xpathContext,
            IEnumerable<object> columns)
        {
          
            constructor(context, entName, sort, condExpr, xpathContext, columns);
        }

        public SortedSearchExpression(object context,
            string entName,
            string sort,
            string condExpr,
            string xpathContext,
            ArrayList columns)
        {
         
            constructor(context, entName, sort, condExpr, xpathContext, columns.ToArray());
        }
        private void constructor(object context,
            string entName,
            string sort,
            string condExpr,
            string xpathContext,
            IEnumerable<object> columns)
        {
            _context = context;
            _entName = XPathUtil.removeQuotes(entName);
            _sort = XPathUtil.removeQuotes(sort);
            if (condExpr != null)
            {
                // A null condition becomes an empty filter; otherwise it is unquoted and the
                // quotes inside its tokens are rewritten by XPathParserUtil.
                _condExpr = XPathUtil.UnquoteString(condExpr);
                _condExpr = XPathParserUtil.ReplaceSingleQuotesFromTokens(_condExpr);
            }
            else
            {
                _condExpr = "";
            }
            // ToList fixes the columns once, so the repeated Count() calls and the foreach in eval
            // all see the same sequence.
            _columns = columns.ToList();
            _xpathContext = xpathContext;
        }

        public override object eval()
        {
            if (EvalOverride != null)
            {
                return EvalOverride(_context, _entName, _sort, _condExpr, _xpathContext, _columns);
            }
            else
            {
                string filter = "";

                IXPathable contextAsXPathable = _context as IXPathable;

                // The filter is first resolved against the node the context XPath points to, with
                // an empty context string.
                if (!string.IsNullOrEmpty(_xpathContext) && contextAsXPathable != null)
                {
                    contextAsXPathable = (IXPathable)contextAsXPathable.getXPath(_xpathContext);

                    if (contextAsXPathable != null)
                    {
                        filter = PrireNor.EntityManager.CEMUtil.replaceFilter(_condExpr, contextAsXPathable, "");
                    }
                }

                // If that step was skipped or produced empty text, the filter is resolved against
                // the original context, passing the context XPath along.
                if (string.IsNullOrEmpty(filter))
                {
                    filter = PrireNor.EntityManager.CEMUtil.replaceFilter(_condExpr, _context, _xpathContext);
                }

                // The entity is looked up by its unquoted name and the query is built on its id.
                EntityQueryDefinition queryDefinition = new EntityQueryDefinition(PrireNor.EntityManager.CEntityManager.GetEntity(_entName).Id);

                // Add the columns that have been passed
                foreach (object oCol in _columns)
                {
                    // Columns are added as output XPaths in the order given, which is the order of
                    // the values in each result row.
                    queryDefinition.AddOutputXPaths(Convert.ToString(oCol));
                }

                // Make sure we have outbound quotations mark as ' better that \" ( wich make wrongfull filters).
                filter = filter.Replace("\"", "'");

                // Add the sort condition in case there's any
                QuerySortInfo querySortInfo = new QuerySortInfo();
                // Example: "createdDate DESC" gives xpath "createdDate" sorted descending;
                // "createdDate" or "createdDate asc" stays ascending, and any other second word
                // also gives descending.
                string[] sortStrings = _sort.Split(' ');
                querySortInfo.IsSortAscending = true;
                querySortInfo.Xpath = sortStrings[0];
                if (sortStrings.Length > 1 && !sortStrings[1].Equals("ASC", StringComparison.OrdinalIgnoreCase))
                {
                    querySortInfo.IsSortAscending = false;
                }
                queryDefinition.SortInfo.Add(querySortInfo);

                queryDefinition.AdditionalWhereClause = filter;
                // Execute the query 
                QueryResultsHandler myCollection = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.WFES.Query.IQueryFacade>.Service.ExecuteQuery(
                    EQueryClass.BasicQuery,
                    queryDefinition,
                    null,
                    CultureInformation.CurrentCulture());
                ArrayList EntityData = new ArrayList();

                //need to be cycled as much as there are pages on teh query result
                for (int currentPageCount = 1; currentPageCount <= myCollection.MaxPages; currentPageCount++)
                {
                    // The page has to be selected before GetCurrentPageData; pages run from 1 to
                    // MaxPages, so a MaxPages of 0 yields an empty result.
                    myCollection.CurrentPageNumber = currentPageCount;
                    // Loop and store each column in the grid


                    foreach (List<object> resultRow in myCollection.GetCurrentPageData())
                    {
                        // Create per Row Entity
                        ArrayList rowEntities = new ArrayList(_columns.Count());

                        // GetRange throws ArgumentException when a row holds fewer values than
                        // there are columns; any extra values are dropped.
                        rowEntities.AddRange(resultRow.GetRange(0, _columns.Count()));
                        EntityData.Add(rowEntities);

                    }

                }

                // The result is an ArrayList with one ArrayList per row, across all pages in page
                // order.
                return EntityData;
            }
        }
    }
}
