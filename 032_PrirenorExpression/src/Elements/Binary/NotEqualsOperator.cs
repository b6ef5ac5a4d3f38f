/*
 * Tests two operands for inequality, choosing the comparison by operand kind. Null checks come
 * first, then boolean, decimal and date comparisons, then a string comparison that ignores case
 * when the XPath definition asks for it, and finally object equality. Expression text turns a
 * comparison with a null literal into an is-not-null form from the alias provider. SQL generation
 * writes IS NOT NULL for null literals and widens a comparison on a variable so rows where that
 * variable is NULL also qualify.
 */
using Prirenor.Expression.Elements.Literals;
using Prirenor.Expression.Interface;
using Prirenor.Expression.Tokens;
using System;
using System.Text;

namespace Prirenor.Expression.Elements.Binary
{
    public class NotEqualsOperator : BinaryOperator, IBooleanElement
    {
        private const String SQL_OPEN = "( ";
        private const String SQL_CLOSE = " )";
        /// <summary>
        /// Appended after the non-null operand when either side is a null literal; it is plain
        /// text, not a format string.
        /// </summary>
        private const String SQL_OPERATOR = " IS NOT NULL ";
        /// <summary>
        /// The format slot receives the left operand's SQLToken when the left side is a variable.
        /// </summary>
        private const String SQL_OPERATOR_TO_INCLUDE_NULLS = " OR ({0} IS NULL) ";

        public NotEqualsOperator(OperatorToken token) : base(token)
        {
            // Lets do nothing
        }

        public override string SQLToken
        {
            get
            {
                return "<>";
            }
        }

        public override String GetExpression(Boolean useAlias)
        {
            // Two null literals keep the plain binary form.
            if (leftOperand is NullLiteral && rightOperand is NullLiteral) {
                return base.GetExpression(useAlias);
            }

            // A comparison against null is rendered as an "is not null" test on the other operand.
            if (leftOperand is NullLiteral && context.AliasProvider != null) {
                return UnaryOperator.GetExpression(
                    rightOperand, useAlias, false, context.AliasProvider.IsNotNull
                );
            }

            if (rightOperand is NullLiteral && context.AliasProvider != null) {
                return UnaryOperator.GetExpression(
                    leftOperand, useAlias, false, context.AliasProvider.IsNotNull
                );
            }

            // This is also reached when one side is a null literal but the context has no alias
            // provider.
            return base.GetExpression(useAlias);
        }

        public override object Resolve()
        {
            return ResolveBoolean();
        }

        public bool ResolveBoolean()
		{
            if(leftOperand.IsNull())
            {
                if(rightOperand.IsNull())
                {
                    return false;  // Both are null. So are not not equals
                } else
                {
                    return true; // one is null, the other is not, then are not equals
                }
            }

            if(rightOperand.IsNull())
            {
                if(leftOperand.IsNull())
                {
                    return false;   // Both are null. So are not not equals
                } else
                {
                    return true; // one is null, the other is not, then are not equals
                }
            }

            // Boolean is tried before numeric, so operands that can resolve either way are
            // compared as truth values. An operand that does not implement IBooleanElement is read
            // through INumericElement.ResolveBoolean.
            if(canResolveBoolean())
            {
                Boolean bLeftResolved = false;

                if (leftOperand is IBooleanElement)
                {
                    bLeftResolved = ((IBooleanElement)leftOperand).ResolveBoolean();
                }
                else
                {
                    bLeftResolved = ((INumericElement)leftOperand).ResolveBoolean();
                }

                Boolean bRightResolved = false;

                if (rightOperand is IBooleanElement)
                {
                    bRightResolved = ((IBooleanElement)rightOperand).ResolveBoolean();
                }
                else
                {
                    bRightResolved = ((INumericElement)rightOperand).ResolveBoolean();
                }

                // Example: a true left operand and a false right operand give !(true == false),
                // which is true.
                return !(bLeftResolved == bRightResolved);
            }

            if(canResolveNumeric())
            {
                return ((INumericElement)leftOperand).ResolveNumeric() !=
                    ((INumericElement)rightOperand).ResolveNumeric();
            }

            if(canResolveDateTime())
            {
                // DateTime inequality compares tick counts only and ignores DateTimeKind.
                return
                    ((IDateTimeElement)leftOperand).ResolveDate() !=
                    ((IDateTimeElement)rightOperand).ResolveDate();
            }

			if(IsCaseInsensitiveDefinitionInXPaths())
			{
                // This is an ordinal ignore-case comparison of the resolved texts, so "Abc" and
                // "aBC" count as equal and the result is false.
                return !String.Equals(leftOperand.Resolve().ToString(), rightOperand.Resolve().ToString(), StringComparison.OrdinalIgnoreCase);
			}

            // The fallback relies on the Equals method of the left resolved value.
            return !leftOperand.Resolve().Equals(rightOperand.Resolve());

        }

        public override void BuildSQLExpression(StringBuilder sbSQL, Boolean isBetweenAnd = false)
        {
            // A null literal on either side produces only the other operand followed by IS NOT
            // NULL.
            if (rightOperand is NullLiteral)
            {
                leftOperand.BuildSQLExpression(sbSQL, false);
                sbSQL.Append(SQL_OPERATOR);
                return;
            }

            if (leftOperand is NullLiteral)
            {
                rightOperand.BuildSQLExpression(sbSQL, false);
                sbSQL.Append(SQL_OPERATOR);
                return;
            }

            // Example: for a left variable whose SQLToken is A, the output is "( ", then the base
            // comparison, then " OR (A IS NULL)  )", so rows where A is NULL also satisfy the
            // inequality.
            if (leftOperand is VariableLiteral)
            {
                sbSQL.AppendFormat(SQL_OPEN);
                base.BuildSQLExpression(sbSQL, false);
                sbSQL.AppendFormat(SQL_OPERATOR_TO_INCLUDE_NULLS, leftOperand.SQLToken);
                sbSQL.AppendFormat(SQL_CLOSE);
                return;
            }
            
            // isBetweenAnd is ignored here and in every branch above; operands are always built
            // with false.
            base.BuildSQLExpression(sbSQL, false);
        }

        protected override string GetAlias()
        {
            if (context.AliasProvider == null)
            {
                return base.GetAlias();
            }
            return context.AliasProvider.NotEquals;
        }
    }
}
