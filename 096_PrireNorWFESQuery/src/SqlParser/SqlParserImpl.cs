/*
 * Rewrites column references in the WHERE clause of a T-SQL SELECT so they carry table aliases
 * from a dictionary, then regenerates the SQL as one trimmed line. Both public methods parse with
 * the SQL Server 2008 parser, walk the search condition recursively to change identifiers in
 * place, and print the modified tree with a generator set for compact output.
 * TransformWhereExpression accepts a bare condition by wrapping it in a dummy SELECT and printing
 * only the rewritten condition.
 */
using Antlr.Runtime.Tree;
using Prirenor.Injection.Attributes;
using Microsoft.Data.Schema.ScriptDom;
using Microsoft.Data.Schema.ScriptDom.Sql;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PrireNor.WFES.Query.SqlParser
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class SqlParserImpl : ISqlParser
    {
        public virtual string Transform(string sqlCommand, Dictionary<string, string> aliasList)
        {
            // Only the WHERE clause is rewritten; the select list and FROM clause are printed as
            // parsed.
            var result = GenerateSqlCommand(ParseSqlCommandAndReplaceAlias(sqlCommand, aliasList));
            return RemoveLinesFromQueryAndTrim(result);
        }

        public virtual string TransformWhereExpression(string whereCommand, Dictionary<string, string> aliasList)
        {
            var actual = whereCommand;
            // Null, empty or whitespace input returns an empty string before the alias dictionary
            // is touched.
            if (string.IsNullOrWhiteSpace(actual))
            {
                return string.Empty;
            }

            var completeSql = "select * from dummy where " + actual;
            var script = ParseSqlCommandAndReplaceAlias(completeSql, aliasList);
            // ParseSqlCommandAndReplaceAlias has already rewritten this condition in place, so
            // printing it alone gives the aliased form; for "Status = 1" with base alias t the
            // result is t.Status = 1.
            var statement = ((SelectStatement)((TSqlScript)script).Batches[0].Statements[0]);
            var whereExpression = ((QuerySpecification) (statement.QueryExpression)).WhereClause.SearchCondition;
            var result = GenerateSqlCommand(whereExpression);
            return RemoveLinesFromQueryAndTrim(result);
        }
        private TSqlScript ParseSqlCommandAndReplaceAlias(string sqlCommand, Dictionary<string, string> aliasDictionary)
        {
            IList<ParseError> errors;
            var expression = new TSql100Parser(true).Parse(new StringReader(sqlCommand), out errors);
            var ts100Script = expression as TSqlScript;

            // Expects the first statement of the first batch to be a SELECT with a WHERE clause;
            // other input fails on the casts or member access here.
            var querySpecification = ((expression as TSqlScript).Batches[0].Statements[0] as SelectStatement).QueryExpression;

            var tableReferenceList = ((querySpecification as QuerySpecification).FromClauses);
            var expressionWhere = (querySpecification as QuerySpecification).WhereClause.SearchCondition;
            // The base alias is the value of the first dictionary entry enumerated; an empty
            // dictionary throws InvalidOperationException.
            string tableBaseAlias = aliasDictionary.First(valuePair => true).Value;
            
            ReplaceAlias(expressionWhere, tableBaseAlias, aliasDictionary);
            return ts100Script;
        }

        private void ReplaceAlias(Expression expression, string tableBaseAlias, Dictionary<string, string> aliasDictionary)
        {
            
            if (expression is Column)
            {
                var columnExpression = (Column)expression;
                var columnType = columnExpression.ColumnType;
                // Only regular columns are rewritten; other column types return unchanged.
                if (columnType != ColumnType.Regular)
                {
                    return;
                }

                //Replace with long alias
                if (columnExpression.Identifiers.Count > 1)
                {
                    // A qualified name keeps its column and swaps its first part through the
                    // dictionary, so w.Status with {w: WorkItems} becomes WorkItems.Status; an
                    // alias missing from the dictionary throws KeyNotFoundException.
                    columnExpression.Identifiers[0].Value = ReplaceTableAlias(aliasDictionary,columnExpression.Identifiers[0].Value);
                    return;
                }

                // An unqualified column is rebuilt as the base alias followed by the original
                // identifier, so Status becomes t.Status when the base alias is t.
                var removeColumnId = columnExpression.Identifiers[0];
                var newIdentifier = new Identifier();
                newIdentifier.Value = tableBaseAlias;
                columnExpression.Identifiers.Clear();
                columnExpression.Identifiers.Add(newIdentifier);
                columnExpression.Identifiers.Add(removeColumnId);

                return;
            }

            if (expression is BinaryExpression)
            {
                ReplaceAlias(((BinaryExpression)expression).FirstExpression, tableBaseAlias, aliasDictionary);
                ReplaceAlias(((BinaryExpression)expression).SecondExpression, tableBaseAlias, aliasDictionary);
                return;
            }

            if(expression is UnaryExpression)
            {
                ReplaceAlias(((UnaryExpression)expression).Expression,tableBaseAlias, aliasDictionary);
                return;
            }

            if(expression is TernaryExpression)
            {
                ReplaceAlias(((TernaryExpression) expression).FirstExpression, tableBaseAlias, aliasDictionary);
                ReplaceAlias(((TernaryExpression) expression).SecondExpression, tableBaseAlias, aliasDictionary);
                ReplaceAlias(((TernaryExpression) expression).ThirdExpression, tableBaseAlias, aliasDictionary);
                return;
            }

            // Only the tested expression of an IN predicate is visited; the value list is not
            // rewritten.
            if (expression is InPredicate)
            {
                ReplaceAlias(((InPredicate)expression).Expression, tableBaseAlias, aliasDictionary);
                return;
            }

            if (expression is ParenthesisExpression)
            {
                ReplaceAlias(((ParenthesisExpression)expression).Expression, tableBaseAlias, aliasDictionary);
                return;
            }

            if (expression is ExistsPredicate)
            {
                ReplaceAlias(((ExistsPredicate)expression).Subquery, tableBaseAlias, aliasDictionary);
                return;
            }

            // LIKE is the last kind handled; any other expression, such as a function call,
            // returns without changes.
            if (expression is LikePredicate)
            {
                ReplaceAlias(((LikePredicate)expression).FirstExpression, tableBaseAlias, aliasDictionary);
                ReplaceAlias(((LikePredicate)expression).SecondExpression, tableBaseAlias, aliasDictionary);
                return;
            }

        }
        private static string ReplaceTableAlias(Dictionary<string, string> aliasDictionary, string currentAlias)
        {
            return aliasDictionary[currentAlias];
        }

        private static string GenerateSqlCommand(IScriptFragment script)
        {
            var generator = new Sql100ScriptGenerator();
            // These options turn off alignment and multi-line layout so the generator emits mostly
            // single-line SQL; RemoveLinesFromQueryAndTrim replaces any newlines that remain.
            generator.Options.AlignClauseBodies = false;
            generator.Options.IncludeSemicolons = false;
            generator.Options.MultilineSelectElementsList = false;
            generator.Options.MultilineWherePredicatesList = false;
            generator.Options.NewLineBeforeFromClause = false;
            generator.Options.NewLineBeforeWhereClause = false;
            string sqlCommand;
            generator.GenerateScript(script, out sqlCommand);
            return sqlCommand;
        }

        private string RemoveLinesFromQueryAndTrim(string resultQuery)
        {
            return resultQuery.Replace(Environment.NewLine, " ").Trim();
        }
    }
}
