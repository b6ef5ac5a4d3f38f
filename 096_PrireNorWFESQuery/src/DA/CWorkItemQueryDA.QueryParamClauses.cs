using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using Prirenor.DA.Defs;
using Prirenor.DA;
using PrireNor.Defs;

using PrireNor.WFES.Query.Engine;

using PrireNor.Web.Interfaces.QueryEngine.Model;

namespace PrireNor.WFES.Query.DA
{
	/// <summary>
    /// Converts query data structures to SQL queries (work item data access)
	/// </summary>
    internal partial class CWorkItemQueryDA : IDisposable
	{
		#region QueryParam processing methods

        /// <summary>
        /// Converts a a composite parameter to a SQL restriction string
        /// </summary>
        /// <param name="queryParams">Current query params</param>
        /// <param name="oParam">Query Param instance</param>
        /// <param name="sColName">Original WHERE columns</param>
        /// <returns>SQL restriction string</returns>
        private static string GetCompositeClause(List<SQLQueryParam> queryParams, CQueryParam oParam, string sColName)
		{
            // i counts items from 1 so that " OR " goes after every pair except the last one.
            var builderQuery = new StringBuilder();
            int i = 1;

            // Query string
            builderQuery.AppendFormat("{0}(", oParam.Include ? string.Empty : "NOT ");
            foreach (Tuple<string, string> item in oParam.CompositeFilter.Value)
			{
                string field = oParam.CompositeFilter.Attribute;

                builderQuery.Append("(");
				builderQuery.AppendFormat("{0} = {1}", field, GetSQLParameter(queryParams, item.Item1, EDataType.VarChar));
                builderQuery.Append(" AND ");

                // The second comparison uses the table prefix taken from sColName (text before the
                // first dot) with the customized attribute, so both columns come from the same
                // table alias.
                field = sColName.Split('.')[0] + "." + oParam.CustomizedAttribFilter;
                builderQuery.AppendFormat("{0} = {1}", field, GetSQLParameter(queryParams, item.Item2, EDataType.VarChar));
                // With an empty composite filter nothing lands between the parentheses and the
                // clause becomes "()" or "NOT ()".
                builderQuery.AppendFormat("){0}", i < oParam.CompositeFilter.Value.Count ? " OR " : string.Empty);
                i++;
            }

            // Every clause builder ends with " AND " so the caller can chain fragments and strip
            // the final connector once.
            builderQuery.Append(") AND ");

            return builderQuery.ToString();
        }

        /// <summary>
        /// Converts a a different than parameter to a SQL restriction string
        /// </summary>
        /// <param name="queryParams">Current query params</param>
        /// <param name="oParam">Query Param instance</param>
        /// <param name="sColName">Original WHERE columns</param>
        /// <returns>SQL restriction string</returns>
        private static string GetDifferentThanClause(List<SQLQueryParam> queryParams, CQueryParam oParam, string sColName)
		{
			// A single null value is handled apart because NOT IN with a null parameter would
			// match no row; IS NOT NULL is emitted instead.
			if (oParam.Values?.Count == 1 && oParam.Values[0] == null)
			{
				return string.Format("{0} IS NOT NULL AND ", sColName);
			}
			else
			{
				// The Include flag decides whether the values are excluded (NOT IN) or matched (IN).
				return string.Format(
					"{0} {1} IN({2}) AND "
				   ,sColName
				   ,oParam.Include ? "NOT" : string.Empty
				   ,string.Join(",", GetSQLParameterArray(
							queryParams
						  , oParam.Values
						  , oParam.DataType
						  , oParam.MaxLength
						  , false)));
			}
		}

        /// <summary>
        /// Converts a a report restriction parameter to a SQL restriction string
        /// </summary>
        /// <param name="sqlParams">Current query params</param>
        /// <param name="oParam">Query Param instance</param>
        /// <param name="sColName">Original WHERE columns</param>
        /// <returns>SQL restriction string</returns>
        private static string GetInClauseReport(List<SQLQueryParam> sqlParams, CQueryParam oParam, string sColName)
		{
			// Only the first value is read; it has to be a CFilterReport or the cast throws.
			CFilterReport report = (CFilterReport)oParam.Values[0];

            // CityType values also carry the type name into the parameter; every other type uses
            // the plain overload.
            string value = report.type == EDataType.Table
                ? GetSQLParameter(sqlParams, report.value, report.type, report.TypeName)
                : GetSQLParameter(sqlParams, report.value, report.type);

			// The report's filterQuery is a format string whose {0} receives the parameter name,
			// so the subquery holds no literal values.
			return string.Format(
				"{0} {1} IN({2}) AND "
				, sColName
				, oParam.Include ? string.Empty : "NOT"
				, string.Format(report.filterQuery, value));
		}

