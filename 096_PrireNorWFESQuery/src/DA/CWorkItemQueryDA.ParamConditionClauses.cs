/*
 * Translates each query parameter into pieces of a case and work item query: select columns, ORDER
 * BY entries and WHERE fragments, all written into the lists and string builders held by a
 * SelectListsRedirector. AddSelectConditionClauses first places fixed columns for known aliases,
 * then the parameter's own output and sort columns, then asks BuildConditionForQueryParam for a
 * condition and appends it to the open side, the closed side or both. Column text carries
 * PVTableToken, which is replaced with WFCASE for open cases and WFCASECL for closed cases at the
 * moment it is stored. Select lists are SortedLists keyed by position, and GetNextInternalIndex
 * hands out free keys from the top, so internal columns take the highest free positions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Prirenor.DA.Defs;
using Prirenor.DA;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using System.Collections;
using Prirenor.Metadata;
using System.Linq;
using LanguageExt;
using Prirenor.EntityManager;
using PrireNor.EntityManager;
using System.Security;
using PrireNor.WFES.Query.DA.Ods;
using PrireNor.Rules;
using static PrireNor.WFES.Query.DA.CWorkItemQueryDA;
using static Prirenor.DA.CDAUtil;

namespace PrireNor.WFES.Query.DA
{
	internal partial class CWorkItemQueryDA : IDisposable
	{
		#region Construct Functions

		/// <summary>
		/// Handles one parameter. eAddTo picks which of the open and closed clauses receive columns
		/// and the condition, and bIsTaskParam sends output columns to the task select instead.
		/// SortedList.Add throws on an existing key, so an OutputOrder or SortOrder already used in
		/// the target list makes the call fail.
		/// </summary>
		private static void AddSelectConditionClauses(SelectListsRedirector redirector, CQueryParam oParam, string sTableName, EAddToClauses eAddTo, bool bIsTaskParam)
		{
			// These locals refer to the redirector's own lists, so every Add below changes the
			// redirector's state.
			SortedList _openSelect = redirector.OpenSelect;
			SortedList _closedSelect = redirector.ClosedSelect;
			SortedList _taskSelect = redirector.TaskSelect;
			SortedList _orderList = redirector.OrderList;
			List<SQLQueryParam> _queryParams = redirector.QueryParams;
			TemporalTableManager temporalTableManager = redirector.TableManager;

			// because some are doubled
			bool _addedDoubled = false;

			// Checking displayAttribute alias
			switch (oParam.DisplayAttribAlias)
			{
				
				// An OutputOrder of 0 means the caller chose no position, so a free internal key
				// is used. The task select gets this column only once, however many parameters ask
				// for it.
				case "idCase":
					_openSelect.Add((oParam.OutputOrder == 0 ? GetNextInternalIndex(_openSelect) : oParam.OutputOrder), "WFCASE.idCase AS idCase");
					_closedSelect.Add((oParam.OutputOrder == 0 ? GetNextInternalIndex(_closedSelect) : oParam.OutputOrder), "WFCASECL.idCase AS idCase");
					if (!_taskSelect.ContainsValue("WFCASE.idCase AS idCase"))
						_taskSelect.Add(GetNextInternalIndex(_taskSelect), "WFCASE.idCase AS idCase");

					// idCase and CaseGUID add their ORDER BY entry here because _addedDoubled, set
					// below, skips the generic sort step.
					if (oParam.SortOrder > 0)
					{
						_orderList.Add(oParam.SortOrder, oParam.DisplayAttribAlias + (oParam.SortAscending ? string.Empty : " DESC"));
					}
					_addedDoubled = true;
					break;

				case "CaseGUID":
					_openSelect.Add((oParam.OutputOrder == 0 ? GetNextInternalIndex(_openSelect) : oParam.OutputOrder), "WFCASE.CaseGUID AS CaseGUID");
					_closedSelect.Add((oParam.OutputOrder == 0 ? GetNextInternalIndex(_closedSelect) : oParam.OutputOrder), "WFCASECL.CaseGUID AS CaseGUID");
					if (!_taskSelect.ContainsValue("WFCASE.CaseGUID AS CaseGUID"))
						_taskSelect.Add(GetNextInternalIndex(_taskSelect), "WFCASE.CaseGUID AS CaseGUID");

					if (oParam.SortOrder > 0)
					{
						_orderList.Add(oParam.SortOrder, oParam.DisplayAttribAlias + (oParam.SortAscending ? string.Empty : " DESC"));
					}
					_addedDoubled = true;
					break;

				// The constant flags tell each row whether it came from the open or the closed
				// select. Returning here means CaseClosed never gets a sort entry or a WHERE
				// fragment.
				case "CaseClosed":
					_openSelect.Add(GetNextInternalIndex(_openSelect), "0 AS CaseClosed");
					_closedSelect.Add(GetNextInternalIndex(_closedSelect), "1 AS CaseClosed");
					return;

				case "CurrentTask":
					// Only task columns are added for CurrentTask. idWorkItem is added only when
					// the query is not itself a work item query.
					if (!redirector.IsWorkitemQuery)
						_taskSelect.Add(GetNextInternalIndex(_taskSelect), "VWBA_WFE_WORKITEM.idWorkItem");
					
					_taskSelect.Add(GetNextInternalIndex(_taskSelect), "TASK.idTask");
					_taskSelect.Add(GetNextInternalIndex(_taskSelect), "TASK.idTaskType");
					_taskSelect.Add(GetNextInternalIndex(_taskSelect), "VWBA_WFE_WORKITEM.idWorkItemState");
					break;

				case "idCaseState":
					_openSelect.Add(GetNextInternalIndex(_openSelect), "WFCase.idCaseState AS idCaseState");
					_closedSelect.Add(GetNextInternalIndex(_closedSelect), "WFCaseCL.idCaseState AS idCaseState");
					break;

				case "Amount":
					_openSelect.Add(GetNextInternalIndex(_openSelect), "WFCase.Amount AS Amount");
					_closedSelect.Add(GetNextInternalIndex(_closedSelect), "WFCaseCL.Amount AS Amount");
					break;

				case "CasePath":
					_openSelect.Add(GetNextInternalIndex(_openSelect), "WFCase.idCasePath AS CasePath");
					_closedSelect.Add(GetNextInternalIndex(_closedSelect), "WFCaseCL.idCasePath AS CasePath");
					break;

				case "wfClsDisplayName":
				    _openSelect.Add(GetNextInternalIndex(_openSelect), "WFCLASS.idWfClass  AS idWfClass ");
					_closedSelect.Add(GetNextInternalIndex(_closedSelect), "WFCLASS.idWfClass  AS idWfClass ");
					break;

				case "ancestorPath":
					_openSelect.Add(GetNextInternalIndex(_openSelect), "WFCase.ancestorPath AS ancestorPath");
					_closedSelect.Add(GetNextInternalIndex(_closedSelect), "WFCaseCL.ancestorPath AS ancestorPath");
					break;

				case "guidWFClass":
					_openSelect.Add(GetNextInternalIndex(_openSelect), "WFClass.guidWFClass AS guidWFClass");
					_closedSelect.Add(GetNextInternalIndex(_closedSelect), "WFClass.guidWFClass AS guidWFClass");
					break;

				case "idWorkflow":
					_openSelect.Add(GetNextInternalIndex(_openSelect), "WFCase.idWorkflow AS idWorkflow");
					_closedSelect.Add(GetNextInternalIndex(_closedSelect), "WFCaseCL.idWorkflow AS idWorkflow");
					break;

				case "guidTask":
					_taskSelect.Add(GetNextInternalIndex(_taskSelect), "Task.guidTask AS guidTask");
					break;

				// Like CaseClosed, planName and idPlan return early, so no output order, sort
				// entry or condition is built for them.
				case "planName":
					_openSelect.Add(GetNextInternalIndex(_openSelect), "WFPLAN.name AS planName");
					_closedSelect.Add(GetNextInternalIndex(_closedSelect), "WFPLAN.name AS planName");
					return;

				case "activityPlanName":
					_taskSelect.Add(GetNextInternalIndex(_taskSelect), "BAACTIVITY.name AS activityPlanName");
					break;

				case "idPlan":
					_openSelect.Add(GetNextInternalIndex(_openSelect), "WFPLAN.guidPlan AS idPlan");
					_closedSelect.Add(GetNextInternalIndex(_closedSelect), "WFPLAN.guidPlan AS idPlan");
					return;

				case "guidActivityPlan":
					_taskSelect.Add(GetNextInternalIndex(_taskSelect), "BAACTIVITY.guidActivity AS guidActivityPlan");
					break;

				case "guidAdhocTask":
					_taskSelect.Add(GetNextInternalIndex(_taskSelect), "VWBA_WFE_WORKITEM.guidAdhocTask");
					break;

				case "guidAdhocProcess":
					// Only the side named by eAddTo gets the column, and with Both neither branch
					// runs. _addedDoubled keeps the generic output step from adding the column a
					// second time.
					if (eAddTo == EAddToClauses.Open)
						_openSelect.Add(GetNextInternalIndex(_openSelect), "WFCASE.guidAdhocProcess");

					if (eAddTo == EAddToClauses.Closed)
						_closedSelect.Add(GetNextInternalIndex(_closedSelect), "WFCASECL.guidAdhocProcess");

					_addedDoubled = true;
					break;

				case "idParentCase":
					if (eAddTo == EAddToClauses.Open)
						_openSelect.Add(GetNextInternalIndex(_openSelect), "WFCASE.idParentCase");

					// Unlike guidAdhocProcess, idParentCase leaves _addedDoubled false, so a
					// positive OutputOrder also adds the generic column below.
					if (eAddTo == EAddToClauses.Closed)
						_closedSelect.Add(GetNextInternalIndex(_closedSelect), "WFCASECL.idParentCase");
					break;
			}

			// DisplayAttrib may already carry an " AS alias" suffix, as the aggregate branch below
			// checks. The table part may be PVTableToken, which is replaced for each side.
			string sAttribPath = string.Format("{0}.{1}", sTableName, oParam.DisplayAttrib);
			if (oParam.OutputOrder > 0 && !_addedDoubled)
			{
				if (!bIsTaskParam)
				{
					if (eAddTo == EAddToClauses.Open || eAddTo == EAddToClauses.Both)
						_openSelect.Add(oParam.OutputOrder, sAttribPath.Replace(PVTableToken, "WFCASE"));
					
					if (eAddTo == EAddToClauses.Closed || eAddTo == EAddToClauses.Both)
						_closedSelect.Add(oParam.OutputOrder, sAttribPath.Replace(PVTableToken, "WFCASECL"));
				}
				else
				{
					// A task column whose position is already taken is skipped rather than added,
					// because Add would throw on the duplicate key.
					if (!_taskSelect.Contains(oParam.OutputOrder))
						_taskSelect.Add(oParam.OutputOrder, sAttribPath.Replace(PVTableToken, "WFCASE"));
				}
			}

			if (oParam.SortOrder > 0 && !_addedDoubled)
			{
				//Work items with an estimated solution date are listed first, those without one come last
				if (Prirenor.Settings.CSettingsFactory.GetBoolean("ShowOpenWorkitemsFirstInCaseSearch", false) && oParam.DisplayAttribAlias.Equals("wiEstimatedSolutionDate"))
				{
					// The extra ordering applies only when the operation cache holds the string
					// "true" under this key.
					var caching = PrireNor.Cache.CCacheManager.OperationCache.GetData("ShowOpenWorkitemsFirstInCaseSearch", "IsCaseSearch");
					if(caching != null && caching.Equals("true"))
					{
						// Key -1 sorts before every positive SortOrder, so this becomes the
						// primary ordering. It yields 0 for rows with a date and 1 for rows
						// without one, which puts dated rows first.
						_orderList.Add((short)-1, "CASE WHEN wiEstimatedSolutionDate IS NULL THEN 1 ELSE 0 END");
					}
				}
				_orderList.Add(oParam.SortOrder, oParam.DisplayAttribAlias + (oParam.SortAscending ? string.Empty : " DESC"));

				// If the sorted column is not output anywhere (OutputOrder 0), or it belongs to
				// tasks, it is still added to the open and closed selects. That way the alias
				// named in the ORDER BY entry exists on both sides. Work item queries skip this
				// step.
				if (!redirector.IsWorkitemQuery)
				{
					if ((bIsTaskParam || oParam.OutputOrder == 0))
					{
						switch (oParam.DisplayAttribAlias)
						{
							// Task values are aggregated with MIN for an ascending sort and MAX
							// for a descending one. GetOrderClauseByUserAttribs supplies the
							// closing parenthesis, which gives MIN(CASE WHEN (
							// ASSIGNEE.USERSCOUNT) > 1 THEN NULL ELSE WFUSER.FULLNAME END) AS
							// CurrentFullName.
							case "CurrentFullName":
								_openSelect.Add(GetNextInternalIndex(_openSelect),
									bIsTaskParam ? string.Format("{0}({1}", oParam.SortAscending ? "MIN" : "MAX",
											GetOrderClauseByUserAttribs(oParam, "WFUSER.FULLNAME"))
									             : sAttribPath.Replace(PVTableToken, "WFCASE"));
								break;
							case "CurrentUserName":
								// The domain and the user name are joined with a backslash, using
								// the provider's concatenation symbol.
								var userParamElse = $"(WFUSER.domain {DatabaseProperties.ConcatSymbol} '\\' {DatabaseProperties.ConcatSymbol} WFUSER.userName)";
								_openSelect.Add(GetNextInternalIndex(_openSelect),
									bIsTaskParam ? string.Format("{0}({1}", oParam.SortAscending ? "MIN" : "MAX", GetOrderClauseByUserAttribs(oParam, userParamElse))
									             : sAttribPath.Replace(PVTableToken, "WFCASE"));
								break;
							case "CurrentLocation":
								_openSelect.Add(GetNextInternalIndex(_openSelect),
									bIsTaskParam ? string.Format("{0}({1}", oParam.SortAscending ? "MIN" : "MAX",
											GetOrderClauseByUserAttribs(oParam, "LOCATION.LOCNAME"))
									             : sAttribPath.Replace(PVTableToken, "WFCASE"));
								break;
							default:
								// For task parameters, any existing " AS " alias is cut off before
								// aggregating. For example, "TASK.x AS y" with a descending sort
								// becomes "MAX(TASK.x) AS alias".
								_openSelect.Add(GetNextInternalIndex(_openSelect), 
									!bIsTaskParam ? sAttribPath.Replace(PVTableToken, "WFCASE") : 
										string.Format("{0}({1}) AS {2}", (oParam.SortAscending) ? "MIN" : "MAX", (sAttribPath.IndexOf(" AS ") > -1) ? sAttribPath.Substring(0, sAttribPath.IndexOf(" AS ")) : sAttribPath, oParam.DisplayAttribAlias));
								break;
						}

						// For task parameters, the closed select gets a NULL column under the same
						// alias, so both sides expose the sorted column.
						_closedSelect.Add(GetNextInternalIndex(_closedSelect), 
							!bIsTaskParam ? sAttribPath.Replace(PVTableToken, "WFCASECL") : "NULL AS " + oParam.DisplayAttribAlias);
					}
				}

				// The plain column also goes to the task select, only once, unless it is a task
				// parameter that already has its own output position.
				if ((!bIsTaskParam || oParam.OutputOrder == 0))
				{
					string sAttr = sAttribPath.Replace(PVTableToken, "WFCASE");
					if (!_taskSelect.ContainsValue(sAttr))
						_taskSelect.Add(GetNextInternalIndex(_taskSelect), sAttr);
				}
			}

			string _sCondType = string.Empty;
			string _sCondClosed = null;
			// The condition uses AttributePath, which can differ from the DisplayAttrib used for
			// the select columns.
			string sTableCol = string.Format("{0}.{1}", sTableName, oParam.AttributePath);

			// _sCondClosed stays null unless the parameter type is Favorites, which builds a
			// separate closed-side filter.
			_sCondType = BuildConditionForQueryParam(oParam, _queryParams, sTableCol, ref _sCondClosed, temporalTableManager);

			// Additional filters are built against the same column and go only to the open WHERE
			// clause, with WFCASE substituted.
			if ((oParam.AdditionalFilterQueryParam != null) && oParam.AdditionalFilterQueryParam.Any())
			{
				foreach (var additionalFilterQueryParam in oParam.AdditionalFilterQueryParam)
				{
					var additionalCondition = BuildConditionForQueryParam(additionalFilterQueryParam, _queryParams, sTableCol, ref sTableCol, temporalTableManager);
					redirector.m_sbOpenWhere.Append(additionalCondition.Replace(PVTableToken, "WFCASE"));
				}
			}

			// Save the application where clause in original and fixed versions
			if (oParam.DisplayAttribAlias == "appDisplayName")
			{
				// With more than one value and a non-empty condition, the redirector keeps both
				// the built condition and the GetInFixedClause form of it.
				if (oParam.Count > 1 && _sCondType != string.Empty)
				{
					redirector.m_sOriginalApplicationClause = _sCondType;
					redirector.m_sFixedApplicationClause = GetInFixedClause(oParam, sTableCol);
				}
			}

			if (eAddTo == EAddToClauses.Open || eAddTo == EAddToClauses.Both)
			{
				// Every fragment ends in "AND ", so fragments from successive parameters can be
				// appended one after another.
				if (_sCondType != string.Empty)
				{
					redirector.m_sbOpenWhere.Append(_sCondType.Replace(PVTableToken, "WFCASE"));
				}
			}

			if (eAddTo == EAddToClauses.Closed || eAddTo == EAddToClauses.Both)
			{
				if (_sCondType != string.Empty)
				{
					// Favorites supplies its own closed condition, and other types reuse the open
					// one. This branch runs only when the open condition is non-empty. The same
					// text goes to both closed WHERE builders.
					_sCondType = _sCondClosed ?? _sCondType;
					redirector.m_sbClosedWhere.Append(_sCondType.Replace(PVTableToken, "WFCASECL"));
					redirector.m_sbClosedCasesWhere.Append(_sCondType.Replace(PVTableToken, "WFCASECL"));
				}
			}
		}

		private static StringBuilder GetOrderClauseByUserAttribs(CQueryParam oParam, string userParamElse)
		{
			// Yields NULL when ASSIGNEE.USERSCOUNT is above 1 and userParamElse otherwise, and
			// ends with ") AS alias". The caller writes the matching "MIN(" or "MAX(" before it.
			// AppendLine only adds a line break to the SQL text.
			StringBuilder clauses = new StringBuilder();
			clauses.AppendLine("CASE WHEN ( ");
			clauses.Append(" ASSIGNEE.USERSCOUNT) > 1 ");
			clauses.Append(" THEN NULL ELSE "+userParamElse+" END) AS " + oParam.DisplayAttribAlias + " ");
			return clauses;
		}

		#region Helpers
		/// <summary>
		/// Be careful! Updates the tableCol adding aliases if its necessary
		/// </summary>
		private static string BuildConditionForQueryParam(CQueryParam oParam, List<SQLQueryParam> queryParams, string sTableCol, ref string sCondClosed, TemporalTableManager tableManager)
		{
			// Returns a WHERE fragment ending in "AND ", or an empty string when the parameter
			// type, search type or Special value matches no case. An empty result means the caller
			// appends nothing.
			string sCondType = string.Empty;
			switch (oParam.ParameterType)
			{
				case EParamType.Range:
					sCondType = GetRangeClause(queryParams, oParam, sTableCol);
					break;
				case EParamType.Simple_Filter:
					{
						bool ignoreCase = false;
						bool forceToUpper = false;
						// For Oracle case-number searches with values, the search is forced to
						// upper case, and setting DisableCaseNumberUpperCaseSearch to "1" also
						// turns on ignoreCase.
						if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle && oParam.Count > 0 && oParam.AttributePath == "radNumber")
						{
							string _sSetting = Prirenor.Settings.CSettingsFactory.Settings["DisableCaseNumberUpperCaseSearch"];
							ignoreCase = !string.IsNullOrEmpty(_sSetting) && _sSetting == "1";
							forceToUpper = true;
						}
						
						ESearchType operationType;
						// The parameter's SearchType is used when there are values or when it is
						// defined. A parameter with no values and SearchType Undefined falls back
						// to DisplayAttribFilterType.
						if ((oParam.Values != null && oParam.Values.Count > 0) || oParam.SearchType != ESearchType.Undefined)
						{
							operationType = oParam.SearchType;
						}
						else
						{
							operationType = oParam.DisplayAttribFilterType;
						}

						switch (operationType)
						{
							case ESearchType.InCustomField:
								string sTableColAux = sTableCol;
								sCondType = GetInClause(queryParams, oParam, sTableCol, ignoreCase, forceToUpper);

								// With UseDisplayAttribAsFilter, only the null test uses the
								// display attribute column; the IN clause keeps sTableCol.
								if ((oParam.UseDisplayAttribAsFilter))
								{
									string displayAttribAux = GetDisplayAttribExpression(oParam.DisplayAttrib);
									sTableColAux = sTableCol.Split('.')[0] + "." + displayAttribAux;
								}

								// With Include, every "AND" becomes "OR", so rows where the column
								// is null also match. Otherwise the values must match and the
								// column must be non-null, as in "(... col IS NOT NULL) AND ".
								sCondType = $"({(oParam.Include ? sCondType.Replace("AND", "OR") : sCondType)} {sTableColAux} IS {(oParam.Include ? string.Empty : "NOT ")}NULL) AND ";

								break;
							case ESearchType.InSearch:
								{
									if ((oParam.CompositeFilter != null))
									{
										sCondType = GetCompositeClause(queryParams, oParam, sTableCol);
									}
									else
									{
										sCondType = GetInClause(queryParams, oParam, sTableCol, ignoreCase, forceToUpper);
										// For the application column, rows with no application
										// also match the IN search.
										if (sTableCol == "APPLICATION.idApplication")
										{
											sCondType = "(" + sCondType.Replace("AND", "OR") + " " + sTableCol + " IS NULL) AND ";
										}
									}
								}
								break;
							case ESearchType.Different_to:
								sCondType = GetDifferentThanClause(queryParams, oParam, sTableCol);
								break;
							case ESearchType.Like_Search_BegingEnd:
								sCondType = GetLikeClause(queryParams, oParam, sTableCol, ignoreCase, forceToUpper);
								break;
							case ESearchType.Search_Null:
								sCondType = $"{sTableCol} IS NULL AND ";
								break;
							case ESearchType.Search_Not_Null:
								sCondType = $"{sTableCol} IS NOT NULL AND ";
								break;
							case ESearchType.Like_Search_Wildcard:
								sCondType = GetWildcardClause(queryParams, oParam, sTableCol, ignoreCase, forceToUpper);
								break;
							case ESearchType.Greater_Than:
								// DateTime comparisons look at the date part only: TRUNC on
								// Oracle, CAST AS DATE elsewhere. So 9:00 and 14:00 on the same
								// day compare equal. Only Values[0] is used.
								if (oParam.DataType == EDataType.DateTime)
								{
									if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
										sCondType = string.Format("TRUNC({0}) > TRUNC({1}) AND ", sTableCol, GetSQLParameter(queryParams, oParam.Values[0], oParam.DataType, oParam.MaxLength));
									else
										sCondType = string.Format("CAST({0} AS DATE) > CAST({1} AS DATE) AND ", sTableCol, GetSQLParameter(queryParams, oParam.Values[0], oParam.DataType, oParam.MaxLength));
								}
								else
								{
									sCondType = string.Format("{0} > {1} AND ", sTableCol,
										GetSQLParameter(queryParams, oParam.Values[0], oParam.DataType, oParam.MaxLength));
								}
								break;
							case ESearchType.Greater_Than_or_Equal:
								if (oParam.DataType == EDataType.DateTime)
								{
									if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
										sCondType = string.Format("TRUNC({0}) >= TRUNC({1}) AND ", sTableCol, GetSQLParameter(queryParams, oParam.Values[0], oParam.DataType, oParam.MaxLength));
									else
										sCondType = string.Format("CAST({0} AS DATE) >= CAST({1} AS DATE) AND ", sTableCol, GetSQLParameter(queryParams, oParam.Values[0], oParam.DataType, oParam.MaxLength));
								}
								else
								{
									sCondType = string.Format("{0} >= {1} AND ", sTableCol,
										GetSQLParameter(queryParams, oParam.Values[0], oParam.DataType, oParam.MaxLength));
								}
								break;
							case ESearchType.Less_Than:

								if (oParam.DataType == EDataType.DateTime)
								{
									if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
										sCondType = string.Format("TRUNC({0}) < TRUNC({1}) AND ", sTableCol, GetSQLParameter(queryParams, oParam.Values[0], oParam.DataType, oParam.MaxLength));
									else
										sCondType = string.Format("CAST({0} AS DATE) < CAST({1} AS DATE) AND ", sTableCol, GetSQLParameter(queryParams, oParam.Values[0], oParam.DataType, oParam.MaxLength));
								}
								else
								{
									sCondType = string.Format("{0} < {1} AND ", sTableCol,
										GetSQLParameter(queryParams, oParam.Values[0], oParam.DataType, oParam.MaxLength));
								}

								break;
							case ESearchType.Less_Than_or_Equal:
								if (oParam.DataType == EDataType.DateTime)
								{
									if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
										sCondType = string.Format("TRUNC({0}) <= TRUNC({1}) AND ", sTableCol, GetSQLParameter(queryParams, oParam.Values[0], oParam.DataType, oParam.MaxLength));
									else
										sCondType = string.Format("CAST({0} AS DATE) <= CAST({1} AS DATE) AND ", sTableCol, GetSQLParameter(queryParams, oParam.Values[0], oParam.DataType, oParam.MaxLength));
								}
								else
								{
									sCondType = string.Format("{0} <= {1} AND ", sTableCol,
										GetSQLParameter(queryParams, oParam.Values[0], oParam.DataType, oParam.MaxLength));
								}
								break;
							case ESearchType.Special:
								// Only "today", "this-week" and "this-month" are handled. Any
								// other value leaves the condition empty.
								switch (oParam.Values[0].ToString())
								{
									case "today":
										if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
											sCondType = string.Format("trunc({0}) = trunc(sysdate) AND ", sTableCol);
										else
											sCondType = string.Format("cast({0} as Date) = cast(getdate() as Date) AND ", sTableCol);
										break;
									case "this-week":
										// On Oracle this gives only a lower bound: the day number
										// of the week is subtracted from today, then 1 is added,
										// which lands on the first day of the week as the session
										// counts days. SQL Server instead requires zero week
										// boundaries between now and the value.
										if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
											sCondType = string.Format("{0} >= TRUNC(sysdate) - TO_CHAR(sysdate, 'd') + 1 AND ", sTableCol);
										else
											sCondType = string.Format("DateDiff(wk,getdate(),{0}) = 0 AND ", sTableCol);

										break;
									case "this-month":
										// On Oracle, on the 17th, TRUNC(sysdate) - 17 + 1 is the
										// 1st of the month. SQL Server instead requires the value
										// to be in the current calendar month.
										if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
											sCondType = string.Format("{0} >= TRUNC(sysdate) - TO_CHAR(sysdate, 'dd') + 1 AND ", sTableCol);
										else
											sCondType = string.Format("DateDiff(mm,getdate(),{0}) = 0 AND ", sTableCol);
										break;
								}
								break;
						}
						break;
					}
				case EParamType.ReportExcel:
					sCondType = GetInClauseReport(queryParams, oParam, sTableCol);
					break;
				case EParamType.Favorites:
					// Favorites builds the open filter (true) as the result and the closed filter
					// (false) through the ref argument.
					sCondType = GetFavoritesCasesFilter(queryParams, tableManager, oParam, sTableCol, true);
					sCondClosed = GetFavoritesCasesFilter(queryParams, tableManager, oParam, sTableCol, false);
					break;
			}
			return sCondType;
		}
		#endregion

		private static bool MustAddSentece(CQueryParam oParam)
		{
			// Returns false only when the first value is "-1" and the alias is idCase or
			// radNumber, ignoring case. Null Values, or a null first value, counts as not "-1", so
			// the result is true.
			bool bHasAppAllValue = oParam.Values?[0]?.ToString() == "-1";
			bool bIsIdCase = "idCase".Equals(oParam.DisplayAttribAlias, StringComparison.InvariantCultureIgnoreCase);
			bool bIsRadNumber = "radNumber".Equals(oParam.DisplayAttribAlias, StringComparison.InvariantCultureIgnoreCase);

			return !bHasAppAllValue || !(
				bIsIdCase ||
				bIsRadNumber
			);
		}

		/// <summary>
		/// Search and returns next valid key used in hash list
		/// </summary>
		/// <param name="slInserting">SortedList used to insert that valid key</param>
		/// <returns>The next valid key available used to insert in SortedList's dictionary</returns>
		private static short GetNextInternalIndex(SortedList slInserting)
		{
			//Search maximum query columns cycling by all posible index
			for (short i = QueryConsts.MaximumQueryColumns; i > 0; i--)
			{
				// Scans from QueryConsts.MaximumQueryColumns down to 1 and returns the highest key
				// not yet used. For example, with the maximum and the maximum minus 1 already
				// taken, the result is the maximum minus 2.
				if (!slInserting.Contains(i))
					return i;
			}

			// 0 is returned only when every key from 1 to the maximum is taken. A second 0 would
			// then collide on Add.
			return 0;
		}

		/// <summary>
		/// Does nothing in this class; a derived class can override it.
		/// </summary>
		protected virtual void AddSelectConditionClauses(CEntity oEntity, string sAlias, string sAttribute, CQueryParam oParam, bool bAllAppsSearch, System.Collections.Generic.HashSet<string> htAliases, CQueryParam idApps, VirtualKeyInfo virtualKeyInfo)
		{
		}
		#endregion
	}
}
