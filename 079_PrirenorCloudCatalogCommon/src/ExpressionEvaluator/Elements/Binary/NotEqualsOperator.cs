/*
 * Evaluates an inequality between two operands, either as a boolean value or as expression text.
 * When an alias provider is present, a comparison with a null literal on one side is rendered as a
 * not-null test on the other operand; otherwise the inherited binary form is used. Evaluation
 * checks nulls first, then tries boolean, numeric and date comparison in that order, and falls
 * back to object equality.
 */
using System;

using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Binary
{
    public class NotEqualsOperator : BinaryOperator, IBooleanElement
    {
        public NotEqualsOperator(OperatorToken token)
            : base(token)
        {
        }

        public override string GetExpression(bool useAlias)
        {
            // Two null literals have no operand to test, so they keep the plain binary rendering.
            if ((leftOperand is NullLiteral) && (rightOperand is NullLiteral))
            {
                return base.GetExpression(useAlias);
            }

            if (leftOperand is NullLiteral && context.AliasProvider != null)
            {
                // The null side is dropped and only the other operand is rendered, through the
                // provider's IsNotNull form.
                return UnaryOperator.GetExpression(rightOperand, useAlias, false, context.AliasProvider.IsNotNull);
            }

            if (rightOperand is NullLiteral && context.AliasProvider != null)
            {
                return UnaryOperator.GetExpression(leftOperand, useAlias, false, context.AliasProvider.IsNotNull);
            }

            return base.GetExpression(useAlias);
        }

        public override Object Resolve()
        {
            return ResolveBoolean();
        }

        /// <summary>
        /// A null operand decides the result at once: left null with right 5 gives true, and both
        /// null gives false.
        /// </summary>
        public bool ResolveBoolean()
        {
            if (leftOperand.IsNull())
            {
                if (rightOperand.IsNull())
                {
                    return false;
                }

                return true;
            }

            if (rightOperand.IsNull())
            {
                if (leftOperand.IsNull())
                {
                    return false;
                }

                return true;
            }

            // Boolean comparison is tried before numeric comparison, so operands that qualify for
            // both are compared by their boolean values.
            if (canResolveBoolean())
            {
                bool leftBoolean;
                if (leftOperand is IBooleanElement)
                {
                    leftBoolean = ((IBooleanElement)leftOperand).ResolveBoolean();
                }
                else
                {
                    leftBoolean = ((INumericElement)leftOperand).ResolveBoolean();
                }

                bool rightBoolean = false;
                if (rightOperand is IBooleanElement)
                {
                    rightBoolean = ((IBooleanElement)rightOperand).ResolveBoolean();
                }
                else
                {
                    rightBoolean = ((INumericElement)rightOperand).ResolveBoolean();
                }

                return leftBoolean != rightBoolean;
            }

            if (canResolveNumeric())
            {
                // The decimals are compared by value, so 2 and 2.0 are equal and the result is
                // false.
                return ((INumericElement)leftOperand).ResolveNumeric() != ((INumericElement)rightOperand).ResolveNumeric();
            }

            if (canResolveDateTime())
            {
                return ((IDateTimeElement)leftOperand).ResolveDate() != ((IDateTimeElement)rightOperand).ResolveDate();
            }

            // When no typed comparison applies, the resolved values are compared with Equals.
            return !leftOperand.Resolve().Equals(rightOperand.Resolve());
        }

        protected override string GetAlias()
        {
            if (context.AliasProvider == null)
            {
                return base.GetAlias();
            }

            // With a provider present, its NotEquals text replaces the default operator alias.
            return context.AliasProvider.NotEquals;
        }
    }
}