        /// <summary>
        /// Converts a favorites restriction parameter to a SQL restriction string
        /// </summary>
        /// <param name="queryParams">Current query params</param>
        /// <param name="oParam">Query Param instance</param>
        /// <param name="sColName">Original WHERE columns</param>
        /// <returns>SQL restriction string</returns>
        private static string GetFavoritesCasesFilter(
				List<SQLQueryParam> queryParams
			    , TemporalTableManager tableManager
			    , CQueryParam oParam
			    , string sColName
			    , bool openCases)
		{
			// A null user list means no favorites; that case gets the always-empty table below
			// instead of an IN clause.
			string users = GetFavoritesUserList(queryParams, ((FilterFavorites)oParam.Values[0]).Users);

			if (users != null)
			{
				var favoritesCasesAsSubquery = GetFavoritesCasesAsSubquery(queryParams, tableManager, users);

				var favoritesWfClassesAsSubquery = GetFavoritesWfClassesAsSubquery(queryParams, tableManager, users);

                // This query check that the favorite workflows exists
				var favoritesWfClassesTempTableExists = string.Empty;
				using (var dp = UtilServer.CreateDataProvider())
				{
					// The workflow class subquery is run once with its column swapped for
					// COUNT(*), and the class branch is added only when it returns rows, so an
					// empty favorites list never widens the condition.
					if (Convert.ToInt32(dp.RunQueryScalar(favoritesWfClassesAsSubquery.Replace("IdWfClass", "COUNT(*)"))) > 0)
					{
                        favoritesWfClassesTempTableExists = string.Format("OR WFCLASS.IDWFCLASS {0} IN (" + favoritesWfClassesAsSubquery + ")", oParam.Include ? string.Empty : "NOT");
                    }
				}

				// Closed cases match on the case subquery alone; the workflow class alternative is
				// added only for open cases.
				if (!openCases)
				{
						return string.Format(
						"({0} {1} IN({2}) ) AND "
					  , sColName
					  , oParam.Include ? string.Empty : "NOT"
					  , favoritesCasesAsSubquery);
				}
				else
				{
						return string.Format(
						"({0} {1} IN({2}) {3} ) AND "
					  , sColName
					  , oParam.Include ? string.Empty : "NOT"
					  , favoritesCasesAsSubquery
					  , favoritesWfClassesTempTableExists);
				}
			}
			else
			{
				// If the user does not have favorites, an empty table is used, no valid case can be in there
				return BuildFavoritesCasesTable(queryParams, tableManager, "1=0");
			}
		}

		/// <summary>
		/// Converts a a restriction parameter to a SQL restriction string
		/// </summary>
		/// <param name="oParam">Query Param instance</param>
		/// <param name="sColName">Original WHERE columns</param>
		/// <returns>SQL restriction string</returns>
		protected virtual string GetORClause(CQueryParam oParam, string sColName)
		{
			// Unlike the other clause builders, no trailing " AND " is added, and the values go
			// into the instance parameter list.
			string sClause = string.Format(
				"{0} {1} IN({2}) "
			  , sColName
			  , oParam.Include ? string.Empty : "NOT"
			  , string.Join(",", GetSQLParameterArray(m_arrSQLParam, oParam.Values, oParam.DataType, oParam.MaxLength, false)));

			return sClause;
		}

        /// <summary>
        /// Converts a a restriction parameter to a SQL restriction string
        /// </summary>
        /// <param name="oParam">Query Param instance</param>
        /// <param name="sColName">Original WHERE columns</param>
        /// <returns>SQL restriction string</returns>
        private static string GetInFixedClause(CQueryParam oParam, string sColName)
		{
			// The IN list is the fixed application token and not parameters, so the caller must
			// replace it before the query runs.
			string sClause = string.Format(
				"{0} {1} IN({2}) AND "
			  , sColName
			  , oParam.Include ? string.Empty : "NOT"
			  , ApplicationFixToken);

			return sClause;
		}

        /// <summary>
        /// Converts a a "Like" restriction parameter to a SQL restriction string
        /// </summary>
        /// <param name="sqlParams">Current query params</param>
        /// <param name="oParam">Query Param instance</param>
        /// <param name="sColName">Original WHERE columns</param>
        /// <returns>SQL restriction string</returns>
        private static string GetLikeClause(List<SQLQueryParam> sqlParams, CQueryParam oParam, string sColName, bool useCaseInsensitiveCondition, bool useUpperCase)
		{
			// The starting capacity is only a size hint, ten characters per value plus ten.
			StringBuilder sbClause = new StringBuilder("( ", oParam.Count * 10 + 10);

			if (useCaseInsensitiveCondition)
			{
				// Wrapping the column in UPPER is what makes the match case insensitive;
				// useUpperCase does the same on the value side.
				sColName = "UPPER(" + sColName + ")";
			}

			// Excluding values must match none of them, so the terms are joined by AND.
			string sJoin = oParam.Include ? " OR " : " AND ";
			foreach (string sValue in oParam)
			{
				sbClause.Append("(");
				sbClause.Append(sColName);
				sbClause.Append((oParam.Include ? string.Empty : " NOT") + " LIKE ");
				if (useUpperCase)
				{
					sbClause.Append("UPPER(");
					// Only a trailing % is added, so this is always a "starts with" match.
					sbClause.Append(GetSQLParameter(sqlParams, sValue + "%", oParam.DataType, oParam.MaxLength));
					sbClause.Append(")");
				}
				else
				{
					sbClause.Append(GetSQLParameter(sqlParams, sValue + "%", oParam.DataType, oParam.MaxLength));
				}

				sbClause.Append(")" + sJoin);
			}

			// Removing the trailing join drops the last " OR " (or " AND "), which assumes at least
			// one value; with none the "( " prefix would be cut away.
			return sbClause.Remove(sbClause.Length - sJoin.Length, sJoin.Length).Append(" ) AND ").ToString();
		}

