/*
 * Equality node whose static ResolveBoolean is also used by InOperator, once per list entry. That
 * comparison tries its cases in a fixed order: null handling, boolean views, decimal values,
 * dates, collection membership, and finally object Equals on the resolved values. The first case
 * whose base check admits the operand pair decides the result.
 */
using System;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Binary
{
    public class EqualsOperator : BinaryOperator, IBooleanElement
    {
        public EqualsOperator(OperatorToken token) : base(token) { }
        public override object Resolve()
        {
            return this.ResolveBoolean();
        }

        public bool ResolveBoolean()
        {
            return ResolveBoolean(leftOperand, rightOperand);
        }

        /// <summary>
        /// A comparison with null is rendered in the unary is-null form when an AliasProvider is
        /// set.
        /// </summary>
        public override string GetExpression(bool useAlias)
        {
             //Does not apply NullLiteral expression (currently writes it unary)
            if (leftOperand is NullLiteral && rightOperand is NullLiteral)
            {
                // Two null literals keep the ordinary binary rendering rather than the unary form.
                return base.GetExpression(useAlias);
            }
           
            if (leftOperand is NullLiteral && context.AliasProvider != null)
            {
                return UnaryOperator.GetExpression(rightOperand, useAlias, false, context.AliasProvider.IsNull);
            }
            if (rightOperand is NullLiteral && context.AliasProvider != null)
            {
                return UnaryOperator.GetExpression(leftOperand, useAlias, false, context.AliasProvider.IsNull);
            }
            return base.GetExpression(useAlias);
        }

        /// <summary>
        /// Null handling: two nulls are equal, and exactly one null gives false before any type
        /// check runs.
        /// </summary>
        public static bool ResolveBoolean(Element leftOperand, Element rightOperand)
        {
            if (leftOperand.IsNull())
            {
                if (rightOperand.IsNull())
                {
                    return true;
                }
                return false;
            }
            if (rightOperand.IsNull())
            {
                if (leftOperand.IsNull())
                {
                    return true;
                }
                return false;
            }
            // Booleans are tried before numbers. If the base check admits a NumericLiteral here,
            // its boolean view makes 1 true and every other value false, so 1 equals true and 2
            // equals false.
            if (BinaryOperator.canResolveBoolean(leftOperand, rightOperand))
            {
                // Each side takes its IBooleanElement view when it has one; otherwise its
                // INumericElement view is used.
                bool left = leftOperand is IBooleanElement ? (leftOperand as IBooleanElement).ResolveBoolean() : (leftOperand as INumericElement).ResolveBoolean();
                bool right = rightOperand is IBooleanElement ? (rightOperand as IBooleanElement).ResolveBoolean() : (rightOperand as INumericElement).ResolveBoolean();
                return left == right;
            }
            if (BinaryOperator.canResolveNumeric(leftOperand, rightOperand))
            {
                return ((INumericElement)leftOperand).ResolveNumeric() == ((INumericElement)rightOperand).ResolveNumeric();
            }
            // DateTime equality compares ticks only, so two values with the same ticks but a
            // different Kind count as equal.
            if (BinaryOperator.canResolveDateTime(leftOperand, rightOperand))
            {
                return ((IDateTimeElement)leftOperand).ResolveDate() == ((IDateTimeElement)rightOperand).ResolveDate();
            }
            // A collection on either side is passed as the first argument of ResolveCollection,
            // with the other operand second.
            if (BinaryOperator.OperandIsCollection(leftOperand))
            {
                return BinaryOperator.ResolveCollection(leftOperand, rightOperand);
            }
            if (BinaryOperator.OperandIsCollection(rightOperand))
            {
                return BinaryOperator.ResolveCollection(rightOperand, leftOperand);
            }
            // Fallback uses object.Equals on the boxed values, so types must match as well. For
            // example, a string "5" and a decimal 5 are not equal.
            return leftOperand.Resolve().Equals(rightOperand.Resolve());
        }

        protected override string GetAlias()
        {
            if (context.AliasProvider == null)
            {
                return base.GetAlias();
            }
            return context.AliasProvider.Equals;
        }
    }
}
