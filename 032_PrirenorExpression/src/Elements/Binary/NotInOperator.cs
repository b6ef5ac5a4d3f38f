/*
 * Tests that an operand matches none of the values in a list. During argument filling it turns a
 * single numeric or string literal, or a negation, on the right into an InClauseLiteral.
 * Membership is checked with EqualsOperator's static comparison against each listed literal, so
 * equality follows the same rules as an equality test. Expression text and SQL both wrap the list
 * in parentheses after the NOT IN token or its alias.
 */
using Prirenor.Expression.Elements.Literals;
using Prirenor.Expression.Elements.Unary;
using Prirenor.Expression.Exceptions;
using Prirenor.Expression.Interface;
using Prirenor.Expression.Tokens;
using System;
using System.Collections.Generic;
using System.Text;

namespace Prirenor.Expression.Elements.Binary
{
    public class NotInOperator : BinaryOperator, IBooleanElement
    {
        private const String SQL_OPEN = "( ";
        private const String SQL_CLOSE = " )";
        private const String SQL_OPERATOR = " {0} ";

        public NotInOperator(OperatorToken token)
            : base(token)
        {
            // Lets do nothing
        }

        public override String SQLToken
        {
            get
            {
                return "NOT IN";
            }
        }

        public override void FillArguments(Stack<Element> arguments)
        {
            // The base call fills the operands first; only after it can the right operand's type
            // be checked and replaced.
            base.FillArguments(arguments);
            if (rightOperand is InClauseLiteral)
            {
                return;
            }
            else if (rightOperand is NumericLiteral || rightOperand is StringLiteral)
            {
                // The literal's token text from ToStringWithoutCommaAtEnd becomes the source of a
                // one-value list.
                rightOperand = new InClauseLiteral(new Token(rightOperand.Token.ToStringWithoutCommaAtEnd()), false);
            }
            else if (rightOperand is NegationOperator)
            {
                // A negation operator supplies its combined token as the list source instead.
                rightOperand = new InClauseLiteral(((NegationOperator)rightOperand).GetCombinedToken(), false);
            }
            else
            {
                // Any other right operand is rejected during parsing with
                // ExpressionParserException.
                throw new ExpressionParserException(String.Format("Cannot parse {0} as an NOT IN argument", rightOperand.GetExpression(false)));
            }
            // The replacement literal is new and needs this operator's context. The early return
            // above skips this step when the right operand was already an InClauseLiteral.
            rightOperand.Context = context;
        }

        public override string GetExpression(Boolean useAlias)
        {
            // Example: left text x, alias A and list text L give "( x A (L) )".
            return SQL_OPEN + leftOperand.GetExpression(useAlias) + " " +
                Alias +
                " (" +
                rightOperand.GetExpression(useAlias) +
                ") )";
        }

        public override object Resolve()
        {
            return ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            // Both operands null counts as true, and exactly one null counts as false.
            if (leftOperand.IsNull())
            {
                if (rightOperand.IsNull())
                {
                    return true;   // Both are null. So are in
                }
                else
                {
                    return false; // one is null, the other is not, then cannot be  in
                }
            }

            if (rightOperand.IsNull())
            {
                if (leftOperand.IsNull())
                {
                    return true;   // Both are null. So are in
                }
                else
                {
                    return false; // one is null, the other is not, then cannot be  in
                }
            }

            InClauseLiteral inClauseLiteral = rightOperand as InClauseLiteral;
            // Returns false at the first listed literal equal to the left operand; an empty list
            // leaves the result true.
            foreach (Literal literal in inClauseLiteral.Resolve() as List<Literal>)
            {
                if (EqualsOperator.ResolveBoolean(leftOperand, literal))
                {
                    return false;
                }
            }
            return true;
        }

        protected override string GetAlias()
        {
            if (context.AliasProvider == null)
            {
                return base.GetAlias();
            }
            return context.AliasProvider.NotIn;
        }

        public override void BuildSQLExpression(StringBuilder sbSQL, Boolean isBetweenAnd = false)
        {
            // isBetweenAnd is ignored. The output is the left operand, " NOT IN ", then the list
            // between "( " and " )".
            leftOperand.BuildSQLExpression(sbSQL, false);
            sbSQL.AppendFormat(SQL_OPERATOR, SQLToken);
            sbSQL.Append(SQL_OPEN);
            rightOperand.BuildSQLExpression(sbSQL, false);
            sbSQL.Append(SQL_CLOSE);
        }
    }
}