        /// <summary>
        /// Converts a a wilcard restriction parameter to a SQL restriction string
        /// </summary>
        /// <param name="sqlParams">Current query params</param>
        /// <param name="oParam">Query Param instance</param>
        /// <param name="sColName">Original WHERE columns</param>
        /// <returns>SQL restriction string</returns>
        private static string GetWildcardClause(List<SQLQueryParam> sqlParams, CQueryParam oParam, string sColName, 
			bool useCaseInsensitiveCondition, bool useUpperCase)
		{
            StringBuilder sbClause = new StringBuilder("( ", oParam.Count * 10 + 10);
            var values = oParam.Values;
            var type = oParam.DataType;
            var maxlength = oParam.MaxLength;
            if (useCaseInsensitiveCondition)
            {
                sColName = "UPPER(" + sColName + ")";
            }

            /* When calling the Human Resources related string filters, all filtering is done "like" the user
             * choice. It goes through the normal GetWildcardClause function flow.
             * Even when Precise Search is on, behavior for human resources string filters remained the same.
             */
            if (oParam.UseDisplayAttribAsFilter)
            {
                // A display attribute such as "X AS Y" is cut at the first " AS " so that the source
                // expression is kept and the alias dropped.
                var AttributeAlias = GetDisplayAttribExpression(oParam.DisplayAttrib);
                sColName = sColName.Split('.')[0] + "." + AttributeAlias;

                // Display filters swap in their own values and always compare as strings with no
                // length limit.
                values = oParam.DisplayAttribFilterValue;
                type = EDataType.VarChar;
                maxlength = 0;
            }

            // As in the like clause, excluded values are joined by AND.
            string sJoin = oParam.Include ? " OR " : " AND ";
            foreach (string sValue in values)
            {
                // Position 1 gives "value%", position 2 gives "%value%", and any other position
                // gives "%value".
                string filter = "%" + sValue;
                if (oParam.WildcardPosition == 1)
                {
                    filter = sValue + "%";
                }
                else if (oParam.WildcardPosition == 2)
                {
                    filter = "%" + sValue + "%";
                }

				sbClause.Append("(");
				sbClause.Append(sColName);
				sbClause.Append((oParam.Include ? string.Empty : " NOT") + " LIKE ");
				if (useUpperCase)
				{
					sbClause.Append("UPPER(");
					sbClause.Append(GetSQLParameter(sqlParams, filter, type, maxlength));
					sbClause.Append(")");
				}
				else
				{
					sbClause.Append(GetSQLParameter(sqlParams, filter, type, maxlength));
				}
				sbClause.Append(")" + sJoin);
            }

            // As in the like clause, this drops the last join and relies on at least one value.
            return sbClause.Remove(sbClause.Length - sJoin.Length, sJoin.Length).Append(" ) AND ").ToString();
        }

		/// <summary>
		/// This method converts the provided query parameters list into a SQL restriction clause
		/// </summary>
		/// <param name="oParam">User Query param</param>
		/// <param name="sColName">Original WHERE columns</param>
		/// <returns>SQL code fragment for the current parameter</returns>
		protected static string GetRangeClause(List<SQLQueryParam> sqlParams, CQueryParam oParam, string sColName)
		{
			StringBuilder sbClause = new StringBuilder(oParam.Count * 60 + 10);
			// The outer parentheses are needed only when several ranges are joined by OR.
			if (oParam.Count > 1)
			{
				sbClause.Append("(");
			}

			int idx;
			CFilterRange oFilterRange;
			for (idx = 0; idx < oParam.Count; ++idx)
			{
				oFilterRange = (CFilterRange)oParam.Values[idx];
				// A missing lower bound gives an upper-only comparison; when excluding, the
				// operator flips to ">".
				if (oFilterRange.From == null)
				{
					sbClause.Append("(");
					sbClause.Append(sColName);
					sbClause.Append(oParam.Include ? "<=" : ">");

					if (oFilterRange.To is DateTime)
					{
						var date = (DateTime)oFilterRange.To;
						// A date with no time part is stretched to 23:59:59 so the whole final day
						// is included; 5 March 00:00 becomes 5 March 23:59:59.
						if (date.TimeOfDay.TotalSeconds > 0)
						{
							sbClause.Append(GetSQLParameter(sqlParams, date, EDataType.DateTime));
						}
						else
						{
							sbClause.Append(GetSQLParameter(sqlParams, new DateTime(date.Year, date.Month, date.Day, 23, 59, 59), EDataType.DateTime));
						}
					}
					else
					{
						sbClause.Append(GetSQLParameter(sqlParams, oFilterRange.To, oParam.DataType, oParam.MaxLength));
					}

					sbClause.Append(") OR ");
				}
				else if (oFilterRange.To == null)
				{
					sbClause.Append("(");
					sbClause.Append(sColName);
					sbClause.Append(oParam.Include ? ">=" : "<");

					if (oFilterRange.From is DateTime)
					{
						var date = (DateTime)oFilterRange.From;
						// A date with no time part as lower bound is rebuilt at 00:00:00, which
						// leaves the same instant.
						if (date.TimeOfDay.TotalSeconds > 0)
						{
							sbClause.Append(GetSQLParameter(sqlParams, date, EDataType.DateTime));
						}
						else
						{
							sbClause.Append(
								GetSQLParameter(
									sqlParams,
									new DateTime(date.Year, date.Month, date.Day, 0, 0, 0),
									EDataType.DateTime));
						}
					}
					else
					{
						sbClause.Append(
							GetSQLParameter(
								sqlParams,
								oFilterRange.From,
								oParam.DataType,
								oParam.MaxLength));
					}

					sbClause.Append(") OR ");
				}
				else
				{
					sbClause.Append("(");
					sbClause.Append(sColName);
					// With Include false, "NOT" lands right before " BETWEEN ", giving "col NOT
					// BETWEEN a AND b".
					sbClause.Append(oParam.Include ? string.Empty : " NOT");
					sbClause.Append(" BETWEEN ");

					if (oFilterRange.From is DateTime)
					{
						var date = (DateTime)oFilterRange.From;
						if (date.TimeOfDay.TotalSeconds > 0)
						{
							sbClause.Append(GetSQLParameter(sqlParams, date, EDataType.DateTime));
						}
						else
						{
							sbClause.Append(
								GetSQLParameter(
									sqlParams,
									new DateTime(date.Year, date.Month, date.Day, 0, 0, 0),
									EDataType.DateTime));
						}
					}
					else
					{
						sbClause.Append(
							GetSQLParameter(
								sqlParams,
								oFilterRange.From,
								oParam.DataType,
								oParam.MaxLength));
					}

					sbClause.Append(" AND ");

					if (oFilterRange.To is DateTime)
					{
						var date = (DateTime)oFilterRange.To;
						if (date.TimeOfDay.TotalSeconds > 0)
						{
							sbClause.Append(GetSQLParameter(sqlParams, date, EDataType.DateTime));
						}
						else
						{
							// A date-only upper bound of a BETWEEN is pushed to 23:59:59, like the
							// open-ended case.
							sbClause.Append(GetSQLParameter(sqlParams, new DateTime(date.Year, date.Month, date.Day, 23, 59, 59), EDataType.DateTime));
						}
					}
					else
					{
						sbClause.Append(
							GetSQLParameter(
								sqlParams,
								oFilterRange.To,
								oParam.DataType,
								oParam.MaxLength));
					}

					sbClause.Append(") OR ");
				}
			}

			if (oParam.Count > 1)
			{
				// A mixed column joins the next fragment with OR and not AND, so the next clause
				// becomes an alternative to this one.
				return sbClause.Remove(sbClause.Length - 4, 4).Append(oParam.IsMixedColumn ? ") OR  " : ") AND ").ToString();
			}
			else
			{
				return sbClause.Remove(sbClause.Length - 4, 4).Append(oParam.IsMixedColumn ? " OR  " : " AND ").ToString();
			}
		}

