/*
 * Numeric subtraction node that resolves to the left operand minus the right operand as decimals
 * and never acts as a boolean. It renders with the alias provider's Substract text when a provider
 * exists.
 */
using System;

using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Binary
{
    public class SubstractOperator : BinaryOperator, INumericElement
    {
        public SubstractOperator(OperatorToken token)
            : base(token)
        {

        }

        public override Object Resolve()
        {
            return this.ResolveNumeric();
        }

        public decimal ResolveNumeric()
        {
            // Validation runs before the operands are cast to INumericElement; with valid
            // operands, 10 and 3 give 7.
            applyNumericOperandsValidation();
            return ((INumericElement)leftOperand).ResolveNumeric() - ((INumericElement)rightOperand).ResolveNumeric();
        }

        public bool IsNumeric()
        {
            return true;
        }

        /// <summary>
        /// ResolveBoolean always returns false and MayBeBoolean also returns false, so a
        /// subtraction never yields a truth value.
        /// </summary>
        public bool ResolveBoolean()
        {
            return false;
        }

        public bool MayBeBoolean()
        {
            return false;
        }

        protected override string GetAlias()
        {
            if (context.AliasProvider == null)
            {
                return base.GetAlias();
            }

            return context.AliasProvider.Substract;
        }
    }
}
