/*
 * Implements four operator nodes of a parsed expression tree: addition, logical and, division and
 * equality. Each node works on the two operands that BinaryOperator.FillArguments attached, and
 * resolves by asking them for decimal or boolean values through INumericElement and
 * IBooleanElement. The arithmetic nodes report themselves as numeric and never boolean, which
 * steers the comparison helpers toward numeric handling. Equality tries null, boolean, numeric,
 * date and collection comparison in that order before falling back to object equality. Each node's
 * printed word comes from the context's AliasProvider when one is set, and from the token text
 * otherwise.
 */
using Vision.Expression.Elements.Literals;
using Vision.Expression.Exceptions;
using Vision.Expression.Interface;
using Vision.Expression.Tokens;
using System;

namespace Vision.Expression.Elements.Binary {
    public class AddOperator : BinaryOperator, INumericElement {

        public AddOperator( OperatorToken token )
            : base( token ) {

        }

        public override object Resolve() {
            return ResolveNumeric();
        }

        /// <summary>
        /// Validates both operands first, so a wrong operand type raises InvalidDataTypeException
        /// naming this operator rather than failing on the cast; then adds the two decimals, e.g.
        /// 2.5 + 4 gives 6.5.
        /// </summary>
        public Decimal ResolveNumeric() {

            this.applyNumericOperandsValidation();

            return ( ( INumericElement ) leftOperand ).ResolveNumeric()
                + ( ( INumericElement ) rightOperand ).ResolveNumeric();
        }

        /// <summary>
        /// Answering numeric but never boolean matters to canResolveBoolean: a non-variable numeric
        /// operand must answer true to MayBeBoolean, and this node answers false, so comparisons
        /// treat it as a number.
        /// </summary>
        public Boolean IsNumeric() {
            return true;
        }

        public Boolean ResolveBoolean() {
            return false;
        }

        public Boolean MayBeBoolean() {
            return false;
        }

        /// <summary>
        /// Uses the provider's word when a provider exists; otherwise the base alias, which is the
        /// token text unless an alias was assigned.
        /// </summary>
        protected override String GetAlias() {
            if( context.AliasProvider == null )
                return base.GetAlias();

            return context.AliasProvider.Add;
        }
    }

    public class AndOperator : BinaryOperator, IBooleanElement {

        public AndOperator(OperatorToken token)
            : base( token ) {

        }

        public override object Resolve() {
            return ResolveBoolean();
        }

        public Boolean ResolveBoolean() {

            // C# short-circuiting means the right operand is not resolved when the left one is
            // false.
            return ( ( IBooleanElement ) leftOperand ).ResolveBoolean() && ( ( IBooleanElement ) rightOperand ).ResolveBoolean();
        }

        protected override String GetAlias() {
            if( context.AliasProvider == null )
                return base.GetAlias();

            return context.AliasProvider.And;
        }
    }

    public class DivideByOperator : BinaryOperator, INumericElement {

        public DivideByOperator( OperatorToken token )
            : base( token ) {

        }

        public override object Resolve() {
            return ResolveNumeric();
        }

        public Decimal ResolveNumeric() {

            this.applyNumericOperandsValidation();

            // After the same operand validation, divides the decimals, e.g. 7 / 2 gives 3.5; a
            // zero right operand makes decimal division throw DivideByZeroException.
            return ( ( INumericElement ) leftOperand ).ResolveNumeric()
                / ( ( INumericElement ) rightOperand ).ResolveNumeric();
        }

        public Boolean IsNumeric() {
            return true;
        }

        public Boolean ResolveBoolean() {
            return false;
        }

        public Boolean MayBeBoolean() {
            return false;
        }

        protected override String GetAlias() {
            if( context.AliasProvider == null )
                return base.GetAlias();

            return context.AliasProvider.DivideBy;
        }
    }

    public class EqualsOperator : BinaryOperator, IBooleanElement {
        public EqualsOperator( OperatorToken token ) : base( token ) { }

        public override object Resolve() {
            return ResolveBoolean();
        }

        public Boolean ResolveBoolean() {
            return ResolveBoolean( this.leftOperand, this.rightOperand );
        }