		/// <summary>
		/// Converts a login restriction parameter to a SQL restriction string
		/// </summary>
		/// <param name="oParam">Query Param instance</param>
		/// <param name="sTableName">Original table name</param>
		/// <param name="eAddTo">Open or closed query</param>
		/// <param name="bIsTaskParam">true if the query is over the workflow task tables, on false otherwise</param>
		protected virtual void AddLoginLikeClause(CQueryParam oParam, string sTableName, EAddToClauses eAddTo, bool bIsTaskParam)
		{
			string concat = CDAUtil.DatabaseProperties.ConcatSymbol;

			string sCurrentUserSQL = string.Format(
				"{0}.domain {1} '\\' {1} {0}.userName AS {2}"
			  ,sTableName
			  ,concat
			  ,oParam.DisplayAttribAlias);

			//For the select version (flattened output)
			if (oParam.OutputOrder > 0)
			{
				if (!bIsTaskParam)
				{
					if (eAddTo == EAddToClauses.Open || eAddTo == EAddToClauses.Both)
					{
						m_slOpenSelect.Add(oParam.OutputOrder, sCurrentUserSQL.Replace(PVTableToken, "WFCASE"));
					}
					if (eAddTo == EAddToClauses.Closed || eAddTo == EAddToClauses.Both)
					{
						m_slClosedSelect.Add(oParam.OutputOrder, sCurrentUserSQL.Replace(PVTableToken, "WFCASECL"));
					}
				}
				else
				{
					m_slTaskSelect.Add(oParam.OutputOrder, sCurrentUserSQL.Replace(PVTableToken, "WFCASE"));
				}
			}

			StringBuilder sbSortStatement;
			//For the sort version (flattened output)
			if (oParam.SortOrder > 0)
			{
				// Sorting is by the alias, so the column has to appear in each select list of the
				// union; the steps below add it when it is not already output.
				m_slOrder.Add(oParam.SortOrder, oParam.DisplayAttribAlias + (oParam.SortAscending ? string.Empty : " DESC"));

				if (bIsTaskParam || oParam.OutputOrder == 0)
				{
					string sInternalSortStatement;
					if (oParam.DisplayAttribAlias == CURRENT_USER_NAME_COLUMN)
					{
						sInternalSortStatement = string.Format("{0}.domain {1} '\\' {1} {0}.userName", sTableName.Replace(PVTableToken, "WFCASE"), concat);
						// For task queries on the current-user column an aggregate is used, MIN
						// when ascending and MAX when descending, so the row sorts on one value of
						// the group.
						m_slOpenSelect.Add(GetNextInternalIndex(m_slOpenSelect), (!bIsTaskParam ? sCurrentUserSQL.Replace(PVTableToken, "WFCASE") : (oParam.SortAscending ? "MIN" : "MAX") + "(" + GetOrderClauseByUserAttribs(oParam, sInternalSortStatement)));
					}
					else
					{
						m_slOpenSelect.Add(GetNextInternalIndex(m_slOpenSelect), (!bIsTaskParam ? sCurrentUserSQL.Replace(PVTableToken, "WFCASE") : string.Format("MIN({0}.domain {2} '\\' {2} {0}.userName) AS {1}", sTableName.Replace(PVTableToken, "WFCASE"), oParam.DisplayAttribAlias, concat)));
					}

					// Closed task rows have no assignee, so a NULL column with the same alias
					// keeps the union columns in line.
					m_slClosedSelect.Add(GetNextInternalIndex(m_slClosedSelect), (!bIsTaskParam ? sCurrentUserSQL.Replace(PVTableToken, "WFCASECL") : "NULL AS " + oParam.DisplayAttribAlias));
				}

				if (!bIsTaskParam || oParam.OutputOrder == 0)
				{
					m_slTaskSelect.Add(GetNextInternalIndex(m_slTaskSelect), sCurrentUserSQL.Replace(PVTableToken, "WFCASE"));
				}
			}

			//For the where version (flattened output) -
			sbSortStatement = new StringBuilder();
			foreach (string sValue in oParam)
			{
				string sStatusOperator = oParam.Include ? " = " : " <> ";
				string sStatusLikeOperator = oParam.Include ? " LIKE " : " NOT LIKE ";
				string[] arrUser = sValue.Split('\\');

				switch (arrUser.Length)
				{
					case 1:
						sbSortStatement.Append("(");
						sbSortStatement.Append(sTableName);
						sbSortStatement.Append(".userName");
						sbSortStatement.Append(((oParam.SearchType == ESearchType.Exact) ? sStatusOperator : sStatusLikeOperator));
						// Outside precise search a trailing % makes the user match a prefix match.
						sbSortStatement.Append(GetSQLParameter(m_arrSQLParam, arrUser[0] + ((oParam.SearchType == ESearchType.Exact) ? string.Empty : "%"), oParam.DataType, oParam.MaxLength));
						sbSortStatement.Append(") OR ");

						break;
					case 2:
						//domain & userName
						sbSortStatement.Append("(");
						sbSortStatement.Append(sTableName);
						sbSortStatement.Append(".domain = ");
						sbSortStatement.Append(GetSQLParameter(m_arrSQLParam, arrUser[0], oParam.DataType, oParam.MaxLength));
						sbSortStatement.Append(" AND ");
						sbSortStatement.Append(sTableName);
						sbSortStatement.Append(".userName");
						sbSortStatement.Append(((oParam.SearchType == ESearchType.Exact) ? sStatusOperator : sStatusLikeOperator));
						sbSortStatement.Append("");
						sbSortStatement.Append(GetSQLParameter(m_arrSQLParam, arrUser[1] + ((oParam.SearchType == ESearchType.Exact) ? string.Empty : "%"), oParam.DataType, oParam.MaxLength));
						sbSortStatement.Append(") OR ");

						break;
					default:
						throw new CWIQueryException(PrireNor.Defs.BaseApplicationException.ENumberError.eBAIUnableToAddLoginLikeClause, Prirenor.UtilCommon.CResources.GetResourceString("CWorkItemQueryDA_InvalidUser", "CQueryDA - invalid format for user login."));
				}
			}

			if (sbSortStatement.Length > 0)
			{
				// The prefix goes in first and then the last four characters, the trailing " OR ",
				// are removed from the end.
				sbSortStatement.Insert(0, "( ").Remove(sbSortStatement.Length - 4, 4).Append(" ) AND ");
				if (eAddTo == EAddToClauses.Open || eAddTo == EAddToClauses.Both)
				{
					m_sbOpenWhere.Append(sbSortStatement.ToString().Replace(PVTableToken, "WFCASE"));
				}
				if (eAddTo == EAddToClauses.Closed || eAddTo == EAddToClauses.Both)
				{
					// The token is replaced on a copy of the text, so the builder keeps it for each
					// clause.
					m_sbClosedWhere.Append(sbSortStatement.ToString().Replace(PVTableToken, "WFCASECL"));
					m_sbClosedCasesWhere.Append(sbSortStatement.ToString().Replace(PVTableToken, "WFCASECL"));
				}
			}
		}

