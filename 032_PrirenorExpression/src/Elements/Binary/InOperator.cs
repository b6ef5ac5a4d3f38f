namespace Prirenor.Expression.Elements.Binary
{
    using System.Collections.Generic;
    using System.Text;
    using Prirenor.Expression.Elements.Literals;
    using Prirenor.Expression.Elements.Unary;
    using Prirenor.Expression.Exceptions;
    using Prirenor.Expression.Interface;
    using Prirenor.Expression.Tokens;

    /// <summary>
    ///     Relational in operator.
    /// </summary>
    public class InOperator : BinaryOperator, IBooleanElement
    {
        private const string SQL_OPEN = "( ";

        private const string SQL_CLOSE = " )";

        private const string SQL_OPERATOR = " {0} ";

        public InOperator(OperatorToken token) : base(token)
        {
        }

        public override string SQLToken
        {
            get { return "IN"; }
        }

        /// <summary>
        /// Converts the input parameter in a list of values. We need to remove the quotes and trim the values since:
        ///  - Quotes are generated with the parameters
        ///  - Spaces separate the values in the parameters after transforming the list to string
        /// </summary>
        /// <param name="arguments"></param>
        public override void FillArguments(Stack<Element> arguments)
        {
            // This can run more than once. After the first pass the right operand is already an
            // InClauseLiteral, so the method returns early.
            base.FillArguments(arguments);
            // Ignore parameterized values (we may create the InClauseLiteral, so this is run more than one time)
            if (rightOperand is InClauseLiteral)
            {
                return;
            }
            // The parser leaves the list as one numeric or string token; it is rewrapped as an IN
            // list without its trailing comma.
            if (rightOperand is NumericLiteral || rightOperand is StringLiteral)
            {
                rightOperand = new InClauseLiteral(new Token(rightOperand.Token.ToStringWithoutCommaAtEnd()));
            }
            else if (rightOperand is NegationOperator)
            {
                // A leading minus parses as negation, so "-1, 2" is rebuilt from the joined token
                // into a list.
                rightOperand = new InClauseLiteral(((NegationOperator) rightOperand).GetCombinedToken());
            }
            else
            {
                // Any other right operand, such as a variable or an expression, cannot form an IN
                // list and is rejected.
                throw new ExpressionParserException(string.Format("Cannot parse {0} as an IN argument",
                    rightOperand.GetExpression(false)));
            }
            rightOperand.Context = context;
        }

        public override string GetExpression(bool useAlias)
        {
            // The whole IN test is wrapped in parentheses, giving "( x IN (a, b) )".
            return SQL_OPEN + leftOperand.GetExpression(useAlias) + " " + Alias + " (" + rightOperand.GetExpression(useAlias) + ") )";
        }

        public override object Resolve()
        {
            return ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            if (leftOperand.IsNull())
            {
                if (rightOperand.IsNull()) return true;

                return false;
            }

            if (rightOperand.IsNull())
            {
                if (leftOperand.IsNull()) return true;

                return false;
            }

            // The cast assumes FillArguments ran; otherwise the right operand is not an
            // InClauseLiteral and this throws a null reference error.
            var literals = (rightOperand as InClauseLiteral).Resolve() as List<Literal>;

            // Each element uses the full equality rules, so null, boolean, numeric and date
            // handling match EqualsOperator.
            foreach (var literal in literals)
                if (EqualsOperator.ResolveBoolean(leftOperand, literal))
                    return true;

            return false;
        }

        protected override string GetAlias()
        {
            if (context.AliasProvider == null) return base.GetAlias();

            return context.AliasProvider.In;
        }

        public override void BuildSQLExpression(System.Text.StringBuilder sbSQL, bool isBetweenAnd = false)
        {
            // Example <LeftOperand> IN ( <RightOperand> ) -replacing-> Code IN ( @p0 )
            leftOperand.BuildSQLExpression(sbSQL);
            // The right operand emits its bound parameter, such as @p0, inside the parentheses, so
            // the list values never appear in the SQL text.
            sbSQL.AppendFormat(SQL_OPERATOR, SQLToken);
            sbSQL.Append(SQL_OPEN);
            rightOperand.BuildSQLExpression(sbSQL);
            sbSQL.Append(SQL_CLOSE);

        }


    }
}
