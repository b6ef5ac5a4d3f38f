// Stand-in for the Microsoft.Data.Schema.ScriptDom.Sql namespace of Visual Studio 2010's database
// tools (not served by NuGet): the T-SQL 2008 parser, the script generator and the part of the
// syntax tree the query engine walks. Parsing and generation are handed on to the served
// Microsoft.SqlServer.TransactSql.ScriptDom; each node here is a view of that package's node, so
// a change made through it (an identifier's value, a column's identifier list) is what the
// generator writes out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Schema.ScriptDom;
using N = Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Microsoft.Data.Schema.ScriptDom.Sql
{
    /// <summary>Parses T-SQL of SQL Server 2008.</summary>
    public class TSql100Parser
    {
        /// <summary>
        /// Parse hands the text to the served parser and converts its errors. Wrap gives each
        /// served node the view of the first matching case, so specific cases (a select before any
        /// statement, boolean forms before plain binary and unary ones) must stay ahead of general
        /// ones. Views hold no state: each property wraps afresh, and Batches, Statements and
        /// FromClauses return new lists whose changes reach nothing. Identifiers writes through,
        /// first giving a column with no multi-part name an empty one. GenerateScript copies the
        /// six options onto a new served generator and casts its fragment back to TSqlFragment.
        /// </summary>
        private readonly N.TSql100Parser _parser;

        public TSql100Parser(bool initialQuotedIdentifiers)
        {
            _parser = new N.TSql100Parser(initialQuotedIdentifiers);
        }

        public IScriptFragment Parse(TextReader input, out IList<ParseError> errors)
        {
            IList<N.ParseError> parseErrors;
            var fragment = _parser.Parse(input, out parseErrors);
            errors = parseErrors.Select(e => new ParseError(e.Number, e.Offset, e.Line, e.Column, e.Message)).ToList();
            return TSqlFragment.Wrap(fragment);
        }
    }

    /// <summary>Options of the script generator.</summary>
    public class SqlScriptGeneratorOptions
    {
        public bool AlignClauseBodies { get; set; } = true;
        public bool IncludeSemicolons { get; set; } = true;
        public bool MultilineSelectElementsList { get; set; } = true;
        public bool MultilineWherePredicatesList { get; set; } = true;
        public bool NewLineBeforeFromClause { get; set; } = true;
        public bool NewLineBeforeWhereClause { get; set; } = true;
    }

    /// <summary>Writes a fragment back out as T-SQL of SQL Server 2008.</summary>
    public class Sql100ScriptGenerator
    {
        public SqlScriptGeneratorOptions Options { get; } = new SqlScriptGeneratorOptions();

        public void GenerateScript(IScriptFragment scriptFragment, out string script)
        {
            var generator = new N.Sql100ScriptGenerator();
            generator.Options.AlignClauseBodies = Options.AlignClauseBodies;
            generator.Options.IncludeSemicolons = Options.IncludeSemicolons;
            generator.Options.MultilineSelectElementsList = Options.MultilineSelectElementsList;
            generator.Options.MultilineWherePredicatesList = Options.MultilineWherePredicatesList;
            generator.Options.NewLineBeforeFromClause = Options.NewLineBeforeFromClause;
            generator.Options.NewLineBeforeWhereClause = Options.NewLineBeforeWhereClause;
            generator.GenerateScript(((TSqlFragment)scriptFragment).Fragment, out script);
        }
    }

    /// <summary>A node of the tree: a view of the served package's node.</summary>
    public class TSqlFragment : IScriptFragment
    {
        internal TSqlFragment(N.TSqlFragment fragment)
        {
            Fragment = fragment;
        }

        internal N.TSqlFragment Fragment { get; }

        internal static TSqlFragment Wrap(N.TSqlFragment fragment)
        {
            switch (fragment)
            {
                case null: return null;
                case N.TSqlScript s: return new TSqlScript(s);
                case N.TSqlBatch b: return new TSqlBatch(b);
                case N.SelectStatement s: return new SelectStatement(s);
                case N.TSqlStatement s: return new TSqlStatement(s);
                case N.QuerySpecification q: return new QuerySpecification(q);
                case N.QueryExpression q: return new QueryExpression(q);
                case N.WhereClause w: return new WhereClause(w);
                case N.ColumnReferenceExpression c: return new Column(c);
                case N.BooleanBinaryExpression b: return new BinaryExpression(b, b.FirstExpression, b.SecondExpression);
                case N.BooleanComparisonExpression b: return new BinaryExpression(b, b.FirstExpression, b.SecondExpression);
                case N.BinaryExpression b: return new BinaryExpression(b, b.FirstExpression, b.SecondExpression);
                case N.BooleanNotExpression u: return new UnaryExpression(u, u.Expression);
                case N.BooleanIsNullExpression u: return new UnaryExpression(u, u.Expression);
                case N.UnaryExpression u: return new UnaryExpression(u, u.Expression);
                case N.BooleanTernaryExpression t: return new TernaryExpression(t);
                case N.InPredicate i: return new InPredicate(i);
                case N.ExistsPredicate e: return new ExistsPredicate(e);
                case N.LikePredicate l: return new LikePredicate(l);
                case N.BooleanParenthesisExpression p: return new ParenthesisExpression(p, p.Expression);
                case N.ParenthesisExpression p: return new ParenthesisExpression(p, p.Expression);
                case N.ScalarExpression _:
                case N.BooleanExpression _: return new Expression(fragment);
                default: return new TSqlFragment(fragment);
            }
        }
    }

    public class TSqlScript : TSqlFragment
    {
        internal TSqlScript(N.TSqlScript script) : base(script) { }

        public IList<TSqlBatch> Batches => ((N.TSqlScript)Fragment).Batches.Select(b => new TSqlBatch(b)).ToList();
    }

    public class TSqlBatch : TSqlFragment
    {
        internal TSqlBatch(N.TSqlBatch batch) : base(batch) { }

        public IList<TSqlStatement> Statements => ((N.TSqlBatch)Fragment).Statements.Select(s => (TSqlStatement)Wrap(s)).ToList();
    }

    public class TSqlStatement : TSqlFragment
    {
        internal TSqlStatement(N.TSqlStatement statement) : base(statement) { }
    }

    public class SelectStatement : TSqlStatement
    {
        internal SelectStatement(N.SelectStatement statement) : base(statement) { }

        public QueryExpression QueryExpression => (QueryExpression)Wrap(((N.SelectStatement)Fragment).QueryExpression);
    }

    public class QueryExpression : TSqlFragment
    {
        internal QueryExpression(N.QueryExpression expression) : base(expression) { }
    }

    public class QuerySpecification : QueryExpression
    {
        internal QuerySpecification(N.QuerySpecification specification) : base(specification) { }

        public IList<TSqlFragment> FromClauses
        {
            get
            {
                var from = ((N.QuerySpecification)Fragment).FromClause;
                return from == null ? new List<TSqlFragment>() : from.TableReferences.Select(Wrap).ToList();
            }
        }

        public WhereClause WhereClause => (WhereClause)Wrap(((N.QuerySpecification)Fragment).WhereClause);
    }

    public class WhereClause : TSqlFragment
    {
        internal WhereClause(N.WhereClause clause) : base(clause) { }

        public Expression SearchCondition => (Expression)Wrap(((N.WhereClause)Fragment).SearchCondition);
    }

    /// <summary>A scalar or boolean expression.</summary>
    public class Expression : TSqlFragment
    {
        internal Expression(N.TSqlFragment fragment) : base(fragment) { }
    }

    public enum ColumnType
    {
        Regular,
        IdentityCol,
        RowGuidCol,
        Wildcard,
        PseudoColumn
    }

    /// <summary>A column reference; its identifiers are the parts of its multi-part name.</summary>
    public class Column : Expression
    {
        internal Column(N.ColumnReferenceExpression column) : base(column) { }

        private N.ColumnReferenceExpression Reference => (N.ColumnReferenceExpression)Fragment;

        public ColumnType ColumnType
        {
            get
            {
                switch (Reference.ColumnType)
                {
                    case N.ColumnType.Regular: return ColumnType.Regular;
                    case N.ColumnType.IdentityCol: return ColumnType.IdentityCol;
                    case N.ColumnType.RowGuidCol: return ColumnType.RowGuidCol;
                    case N.ColumnType.Wildcard: return ColumnType.Wildcard;
                    default: return ColumnType.PseudoColumn;
                }
            }
        }

        public IList<Identifier> Identifiers
        {
            get
            {
                if (Reference.MultiPartIdentifier == null)
                {
                    Reference.MultiPartIdentifier = new N.MultiPartIdentifier();
                }
                return new IdentifierList(Reference.MultiPartIdentifier.Identifiers);
            }
        }
    }

    public class Identifier : TSqlFragment
    {
        public Identifier() : base(new N.Identifier()) { }

        internal Identifier(N.Identifier identifier) : base(identifier) { }

        internal N.Identifier Inner => (N.Identifier)Fragment;

        public string Value
        {
            get => Inner.Value;
            set => Inner.Value = value;
        }
    }

    public class BinaryExpression : Expression
    {
        private readonly N.TSqlFragment _first;
        private readonly N.TSqlFragment _second;

        internal BinaryExpression(N.TSqlFragment expression, N.TSqlFragment first, N.TSqlFragment second) : base(expression)
        {
            _first = first;
            _second = second;
        }

        public Expression FirstExpression => (Expression)Wrap(_first);
        public Expression SecondExpression => (Expression)Wrap(_second);
    }

    public class UnaryExpression : Expression
    {
        private readonly N.TSqlFragment _expression;

        internal UnaryExpression(N.TSqlFragment unary, N.TSqlFragment expression) : base(unary)
        {
            _expression = expression;
        }

        public Expression Expression => (Expression)Wrap(_expression);
    }

    /// <summary>An expression in parentheses, boolean or scalar.</summary>
    public class ParenthesisExpression : Expression
    {
        private readonly N.TSqlFragment _expression;

        internal ParenthesisExpression(N.TSqlFragment parenthesis, N.TSqlFragment expression) : base(parenthesis)
        {
            _expression = expression;
        }

        public Expression Expression => (Expression)Wrap(_expression);
    }

    /// <summary>BETWEEN / NOT BETWEEN.</summary>
    public class TernaryExpression : Expression
    {
        internal TernaryExpression(N.BooleanTernaryExpression expression) : base(expression) { }

        private N.BooleanTernaryExpression Ternary => (N.BooleanTernaryExpression)Fragment;

        public Expression FirstExpression => (Expression)Wrap(Ternary.FirstExpression);
        public Expression SecondExpression => (Expression)Wrap(Ternary.SecondExpression);
        public Expression ThirdExpression => (Expression)Wrap(Ternary.ThirdExpression);
    }

    public class InPredicate : Expression
    {
        internal InPredicate(N.InPredicate predicate) : base(predicate) { }

        public Expression Expression => (Expression)Wrap(((N.InPredicate)Fragment).Expression);
    }

    public class ExistsPredicate : Expression
    {
        internal ExistsPredicate(N.ExistsPredicate predicate) : base(predicate) { }

        public Expression Subquery => (Expression)Wrap(((N.ExistsPredicate)Fragment).Subquery);
    }

    public class LikePredicate : Expression
    {
        internal LikePredicate(N.LikePredicate predicate) : base(predicate) { }

        public Expression FirstExpression => (Expression)Wrap(((N.LikePredicate)Fragment).FirstExpression);
        public Expression SecondExpression => (Expression)Wrap(((N.LikePredicate)Fragment).SecondExpression);
    }

    /// <summary>The identifiers of a column, written through to the column's multi-part name.</summary>
    internal class IdentifierList : IList<Identifier>
    {
        private readonly IList<N.Identifier> _inner;

        internal IdentifierList(IList<N.Identifier> inner)
        {
            _inner = inner;
        }

        public Identifier this[int index]
        {
            get => new Identifier(_inner[index]);
            set => _inner[index] = value.Inner;
        }

        public int Count => _inner.Count;
        public bool IsReadOnly => false;
        public void Add(Identifier item) => _inner.Add(item.Inner);
        public void Clear() => _inner.Clear();
        public bool Contains(Identifier item) => _inner.Contains(item.Inner);
        public void CopyTo(Identifier[] array, int arrayIndex) => this.ToList().CopyTo(array, arrayIndex);
        public IEnumerator<Identifier> GetEnumerator() => _inner.Select(i => new Identifier(i)).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public int IndexOf(Identifier item) => _inner.IndexOf(item.Inner);
        public void Insert(int index, Identifier item) => _inner.Insert(index, item.Inner);
        public bool Remove(Identifier item) => _inner.Remove(item.Inner);
        public void RemoveAt(int index) => _inner.RemoveAt(index);
    }
}
