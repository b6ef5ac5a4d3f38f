/*
 * Runs a query for a named entity type and returns, per result row, an ArrayList of the requested
 * column values. The constructors normalize the entity name and condition. Eval either hands
 * everything to EvalOverride or builds an EntityQueryDefinition. The definition gets one output
 * XPath per column and the substituted filter as its extra where clause. It is executed through
 * the query facade, and the rows of every page are collected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrireNor.EntityManager;
using PrireNor.WFES.Query;
using IQueryFacade = PrireNor.WFES.Query.IQueryFacade;
using EntityQueryDefinition = PrireNor.WFES.Query.Facade.EntityQueryDefinition;
using PrireNor.WFES.Query.Facade;
using Prirenor.Injection;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
    public class SearchExpression : AbstractXPathExpression
    {
        /// <summary>
        /// When set, eval returns this delegate's result instead of querying, receiving the
        /// context, entity name, normalized condition, XPath context and columns.
        /// </summary>
        internal static Func<object, string, string, string, IEnumerable<object>, object> EvalOverride { get; set; }

        private string _entName;

        private string _condExpr;

        private object _context;

        private string _xpathContext;

        private IEnumerable<object> _columns;

        public SearchExpression(object context, string entName, string condExpr, string xpathContext, IEnumerable<object> columns)
        {
            constructor(context, entName, condExpr, xpathContext, columns);
        }

        public SearchExpression(object context, string entName, string condExpr, string xpathContext, ArrayList columns)
        {
            // The ArrayList is copied to an array; a null list throws before any field is set.
            constructor(context, entName, condExpr, xpathContext, columns.ToArray());
        }

        public void constructor(object context, string entName, string condExpr, string xpathContext, IEnumerable<object> columns)
        {
            _context = context;
            _entName = XPathUtil.removeQuotes(entName);
			if (condExpr != null)
			{
				_condExpr = XPathUtil.UnquoteString(condExpr);
				_condExpr = XPathParserUtil.ReplaceSingleQuotesFromTokens(_condExpr);
				// Drops one trailing " AND " of five characters, e.g. "a = 1 AND " becomes "a =
				// 1".
				_condExpr = _condExpr.EndsWith(" AND ") ? _condExpr.Substring(0, _condExpr.Length - 5) : _condExpr;
			}
			else
			{
				_condExpr = "";
			}
            _columns = columns;
            _xpathContext = xpathContext;
        }

        public override object eval()
        {
            if (EvalOverride != null)
            {
                return EvalOverride(_context, _entName, _condExpr, _xpathContext, _columns);
            }

			string filter = CEMUtil.replaceFilter(_condExpr, _context, _xpathContext);

			// Resolves the entity name to its numeric id, which the query definition requires.
			int entId = CEntityManager.GetEntity(_entName).Id;
			
			EntityQueryDefinition query = new EntityQueryDefinition(entId);
			
			foreach (object column in _columns)
			{
				query.AddOutputXPaths(Convert.ToString(column));
			}

			// Double quotes in the filter are turned into single quotes before unescaping.
			if (filter.Contains("\""))
			{
				filter = filter.Replace("\"", "'");
			}
			// Regex.Unescape turns escape sequences such as \t into their characters and throws on
			// an invalid escape.
			filter = System.Text.RegularExpressions.Regex.Unescape(filter);
			query.AdditionalWhereClause = filter;

            QueryResultsHandler resultsHandler = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IQueryFacade>.Service
                                                .ExecuteQuery(EQueryClass.READER, query, null, CultureInformation.CurrentCulture(), null);

			ArrayList results = new ArrayList();

			// Pages are numbered from 1 through MaxPages; a MaxPages of 0 yields an empty result.
			for (int counter = 1; counter <= resultsHandler.MaxPages; counter++)
			{
				resultsHandler.CurrentPageNumber = counter;
				foreach (List<object> column in (List<List<object>>) resultsHandler.GetCurrentPageData())
				{
					var row = new ArrayList(_columns.Count());
					// Each row keeps only its first N values, N being the column count; a row
					// shorter than N makes GetRange throw.
					row.AddRange(column.GetRange(0, _columns.Count()));
					results.Add(row);
				}
			}

			return results;
        }
    }
}
