/*
 * Removes repeated copies of a given clause from a SQL query string, judging each copy by the FROM
 * block that encloses it. The constructor records once where every FROM, WHERE, GROUP BY, ORDER BY
 * and bracket sits. For each case-insensitive match of the clause, ValidateQuery finds the start
 * of its block with GetParentFromClause and the end with GetEndJoinClause. It compares that block
 * with the blocks it has already seen and cuts out the clause wherever a block repeats.
 * AllIndexesOf supplies every position list.
 */
#region Using statements

using System;
using System.Collections.Generic;
using System.Linq;

#endregion
namespace PrireNor.Analysis.ClientFacade
{
    internal class QueryChecker
    {
        #region Initial Fields

        private const string FromClause = "FROM ";
        private const string GroupByClause = "GROUP BY ";
        private const string OrderByClause = "ORDER BY";
        private const string WhereClause = "WHERE ";
        private const string OpenBracketClause = "(";
        private const string ClosedBracketClause = ")";

        /// <summary>
        /// These lists hold the ascending positions of each keyword and bracket in _query and are
        /// filled once by InitializeValues. Because _query never changes, they stay valid for every
        /// ValidateQuery call.
        /// </summary>
        private IList<int> _allFrom;
        private IList<int> _allWhere;
        private IList<int> _allOpenBrackets;
        private IList<int> _allClosedBrackets;
        private IList<int> _allGroupBy;
        private IList<int> _allOrderBy;
        private readonly string _query;


        #endregion

        #region Constructors