        /// <summary>
        /// Add the restriction clause to the task state parameter
        /// </summary>
        /// <param name="redirector">Parameter list redirector</param>
        /// <param name="oParam">Query Param instance</param>
        /// <param name="sTableName">Original table name</param>
        private static void AddTaskStateClause(SelectListsRedirector redirector, CQueryParam oParam, string sTableName)
		{
			//For the select version (flattened output)
			if (oParam.OutputOrder > 0)
			{
				redirector.TaskSelect.Add(oParam.OutputOrder, string.Format("{0}.{1}", sTableName, oParam.DisplayAttrib));
			}

			//For the where version (flattened output)
			StringBuilder sbSortStatement = new StringBuilder();

			foreach (ETaskState eState in oParam)
			{
				// Now is read once per state, so every comparison in one state uses the same
				// instant.
				DateTime dtToday = DateTime.Now;

				DateTime dtStartOfDay = new DateTime(dtToday.Year, dtToday.Month, dtToday.Day, 0, 0, 0);
				DateTime dtEndOfDay = new DateTime(dtToday.Year, dtToday.Month, dtToday.Day, 23, 59, 59);

				string sProperty = string.Format("{0}.{1}", sTableName, oParam.AttributePath);
				switch (eState)
				{
					case ETaskState.ExtendedExpired:
						// Exceeded adds a condition only when extended durations are supported;
						// otherwise it adds nothing.
						if (CWorkflowManager.WfManager.ExtendedDurationSupported)
						{
							sbSortStatement.Append("wiExtEstimatedSolutionDate");
							sbSortStatement.Append(" < ");
							sbSortStatement.Append(GetSQLParameter(redirector.QueryParams, dtToday, EDataType.DateTime));
							sbSortStatement.Append(" OR ");
						}
						break;

					case ETaskState.Expired:
						// When extended durations are on, a task is late only if its due date has
						// passed and its extended date is missing or not yet reached, so exceeded
						// tasks are kept apart.
						if (CWorkflowManager.WfManager.ExtendedDurationSupported && CWorkflowManager.ExtendedDurationEnabled)
						{

							sbSortStatement.Append("(");
							sbSortStatement.Append(sProperty);
							sbSortStatement.Append(" < ");
							sbSortStatement.Append(GetSQLParameter(redirector.QueryParams, dtToday, EDataType.DateTime));
							sbSortStatement.Append(" AND (");
							sbSortStatement.Append("wiExtEstimatedSolutionDate IS NULL OR ");
							sbSortStatement.Append("wiExtEstimatedSolutionDate");
							sbSortStatement.Append(" >= ");
							sbSortStatement.Append(GetSQLParameter(redirector.QueryParams, dtToday, EDataType.DateTime));
							sbSortStatement.Append(")) OR ");
						}
						else
						{

							sbSortStatement.Append(sProperty);
							sbSortStatement.Append(" < ");
							sbSortStatement.Append(GetSQLParameter(redirector.QueryParams, dtToday, EDataType.DateTime));
							sbSortStatement.Append(" OR ");
						}

						break;

					case ETaskState.ExpiresToday:
						sbSortStatement.Append("(");
						sbSortStatement.Append(sProperty);
						sbSortStatement.Append(" BETWEEN ");
						sbSortStatement.Append(GetSQLParameter(redirector.QueryParams, dtToday, EDataType.DateTime));
						sbSortStatement.Append(" AND ");
						// The upper bound of the window comes from a helper and not a plain
						// parameter.
						string sExpiresToday = GetExpiresToday(redirector.QueryParams, dtEndOfDay);                        
						sbSortStatement.Append(sExpiresToday);
						sbSortStatement.Append(") OR ");

						break;

					case ETaskState.ExpiresInTheFuture:
						sbSortStatement.Append("(");
						sbSortStatement.Append(sProperty);
						sbSortStatement.Append(" > ");
						// Tomorrow and everything later match, since the bound is the start of
						// tomorrow with no end.
						sbSortStatement.Append(GetSQLParameter(redirector.QueryParams, dtStartOfDay.AddDays(1), EDataType.DateTime));
						sbSortStatement.Append(") OR ");

						break;
				}
			}

			if (sbSortStatement.Length > 0)
			{
				sbSortStatement.Insert(0, "( ").Remove(sbSortStatement.Length - 4, 4).Append(" ) AND ");
				// Task state restricts only the open query.
				redirector.m_sbOpenWhere.Append(sbSortStatement.ToString());
			}
		}

