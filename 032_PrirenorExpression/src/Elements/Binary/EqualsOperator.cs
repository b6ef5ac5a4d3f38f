/*
 * Decides equality between two elements of any kind, and renders a comparison with null as an IS
 * NULL form both in alias expressions and in SQL. The static ResolveBoolean holds the comparison
 * rules, and InOperator calls it once for each listed value.
 */
namespace Prirenor.Expression.Elements.Binary
{
    using System;
    using Prirenor.Expression.Elements.Literals;
    using Prirenor.Expression.Interface;
    using Prirenor.Expression.Tokens;

    /// <summary>
    ///     Relational equals operator.
    /// </summary>
    public class EqualsOperator : BinaryOperator, IBooleanElement
    {
        private const string SQL_OPERATOR = " IS NULL ";

        public EqualsOperator(OperatorToken token) : base(token)
        {
        }

        public override string SQLToken
        {
            get { return "="; }
        }

        public override object Resolve()
        {
            return this.ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            return ResolveBoolean(leftOperand, rightOperand);
        }

        /// <summary>
        /// A null on one side is rendered as an is-null test on the other side through
        /// UnaryOperator.GetExpression, but only when an alias provider exists; without one, or
        /// when both sides are null, the plain binary form is kept.
        /// </summary>
        public override string GetExpression(bool useAlias)
        {
            if (leftOperand is NullLiteral && rightOperand is NullLiteral)
                return base.GetExpression(useAlias);
            else if (leftOperand is NullLiteral && context.AliasProvider != null)
                return UnaryOperator.GetExpression(rightOperand, useAlias, false,
                    context.AliasProvider.IsNull);
            else if (rightOperand is NullLiteral && context.AliasProvider != null)
                return UnaryOperator.GetExpression(leftOperand, useAlias, false,
                    context.AliasProvider.IsNull);

            return base.GetExpression(useAlias);
        }

        public static bool ResolveBoolean(Element leftOperand, Element rightOperand)
        {

            // Null handling comes first, so two nulls are equal, a null against any value is
            // unequal, and no typed resolve is tried on a null operand.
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

            // Type branches are tried in a fixed order: boolean, numeric, date, a collection on
            // either side, then Guid, and the first that applies decides. A boolean side uses its
            // IBooleanElement result, otherwise the numeric element's ResolveBoolean.
            if (canResolveBoolean(leftOperand, rightOperand))
                return ((leftOperand as IBooleanElement)?.ResolveBoolean() ?? ((INumericElement) leftOperand).ResolveBoolean()) == ((rightOperand as IBooleanElement)?.ResolveBoolean() ?? ((INumericElement) rightOperand).ResolveBoolean());
            else if (canResolveNumeric(leftOperand, rightOperand))
                return ((INumericElement) leftOperand).ResolveNumeric() == ((INumericElement) rightOperand).ResolveNumeric();
            else if (canResolveDateTime(leftOperand, rightOperand))
                return ((IDateTimeElement) leftOperand).ResolveDate() == ((IDateTimeElement) rightOperand).ResolveDate();
            else if (OperandIsCollection(leftOperand)) return ResolveCollection(leftOperand, rightOperand);
            else if (OperandIsCollection(rightOperand)) return ResolveCollection(rightOperand, leftOperand);
            else if (leftOperand.Resolve() is Guid)
            {
                // The other side is rendered to text and parsed as a Guid, so text that is not a
                // valid Guid makes the constructor throw FormatException.
                var rightValue = new Guid(rightOperand.Resolve().ToString());
                return leftOperand.Resolve().Equals(rightValue);
            }
            else if (rightOperand.Resolve() is Guid)
            {
                var leftValue = new Guid(leftOperand.Resolve().ToString());
                return rightOperand.Resolve().Equals(leftValue);
            }

            // Falls back to text: a case-insensitive ordinal comparison when the check allows it,
            // so "abc" equals "ABC"; otherwise object Equals on the resolved values.
            if (IsCaseInsensitiveDefinitionInXPaths()) return string.Equals(leftOperand.Resolve().ToString(), rightOperand.Resolve().ToString(), StringComparison.OrdinalIgnoreCase);

            return leftOperand.Resolve().Equals(rightOperand.Resolve());
        }

        /// <summary>
        /// The right side is checked first, so when both sides are null the left operand is written
        /// before " IS NULL ".
        /// </summary>
        public override void BuildSQLExpression(System.Text.StringBuilder sbSQL, bool isBetweenAnd = false)
        {
            // A null on either side becomes "x IS NULL" on the other operand.
            if (rightOperand is NullLiteral)
            {
                leftOperand.BuildSQLExpression(sbSQL);
                sbSQL.Append(SQL_OPERATOR);
            }
            else if (leftOperand is NullLiteral)
            {
                rightOperand.BuildSQLExpression(sbSQL);
                sbSQL.Append(SQL_OPERATOR);
            }
            else
            {
                base.BuildSQLExpression(sbSQL);
            }
        }

        protected override string GetAlias()
        {
            if (context.AliasProvider == null) return base.GetAlias();

            return context.AliasProvider.Equals;
        }
    }
}
