/*
 * Builds the SELECT, FROM/JOIN, WHERE, GROUP BY and ORDER BY text for the work item search, both
 * as shared builders and as per-application copies. SetAppClauseLists copies the shared templates
 * into dictionaries keyed by application id, with -100 standing for the search process.
 * BuildSelectGroupOrderClauses then turns the sorted column lists into clause text, in the shared
 * builders for a single application or in each application's builders otherwise. The AddAppClause
 * variants join select, join, where and group text into a caller's StringBuilder, shortening long
 * column aliases to A__n. They return that mapping, which ReplaceOrderByColumnAliases and the
 * DataTable overload use to turn ORDER BY text and result column names back into the original
 * aliases.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using System.Data.Common;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Prirenor.DA;
using System.Linq;

namespace PrireNor.WFES.Query.DA
{
    /// <summary>
    /// Clases used to search works in Prirenor.
    /// </summary>
    internal partial class CWorkItemQueryDA : IDisposable
    {
        /// <summary>
        /// Recreates every per-application dictionary on each call, so text built for an earlier
        /// call is discarded. Each application gets a copy of the shared lists and templates as
        /// they stand at this moment: later edits to the shared builders don't reach the copies,
        /// and edits to a copy don't leak back.
        /// </summary>
        protected virtual void SetAppClauseLists(CQueryParam idApps)
        {
            m_htslOpenAppSelect = new Hashtable();
            m_htslTaskSelect = new Hashtable();
            m_htslClosedAppSelect = new Hashtable();
            m_htsbOpenAppSelect = new Hashtable();
            m_htsbClosedAppSelect = new Hashtable();

            m_htsbOpenAppJoin = new Dictionary<int, StringBuilder>();
            m_htsbClosedAppJoin1 = new Dictionary<int, StringBuilder>();
            m_htsbClosedAppJoin2 = new Dictionary<int, StringBuilder>();

            m_htsbClosedCasesAppJoin1 = new Dictionary<int, StringBuilder>();
            m_htsbClosedCasesAppJoin2 = new Dictionary<int, StringBuilder>();
            
            m_htsbOpenAppWhere = new Hashtable();
            m_htsbClosedAppWhere = new Hashtable();
            m_htsbClosedCasesAppWhere = new Hashtable();

            m_htsbOpenAppGroup = new Hashtable();
            m_htsbClosedAppGroup = new Hashtable();

           
            // Application ids come from the idApplication column of m_dtAppInfo, in row order.
            List<int> listApps = m_dtAppInfo.Rows.Cast<DataRow>().Select(row => Convert.ToInt32(row["idApplication"])).ToList();

            // Adds the search process application to the list
            if (listApps.Count > 1)
            {
                // -100 is the key for the search process and is added only when there are at least
                // two real applications. For example, rows 3 and 7 give {3, 7, -100}, while a
                // single row 3 gives {3}. The AddAppClause overloads match -100 against a null
                // application id instead of substituting the id.
                listApps.Add(-100);
            }

            IEnumerable<int> selectedApps;

            // Add selected applications to the list
            if (idApps == null || idApps.Count == 0)
            {
                selectedApps = listApps;
            }
            else
            {
                // Intersect keeps the order of listApps, drops duplicates and drops requested ids
                // that m_dtAppInfo doesn't contain. Cast<int> needs the parameter values to be
                // boxed ints and throws on any other type.
                selectedApps = listApps.Intersect(idApps.Values.Cast<int>());
            }

            foreach (int iIdApplication in selectedApps)
            {
                // SortedList.Clone gives each application its own list of column strings, so
                // BuildSelectGroupOrderClauses can filter or rebuild one application's clauses
                // without touching the others.
                m_htslOpenAppSelect.Add(iIdApplication, m_slOpenSelect.Clone());
                m_htslClosedAppSelect.Add(iIdApplication, m_slClosedSelect.Clone());
                m_htslTaskSelect.Add(iIdApplication, m_slTaskSelect.Clone());
                m_htsbOpenAppJoin.Add(iIdApplication, new StringBuilder(m_sbOpenFromJoin.ToString()));
                // The closed join builders for the two slots start as identical copies of the same
                // template but are separate objects, so each can be edited independently.
                m_htsbClosedAppJoin1.Add(iIdApplication, new StringBuilder(m_sbClosedFromJoin.ToString()));
                m_htsbClosedCasesAppJoin1.Add(iIdApplication, new StringBuilder(m_sbClosedCasesFromJoin.ToString()));
                m_htsbClosedAppJoin2.Add(iIdApplication, new StringBuilder(m_sbClosedFromJoin.ToString()));
                m_htsbClosedCasesAppJoin2.Add(iIdApplication, new StringBuilder(m_sbClosedCasesFromJoin.ToString()));
                m_htsbOpenAppWhere.Add(iIdApplication, new StringBuilder(m_sbOpenWhere.ToString()));
                m_htsbClosedAppWhere.Add(iIdApplication, new StringBuilder(m_sbClosedWhere.ToString()));
                m_htsbClosedCasesAppWhere.Add(iIdApplication, new StringBuilder(m_sbClosedCasesWhere.ToString()));
                // Select and group builders start empty; BuildSelectGroupOrderClauses fills them
                // from the cloned column lists.
                m_htsbOpenAppSelect.Add(iIdApplication, new StringBuilder());
                m_htsbClosedAppSelect.Add(iIdApplication, new StringBuilder());
                m_htsbOpenAppGroup.Add(iIdApplication, new StringBuilder());
                m_htsbClosedAppGroup.Add(iIdApplication, new StringBuilder());
            }
        }
        /// <summary>
        /// Add a from-join clause to a SQL string.
        /// </summary>
        /// <param name="sbSQL">StringBuilder of the query SQL.</param>
        /// <param name="bOpenCases">Boolean value, indicates if is an open case search.</param>
        /// <returns>NameValueCollection with the aliases added in the SQL query.</returns>
        protected virtual NameValueCollection AddAppClause(StringBuilder sbSQL, bool bOpenCases)
        {
            // Receives the A__n to original-alias mapping produced while the select text is
            // rewritten; the caller needs it to fix the ORDER BY text and the result column names.
            NameValueCollection nvcNames = new NameValueCollection();
            sbSQL.Append(bOpenCases
                ? ReplaceSelectColumnAliases(m_sbOpenSelect, nvcNames)
                : ReplaceSelectColumnAliases(m_sbClosedSelect, nvcNames));

            // The join builder is appended exactly as it stands, so any joins added to
            // m_sbOpenFromJoin before this call are included.
            sbSQL.Append(bOpenCases ? m_sbOpenFromJoin : m_sbClosedFromJoin);
            StringBuilder sbWhere = bOpenCases ? m_sbOpenWhere : m_sbClosedWhere;

            // Non-empty where text without the "WHERE " prefix gets the prefix, and then 4
            // characters starting 5 from the end are removed. For example, "A = 1 AND " becomes
            // "WHERE A = 1 AND " (16 characters), and removing indexes 11 to 14 leaves "WHERE A =
            // 1 ". Insert changes the shared builder itself, so later calls see the prefix and
            // append the text unchanged.
            sbSQL.Append((sbWhere.Length > 0 && sbWhere.ToString().Substring(0, 6) != "WHERE ")
                             ? sbWhere.Insert(0, "WHERE ").Remove(sbWhere.Length - 5, 4)
                             : sbWhere);

            // GROUP BY text goes last; ORDER BY is not added here but kept separately in
            // m_sbOrder.
            sbSQL.Append(bOpenCases ? m_sbOpenGroup : m_sbClosedGroup);

            return nvcNames;
        }
        /// <summary>
        /// Add a from-join clause to a SQL string.
        /// </summary>
        /// <param name="sbSQL">StringBuilder of the query SQL.</param>
        /// <returns>NameValueCollection with the aliases added in the SQL query.</returns>
        protected virtual NameValueCollection AddAppClauseClosedCases(StringBuilder sbSQL)
        {
            // Same assembly as the shared AddAppClause, but it pairs the closed select and group
            // text with the closed-cases join and where templates.
            NameValueCollection nvcNames = new NameValueCollection();
            sbSQL.Append(ReplaceSelectColumnAliases(m_sbClosedSelect, nvcNames));

            // The closed-cases join template is appended as it stands.
            sbSQL.Append(m_sbClosedCasesFromJoin);
            StringBuilder sbWhere = m_sbClosedCasesWhere;

            // Same one-time prefix and trailing-AND trim as the shared where, applied in place to
            // m_sbClosedCasesWhere.
            sbSQL.Append((sbWhere.Length > 0 && sbWhere.ToString().Substring(0, 6) != "WHERE ")
                             ? sbWhere.Insert(0, "WHERE ").Remove(sbWhere.Length - 5, 4)
                             : sbWhere);

            sbSQL.Append(m_sbClosedGroup);

            return nvcNames;
        }
        /// <summary>
        /// Add a from-join clause to a SQL string.
        /// </summary>
        /// <param name="sbSQL">StringBuilder of the query SQL.</param>
        /// <param name="idApp">Int value, id appliaction needed.</param>
        /// <param name="bOpenCases">Boolean value, indicates if is an open case search.</param>
        /// <returns>NameValueCollection with the aliases added in the SQL query.</returns>
        protected virtual NameValueCollection AddAppClause(StringBuilder sbSQL, int idApp, bool bOpenCases)
        {
            // Per-application version. idApp must be a key added by SetAppClauseLists: the
            // Hashtable lookups return null for an unknown id, and the Dictionary lookup throws
            // KeyNotFoundException.
            NameValueCollection nvcNames = new NameValueCollection();
            // This select text is filled by the multi-application branch of
            // BuildSelectGroupOrderClauses; until then it is empty.
            StringBuilder sbAdd = (bOpenCases ? m_htsbOpenAppSelect[idApp] : m_htsbClosedAppSelect[idApp]) as StringBuilder;
            sbSQL.Append(ReplaceSelectColumnAliases(sbAdd, nvcNames));
           

            // Set JOIN entities clause according search case
            sbAdd = bOpenCases ? m_htsbOpenAppJoin[idApp] : m_htsbClosedAppJoin1[idApp];
            // Open searches use the open join copy; closed searches use the first closed join
            // copy.
            sbSQL.Append(sbAdd);

            sbAdd = (bOpenCases ? m_htsbOpenAppWhere[idApp] : m_htsbClosedAppWhere[idApp]) as StringBuilder;


            
            // An empty where adds nothing, so the query then has no WHERE clause.
            if (sbAdd.Length > 0)
            {
                // For a real application, the generic application condition is narrowed to this
                // id.
                if (idApp != -100)
                {
                    // Change the token with the application id
                    if (m_sOriginalApplicationClause.Length > 0)
                    {
                        // Swaps the original application clause for the fixed clause with
                        // ApplicationFixToken replaced by the id; for id 7 the token becomes "7".
                        // The replacement edits this application's own builder, so a second call
                        // finds nothing left to replace.
                        sbAdd.Replace(m_sOriginalApplicationClause, m_sFixedApplicationClause.Replace(ApplicationFixToken, idApp.ToString()));
                    }
                    sbSQL.Append((sbAdd.ToString().Substring(0, 6) != "WHERE ") ? sbAdd.Insert(0, "WHERE ").Remove(sbAdd.Length - 5, 4) : sbAdd);
                }
                else
                {                
                    // SearchProcess case
                    if (m_sOriginalApplicationClause.Length > 0)
                    {
                        // The search process matches rows with no application; the replacement
                        // ends in " AND " so the trailing-AND trim on the next line still removes
                        // the connector correctly.
                        sbAdd.Replace(m_sOriginalApplicationClause, " APPLICATION.idApplication IS NULL AND ");
                    }
                    sbSQL.Append((sbAdd.ToString().Substring(0, 6) != "WHERE ") ? sbAdd.Insert(0, "WHERE ").Remove(sbAdd.Length - 5, 4) : sbAdd);
                }

            }

            // This group text is also filled by BuildSelectGroupOrderClauses and stays empty for
            // an application that it never processed.
            sbAdd = (bOpenCases ? m_htsbOpenAppGroup[idApp] : m_htsbClosedAppGroup[idApp]) as StringBuilder;
            sbSQL.Append(sbAdd);
           
            return nvcNames;
        }
        /// <summary>
        /// Add a from-join clause to a SQL string.
        /// </summary>
        /// <param name="sbSQL">StringBuilder of the query SQL.</param>
        /// <param name="idApp">Int value, id appliaction needed.</param>
        /// <returns>NameValueCollection with the aliases added in the SQL query.</returns>
        protected virtual NameValueCollection AddAppClauseClosedCases(StringBuilder sbSQL, int idApp)
        {
            // Closed-cases version for one application: closed select and group text, the second
            // closed-cases join copy and the closed-cases where copy.
            NameValueCollection nvcNames = new NameValueCollection();
            StringBuilder sbAdd = m_htsbClosedAppSelect[idApp] as StringBuilder;
            sbSQL.Append(ReplaceSelectColumnAliases(sbAdd, nvcNames));

            // Set JOIN entities clause according search case
            sbAdd = m_htsbClosedCasesAppJoin2[idApp];
            // The join is appended before the where so that the WHERE clause follows the FROM/JOIN
            // text.
            sbSQL.Append(sbAdd);

            sbAdd = m_htsbClosedCasesAppWhere[idApp] as StringBuilder;

            // Same application-id substitution, search-process null test and one-time WHERE
            // prefixing as in AddAppClause, but on the closed-cases where copy.
            if (sbAdd.Length > 0)
            {
                if (idApp != -100)
                {
                    // Change the token with the application id
                    if (m_sOriginalApplicationClause.Length > 0)
                    {
                        // For id 12, ApplicationFixToken becomes "12" inside the fixed clause
                        // before that clause replaces the original one.
                        sbAdd.Replace(m_sOriginalApplicationClause, m_sFixedApplicationClause.Replace(ApplicationFixToken, idApp.ToString()));
                    }
                    sbSQL.Append((sbAdd.ToString().Substring(0, 6) != "WHERE ") ? sbAdd.Insert(0, "WHERE ").Remove(sbAdd.Length - 5, 4) : sbAdd);
                }
                else
                {
                    // SearchProcess case
                    if (m_sOriginalApplicationClause.Length > 0)
                    {
                        // The null application id test marks search process rows, matching the
                        // -100 key.
                        sbAdd.Replace(m_sOriginalApplicationClause, " APPLICATION.idApplication IS NULL AND ");
                    }
                    sbSQL.Append((sbAdd.ToString().Substring(0, 6) != "WHERE ") ? sbAdd.Insert(0, "WHERE ").Remove(sbAdd.Length - 5, 4) : sbAdd);
                }
            }

            sbAdd = m_htsbClosedAppGroup[idApp] as StringBuilder;
            sbSQL.Append(sbAdd);

            return nvcNames;
        }
       
        /// <summary>
        /// Replace the alias of a columns into a Order By clause.
        /// </summary>
        /// <param name="sbOrderBy">StringBuilder with the Order By clause.</param>
        /// <param name="nvcNames">NamesValuesCollection with the column names and the column aliases.</param>
        /// <returns>Returns a new StringBuilder with the Order By clause replaced.</returns>
        protected StringBuilder ReplaceOrderByColumnAliases(StringBuilder sbOrderBy, NameValueCollection nvcNames)
        {
            // Rewrites only when there is a mapping and non-empty order text. Otherwise it inserts
            // a space into the given builder itself and returns that same object.
            if (nvcNames != null && nvcNames.Keys.Count > 0 && sbOrderBy.Length != 0)
            {
                StringBuilder sbNew = new StringBuilder();
                sbNew.Append(" ORDER BY ");

                bool bIsFirst = false;
                // Splits on commas into separate sort items; the first item still carries the
                // "ORDER BY" header, which is stripped below.
                string[] aOrderByColumns = sbOrderBy.ToString().Split(',');

                foreach (string strOrderByCol in aOrderByColumns)
                {
                    string sOrderByCol = strOrderByCol.Trim();
                    // The DESC marker is noted and removed so that the bare column text can match
                    // an original alias stored in the mapping.
                    bool bIsDesc = (sOrderByCol.IndexOf(" DESC") != -1);
                    sOrderByCol = sOrderByCol.Replace(" DESC", "");
                    if (bIsFirst)
                    {
                        sbNew.Append(", ");
                    }
                    else
                    {
                        // bIsFirst becomes true once the first item is handled; only that item has
                        // the header text removed.
                        sOrderByCol = sOrderByCol.Replace("ORDER BY", "").Trim();
                        bIsFirst = true;
                    }
                    // Reverse lookup: the values hold the original long aliases and the keys hold
                    // the A__n names. With A__0 mapped to "[Very Long Alias]", "ORDER BY [Very
                    // Long Alias] DESC, idCase" becomes " ORDER BY A__0 DESC, idCase ".
                    for (int i = 0; i < nvcNames.Keys.Count; i++)
                    {
                        if (nvcNames[nvcNames.Keys[i]] == sOrderByCol)
                        {
                            sOrderByCol = nvcNames.Keys[i];
                            break;
                        }
                    }
                    // Columns with no matching alias are written unchanged.
                    sbNew.Append(sOrderByCol);
                    if (bIsDesc)
                    {
                        sbNew.Append(" DESC");
                    }
                }
                sbNew.Append(" ");
                return sbNew;
            }
            // Fallback for a missing mapping or empty order text: the input builder itself is
            // changed and returned.
            sbOrderBy = sbOrderBy.Insert(0, " ");
            return sbOrderBy;
        }

        /// <summary>
        /// Replace the alias of a columns into a Select clause.
        /// </summary>
        /// <param name="sbSelect">StringBuilder with the Select clause.</param>
        /// <param name="nvcNames">NamesValuesCollection with the column names and the column aliases.</param>
        /// <returns>Returns a new StringBuilder with the Select clause replaced.</returns>
        protected StringBuilder ReplaceSelectColumnAliases(StringBuilder sbSelect, NameValueCollection nvcNames)
        {
            // Splits the select on commas and rebuilds it, giving a short name to every alias
            // longer than the database's identifier limit.
            StringBuilder sbNew = new StringBuilder();
            // The mapping is cleared first so it describes only this select and the A__n numbers
            // restart at 0.
            nvcNames.Clear();
            bool bIsFirst = false;
            int iColumnNumber = 0;
            // The limit comes from CDAUtil.DatabaseProperties; aliases of exactly this length are
            // kept.
            int iDbIdLength = CDAUtil.DatabaseProperties.MaxDbIdLength;
            const string asClause = " AS ";
            foreach (string strSelectCol in sbSelect.ToString().Split(','))
            {
                if (bIsFirst)
                {
                    sbNew.Append(", ");
                }
                else
                {
                    bIsFirst = true;
                }
                string sSelectCol = strSelectCol.Trim();
                int iPos = sSelectCol.IndexOf(asClause);
                if (iPos != -1)
                {
                    string sAlias = sSelectCol.Substring(iPos + asClause.Length);
                    // Only the text after the first " AS " counts as the alias, including any
                    // quoting brackets, so the stored original keeps its quotes.
                    if (sAlias.Length > iDbIdLength)
                    {
                        string sColName = sSelectCol.Substring(0, iPos);
                        // Numbering follows the order of the columns. With a limit of 30, "T.Col
                        // AS [a forty character alias...]" becomes "T.Col AS A__0", and A__0 is
                        // mapped to the bracketed alias.
                        string sNewAlias = "A__" + iColumnNumber;
                        sbNew.Append(sColName);
                        sbNew.Append(asClause);
                        sbNew.Append(sNewAlias);
                        nvcNames.Add(sNewAlias, sAlias);
                        iColumnNumber++;
                    }
                    else
                    {
                        sbNew.Append(sSelectCol);
                    }
                }
                else
                {
                    sbNew.Append(sSelectCol);
                }
            }
            // The trailing space keeps the following join text from running into the last column.
            sbNew.Append(" ");
            return sbNew;
        }

        /// <summary>
        /// Replace the alias of a columns inside a Datatable.
        /// </summary>
        /// <param name="dtTable">DataTable with the values returned from a search.</param>
        /// <param name="nvcNames">NamesValuesCollection with the column names and the column aliases of the DataTable.</param>
        protected void ReplaceSelectColumnAliases(DataTable dtTable, NameValueCollection nvcNames)
        {
            // Renames result columns from A__n back to their original aliases, so callers see the
            // names the query asked for. A null mapping leaves the table unchanged.
            if (nvcNames != null)
            {
                // FirstOrDefault gives the first quote character, or '\0' when the configured
                // string is empty, in which case no alias is unquoted.
                var openEnclosedChar = CDAUtil.DatabaseProperties.QuotedNameOpenChar.FirstOrDefault();
                var closeEnclosedChar = CDAUtil.DatabaseProperties.QuotedNameCloseChar.FirstOrDefault();

                foreach (string sNewName in nvcNames.Keys)
                {
                    string sOriginalName = nvcNames[sNewName];
                    // The stored alias still carries its quote characters from the select text; a
                    // DataTable column name is wanted without them, so "[Full Name]" becomes "Full
                    // Name".
                    if (sOriginalName[0] == openEnclosedChar && sOriginalName[sOriginalName.Length - 1] == closeEnclosedChar)
                    {
                        sOriginalName = sOriginalName.Substring(1, sOriginalName.Length - 2);
                    }
                    dtTable.Columns[sNewName].ColumnName = sOriginalName;
                }
            }
        }

        /// <summary>
        /// Build the query parts.
        /// </summary>
        /// <param name="bAllAppsSearch">Determines whether the search belongs to one or more processes.</param>
        /// <param name="bTaskSelect">Determines whether the search is on the tasks table.</param>
        /// <param name="idApps">CQueryParam HashTable with the list of ids of all applications where the query is going to be executed.</param>
        /// <param name="provider">IDataProvider object provider.</param>
        /// <param name="isAllValues">Determines if the searching returns all values or just the activeRows</param>
        protected virtual void BuildSelectGroupOrderClauses(bool bAllAppsSearch, bool bTaskSelect, CQueryParam idApps, IDataProvider provider, bool isAllValues = false)
        {
            // Makes sure the sort always ends with idCase unless some value already starts with
            // "idcase", ignoring case (so "idCase DESC" counts).
            if (string.IsNullOrEmpty(m_slOrder.Values.Cast<string>().FirstOrDefault(s => s.StartsWith("idcase", StringComparison.OrdinalIgnoreCase))))
            {
                // The new key is one more than the largest existing key, which must be a boxed
                // short: keys {1, 4} give 5, and an empty list gives 0 + 1 = 1.
                var key = m_slOrder.Keys.Cast<short>().OrderByDescending(s => s).FirstOrDefault();
                m_slOrder.Add(++key, "idCase");                
            }
            // Search in a single application, also returns open cases generated by workitem search
            if (IsSingleSearchApp(bAllAppsSearch, idApps))
            {
                // Three parallel arrays: at each index the column list, the target builder and the
                // clause type belong together. The group slots reuse the select lists, which
                // GetClauseValueToAdd filters down to groupable expressions. For task searches the
                // task list feeds both the open select and the open group.
                SortedList[] slAdd = bTaskSelect ? new[] { m_slTaskSelect, m_slClosedSelect, m_slTaskSelect, m_slClosedSelect, m_slOrder }
                                               : new[] { m_slOpenSelect, m_slClosedSelect, m_slOpenSelect, m_slClosedSelect, m_slOrder };
                StringBuilder[] sbAdd = new[] { m_sbOpenSelect, m_sbClosedSelect, m_sbOpenGroup, m_sbClosedGroup, m_sbOrder };
                EClauseType[] eType = new[] { EClauseType.Select, EClauseType.Select, EClauseType.Group, EClauseType.Group, EClauseType.Order };

                for (var i = 0; i < slAdd.Length; i++)
                {
                    var sClauses = new string[slAdd[i].Count];
                    var iClauses = 0;
                    if (slAdd[i].Count > 0)
                    {
                        // Together with the closed-group comparison below, the group flag is true
                        // only for the two group builders, compared by reference.
                        bool isGroupClause = sbAdd[i] == m_sbOpenGroup;
                        foreach (string sValue in slAdd[i].Values)
                        {
                            string sClauseValue = GetClauseValueToAdd(sValue, isGroupClause || sbAdd[i] == m_sbClosedGroup);
                            if (sClauseValue.Length > 0)
                            {
                                // The group filter can return an empty string, so the array is
                                // sized for every value and only the first iClauses entries are
                                // joined.
                                sClauses[iClauses++] = sClauseValue;
                            }
                        }
                        // The builder is cleared and refilled in place, so other references to the
                        // same object see the new text. Builders whose list is empty are left
                        // untouched.
                        sbAdd[i].Remove(0, sbAdd[i].Length);
                        sbAdd[i].Append(GetClauseHeader(eType[i]));

                        // A literal "{TOP} " placeholder follows "SELECT DISTINCT " only for
                        // non-task selects, when isAllValues is false and isLatestSQLServer holds.
                        if (!isAllValues &&
                            !bTaskSelect &&
                            eType[i].Equals(EClauseType.Select) &&
                            this.isLatestSQLServer(provider))
                        {
                            sbAdd[i].Append("{TOP} ");
                        }

                        // For the order slot the result is "ORDER BY " followed by the raw sort
                        // values, for example "ORDER BY Name DESC, idCase ".
                        sbAdd[i].Append(string.Join(", ", sClauses, 0, iClauses));
                        sbAdd[i].Append(" ");
                    }
                }
            }
                // Search in multiple applications
            else
            {
                var alApps = new ArrayList();

                // For an all-applications search, or when no ids were given, ids come straight
                // from m_dtAppInfo rows, without the -100 entry; otherwise the given ids are used.
                if (bAllAppsSearch || idApps.Count == 0)
                {
                    foreach (DataRow drow in m_dtAppInfo.Rows)
                    {
                        var id_app = Convert.ToInt32(drow["idApplication"]);
                        alApps.Add(id_app);
                    }
                }
                else
                {
                    // Each id must be a key created by SetAppClauseLists, because the lookups
                    // below go straight into the per-application tables.
                    foreach (int idApp in idApps)
                    {
                        alApps.Add(idApp);
                    }
                }

                foreach (int idApp in alApps)
                {
                    // The same four-slot pattern as the single-application case, built from this
                    // application's cloned lists and writing to its own builders.
                    var slhtAdd = new[] { bTaskSelect ? m_htslTaskSelect[idApp] as SortedList : m_htslOpenAppSelect[idApp] as SortedList
                                     , m_htslClosedAppSelect[idApp] as SortedList
                                     , bTaskSelect ? m_htslTaskSelect[idApp] as SortedList : m_htslOpenAppSelect[idApp] as SortedList
                                     , m_htslClosedAppSelect[idApp] as SortedList};
                    var sbhtAdd = new[] { m_htsbOpenAppSelect[idApp] as StringBuilder, m_htsbClosedAppSelect[idApp] as StringBuilder, m_htsbOpenAppGroup[idApp] as StringBuilder, m_htsbClosedAppGroup[idApp] as StringBuilder };
                    EClauseType[] eTypeht = new[] { EClauseType.Select, EClauseType.Select, EClauseType.Group, EClauseType.Group };

                    for (var i = 0; i < slhtAdd.Length; i++)
                    {
                        var sClauseshs = new string[slhtAdd[i].Count];
                        var iClauseshs = 0;
                        // Reference comparison picks out the group builders so that
                        // GetClauseValueToAdd strips aliases and aggregates only there.
                        var isGroupClause = sbhtAdd[i] == m_htsbOpenAppGroup[idApp] as StringBuilder;

                        foreach (string sValue in slhtAdd[i].Values)
                        {
                            var sClauseValue = GetClauseValueToAdd(sValue, isGroupClause || sbhtAdd[i] == m_htsbClosedAppGroup[idApp] as StringBuilder);

                            if (sClauseValue.Length > 0)
                            {
                                sClauseshs[iClauseshs++] = sClauseValue;
                            }
                        }
                        // Unlike the single-application branch, there is no check for an empty
                        // list, so an empty list still leaves the header, for example "SELECT
                        // DISTINCT  ".
                        sbhtAdd[i].Remove(0, sbhtAdd[i].Length);
                        sbhtAdd[i].Append(GetClauseHeader(eTypeht[i]));

                        if (!isAllValues &&
                            !bTaskSelect &&
                            eTypeht[i].Equals(EClauseType.Select) &&
                            this.isLatestSQLServer(provider))
                        {
                            sbhtAdd[i].Append("{TOP} ");
                        }

                        sbhtAdd[i].Append(string.Join(", ", sClauseshs, 0, iClauseshs));
                        sbhtAdd[i].Append(" ");
                    }
                }

                //Add order by
                if (m_slOrder.Count > 0 && !bTaskSelect)
                {
                    var sClausesOrder = new string[m_slOrder.Count];
                    var iClausesOrder = 0;
                    foreach (string sValue in m_slOrder.Values)
                    {
                        sClausesOrder[iClausesOrder++] = sValue;
                    }
                    // The leading space separates this clause from any text that already ends
                    // m_sbOrder.
                    m_sbOrder.Append(" ORDER BY ");
                    m_sbOrder.Append(string.Join(", ", sClausesOrder));
                }
            }
        }

        /// <summary>
        /// Adds a LEFT OUTER JOIN to the shared open join template when the sort uses an assignee
        /// column. The derived ASSIGNEE table counts non-deleted current assignees per work item
        /// (work item state other than 14) and keeps items with more than one. It has to run before
        /// SetAppClauseLists for the per-application copies to include it.
        /// </summary>
        private void addWhereClauseByOrderByCurrentFullName()
        {
            if (ContainsOrderColumnAsociatedToAssignee() != COLUMNS_ASSIGNEE.None)
            {
                // Work items with at most one assignee find no ASSIGNEE row, so USERSCOUNT is null
                // for them through the outer join. GetClauseValueToAdd keeps assignee.userscount
                // out of GROUP BY.
                m_sbOpenFromJoin.Append(" LEFT OUTER JOIN ( " +
                            "SELECT COUNT(CA.IDWORKITEM) AS USERSCOUNT, CA.IDWORKITEM FROM       CURRENTASSIGNEE CA " +
                            "INNER JOIN vwba_wfe_workitem W ON         CA.IDWORKITEM = W.IDWORKITEM WHERE      CA.DELETED = 0 AND        W.IDWORKITEMSTATE <> 14 " +
                            "GROUP BY   CA.IDWORKITEM " +
                            "HAVING     COUNT(W.IDWORKITEM) > 1" +
                            ") ASSIGNEE ON ASSIGNEE.IDWORKITEM = vwba_wfe_workitem.IDWORKITEM ");
            }
        }

        /// <summary>
        /// Tests the three assignee columns in a fixed order, and the first match wins. Each test
        /// matches only the exact column name or the name followed by " DESC".
        /// </summary>
        private COLUMNS_ASSIGNEE ContainsOrderColumnAsociatedToAssignee()
        {
            if (m_slOrder.ContainsValue(CURRENT_FULL_NAME_COLUMN) || m_slOrder.ContainsValue(CURRENT_FULL_NAME_COLUMN + " DESC"))
            {
                return COLUMNS_ASSIGNEE.CURRENT_FULL_NAME_COLUMN;
            }
            if (m_slOrder.ContainsValue(CURRENT_LOCATION_COLUMN) || m_slOrder.ContainsValue(CURRENT_LOCATION_COLUMN + " DESC"))
            {
                return COLUMNS_ASSIGNEE.CURRENT_LOCATION_COLUMN;
            }
            if (m_slOrder.ContainsValue(CURRENT_USER_NAME_COLUMN) || m_slOrder.ContainsValue(CURRENT_USER_NAME_COLUMN + " DESC"))
            {
                return COLUMNS_ASSIGNEE.CURRENT_USER_NAME_COLUMN;
            }
            return COLUMNS_ASSIGNEE.None;
        }

        /// <summary>
        /// True only when the configured provider type is SqlServer and the provider's subtype name
        /// does not contain "2008".
        /// </summary>
        private bool isLatestSQLServer(IDataProvider provider)
        {
            return CConfiguration.DefaultConfiguration.ProviderType.Equals(Prirenor.DA.Defs.EProviderType.SqlServer) && !provider.ProviderSubTypeName.Contains("2008");
        }

        /// <summary>
        /// Gets the clause header.
        /// </summary>
        /// <param name="eClause">The e clause.</param>
        /// <returns></returns>
        protected virtual string GetClauseHeader(EClauseType eClause)
        {
            // Any other clause type gives an empty header.
            switch (eClause)
            {
                case EClauseType.Select:
                    return "SELECT DISTINCT ";
                case EClauseType.Group:
                    return "GROUP BY ";
                case EClauseType.Order:
                    return "ORDER BY ";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Remove the alias of a value.
        /// </summary>
        /// <param name="sValue">String value.</param>
        /// <param name="bGroupClause">Boolean value that it's true to check a Group By clause.</param>
        /// <returns>Returns a string with the clause value modified or emptyy.</returns>
        protected virtual string GetClauseValueToAdd(string sValue, bool bGroupClause)
        {
            // Non-group values pass through unchanged. Group values lose their aliases and
            // aggregates, and some are dropped completely so that they don't appear in GROUP BY.
            if (bGroupClause)
            {
                // Dropped values: the CaseClosed column (matched after its first two characters),
                // literals starting with NULL or ' ', and the assignee user count from the
                // ASSIGNEE join.
                if (sValue.Substring(2) == "AS CaseClosed" ||
                    sValue.Substring(0, 4) == "NULL" ||
                    sValue.Substring(0, 3) == "' '" ||
                    sValue.ToLower().Contains("assignee.userscount"))
                {
                    return string.Empty;
                }
                // Removes " AS alias" both before an inner ", " and at the end, so "T.Name AS
                // [Full Name]" becomes "T.Name".
                string sClauseValue = Regex.Replace(sValue, " AS \\[?.+?\\]?, ", ", ", RegexOptions.Compiled);
                sClauseValue = Regex.Replace(sClauseValue, " AS \\[?.+?\\]?$", string.Empty, RegexOptions.Compiled);
                // Removes MIN and MAX calls: "MAX(T.Date) AS LastDate" becomes "MAX(T.Date)" and
                // then an empty string, which the caller leaves out of GROUP BY.
                sClauseValue = Regex.Replace(sClauseValue, "(?:MIN|MAX)\\(.+?\\)", string.Empty, RegexOptions.Compiled);
                return sClauseValue;
            }
            return sValue;
        }

        /// <summary>
        /// Determines if there's any column at the sort by list that should be configured to "Desc" order.
        /// </summary>
        /// <param name="htEntityParams">Hashtable with the sort by columns collection.</param>
        /// <returns>true if there's any column that needs to be configured to "Desc" order.</returns>
        protected virtual bool CheckSortByEntityParams(CEntityQueryParamHashTable htEntityParams)
        {
            // Returns true as soon as any parameter has a SortOrder above 0; an empty table gives
            // false.
            if (htEntityParams.Count > 0)
            {
                foreach (CQueryParam qpSortBy in htEntityParams.Values)
                {
                    if (qpSortBy.SortOrder > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