        /// <summary>
        /// Add the restriction clause to the previous assigned parameter
        /// </summary>
        /// <param name="redirector">Parameter list redirector</param>
        /// <param name="idPrevAssigned">Query Param instance</param>
        /// <param name="sPrevAssignedUserTableAlias">Previous assigned user table alias in case there is a need for a join</param>
        /// <param name="sCurrentAssigneeTableAlias">Current assigned user table alias in case there is a need for a join</param>
        /// <param name="ePrevAddTo">Open or closed query</param>
        private void AddPrevAssignedClause(SelectListsRedirector redirector, CQueryParam idPrevAssigned, string sPrevAssignedUserTableAlias, string sCurrentAssigneeTableAlias, EAddToClauses ePrevAddTo)
		{
			List<SQLQueryParam> sqlParams = redirector.QueryParams;

			// The join path applies only when a join is needed and an alias is given; otherwise
			// subquery conditions are used.
			if (NeedsJoin(idPrevAssigned) && sPrevAssignedUserTableAlias.Length > 0)
			{
				//Attribute-based clauses for select clause (generate join whenever needed)
				string sOpenClause = string.Empty;
				string sClosedClause = string.Empty;
				// When the current assignee table is already joined, a match on either the current
				// or the previous user is accepted.
				if (m_sbOpenFromJoin.ToString().Contains(sCurrentAssigneeTableAlias))
				{
					sOpenClause =
						string.Format(
							"  ({0}.IDUSER {1} IN({2}) OR {3}.IDUSER {1} IN({2}) ) AND  "
						  , sPrevAssignedUserTableAlias
						  , idPrevAssigned.Include ? string.Empty : "NOT"
						  , string.Join(",", GetSQLParameterArray(
							sqlParams
						  , idPrevAssigned.Values
						  , idPrevAssigned.DataType
						  , idPrevAssigned.MaxLength
						  , false))
						  , sCurrentAssigneeTableAlias);
				}
				else if (m_sbOpenFromJoin.ToString().Contains(sPrevAssignedUserTableAlias))
				{
					sOpenClause =
						string.Format(
							"  {0}.IDUSER {1} IN({2}) AND  "
						  , sPrevAssignedUserTableAlias
						  , idPrevAssigned.Include ? string.Empty : "NOT"
						  , string.Join(",", GetSQLParameterArray(
							sqlParams
						  , idPrevAssigned.Values
						  , idPrevAssigned.DataType
						  , idPrevAssigned.MaxLength
						  , false)));
				}
				// The closed clause stays empty unless its alias is joined, so nothing is appended
				// to the closed where in that case.
				if (m_sbClosedFromJoin.ToString().Contains(sPrevAssignedUserTableAlias))
				{
					sClosedClause =
						string.Format(
							"  {0}.IDUSER {1} IN({2}) AND  "
						  , sPrevAssignedUserTableAlias
						  , idPrevAssigned.Include ? string.Empty : "NOT"
						  , string.Join(",", GetSQLParameterArray(
							sqlParams
						  , idPrevAssigned.Values
						  , idPrevAssigned.DataType
						  , idPrevAssigned.MaxLength
						  , false)));
				}

				if (ePrevAddTo == EAddToClauses.Open || ePrevAddTo == EAddToClauses.Both)
				{
					m_sbOpenWhere.Append(sOpenClause.Replace(PVTableToken, "WFCASE"));
				}
				if (ePrevAddTo == EAddToClauses.Closed || ePrevAddTo == EAddToClauses.Both)
				{
					m_sbClosedWhere.Append(sClosedClause.Replace(PVTableToken, "WFCASECL"));
					m_sbClosedCasesWhere.Append(sClosedClause.Replace(PVTableToken, "WFCASECL"));
				}
			}
			else
			{
				//Attribute-based clauses for select clause (sub-query approach)
				AddSelectConditionClauses(redirector, idPrevAssigned, sPrevAssignedUserTableAlias, ePrevAddTo, false);
			}
		}