        public QueryChecker(string query)
        {
            _query = query;
            InitializeValues();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns a copy of the query with the repeated matches removed; the stored query itself
        /// is never changed. In "SELECT a FROM t JOIN j ON x JOIN j ON x WHERE y", with the clause
        /// "JOIN j ON x", both matches share the block that runs from "FROM t" up to WHERE. The
        /// second block therefore equals the first, and the second match is removed. A null or
        /// empty clause throws ArgumentException.
        /// </summary>
        public string ValidateQuery(string clauseToSearch)
        {
            var allIndexes = _query.AllIndexesOf(clauseToSearch);
            var joinList = new List<string>();
            var indexesToRemove = new List<int>();

            var hasDuplicate = false;
            for (var i = 0; i < allIndexes.Count; i++)
            {
                var currentIndex = allIndexes[i];
                var parentFromClausePosition = GetParentFromClause(currentIndex);
                var endParentJoinClausePosition = GetEndJoinClause(currentIndex);
                if (endParentJoinClausePosition == -1)
                    endParentJoinClausePosition = _query.Length;

                var joinClause = _query.Substring(parentFromClausePosition, endParentJoinClausePosition - parentFromClausePosition);

                // A match is marked for removal when its block equals an earlier kept block or
                // contains one. The first match's block is always kept, so the first copy
                // survives.
                if (joinList.Contains(joinClause))
                {
                    hasDuplicate = true;
                    indexesToRemove.Add(currentIndex);
                }
                else
                {
                    for (var z = 0; z < joinList.Count; z++)
                    {
                        if (joinClause.Contains(joinList[z]))
                        {
                            hasDuplicate = true;
                            indexesToRemove.Add(currentIndex);
                            break;
                        }

                    }
                    // A block that matched no earlier block is added to the list.
                    if (!indexesToRemove.Contains(currentIndex)) 
                        joinList.Add(joinClause);
                }
            }

            var repeteadQuery = _query;
            if (hasDuplicate)
            {
                // Removing from the highest position down keeps the lower positions valid, because
                // each Remove shifts only the text after it. Matches never overlap, so the
                // positions are distinct.
                indexesToRemove.Sort();
                indexesToRemove.Reverse();

                foreach (var i in indexesToRemove)
                {
                    repeteadQuery = repeteadQuery.Remove(i, clauseToSearch.Length);
                }
            }

            return repeteadQuery;
        }

        #endregion

        #region Private methods

        private void InitializeValues()
        {
            _allFrom = _query.AllIndexesOf(FromClause);
            _allWhere = _query.AllIndexesOf(WhereClause);
            _allOpenBrackets = _query.AllIndexesOf(OpenBracketClause);
            _allClosedBrackets = _query.AllIndexesOf(ClosedBracketClause);
            _allGroupBy = _query.AllIndexesOf(GroupByClause);
            _allOrderBy = _query.AllIndexesOf(OrderByClause);
        }

        /// <summary>
        /// Returns the position of the first WHERE, GROUP BY, ORDER BY or closing bracket after the
        /// match that lies outside any bracket opened after the match. Returns -1 when no such
        /// marker follows. In "FROM t JOIN j ON (a=b) WHERE c", for example, the "(" is pushed, the
        /// ")" pops it, and WHERE is returned.
        /// </summary>
        private int GetEndJoinClause(int currentWorkflowOcurrence)
        {
            var succeedingClosedBrackets = _allClosedBrackets.Where(closedindex => closedindex > currentWorkflowOcurrence).ToList();
            var succeedingOpenBrackets = _allOpenBrackets.Where(openindex => openindex > currentWorkflowOcurrence).ToList();
            var succeedingWheres = _allWhere.Where(i => i > currentWorkflowOcurrence).ToList();
            var succeedingGroupBy = _allGroupBy.Where(i => i > currentWorkflowOcurrence).ToList();
            var suceedingOrderBy = _allOrderBy.Where(i => i > currentWorkflowOcurrence).ToList();

            var sortedDictionary = SortedDictionary(succeedingClosedBrackets, succeedingOpenBrackets, succeedingWheres, succeedingGroupBy,
                suceedingOrderBy);

            if (sortedDictionary.Count == 0) return -1;

            var stackOfBrackets= new Stack<int>();

            //iterate over the sortedDictionary to find the closed bracket
            foreach (var key in sortedDictionary.Keys)
            {
                // A closing bracket at depth zero closes a subquery that contains the match, so it
                // ends the block just as the keywords do.
                if (sortedDictionary[key].Equals("where")
                    && stackOfBrackets.Count == 0)
                {
                    return key;
                }
                if (sortedDictionary[key].Equals("closed-bracket")
                    && stackOfBrackets.Count == 0)
                {
                    return key;
                }
                if (sortedDictionary[key].Equals("group-by")
                    && stackOfBrackets.Count == 0)
                {
                    return key;
                }
                if (sortedDictionary[key].Equals("order-by")
                    && stackOfBrackets.Count == 0)
                {
                    return key;
                }
                if (sortedDictionary[key].Equals("open-bracket"))
                {
                    stackOfBrackets.Push(key);
                    continue;

                }
                // This is reached only when the stack is not empty, because a closing bracket at
                // depth zero has already returned above, so Pop never finds the stack empty.
                if (sortedDictionary[key].Equals("closed-bracket"))
                {
                    stackOfBrackets.Pop();
                    continue;

                }
                if (stackOfBrackets.Count == 0)
                {
                    return key;
                }
            }
            // If brackets are still open when the markers run out, the method returns the position
            // of the last unmatched opening bracket; if none are open, it returns -1.
            return stackOfBrackets.Count == 0 ? -1 : stackOfBrackets.Pop();


        }

        /// <summary>
        /// Merges the five lists into one map that is ordered by position and tags each entry with
        /// its kind. Each marker starts with a different character, so no two keys collide and Add
        /// never meets a duplicate.
        /// </summary>
        private SortedDictionary<int, string> SortedDictionary(List<int> succeedingClosedBrackets, List<int> succeedingOpenBrackets, List<int> succeedingWheres, List<int> succeedingGroupBy, List<int> suceedingOrderBy)
        {
            var sorted = new SortedDictionary<int, string>();
            foreach (var i in succeedingClosedBrackets)
            {
                sorted.Add(i, "closed-bracket");
            }
            foreach (var i in succeedingOpenBrackets)
            {
                sorted.Add(i, "open-bracket");
            }
            foreach (var i in succeedingWheres)
            {
                sorted.Add(i, "where");

            }
            foreach (var i in succeedingGroupBy)
            {
                sorted.Add(i, "group-by");
            }
            foreach (var i in suceedingOrderBy)
            {
                sorted.Add(i, "order-by");
            }

            return sorted;
        }

        /// <summary>
        /// Walks back from the match through the preceding FROMs and takes the first one whose text
        /// up to the match holds as many "(" as ")". That is the nearest FROM at the match's own
        /// bracket depth; if none qualifies, the method returns 0. In "SELECT * FROM (SELECT b FROM
        /// u) x JOIN j", the inner FROM u sees one ")" and no "(" and is skipped, while the outer
        /// FROM sees one of each and is chosen.
        /// </summary>
        private int GetParentFromClause(int currentWorkflowOcurrence)
        {
            var precedingFroms = _allFrom.Where(i => i < currentWorkflowOcurrence).ToList();

            var startIndex = 0;
            for (var j = precedingFroms.Count - 1; j >= 0; j--)
            {
                var currentFrom = precedingFroms[j];
                var succeedingClosedBrackets =
                    _allClosedBrackets.Where(closedindex => closedindex > currentFrom && closedindex < currentWorkflowOcurrence)
                        .ToList();
                var succeedingOpenBrackets =
                    _allOpenBrackets.Where(openindex => openindex > currentFrom && openindex < currentWorkflowOcurrence).ToList();

                if (succeedingOpenBrackets.Count != succeedingClosedBrackets.Count) continue;

                startIndex = currentFrom;
                break;
            }
            return startIndex;
        }



        #endregion
    }

    internal static class IndexExtension
    {
        /// <summary>
        /// Returns, in ascending order, every start of value in str, compared case-insensitively
        /// under the invariant culture. The search resumes after the end of each match, so matches
        /// never overlap: searching "aaaa" for "aa" gives 0 and 2.
        /// </summary>
        public static List<int> AllIndexesOf(this string str, string value)
        {
            if (String.IsNullOrEmpty(value))
                throw new ArgumentException("the string to find may not be empty", "value");
            var indexes = new List<int>();
            for (var index = 0; ; index += value.Length)
            {
                index = str.IndexOf(value, index, StringComparison.InvariantCultureIgnoreCase);
                if (index == -1)
                    return indexes;
                indexes.Add(index);
            }
        }
    }

}
