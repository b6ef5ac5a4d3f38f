using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.WFES.Query;
using PrireNor.WFES.Query.DA;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.WFES.Util;

using PrireNor.WFES.Query.DA.Ods;
using Prirenor.DA.Defs;
using PrireNor.EntityManager.EntityFacade;
using Prirenor.Injection;
using Prirenor.Expression;
using System.Configuration;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Query.DA
{
	/// <summary>
	/// Summary description for CWorkItemQuery.
	/// </summary>
	internal partial class CWorkItemQueryDA: IDisposable
	{
		#region Protected
		/// <summary>
		/// Returns the list of parameters to send to the Stored Procedure along with its corresponding DataParameter 
		/// </summary>
		/// <param name="redirector"></param>
		/// <param name="securityCaseUserId"></param>
		/// <returns></returns>
		private string AddDelegatorsParameters(SelectListsRedirector redirector, CQueryParam securityCaseUserId)
		{
			// Collects the ids of every user who has an active delegation to any of the requested
			// users. The second argument, 0, is passed as is.
			List<int> delegatorIds = new List<int>();
			foreach (int userId in securityCaseUserId.Values)
			{
				// ACTIVE DELEGATIONS
				delegatorIds.AddRange(_userDelegationManager.GetUsersWhoDelegateToUser(userId, 0));
			}
			// The delegators are added only after the loop ends, because adding them while
			// enumerating securityCaseUserId.Values would change the collection being iterated.
			// The parameter then covers both the original users and their delegators, so its later
			// uses see the widened list. Duplicate ids are not removed.
			delegatorIds.ForEach(d => securityCaseUserId.Add(d));

			// Registers one SQL parameter per user id in redirector.QueryParams and returns their
			// names joined by commas, ready to go inside an IN (...) list.
			return string.Join(",", GetSQLParameterArray(redirector.QueryParams, securityCaseUserId.Values, securityCaseUserId.DataType, securityCaseUserId.MaxLength, false));
		}

		/// <summary>
		/// Adds the dalegates clauses.
		/// </summary>
		/// <param name="redirector">The redirector.</param>
		private void AddSelectDelegatesClauses(SelectListsRedirector redirector)
		{
			// Appends a "<Delegate>" token rather than real SQL. Something must replace it before
			// execution, and the trailing " AND " expects another condition to follow.
			redirector.m_sbOpenWhere.Append("<Delegate> AND ");
		}

		/// <summary>
		/// Adds the category condition clauses.
		/// </summary>
		/// <param name="idCategory">The id category.</param>
		/// <param name="redirector">The redirector.</param>
		/// <param name="idApp">The id app.</param>
		private static void AddSelectCategoryConditionClauses(CQueryParam idCategory, SelectListsRedirector redirector, CQueryParam idApp)
		{
			// Category joins are added only when sorting by category is requested. A category
			// filter on its own does not add them here.
			if (idCategory.SortOrder > 0)
			{
				// Uses the deepest category level among the requested applications, so every case
				// has enough category joins for its own depth.
				byte maxCategories = GetMaxApplicationLevel(idApp);

				// For n levels, this adds joins CAT1 to CAT(n-2) with sort orders 1 to n-2. The
				// last level is joined below on CatInfoTable. For example, n = 4 gives CAT1 (sort
				// 1), CAT2 (sort 2), then CatInfoTable (sort 3). When n is 1 or 2, the loop does
				// not run.
				for (short i = 1; i < maxCategories - 1; i++)
				{
					// Adds join clauses per category
					CQueryParam workingCat1 = new CQueryParam
					{
						DisplayAttrib = "catDisplayName AS catDisplayName" + i,
						OutputOrder = 0,
						SortOrder = i,
						SortAscending = idCategory.SortAscending
					};
					// Each level gets a distinct alias, CAT1, CAT2, and so on, and its own display
					// column, catDisplayName1, catDisplayName2, and so on. This keeps the repeated
					// joins to the same data from colliding. The joins go to both the open and the
					// closed clauses.
					AddSelectConditionClauses(redirector, workingCat1, String.Concat("CAT", i), EAddToClauses.Open | EAddToClauses.Closed, true);
				}

				// The final category sorts after all the intermediate ones. A single level keeps
				// sort order 1 instead of 0, so the column is still sorted.
				short sortOrder = (maxCategories == 1) ? maxCategories : (short)(maxCategories - 1);

				CQueryParam workingCat = new CQueryParam
				{
					DisplayAttrib = "catDisplayName AS catDisplayName",
					OutputOrder = 0,
					SortOrder = sortOrder,
					SortAscending = idCategory.SortAscending
				};
                AddSelectConditionClauses(redirector, workingCat, CatInfoTable, EAddToClauses.Open | EAddToClauses.Closed, true);
			}
		}

		/// <summary>
		/// Gets the level of category
		/// </summary>
		/// <param name="idApp">The id app.</param>
		/// <returns></returns>
		private static byte GetMaxApplicationLevel(CQueryParam idApp)
		{
			// With no applications given, the level is asked for id -1 instead of taking a maximum
			// over an empty set.
			byte maxCategories = 0;
			if (idApp.Count > 0)
			{
				foreach (object value in idApp)
				{
					// Convert.ToByte throws OverflowException if a reported level is negative or
					// above 255.
					byte currentValue = Convert.ToByte(CApplicationUtils.GetMaxApplicationLevel((int)value));
					maxCategories = (currentValue > maxCategories) ? currentValue : maxCategories;
				}
			}
			else
			{
				maxCategories = Convert.ToByte(CApplicationUtils.GetMaxApplicationLevel(-1));
			}

			return maxCategories;
		}

		/// <summary>
		/// Verifies that a column has filter conditions, or if it is to be sorted.
		/// </summary>
		/// <param name="oParam">Information about the column to verify.</param>
		/// <returns>True if oParam has filter conditions or if it is to be sorted. False otherwise.</returns>
		protected virtual bool NeedsJoin(CQueryParam oParam)
		{
			// A join is needed when the column is filtered, shown in the output, or sorted.
			return (oParam.Count>0 || oParam.OutputOrder>0 || oParam.SortOrder>0);
		}

		/// <summary>
		/// Verifies that a column has filter conditions, or if it is to be sorted and the query is for cases.
		/// </summary>
		/// <param name="oParam">Information about the column to verify.</param>
		/// <returns>True if oParam has filter conditions or if it is to be sorted and the query is for cases. False otherwise.</returns>
		protected virtual bool NeedsJoinWhenCasesQuery(CQueryParam oParam)
		{
			// Unlike NeedsJoin, output order is ignored here, so a column that is only displayed
			// does not force a join in case queries. A null parameter never needs a join.
			return (oParam != null && (oParam.Count > 0 || oParam.SortOrder > 0));
		}

		/// <summary>
		/// Adds a new join clause with the information indicated using the default Entity Key Type (NoEntityKey).
		/// </summary>
		/// <param name="sTable">Table to where a join must be added.</param>
		/// <param name="sTableKey">Table key of the previous table.</param>
		/// <param name="sFormerTable">Former table of the specified one.</param>
		/// <param name="sFormerTableKey">Key of the former table of the specified one.</param>
		/// <param name="bInnerJoin">True to indicate an inner join, false to indicate a left outer join.</param>
		/// <param name="eAddTo">Indicates if the join must be added to only open, to only closed or to both.</param>
		/// <returns>An alias if it was needed and was generated, sTable otherwise.</returns>
		protected virtual string AddJoinClause(string sTable,
			                           string sTableKey,
			                           string sFormerTable,
			                           string sFormerTableKey,
			                           bool bInnerJoin,
			                           EAddToClauses eAddTo)
		{
			// Passing null as the entity-key table means this overload only fits joins built
			// without the entity-key path's extra table.
			return AddJoinClause(sTable, null, sTableKey, sFormerTable, sFormerTableKey, bInnerJoin, eAddTo);
		}
		/// <summary>
		/// Adds a new join clause with the information indicated using the default Entity Key Type (NoEntityKey).
		/// </summary>
		/// /// <param name="sTable">Table to where a join must be added.</param>
		/// <param name="sEntityKeyTable"></param>
		/// <param name="sTableKey">Table key of the previous table.</param>
		/// <param name="sFormerTable">Former table of the specified one.</param>
		/// <param name="sFormerTableKey">Key of the former table of the specified one.</param>
		/// <param name="bInnerJoin">True to indicate an inner join, false to indicate a left outer join.</param>
		/// <param name="eAddTo">Indicates if the join must be added to only open, to only closed or to both.</param>
		/// <returns>An alias if it was needed and was generated, sTable otherwise.</returns>
		protected virtual string AddJoinClause(string sTable, 
			                           string sEntityKeyTable,
									   string sTableKey, 
									   string sFormerTable, 
									   string sFormerTableKey, 
									   bool bInnerJoin, 
									   EAddToClauses eAddTo)
		{
			bool bAddTableJoin = false;
			// GetTableJoinAlias reports through bAddTableJoin whether this join is new. When it is
			// not new, nothing is appended and only the existing alias is returned, so the same
			// table is not joined twice.
			string sJoinName = GetTableJoinAlias(sTable, sFormerTable, sFormerTableKey, eAddTo, -1, out bAddTableJoin);
			if (bAddTableJoin)
			{
				string sJoinClause = BuildNewJoinClause(sTable,sEntityKeyTable, sJoinName, sTableKey, EntityKeyType.EntityKey, null, sFormerTable, sFormerTableKey, bInnerJoin);
				if(eAddTo == EAddToClauses.Open || eAddTo == EAddToClauses.Both)
				{
					// Placeholder tokens are filled in per target. Open clauses point at WFCASE
					// and the open table prefix. Closed clauses point at WFCASECL and the closed
					// prefix.
					m_sbOpenFromJoin.Append(sJoinClause.Replace(PVTableToken,"WFCASE").Replace(PVPrefixToken, AppOpenTablePrefix));
				}
				if(eAddTo == EAddToClauses.Closed || eAddTo == EAddToClauses.Both)
				{
					// Closed joins are written to both the closed work-item builder and the closed
					// cases builder, so the two closed queries stay in step.
					m_sbClosedFromJoin.Append(sJoinClause.Replace(PVTableToken,"WFCASECL").Replace(PVPrefixToken, AppClosedTablePrefix));
					m_sbClosedCasesFromJoin.Append(sJoinClause.Replace(PVTableToken, "WFCASECL").Replace(PVPrefixToken, AppClosedTablePrefix));
				}
			}
			
			// An empty alias means the table is referenced by its own name.
			return (sJoinName.Length > 0) ? sJoinName : sTable;

		}

		/// <summary>
		/// Adds a new join clause with the information indicated using the default Entity Key Type (NoEntityKey).
		/// </summary>
		/// <param name="sTable">Table to where a join must be added.</param>
		/// <param name="sEntityKeyTable"></param>
		/// <param name="sTableKey">Table key of the previous table.</param>
		/// <param name="eTableKeyType"></param>
		/// <param name="arrsKeyAttribCols"></param>
		/// <param name="sFormerTable">Former table of the specified one.</param>
		/// <param name="sFormerTableKey">Key of the former table of the specified one.</param>
		/// <param name="bInnerJoin">True to indicate an inner join, false to indicate a left outer join.</param>
		/// <param name="eAddTo">Indicates if the join must be added to only open, to only closed or to both.</param>
		/// <returns>An alias if it was needed and was generated, sTable otherwise.</returns>
		protected virtual string AddJoinClause(string sTable, 
											   string sEntityKeyTable,
											   string sTableKey,
											   EntityKeyType eTableKeyType,
											   string[] arrsKeyAttribCols,
											   string sFormerTable, 
											   string sFormerTableKey, 
											   bool bInnerJoin,
											   EAddToClauses eAddTo)
		{
			bool bAddTableJoin = false;
			// Same as the overload above, but the caller chooses the key type and the key
			// attribute columns used by BuildNewJoinClause.
			string sJoinName = GetTableJoinAlias(sTable, sFormerTable, sFormerTableKey, eAddTo, -1, out bAddTableJoin);
			if(bAddTableJoin)
			{
				string sJoinClause = BuildNewJoinClause(sTable, 
					                                    sEntityKeyTable, 
														sJoinName, 
														sTableKey, 
														eTableKeyType, 
														arrsKeyAttribCols, 
														sFormerTable, 
														sFormerTableKey, 
														bInnerJoin);

				if(eAddTo == EAddToClauses.Open || eAddTo == EAddToClauses.Both)
				{
					m_sbOpenFromJoin.Append(sJoinClause.Replace(PVTableToken,"WFCASE").Replace(PVPrefixToken, AppOpenTablePrefix));
				}
				if(eAddTo == EAddToClauses.Closed || eAddTo == EAddToClauses.Both)
				{
					m_sbClosedFromJoin.Append(sJoinClause.Replace(PVTableToken,"WFCASECL").Replace(PVPrefixToken, AppClosedTablePrefix));
					m_sbClosedCasesFromJoin.Append(sJoinClause.Replace(PVTableToken, "WFCASECL").Replace(PVPrefixToken, AppClosedTablePrefix));
				}
			}

			return (sJoinName.Length > 0) ? sJoinName : sTable;
		}

		/// <summary>
		/// Adds a new join clause with the information indicated using the default Entity Key Type (NoEntityKey).
		/// </summary>
		/// <param name="sTable">Table to where a join must be added.</param>
		/// <param name="sEntityKeyTable"></param>
		/// <param name="sTableKey">Table key of the previous table.</param>
		/// <param name="eTableKeyType"></param>
		/// <param name="arrsKeyAttribCols"></param>
		/// <param name="sFormerTable">Former table of the specified one.</param>
		/// <param name="sFormerTableKey">Key of the former table of the specified one.</param>
		/// <param name="bInnerJoin">True to indicate an inner join, false to indicate a left outer join.</param>
		/// <param name="idApp">Id of the Database-to-Query.</param>
		/// <returns>An alias if it was needed and was generated, sTable otherwise.</returns>
		protected virtual string AddJoinClause(string sTable,
											   string sEntityKeyTable,
											   string sTableKey,
											   EntityKeyType eTableKeyType,
											   string[] arrsKeyAttribCols,
											   string sFormerTable,
											   string sFormerTableKey,
											   bool bInnerJoin, 
											   int idApp)
		{
			bool bAddTableJoin = false;
			string sJoinName = string.Empty;
			string open_sJoinName = string.Empty;
			string sJoinClauseOpen = string.Empty;
			string sJoinClauseClosed = string.Empty;
			

			// Any name that starts with the PV alias is normalised to the bare alias before it is
			// compared with PVTableToken below.
			if (sFormerTable.StartsWith(PVTableAlias))
			{
				sFormerTable = PVTableAlias;
			}
			

			// A join whose former table is the PV token is recorded in htPVJoined once per idApp.
			// Later calls for the same application skip this block, and sJoinName stays empty.
			if ( sFormerTable == PVTableToken)
			{
				if (!htPVJoined.Contains(idApp))
				{
					bAddTableJoin = true;
					sJoinName = PVTableAlias;
					sJoinClauseOpen = string.Format("{0} ", sTable.Replace(PVPrefixToken, AppOpenTablePrefix), sTable.Replace(PVPrefixToken, AppClosedTablePrefix));
					// For the closed clauses, the PV source is the union of the open and closed
					// prefixed tables. That way closed cases can still match rows that live in the
					// open table.
					sJoinClauseClosed = string.Format("(SELECT * FROM {0} UNION SELECT * FROM {1})", sTable.Replace(PVPrefixToken, AppOpenTablePrefix), sTable.Replace(PVPrefixToken, AppClosedTablePrefix));
					open_sJoinName = string.Format("{1}", sTable.Replace(PVPrefixToken, AppOpenTablePrefix), sTable.Replace(PVPrefixToken, AppClosedTablePrefix));
					htPVJoined.Add(idApp);
				}
			}
			else
			{
				// Per-application joins are always tracked for both open and closed, regardless of
				// where they end up.
				sJoinName = GetTableJoinAlias(sTable, sFormerTable, sFormerTableKey, EAddToClauses.Both, idApp, out bAddTableJoin);
			}

			// This normalisation happens after the alias lookup, so lookup keys keep the raw name
			// while the generated SQL references the PV alias.
			if (sFormerTable.StartsWith(PVPrefixToken))
			{
				sFormerTable = PVTableAlias;
			}

			if(bAddTableJoin)
			{
				if (sFormerTable == PVTableToken)
				{
					string sJoinClauseOpenBuild = BuildNewJoinClause(sJoinClauseOpen,
					                                                 sEntityKeyTable,
					                                                 sJoinName,
					                                                 sTableKey,
					                                                 eTableKeyType,
					                                                 arrsKeyAttribCols,
					                                                 sFormerTable,
					                                                 sFormerTableKey,
					                                                 bInnerJoin);
					
					string sJoinClauseBuild = BuildNewJoinClause(sJoinClauseClosed,
					                                                 sEntityKeyTable,
					                                                 sJoinName,
					                                                 sTableKey,
					                                                 eTableKeyType,
					                                                 arrsKeyAttribCols,
					                                                 sFormerTable,
					                                                 sFormerTableKey,
					                                                 bInnerJoin);
					
					string sJoinClauseClosedBuild = BuildNewJoinClause(open_sJoinName,
					                                                   sEntityKeyTable,
					                                                   sJoinName,
					                                                   sTableKey,
					                                                   eTableKeyType,
					                                                   arrsKeyAttribCols,
					                                                   sFormerTable,
					                                                   sFormerTableKey,
					                                                   bInnerJoin);

					// Per-application builders are indexed by idApp, so an entry must already
					// exist for that id, or the indexer fails.
					m_htsbOpenAppJoin[idApp].Append(sJoinClauseOpenBuild.Replace(PVTableToken, "WFCASE").Replace(PVPrefixToken,AppOpenTablePrefix));
					m_htsbClosedAppJoin1[idApp].Append(sJoinClauseBuild.Replace(PVTableToken, "WFCASECL").Replace(PVPrefixToken, AppClosedTablePrefix));
					m_htsbClosedCasesAppJoin1[idApp].Append(sJoinClauseBuild.Replace(PVTableToken, "WFCASECL").Replace(PVPrefixToken, AppClosedTablePrefix));
					m_htsbClosedAppJoin2[idApp].Append(sJoinClauseClosedBuild.Replace(PVTableToken, "WFCASECL").Replace(PVPrefixToken, AppClosedTablePrefix));
					m_htsbClosedCasesAppJoin2[idApp].Append(sJoinClauseClosedBuild.Replace(PVTableToken, "WFCASECL").Replace(PVPrefixToken, AppClosedTablePrefix));
					
				}
				else
				{
				
					string sJoinClause = BuildNewJoinClause(sTable,
															sEntityKeyTable,
															sJoinName,
															sTableKey,
															eTableKeyType,
															arrsKeyAttribCols,
															sFormerTable,
															sFormerTableKey,
															bInnerJoin);

					// The same clause goes to the open builder and to all four closed builders.
					// Only the table token and prefix differ.
					m_htsbOpenAppJoin[idApp].Append(sJoinClause.Replace(PVTableToken, "WFCASE").Replace(PVPrefixToken, AppOpenTablePrefix));
					m_htsbClosedAppJoin1[idApp].Append(sJoinClause.Replace(PVTableToken, "WFCASECL").Replace(PVPrefixToken, AppClosedTablePrefix));
					m_htsbClosedCasesAppJoin1[idApp].Append(sJoinClause.Replace(PVTableToken, "WFCASECL").Replace(PVPrefixToken, AppClosedTablePrefix));
					m_htsbClosedAppJoin2[idApp].Append(sJoinClause.Replace(PVTableToken, "WFCASECL").Replace(PVPrefixToken, AppClosedTablePrefix));
					m_htsbClosedCasesAppJoin2[idApp].Append(sJoinClause.Replace(PVTableToken, "WFCASECL").Replace(PVPrefixToken, AppClosedTablePrefix));
				}
			}

			return (sJoinName.Length > 0) ? sJoinName : sTable;
		}

		/// <summary>
		/// Adds a new join clause with the information indicated using the default Entity Key Type (NoEntityKey).
		/// </summary>
		/// <param name="subQuery">Query to join with the others.</param>
		/// <param name="subQueryAlias">Subquery alias to join with the others.</param>
		/// <param name="subQueryKey">Surrogate key of the subquery to join with the others.</param>
		/// <param name="sFormerTable">Former table of the specified one.</param>
		/// <param name="sFormerTableKey">Key of the former table of the specified one.</param>
		/// <param name="bInnerJoin">True to indicate an inner join, false to indicate a left outer join.</param>
		/// <param name="eAddTo">Indicates if the join must be added to only open, to only closed or to both.</param>
		/// <returns>An alias if it was needed and was generated, sTable otherwise.</returns>
		private string AddJoinSubqueryClause(string subQuery, 
											string subQueryAlias,
											string subQueryKey, 
											string sFormerTable,
											string sFormerTableKey, 
											bool bInnerJoin, 
											EAddToClauses eAddTo)
		{
			bool bAddTableJoin = false;
			string sJoinName = GetTableJoinAlias(subQueryAlias, sFormerTable, sFormerTableKey, eAddTo, -1, out bAddTableJoin);
			if(bAddTableJoin)
			{
				string sJoinClause = BuildJoinSubQuery(subQuery,subQueryAlias, subQueryKey, sFormerTable, sFormerTableKey, bInnerJoin);
				if(eAddTo == EAddToClauses.Open || eAddTo == EAddToClauses.Both)
				{
					m_sbOpenFromJoin.Append(sJoinClause.Replace(PVTableToken,"WFCASE").Replace(PVPrefixToken, AppOpenTablePrefix));
				}
				if(eAddTo == EAddToClauses.Closed || eAddTo == EAddToClauses.Both)
				{
					m_sbClosedFromJoin.Append(sJoinClause.Replace(PVTableToken,"WFCASECL").Replace(PVPrefixToken, AppClosedTablePrefix));
					m_sbClosedCasesFromJoin.Append(sJoinClause.Replace(PVTableToken, "WFCASECL").Replace(PVPrefixToken, AppClosedTablePrefix));
				}
			}
			
			return (sJoinName.Length > 0) ? sJoinName : subQueryAlias;		
		}

		/// <summary>
		/// Adds a new join clause with the information indicated using the default Entity Key Type (NoEntityKey).
		/// </summary>
		/// <param name="subQuery">Query to join with the others.</param>
		/// <param name="subQueryAlias">Subquery alias to join with the others.</param>
		/// <param name="subQueryKey">Surrogate key of the subquery to join with the others.</param>
		/// <param name="sFormerTable">Former table of the specified one.</param>
		/// <param name="sFormerTableKey">Key of the former table of the specified one.</param>
		/// <param name="bInnerJoin">True to indicate an inner join, false to indicate a left outer join.</param>
		/// <param name="eAddTo">Indicates if the join must be added to only open, to only closed or to both.</param>
		/// <param name="idApp">Id of the Database-to-Query.</param>
		/// <returns>An alias if it was needed and was generated, sTable otherwise.</returns>
		private string AddJoinSubqueryClause(string subQuery,
											string subQueryAlias,
											string subQueryKey,
											string sFormerTable,
											string sFormerTableKey,
											bool bInnerJoin,
											EAddToClauses eAddTo,
											int idApp)
		{
			bool bAddTableJoin = false;
			string sJoinName = string.Empty;

			if (sFormerTable.StartsWith(PVTableAlias))
			{
				sFormerTable = PVTableAlias;
			}

			if (sFormerTable == PVTableToken)
			{
				bAddTableJoin = false;
				// When the former table is the PV token, the lookup runs only to set bAddTableJoin
				// and record the join. The alias returned is ignored in favour of PVTableAlias.
				GetTableJoinAlias(subQueryAlias, PVTableToken, sFormerTableKey, EAddToClauses.Both, idApp, out bAddTableJoin);
				sJoinName = PVTableAlias;
			}
			else
			{
				sJoinName = GetTableJoinAlias(subQueryAlias, sFormerTable, sFormerTableKey, EAddToClauses.Both, idApp, out bAddTableJoin);
			}
				
			if(bAddTableJoin)
			{
				string sJoinClause = BuildJoinSubQuery(subQuery, subQueryAlias, subQueryKey, sFormerTable, sFormerTableKey, bInnerJoin);
				// Subquery joins are copied into every per-application builder, the same way as
				// table joins.
				m_htsbOpenAppJoin[idApp].Append(sJoinClause.Replace(PVTableToken, "WFCASE").Replace(PVPrefixToken,AppOpenTablePrefix));
				m_htsbClosedAppJoin1[idApp].Append(sJoinClause.Replace(PVTableToken, "WFCASECL").Replace(PVPrefixToken, AppClosedTablePrefix));
				m_htsbClosedCasesAppJoin1[idApp].Append(sJoinClause.Replace(PVTableToken, "WFCASECL").Replace(PVPrefixToken, AppClosedTablePrefix));
				m_htsbClosedAppJoin2[idApp].Append(sJoinClause.Replace(PVTableToken, "WFCASECL").Replace(PVPrefixToken, AppClosedTablePrefix));
				m_htsbClosedCasesAppJoin2[idApp].Append(sJoinClause.Replace(PVTableToken, "WFCASECL").Replace(PVPrefixToken, AppClosedTablePrefix));
			}

			return (sJoinName.Length > 0) ? sJoinName : subQueryAlias;		
		}

		/// <summary>
		/// Builds the subquery to join with the others.
		/// </summary>
		/// <param name="subQuery">Query to join with the others.</param>
		/// <param name="subQueryAlias">Subquery alias to join with the others.</param>
		/// <param name="subQueryKey">Surrogate key of the subquery to join with the others.</param>
		/// <param name="sFormerTable">Former table of the specified one.</param>
		/// <param name="sFormerTableKey">Key of the former table of the specified one.</param>
		/// <param name="bInnerJoin">True to indicate an inner join, false to indicate a left outer join.</param>
		/// <returns></returns>
		private static string BuildJoinSubQuery(string subQuery, 
											   string subQueryAlias, 
											   string subQueryKey,
											   string sFormerTable,
											   string sFormerTableKey,
											   bool bInnerJoin)
		{
			// The subquery text is placed verbatim inside parentheses. Its key column must be
			// named subQueryKey so that the ON condition resolves.
			return ((bInnerJoin) ? " INNER JOIN " : " LEFT OUTER JOIN ") + 
				" (" + subQuery + ") " + subQueryAlias + 
				" ON " + sFormerTable + "." + sFormerTableKey + " = " + subQueryAlias + "." + subQueryKey + " ";
		}

		/// <summary>
		/// Builds a new join clause
		/// </summary>
		/// <param name="oEntity">Entity that represents the table to include in the join clause.</param>
		/// <param name="sAlias">Alias of the table to include in the join clause.</param>
		/// <returns></returns>
		protected virtual string BuildNewJoinEntityKeyClause(CEntity oEntity, ref string sAlias)
		{
			string sTable = oEntity.Source;
			string sOrigAlias = (sAlias.Length > 0) ? sAlias : sTable;
			string sRealAlias = sOrigAlias;
			// The alias is cut so that the "_EK" suffix still fits the database's identifier
			// limit. For example, with a limit of 30, an alias is cut to 27 characters, and 27 + 3
			// = 30.
			int iMaxIdLength = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Runtime, Prirenor.DA.CConfiguration.DefaultConfiguration).DatabaseProperties.MaxDbIdLength;
			if( sOrigAlias.Length > iMaxIdLength - 3)
			{
				sRealAlias = sOrigAlias.Substring(0,iMaxIdLength - 3);
			}
			sRealAlias += "_EK";

			string[] arrsEquals = new string[oEntity.KeyAttributeColumns.Length];
			int iEquals = 0;
			foreach (string sKeyAttribCol in oEntity.KeyAttributeColumns)
			{
				// The entity-key table is matched to the data table on every key attribute column,
				// joined with AND.
				arrsEquals[iEquals++] = sRealAlias + "." + sKeyAttribCol + " = " + sOrigAlias + "." + sKeyAttribCol;
			}

			// The caller's alias is replaced with the "_EK" alias, so later column references
			// target the entity-key table.
			sAlias = sRealAlias;
			return "INNER JOIN " + oEntity.EntityKeySource + " " + sRealAlias + " ON " +
				String.Join(" AND ", arrsEquals) + " ";
		}

		/// <summary>
		/// Builds a new join clause
		/// </summary>
		/// <param name="sTable">Name of the table to include in the join clause.</param>
		/// <param name="sEntityKeyTable"></param>
		/// <param name="sAlias">Alias of the table to include in the join clause.</param>
		/// <param name="eTableKeyType"></param>
		/// <param name="arrsKeyAttribCols"></param>
		/// <param name="sTableSurrogateKey">Surrogate key of the table to include in the join clause.</param>
		/// <param name="sFormerTable">Table that is before (to the left) of the table to include in the join clause.</param>
		/// <param name="sFormerTableKey">Key of the table that is before (to the left) of the table to include in the join clause.</param>
		/// <param name="bInnerJoin">True to indicate an inner join, false to indicate a left outer join.</param>
		/// <returns></returns>
		protected virtual string BuildNewJoinClause(string sTable,
											       string sEntityKeyTable,
											       string sAlias,
												   string sTableSurrogateKey,
											       EntityKeyType eTableKeyType,
											       string[] arrsKeyAttribCols,
		                                           string sFormerTable, 
												   string sFormerTableKey, 
												   bool bInnerJoin)
		{
            // Associated users are reached through the stakeholder table. The former table's id
            // column joins idStakeHolder, and WFUSER then joins the stakeholder on the surrogate
            // key. Both are outer joins, so a missing stakeholder does not drop rows.
            if (sTable == "WFUSER" && sFormerTableKey == "associatedUser")
            {
                return string.Format(@"LEFT OUTER JOIN {0} on {1}.id{1} = {0}.idStakeHolder LEFT OUTER JOIN {2} {3} ON {3}.{4} = {0}.{4} ",
                                      ServiceLocator.GlobalLazyComponentForLegacyCode<IStakeHoldeManager>.Service.GetStakeHolderTableName(),
                                      sFormerTable,
                                      sTable,
                                      sAlias,
                                      sTableSurrogateKey);
            }
            // Any key type other than NoEntityKey produces a simple single-column join.
            if ( eTableKeyType != EntityKeyType.NoEntityKey )
			{
				// In this path, a former table named WFUSER is referenced through
				// m_sWFUSERCloseAlias instead of its own name.
				if (sFormerTable == "WFUSER")
					sFormerTable = m_sWFUSERCloseAlias;
				return ((bInnerJoin) ? "INNER" : "LEFT OUTER") + " JOIN " + sTable + " " + sAlias + " ON " +
					sFormerTable + "." + sFormerTableKey + " = " +
					((sAlias.Length > 0) ? sAlias : sTable) + "." + sTableSurrogateKey + " ";
			}

			//Joining for EK
			string sOrigAlias = (sAlias.Length > 0) ? sAlias : sTable;
			string sRealAlias = sOrigAlias;
			// This truncation matches BuildNewJoinEntityKeyClause, but the identifier limit is
			// read from CDAUtil rather than from the runtime ODS provider.
			int iMaxIdLength = Prirenor.DA.CDAUtil.DatabaseProperties.MaxDbIdLength;
			if( sOrigAlias.Length > iMaxIdLength - 3)
			{
				sRealAlias = sOrigAlias.Substring(0,iMaxIdLength - 3);
			}
			sRealAlias += "_EK";
			
			// arrsKeyAttribCols must not be null on this path, or .Length throws.
			string[] arrsEquals = new string[arrsKeyAttribCols.Length];
			int iEquals = 0;
			foreach (string sKeyAttribCol in arrsKeyAttribCols)
			{
				arrsEquals[iEquals++] = sRealAlias + "." + sKeyAttribCol + " = " + sOrigAlias + "." + sKeyAttribCol;
			}

			// Two joins are emitted. First the entity-key table is joined on the surrogate key, as
			// inner or outer per bInnerJoin. Then the data table is always left outer joined on
			// the key attributes, so rows missing data are kept.
			return
                ((bInnerJoin) ? "INNER" : "LEFT OUTER") + " JOIN " + sEntityKeyTable + " " + sRealAlias + " ON " +
                    sFormerTable + "." + sFormerTableKey + " = " + sRealAlias + "." + sTableSurrogateKey + " " +
                    "LEFT OUTER JOIN " + sTable + " " + sOrigAlias + " ON " + String.Join(" AND ", arrsEquals) + " ";
		}

		/// <summary>
		/// Gets the clause to search for case info.
		/// </summary>
		/// <param name="bCasesForCurrentUser">If true, it will have a filter for open cases. Otherwise it will return all the cases.</param>
		/// <returns>A clause to search for case info.</returns>
		protected virtual string GetCurrentCasesClause(bool bCasesForCurrentUser)
		{
			// Only rows with a case number are included. When restricted to the current user's
			// cases, only the Initiated, Running and Suspended states are kept. The clause ends in " AND
			// ", so the caller must append a closing condition.
			return "WFCASE.hasCaseNumber = 1 AND " + 
				   (bCasesForCurrentUser?
						String.Format("WFCASE.idCaseState IN ({0},{1},{2}) AND ", (int) EProcessState.Initiated, (int) EProcessState.Running, (int) EProcessState.Suspended)
					:"");
		}

		/// <summary>
		/// Gets the clause to filter by organization.
		/// </summary>
		/// <param name="idOrganizations">List of organizations that must be taken.</param>
		/// <returns>A clause to filter cases or tasks by organization.</returns>
		protected virtual string GetOrganizationsClause(System.Collections.ArrayList idOrganizations)
		{
			// An empty list adds no organisation filter at all, rather than an empty IN list.
			if (idOrganizations.Count == 0)
			{
				return string.Empty;
			}

			// "{0}" stays in the text so the caller can format in the table alias. Values go
			// through Convert.ToInt64, so they are written as numbers. For example, [3, 7] gives
			// "{0}.idOrg in (3,7) AND ".
			System.Text.StringBuilder sb = new System.Text.StringBuilder("{0}.idOrg in (");

			for (int i = 0; i < idOrganizations.Count; i++)
			{
				sb.Append(Convert.ToInt64(idOrganizations[i]));
				sb.Append(",");
			}

			// Removes the trailing comma left by the loop.
			sb.Remove(sb.Length - 1, 1);
			sb.Append(") AND ");

			return sb.ToString();
		}

		/// <summary>
		/// Gets the clause to exclude activities non-task/event.
		/// </summary>
		/// <param name="isCasesQuery">if query is for cases.</param>
		/// <returns>A clause to search for activities of type task/event.</returns>
		protected virtual string GetManualTaskClause(bool bTasksForCurrentUser, bool bGetEventsAsTasks, bool isCasesQuery)
		{
			string sWorkItemsClause = "";

			string strWiParens = "";

			if (bTasksForCurrentUser)
			{
				// For the current user, only the task types returned for display are kept, plus
				// rows with no task. Work items must also be Pending or Scheduled.
				string sTaskTypes = String.Join(",", PrireNor.WFES.Util.TaskUtility.GetListTaskTypeToShow(bGetEventsAsTasks).Cast<int>());
				sWorkItemsClause = String.Format("(TASK.idTaskType IN ({0}) OR TASK.idTaskType IS NULL) AND VWBA_WFE_WORKITEM.idWorkItemState IN ({1},{2}) AND ",
					sTaskTypes, (int) ETaskState.Pending, (int) ETaskState.Scheduled);
			}
			else
			{
				string strWfTypes = "";
				// A missing setting is not "1", so asynchronous work items are shown by default.
				if (ConfigurationManager.AppSettings["HideAsynchWorkitems"] != "1")
				{
					strWfTypes = (int)ETaskType.ATTTask + "," + (int)ETaskType.Decision + "," +
									 (int)ETaskType.EscalationTask + "," + (int)ETaskType.UserInteraction + "," +
									 (int)ETaskType.InterNode + "," + (int)ETaskType.Event + "<TypeEvent>," +
									 (int)ETaskType.Notification + "," + (int)ETaskType.PDConnectorTask + "," +
									 (int)ETaskType.RetractTask + "," + (int)ETaskType.ScriptTask + "," +
									 (int)ETaskType.Automatic + "," + (int)ETaskType.SubProcess;

					strWfTypes += isCasesQuery ? "," + (int)ETaskType.SubProcess : "";

					// Manual tasks are included only when they are asynchronous.
					sWorkItemsClause = String.Format("(TASK.idTaskType IN ({0}) OR (TASK.idTaskType = {1} AND TASK.tskIsAsynchTask = 1) OR  TASK.idTaskType IS NULL) AND ",
						strWfTypes, (int)ETaskType.ManualTask);
				}
				else
				{
					// With HideAsynchWorkitems set to "1", script tasks and asynchronous manual
					// tasks are left out of the list.
					strWfTypes = (int)ETaskType.ATTTask + "," + (int)ETaskType.Decision + "," +
									 (int)ETaskType.EscalationTask + "," + (int)ETaskType.UserInteraction + "," +
									 (int)ETaskType.InterNode + "," + (int)ETaskType.Event + "<TypeEvent>," +
									 (int)ETaskType.Notification + "," + (int)ETaskType.PDConnectorTask + "," +
									 (int)ETaskType.RetractTask + "," +
									 (int)ETaskType.Automatic + "," + (int)ETaskType.SubProcess;

					strWfTypes += isCasesQuery ? "," + (int)ETaskType.SubProcess : "";

					sWorkItemsClause = String.Format("(TASK.idTaskType IN ({0})  OR TASK.idTaskType IS NULL) AND ",
						strWfTypes);
				}

			}

			// Multi-instance tasks are kept only if they are user tasks or child instances with a
			// positive parent id. Tasks that are not multi-instance always pass. This condition is
			// appended in every branch.
			strWiParens = String.Format("((TASK.idMultiinstanceProperty IS NULL) OR (TASK.IDTASKTYPE = {0}) OR ((VWBA_WFE_WORKITEM.wiParentMIId IS NOT NULL) AND (VWBA_WFE_WORKITEM.wiParentMIId > 0))) AND ", (int)ETaskType.UserInteraction);
			sWorkItemsClause = sWorkItemsClause + strWiParens;

			return sWorkItemsClause;
		}
		#endregion Protected

	}
}