        /// <summary>
        /// Build the restriction clause for the category parameter
        /// </summary>
        /// <param name="idCategory">Query Param instance</param>
        /// <param name="iMaxAppLevel">Maximum application level</param>
        /// <param name="bAppClausesAdded">Application clauses added?</param>
        protected virtual void BuildCategoryClauses(CQueryParam idCategory, int iMaxAppLevel, bool bAppClausesAdded)
		{
			// Starting one below the top level and pre-decrementing leaves out the root, so three
			// levels give only the join CAT1.
			int i = iMaxAppLevel - 1;
			StringBuilder sbCategories = new StringBuilder();
			// The CATEGORY join is added only when the application clauses have not already added
			// it.
			StringBuilder sbBaseClause = new StringBuilder(bAppClausesAdded ? string.Empty : "INNER JOIN CATEGORY ON WFCLASS.idCategory = CATEGORY.idCategory "); //Join the wfCLASS

			sbCategories.Append("cast(WFCLASS.idWfClass as varchar(100)) AS " + QueryConsts.WorkflowPathColumn);

			string sCategoryTable;
			string sPreviousCategoryTable = CatInfoTable;
			while (--i > 0) //Do not take into account Root category
			{
				sCategoryTable = "CAT" + i;

				//Outer join clause for the query
				sbBaseClause.Append("LEFT OUTER JOIN CATEGORY ");
				sbBaseClause.Append(sCategoryTable);
				sbBaseClause.Append(" ON ");
				sbBaseClause.Append(sPreviousCategoryTable);
				sbBaseClause.Append(".idParentCategory = ");
				sbBaseClause.Append(sCategoryTable);
				sbBaseClause.Append(".idCategory ");

				sPreviousCategoryTable = sCategoryTable;
			}

			//Add to the query
			if (idCategory.OutputOrder > 0)
			{
				m_slOpenSelect.Add(idCategory.OutputOrder, sbCategories.ToString());
				m_slClosedSelect.Add(idCategory.OutputOrder, sbCategories.ToString());
			}
			m_sbOpenFromJoin.Append(sbBaseClause.Replace(PVTableToken, "WFCASE").ToString());
			m_sbClosedFromJoin.Append(sbBaseClause.Replace(PVTableToken, "WFCASECL").ToString());
			m_sbClosedCasesFromJoin.Append(sbBaseClause.Replace(PVTableToken, "WFCASECL").ToString());

			//Category identifiers (needed whatsoever)
			foreach (int iCatID in idCategory)
			{
				string sCategoryClause = string.Format(
					"{0}.idCategory {1} {2} AND "
				  , CatInfoTable
				  , idCategory.Include ? "=" : "<>"
				  , GetSQLParameter(m_arrSQLParam, iCatID, EDataType.Int));

				m_sbOpenWhere.Append(sCategoryClause);
				m_sbClosedWhere.Append(sCategoryClause);
				m_sbClosedCasesWhere.Append(sCategoryClause);
			}

			//Sort order
			if (idCategory.SortOrder > 0)
			{
				// A sorted column that is not output is still added to the selects so the ORDER BY
				// can refer to it.
				if (idCategory.OutputOrder == 0)
				{
					m_slOpenSelect.Add(GetNextInternalIndex(m_slOpenSelect), sbCategories.ToString());
					m_slClosedSelect.Add(GetNextInternalIndex(m_slClosedSelect), sbCategories.ToString());
				}
				m_slTaskSelect.Add(GetNextInternalIndex(m_slTaskSelect), sbCategories.ToString());
			}
		}
		#endregion

