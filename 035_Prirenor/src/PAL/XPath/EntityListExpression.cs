/*
 * Builds the list of entities of a named type that match a condition. The constructor normalizes
 * the entity name and condition text. On each eval, CEMUtil.replaceFilter substitutes context
 * values into the condition. Entities are then fetched through the context entity's persistence
 * manager, or the default one when the context is not an entity. Unless disabled filtering is off,
 * rows flagged by the two disabled checks are then dropped.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Persistence;
using PrireNor.WFES.Query;
using PrireNor.WFES.Query.Facade;
using PrireNor.PAL.XPath;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// PAL expression that is used to represent an XPath like: E( entName:conditionFilter )
	/// </summary>
	public class EntityListExpression : AbstractXPathExpression
	{
		/// <summary>
		/// Regular expression to search rule expressions (i.e Disabled = <App:VALUE>
		/// </summary>
		private const string RULE_PATTERN = "<\\w+?\\:\\w+?>";

		/// <summary>
		/// Shared compiled instance of RULE_PATTERN, matching tokens shaped like &lt;word:word&gt;.
		/// </summary>
		private static Regex _regularExpression = new Regex(RULE_PATTERN);

		private String entName;
		private String condExpr;
		/// <summary>
		/// True when the constructor receives null, so disabled rows are filtered by default.
		/// </summary>
		private bool _filterDisabled;

		private object _context;
		private string _xpathContext;
		/// <summary>
		/// Only consulted when the context is not an IBaseEntity.
		/// </summary>
		private bool _showDisabledValues;

		/// <summary>
		/// Initializes a new instance of the <see cref="EntityListExpression"/> class.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="entName">Name of the ent.</param>
		/// <param name="condExpr">The cond expr.</param>
		/// <param name="xpathContext">The xpath context.</param>
		/// <param name="filterDisabled">if set to <c>true</c> [filter disabled].</param>
		public EntityListExpression(object context, String entName, String condExpr, String xpathContext, bool? filterDisabled, bool? showDisabledValues)
		{
			_context = context;

			if (filterDisabled == null)
			{
				_filterDisabled = true;
			}
			else
			{
				_filterDisabled = (bool) filterDisabled;
			}

			this.entName = XPathUtil.removeQuotes(entName);
			if (condExpr != null)
			{
				// Quotes are removed first, then ReplaceSingleQuotesFromTokens runs on the
				// unquoted text.
				this.condExpr = XPathUtil.UnquoteString(condExpr);
				this.condExpr = Parser.XPathParserUtil.ReplaceSingleQuotesFromTokens(this.condExpr);
			}
			else
			{
				// A missing condition becomes an empty filter string rather than null.
				this.condExpr = "";
			}

			_xpathContext = xpathContext;

            // Null or false both leave disabled instances hidden.
            if (showDisabledValues.HasValue && showDisabledValues.Value)
                _showDisabledValues = true;
            else
                _showDisabledValues = false;
				 
		}

		/// <summary>
		/// Delegates with a null condition, which the main constructor turns into an empty string.
		/// </summary>
		public EntityListExpression(object context, String entName, string xpathContext, bool? filterDisabled, bool? showDisabledValues)
			: this(context, entName, null, xpathContext, filterDisabled, showDisabledValues)
		{
		}

		/// <summary>
		/// Evals this instance.
		/// </summary>
		/// <returns></returns>
		public override object eval()
		{
			string filter;
			ArrayList filteredColumns;

			// The filter is rebuilt on every eval, so it reflects the context's values at
			// evaluation time.
			filter = CEMUtil.replaceFilter(condExpr, _context, _xpathContext);
			filteredColumns = GetFilteredColumns(filter);

			if (!_filterDisabled)
				return filteredColumns;

			var result = new ArrayList();

			foreach (var item in filteredColumns)
			{
				// A row is dropped if either check flags it.
				if (IsDisabledParametricRow(item) || IsDisabledUserRow(item))
					continue;

				result.Add(item);
			}

			return result;
		}

		private ArrayList GetFilteredColumns(string filter)
		{
			// With an entity context, that entity's persistence manager is used and
			// _showDisabledValues has no effect.
			if (_context is IBaseEntity)
			{
                return (_context as IBaseEntity).getPersistenceManager().getEntities(entName, filter);
			}

            return _showDisabledValues ? 
                PersistenceManagerFactory
                        .getDefaultPersistenceManager()
                        .getEntitiesShowDisabledInstances(entName, filter) :
                ((PersistenceManager)PersistenceManagerFactory.getDefaultPersistenceManager()).getEntities(entName, filter);
		}

		private bool IsDisabledParametricRow(object element)
		{
			var row = element as IBaseEntity;
			if (row != null)
			{
				// Only rows whose entity type value is 2 and whose Disabled is true are flagged.
				if (row.getEntityType().Value == 2)
					if (row.Disabled == true)
						return true;
			}
			return false;
		}

		private bool IsDisabledUserRow(object element)
		{
			var userRow = element as IBaseEntity;
			if (userRow != null)
			{
				// Only rows with entity id 1 are inspected; an "enabled" property of false flags
				// the row.
				if (userRow.getIdEnt() == 1)
				{
					var enable = ((IPropertyNavigator)userRow).GetPropertyValue("enabled");

					// A null "enabled" value keeps the row.
					if (enable != null)
					{
						// A string value must read "True" or "False" in any letter case, or
						// Convert.ToBoolean throws FormatException.
						if (Convert.ToBoolean(enable) == false)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
	}
}