        /// <summary>
        /// Renders comparison with null as an is-null form on the other operand, e.g. "x = null"
        /// prints via the IsNull word. Without an AliasProvider the plain form is kept.
        /// </summary>
        public override String GetExpression( Boolean useAlias ) {

            // x = null
            if( this.leftOperand is NullLiteral && this.rightOperand is NullLiteral ) {
                // With null on both sides there is no operand to hang an is-null word on, so the
                // binary form stays.
                return base.GetExpression( useAlias );
            }

            if( this.leftOperand is NullLiteral && context.AliasProvider != null ) {
                return UnaryOperator.GetExpression ( rightOperand, useAlias, false, context.AliasProvider.IsNull);
            }

            if( this.rightOperand is NullLiteral && context.AliasProvider != null ) {
                return UnaryOperator.GetExpression ( leftOperand, useAlias, false, context.AliasProvider.IsNull);
            }

            return base.GetExpression( useAlias );
        }

        /// <summary>
        /// Static so InOperator can reuse these rules for each list entry. Null on either side
        /// decides the result at once: both null gives true, exactly one null gives false.
        /// </summary>
        public static Boolean ResolveBoolean( Element leftOperand, Element rightOperand ) {

            if( leftOperand.IsNull() ) {
                if( rightOperand.IsNull() ) {
                    return true;
                }
                return false;
            }

            if( rightOperand.IsNull() ) {
                if( leftOperand.IsNull() ) {
                    return true;
                }
                return false;
            }



            // Boolean comparison is tried before numeric, so a variable compared with 1 or 0 is
            // compared as a truth value when both sides may be boolean; a numeric operand
            // contributes its ResolveBoolean value.
            if( BinaryOperator.canResolveBoolean( leftOperand, rightOperand ) ) {

                Boolean leftBoolValue = leftOperand is IBooleanElement
                    ? ( ( IBooleanElement ) leftOperand ).ResolveBoolean()
                    : ( ( INumericElement ) leftOperand ).ResolveBoolean();

                Boolean rightBoolValue = rightOperand is IBooleanElement
                    ? ( ( IBooleanElement ) rightOperand ).ResolveBoolean()
                    : ( ( INumericElement ) rightOperand ).ResolveBoolean();

                return leftBoolValue == rightBoolValue;
            }

            // The typed tests need at least one VariableLiteral operand, so two plain literals
            // skip them and reach the object Equals comparison at the end.
            if( BinaryOperator.canResolveNumeric( leftOperand, rightOperand ) ) {
                return ( ( INumericElement ) leftOperand ).ResolveNumeric() == ( ( INumericElement ) rightOperand ).ResolveNumeric();
            }

            if( BinaryOperator.canResolveDateTime( leftOperand, rightOperand ) ) {
                return ( ( IDateTimeElement ) leftOperand ).ResolveDate() == ( ( IDateTimeElement ) rightOperand ).ResolveDate();
            }

            // Note: IF THE VARIABLE IS A COLLECTION
            // The method OperandIsCollection should not return a true value in this point
            // because that means that the left operand is a StringLiteral that is also considered a VariableLiteral.
            // This happens because varialbeNames could have spaces and a variableLiteral has precedence over a StringLiteral.
            if ( BinaryOperator.OperandIsCollection(leftOperand)){
                return  BinaryOperator.ResolveCollection (leftOperand, rightOperand);
            }

            // Note: IF THE VARIABLE IS A COLLECTION
            // Cont.
            if ( BinaryOperator.OperandIsCollection(rightOperand)){
                // The arguments are swapped so the collection is always passed first, letting 'x'
                // = list match just as list = 'x' does.
                return  BinaryOperator.ResolveCollection (rightOperand, leftOperand);
            }

            // Last resort: compares the resolved objects with Equals, so for example a boxed
            // decimal and a string never match here.
            return leftOperand.Resolve().Equals( rightOperand.Resolve() );
        }

        protected override String GetAlias() {
            if( context.AliasProvider == null ) {
                return base.GetAlias();
            }

            return context.AliasProvider.Equals;
        }
    }
}