		#region Utilities

		/// <summary>
		/// Creates an accesible SQL parameter and an additional reference parameter
		/// for future uses
		/// </summary>
		/// <param name="sqlParams">Current query params</param>
		/// <param name="oValue">Parameter value</param>
		/// <param name="eDataType">Parameter data type</param>
		/// <returns>Parameter name</returns>
		private static string GetSQLParameter(List<SQLQueryParam> sqlParams, object oValue, EDataType eDataType)
		{
			// The parameter name is built from the list count before the add, so names run
			// 0,1,2... in the order values are appended; the SQL text and the list stay in step
			// only if every value goes through one of these helpers.
			string sParamName = SQLQueryParamName + sqlParams.Count;
			sqlParams.Add(new SQLQueryParam(eDataType, oValue));

			return sParamName;
		}

		/// <summary>
		/// Creates an accesible SQL parameter and an additional reference parameter
		/// for future uses
		/// </summary>
		/// <param name="sqlParams">Current query params</param>
		/// <param name="oValue">Parameter value</param>
		/// <param name="eDataType">Parameter data type</param>
		/// <param name="typeName">Parameter type name</param>
		/// <returns>Parameter name</returns>
		private static string GetSQLParameter(List<SQLQueryParam> sqlParams, object oValue, EDataType eDataType, string typeName)
		{
			string sParamName = SQLQueryParamName + sqlParams.Count;
			sqlParams.Add(new SQLQueryParam(eDataType, oValue, typeName));

			return sParamName;
		}

        /// <summary>
        /// Creates an accesible SQL parameter and an additional reference parameter
        /// for future uses
        /// </summary>
        /// <param name="sqlParams">Current query params</param>
        /// <param name="oValue">Parameter value</param>
        /// <param name="eDataType">Parameter data type</param>
        /// <param name="iMaxLength">Parameter maximum length</param>
        /// <returns>Parameter name</returns>
        private static string GetSQLParameter(List<SQLQueryParam> sqlParams, object oValue, EDataType eDataType, int iMaxLength)
		{
			string sParamName = SQLQueryParamName + sqlParams.Count;
			sqlParams.Add(new SQLQueryParam(eDataType, iMaxLength, oValue));

			return sParamName;
		}

		/// <summary>
		/// Returns as many SQLParameters as the length of the provided array
		/// </summary>
		/// <returns>SQLParameter array</returns>
		internal static string[] GetSQLParameterArray(List<SQLQueryParam> queryParams, ArrayList arrValues, EDataType eDataType, int iMaxLength, bool bUpper)
		{
			// One placeholder per value, each named from the running count just before its own
			// add; three values added to a list of five give suffixes 5, 6 and 7.
			string[] arrParams = new string[arrValues.Count];
			for (int i = 0; i < arrValues.Count; i++)
			{
				string paramName = SQLQueryParamName + queryParams.Count;
				// When bUpper is set only the placeholder text is wrapped; the stored value itself
				// is added unchanged.
				if (bUpper)
				{
					if (!OracleTraslate)
					{
						paramName = "UPPER(" + paramName + ")";
					}
                    else
                    {
                        paramName = "UPPER(TRANSLATE(" + paramName + ", **FROM**, **TO**))";
                    }
				}
				arrParams[i] = paramName;

				// The length is widened by one for a leading % and one for a trailing %, so a
				// pattern of a value at full width still fits: 20 becomes 22 for "%abc%".
				if (iMaxLength > 0)
				{
					// The widened length is kept in iMaxLength and carries into the values that
					// follow in the loop, so it only grows from one value to the next.
					iMaxLength = arrValues[i].ToString().StartsWith("%") ? iMaxLength + 1 : iMaxLength;
					iMaxLength = arrValues[i].ToString().EndsWith("%") ? iMaxLength + 1 : iMaxLength;
				}

				queryParams.Add(new SQLQueryParam(eDataType, iMaxLength, arrValues[i]));
			}

			return arrParams;
		}
		#endregion

		#region Query processing methods

		/// <summary>
		/// Build entity related clauses
		/// </summary>
		/// <param name="htEntityQueryParam">Entity query parameters collection</param>
		/// <param name="bAllAppsSearch">Inidicates whether all the applications in the working space are to be searched</param>
		/// <param name="idRootEntity"></param>
		/// <param name="idApps">Applications</param>
		/// <param name="idCases">Cases</param>
		/// <param name="decryptionService">Decryption service</param>
		/// <param name="idWFClass">Workflow class</param>
		private void BuildEntityClauses(CEntityQueryParamHashTable htEntityQueryParam, bool bAllAppsSearch, int idRootEntity, CQueryParam idApps, CQueryParam idCases, IQueryDecryptionService decryptionService, CQueryParam idWFClass, bool isSmartFolder = false)
		{
			// Smart folders with at most one application take their own path and skip the normal
			// entity processing.
			if (isSmartFolder && (idApps.Count <= 1))
			{
				ProcessEntityParamsForSmartFolder(htEntityQueryParam, bAllAppsSearch, idRootEntity, idApps, idCases, decryptionService, idWFClass, isSmartFolder);
				return;
			}
			ProcessEntityParams(htEntityQueryParam, bAllAppsSearch, idRootEntity, idApps, idCases, decryptionService);
		}
		#endregion
	}
}
