/*
 * Defines the operator nodes of the expression tree and the comparison machinery they share.
 * FillArguments takes operands from a stack of already built elements, popping the right operand
 * before the left and linking both back to the operator as parent; resolving later walks down the
 * tree on demand. BinaryOperator holds the type tests that decide whether a pair of operands
 * compares as boolean, number or date, plus the membership test used when an XPath variable holds
 * an ArrayList. The concrete operators resolve comparisons, IN lists, LIKE patterns and arithmetic
 * through those tests, and the binary ones print their word from the context's AliasProvider when
 * one is set.
 */
using Vision.Expression.Elements.Literals;
using Vision.Expression.Exceptions;
using Vision.Expression.Interface;
using Vision.Expression.Tokens;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Vision.Expression.Elements {
    public abstract class GenericOperator : Element {

        /// <summary>
        /// Kept as an OperatorToken so Precedence can read the operator-specific value, which the
        /// base Token field does not expose without a cast.
        /// </summary>
        private OperatorToken operatorToken;

        public GenericOperator (OperatorToken operatorToken)
            : base ( operatorToken) {

            this.operatorToken = operatorToken;
        }

        public int Precedence {
            get {
                return operatorToken.Precedence;
            }
        }

        /// <summary>
        /// Takes this operator's operands off the argument stack; each implementation decides how
        /// many it pops.
        /// </summary>
        public abstract void FillArguments(Stack<Element> arguments);

        public abstract Literal FindLiteralVariableValue(VariableLiteral variableLiteral);
    }

    public abstract class BinaryOperator : GenericOperator {

        /// <summary>
        /// Both operands stay null until FillArguments runs; Resolve, Print and GetExpression
        /// dereference them without checks, so they need the operands filled first.
        /// </summary>
        protected Element leftOperand;
        protected Element rightOperand;

        public Element LeftOperand {
            get { return leftOperand; }
            set { leftOperand = value; }
        }

        public Element RightOperand {
            get { return rightOperand; }
            set { rightOperand = value; }
        }


        public BinaryOperator (OperatorToken token)
            : base ( token) {

        }

        /// <summary>
        /// The stack is last in, first out, so the right operand, pushed last, comes off first;
        /// e.g. with a pushed and then b, the node becomes a op b. An empty stack makes Pop throw
        /// InvalidOperationException.
        /// </summary>
        public override void FillArguments(Stack<Element> arguments) {

            this.rightOperand = arguments.Pop();
            this.leftOperand = arguments.Pop();

            // Null entries are skipped, so only real operands get a parent link back to this node.
            if( leftOperand != null)
                leftOperand.Parent = this;
            if( rightOperand != null)
                rightOperand.Parent = this;

        }

        /// <summary>
        /// Writes a parenthesised debug form to the console using the raw token text, not the
        /// alias.
        /// </summary>
        public override void Print() {
            System.Console.Write( "( " );
            leftOperand.Print();
            System.Console.Write( token.ToString() );
            rightOperand.Print();
            System.Console.Write( " )" );
        }

        /// <summary>
        /// Parenthesises the node so nested trees print unambiguously, e.g. ( ( a + b ) * c ); the
        /// Alias property supplies the AliasProvider word when one exists.
        /// </summary>
        public override String GetExpression( Boolean useAlias ) {
            return "( " + leftOperand.GetExpression( useAlias ) + " " + Alias + " " + rightOperand.GetExpression( useAlias ) + " )";
        }

        public override String ToString() {
            return this.leftOperand.ToString() + token.ToString() + this.rightOperand.ToString();
        }

        /// <summary>
        /// Compares by reference, so only this exact VariableLiteral instance matches, not another
        /// with the same name; the other side is returned only when it is a Literal, otherwise
        /// null.
        /// </summary>
        public override Literal FindLiteralVariableValue(VariableLiteral variableLiteral) {
            if( this.leftOperand == variableLiteral ) {
                return this.rightOperand as Literal;
            } else if( this.rightOperand == variableLiteral ) {
                return this.leftOperand as Literal;
            }
            return null;
        }

        /// <summary>
        /// A direct operand match returns the other operand's text. Otherwise the search recurses
        /// into the left operand when it is an operator, or else into the right one when it is a
        /// binary operator. For ( x = 5 ) and ( y = 6 ), searching for x descends left and returns
        /// "5"; the empty string signals that nothing was found.
        /// </summary>
        public override String GetLiteralValue( VariableLiteral variableLiteral ) {
            if( this.leftOperand == variableLiteral ) {
                return this.rightOperand.ToString();
            } else if( this.rightOperand == variableLiteral ) {
                return this.leftOperand.ToString();
            } else if( this.leftOperand is GenericOperator ) {
                var result =  leftOperand.GetLiteralValue( variableLiteral );
                // Only a non-empty result ends the search; an empty one falls through to the empty
                // return below.
                if(result.Length>0){
                    return result;
                }

            } else if( this.rightOperand is BinaryOperator ) {
                var result =  rightOperand.GetLiteralValue( variableLiteral );
                if(result.Length>0){
                    return result;
                }
            }

            return "";
        }

        /// <summary>
        /// Called before any numeric cast so a wrong type surfaces as InvalidDataTypeException
        /// carrying this operator and the offending operand; the left operand is checked first.
        /// </summary>
        protected void applyNumericOperandsValidation() {

            if( ! ( leftOperand is INumericElement ) ) {
                throw new InvalidDataTypeException( this, leftOperand );
            }

            if( ! ( rightOperand is INumericElement ) ) {
                throw new InvalidDataTypeException( this, rightOperand );
            }
        }

        /// <summary>
        /// The instance forms let subclasses override the checks for their own operands, while the
        /// static forms serve shared code such as EqualsOperator.ResolveBoolean.
        /// </summary>
        protected virtual Boolean canResolveNumeric() {
            return canResolveNumeric( leftOperand, rightOperand );
        }

        /// <summary>
        /// True only when both operands are INumericElement, both report IsNumeric, and at least
        /// one is a VariableLiteral; two numeric literals alone give false and leave the caller's
        /// fallback to decide.
        /// </summary>
        protected static Boolean canResolveNumeric( Element leftOperand, Element rightOperand ) {
            INumericElement leftNumeric = leftOperand as INumericElement;
            INumericElement rightNumeric = rightOperand as INumericElement;

            if( leftNumeric != null && rightNumeric != null &&
                leftNumeric.IsNumeric() && rightNumeric.IsNumeric() ) {

                if( leftOperand is VariableLiteral || rightOperand is VariableLiteral ) {
                    return true;
                }
            }

            return false;
        }

        protected virtual Boolean canResolveDateTime() {
            return canResolveDateTime( leftOperand, rightOperand );
        }

        /// <summary>
        /// Same rule as the numeric test, using IsDate: both sides must be dates and at least one
        /// must be a VariableLiteral.
        /// </summary>
        protected static Boolean canResolveDateTime( Element leftOperand, Element rightOperand ) {
            IDateTimeElement leftDate = leftOperand as IDateTimeElement;
            IDateTimeElement rightDate = rightOperand as IDateTimeElement;

            if( leftDate != null && rightDate != null &&
                leftDate.IsDate() && rightDate.IsDate() ) {

                if( leftOperand is VariableLiteral || rightOperand is VariableLiteral ) {
                    return true;
                }
            }
            return false;
        }

        protected virtual Boolean canResolveBoolean() {
            return canResolveBoolean( leftOperand, rightOperand );
        }

        /// <summary>
        /// Accepts boolean with boolean or boolean with numeric, never numeric with numeric, and
        /// then needs a VariableLiteral on at least one side. Every variable operand and every
        /// other numeric operand must also answer MayBeBoolean. E.g. variable x against the literal
        /// 1 passes only if both x and 1 may be boolean, while an AddOperator operand always fails.
        /// </summary>
        protected static Boolean canResolveBoolean( Element leftOperand, Element rightOperand ) {

            if( leftOperand is IBooleanElement && rightOperand is IBooleanElement
                || leftOperand is IBooleanElement && rightOperand is INumericElement
                || leftOperand is INumericElement && rightOperand is IBooleanElement ) {

                Boolean isVariable = leftOperand is VariableLiteral || rightOperand is VariableLiteral;

                VariableLiteral leftIsVariable = leftOperand as VariableLiteral;
                if( leftIsVariable != null ) {
                    isVariable = isVariable && leftIsVariable.MayBeBoolean();
                }

                VariableLiteral rightIsVariable = rightOperand as VariableLiteral;
                if( rightIsVariable != null ) {
                    isVariable = isVariable && rightIsVariable.MayBeBoolean();
                }

                // Variable operands were already asked above, so only non-variable numeric
                // operands are asked here.
                if( leftOperand is INumericElement && leftIsVariable == null ) {
                    isVariable = isVariable && ( ( INumericElement ) leftOperand ).MayBeBoolean();
                }

                if( rightOperand is INumericElement && rightIsVariable == null ) {
                    isVariable = isVariable && ( ( INumericElement ) rightOperand ).MayBeBoolean();
                }

                return isVariable;
            }

            return false;
        }

        protected static Boolean OperandIsCollection (Element operand){
            //If it is a StringLiteral then it should not be considered a collection.
            Boolean isCollection = false;

            if (operand is StringLiteral){
                isCollection = false;
            } else if (operand is XPathVariableLiteral && ((VariableLiteral)operand).InternalValue is System.Collections.ArrayList){
                isCollection = true;
            }
            return isCollection;
        }

        /// <summary>
        /// Returns true at the first item that equals the other operand's resolved value turned
        /// into text, and false for an empty list; e.g. items "red" and "blue" against a literal
        /// resolving to blue match at the second item.
        /// </summary>
        protected static Boolean ResolveCollection (Element collectionOperand, Element literalOperand){
            Boolean result = false;
            System.Collections.ArrayList collectionValues = ((VariableLiteral)collectionOperand).InternalValue as System.Collections.ArrayList;

            for (int i = 0; (i <collectionValues.Count); i = i + 1){
                if (collectionValues [i].Equals ( literalOperand.Resolve().ToString() )){
                    result = true;
                    break;
                }

            }

            return result;
        }
    }
}

namespace Vision.Expression.Elements.Binary {

    public class GreaterOrEqualsThanOperator : BinaryOperator, IBooleanElement {
        public GreaterOrEqualsThanOperator( OperatorToken token ) : base( token ) { }

        public override object Resolve() {
            return ResolveBoolean();
        }

        /// <summary>
        /// The date branch needs a VariableLiteral on one side; otherwise both operands are cast
        /// straight to INumericElement, and an operand that is not one throws InvalidCastException.
        /// </summary>
        public Boolean ResolveBoolean() {

            if( this.canResolveDateTime() ) {
                DateTime leftDate = ( ( IDateTimeElement ) this.leftOperand ).ResolveDate();
                return leftDate.Ticks >= ( ( IDateTimeElement ) this.rightOperand ).ResolveDate().Ticks;
            }

            return ( ( INumericElement ) leftOperand ).ResolveNumeric() >= ( ( INumericElement ) rightOperand ).ResolveNumeric();
        }

        protected override String GetAlias() {
            if( context.AliasProvider == null )
                return base.GetAlias();

            return context.AliasProvider.GreaterThanOrEquals;
        }
    }

    public class GreaterThanOperator : BinaryOperator, IBooleanElement {

        public GreaterThanOperator( OperatorToken token ) : base( token ) { }

        public override object Resolve() {
            return ResolveBoolean();
        }

        public Boolean ResolveBoolean() {

            if( this.canResolveDateTime() ) {
                DateTime leftDate = ( ( IDateTimeElement ) this.leftOperand ).ResolveDate();
                // Comparing Ticks ignores DateTime.Kind, so dates of different kinds are compared
                // by raw tick counts alone.
                return leftDate.Ticks > ( ( IDateTimeElement ) this.rightOperand ).ResolveDate().Ticks;
            }

            return ( ( INumericElement ) leftOperand ).ResolveNumeric() > ( ( INumericElement ) rightOperand ).ResolveNumeric();
        }

        protected override String GetAlias() {
            if( context.AliasProvider == null )
                return base.GetAlias();

            return context.AliasProvider.GreaterThan;
        }

    }

    public class InOperator : BinaryOperator, IBooleanElement {
        public InOperator( OperatorToken token ) : base( token ) { }

        /// <summary>
        /// Runs the base pop first so the operands exist, then rejects a non-literal right side. A
        /// lone number or quoted string, e.g. x in ('a'), is rewrapped as an InClauseLiteral from
        /// the same token, so resolving sees a list type.
        /// </summary>
        public override void FillArguments(Stack<Element> arguments) {

            base.FillArguments (arguments);

            if (!(rightOperand is Literal)){
                throw new ExpressionParserException (
                    String.Format("Cannot parse {0} as an IN argument", this.rightOperand.GetExpression(false)));
            }

            if( rightOperand is NumericLiteral || rightOperand is StringLiteral ){
                rightOperand = new InClauseLiteral (rightOperand.Token);
                // The new literal is not built through LiteralFactory, so it gets this operator's
                // context by hand.
                rightOperand.Context = context;
            }

        }

        /// <summary>
        /// Adds an extra pair of parentheses around the list operand that the base binary form
        /// lacks.
        /// </summary>
        public override String GetExpression(Boolean useAlias) {
            return "( " + leftOperand.GetExpression( useAlias ) + " " + Alias + " (" + rightOperand.GetExpression( useAlias ) + ") )";
        }

        public override object Resolve() {
            return ResolveBoolean();
        }

        /// <summary>
        /// Applies the same null rules as EqualsOperator, then compares each list entry with
        /// EqualsOperator.ResolveBoolean. It returns at the first match, so an empty list yields
        /// false.
        /// </summary>
        public Boolean ResolveBoolean() {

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

            // Relies on FillArguments having put the list into InClauseLiteral form, whose Resolve
            // yields a List of Literal.
            List<Literal> values = ( rightOperand as InClauseLiteral ).Resolve() as List<Literal>;

            foreach( Literal literalClause in values ) {
                Boolean equals = EqualsOperator.ResolveBoolean( leftOperand, literalClause );

                if( equals ) {
                    return true;
                }
            }

            return false;
        }

        protected override String GetAlias() {
            if( context.AliasProvider == null )
                return base.GetAlias();

            return context.AliasProvider.In;
        }
    }

    public class LessOrEqualsThanOperator : BinaryOperator, IBooleanElement {
        public LessOrEqualsThanOperator( OperatorToken token ) : base( token ) { }

        public override object Resolve() {
            return ResolveBoolean();
        }

        public Boolean ResolveBoolean() {

            if( this.canResolveDateTime() ) {
                DateTime leftDate = ( ( IDateTimeElement ) this.leftOperand ).ResolveDate();
                return leftDate.Ticks <= ( ( IDateTimeElement ) this.rightOperand ).ResolveDate().Ticks;
            }

            return ( ( INumericElement ) leftOperand ).ResolveNumeric() <= ( ( INumericElement ) rightOperand ).ResolveNumeric();
        }

        protected override String GetAlias() {
            if( context.AliasProvider == null )
                return base.GetAlias();

            return context.AliasProvider.LessOrEquals;
        }
    }


    public class LessThanOperator : BinaryOperator, IBooleanElement {

        public LessThanOperator( OperatorToken token ) : base( token ) { }

        public override object Resolve() {
            return ResolveBoolean();
        }

        public Boolean ResolveBoolean() {

            if( this.canResolveDateTime() ) {
                DateTime leftDate = ( ( IDateTimeElement ) this.leftOperand ).ResolveDate();
                return leftDate.Ticks < ( ( IDateTimeElement ) this.rightOperand ).ResolveDate().Ticks;
            }

            return ( ( INumericElement ) leftOperand ).ResolveNumeric() < ( ( INumericElement ) rightOperand ).ResolveNumeric();
        }

        protected override String GetAlias() {
            if( context.AliasProvider == null )
                return base.GetAlias();

            return context.AliasProvider.LessThan;
        }
    }

    public class LikeOperator : BinaryOperator, IBooleanElement {
        /// <summary>
        /// Held as an integer; the chars it is compared with widen to their integer codes.
        /// </summary>
        private const Int32 LIKE_WILDCARD = '%';

        public LikeOperator( OperatorToken token ) : base( token ) { }

        public override object Resolve() {
            return ResolveBoolean();
        }

        public Boolean ResolveBoolean() {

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

            // Matches the resolved left value's text against the right operand's raw token text,
            // both lowercased, so case is ignored. Positions 1 and Length - 2 are the characters
            // just inside the quotes around a string token.
            String value = leftOperand.Resolve().ToString().ToLower();

            // Pattern starts with '%' ?
            Boolean startsWithPercentage = rightOperand.Token.GetCharAt( 1 ) == LIKE_WILDCARD;

            // Pattern ends with '%' ?
            Boolean endsWithPercentage = rightOperand.Token.GetCharAt( rightOperand.Token.Length - 2 ) == LIKE_WILDCARD;

            String valueToCompare;

            // Contains
            if( startsWithPercentage && endsWithPercentage ) {
                // Strips the quote and the wildcard at each end before testing; e.g. '%ab%' checks
                // whether the value contains ab, '%ab' whether it ends with ab, and 'ab%' whether
                // it starts with ab.
                valueToCompare = rightOperand.Token.GetStringFromTo( 2, rightOperand.Token.Length - 2 ).ToLower();

                return value.ToString().Contains( valueToCompare );

            } else if( startsWithPercentage && !endsWithPercentage ) {

                valueToCompare = rightOperand.Token.GetStringFromTo( 2, rightOperand.Token.Length - 1 ).ToLower();

                return value.ToString().EndsWith( valueToCompare );

            } else if( !startsWithPercentage && endsWithPercentage ) {

                valueToCompare = rightOperand.Token.GetStringFromTo( 1, rightOperand.Token.Length - 2 ).ToLower();

                return value.StartsWith( valueToCompare );
            }

            // With no wildcard at either end the match is exact, and a % inside the pattern is
            // taken literally; e.g. 'ab' matches only the value ab, in any case.
            valueToCompare = rightOperand.Token.GetStringFromTo( 1, rightOperand.Token.Length - 1 ).ToLower();

            return value.Equals( valueToCompare );
        }

        protected override String GetAlias() {
            if( context.AliasProvider == null )
                return base.GetAlias();

            return context.AliasProvider.Like;
        }
    }

    public class MultiplyOperator : BinaryOperator, INumericElement {

        public MultiplyOperator( OperatorToken token )
            : base( token ) {

        }

        public override object Resolve() {
            return ResolveNumeric();
        }

        public Decimal ResolveNumeric() {

            this.applyNumericOperandsValidation();

            // Validated like addition; decimal multiplication adds the operands' scales, e.g. 1.5
            // * 4 gives 6.0.
            return ( ( INumericElement ) leftOperand ).ResolveNumeric() * ( ( INumericElement ) rightOperand ).ResolveNumeric();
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

            return context.AliasProvider.Multiply;
        }
    }

    public class NotEqualsOperator : BinaryOperator, IBooleanElement {
        public NotEqualsOperator( OperatorToken token ) : base( token ) { }

        /// <summary>
        /// Mirrors EqualsOperator's printing, using the IsNotNull word when one side is null.
        /// </summary>
        public override String GetExpression( Boolean useAlias ) {

            // x != null
            if( this.leftOperand is NullLiteral && this.rightOperand is NullLiteral ) {
                return base.GetExpression( useAlias );
            }

            if( this.leftOperand is NullLiteral && context.AliasProvider != null ) {
                return UnaryOperator.GetExpression ( rightOperand, useAlias, false, context.AliasProvider.IsNotNull);
            }

            if( this.rightOperand is NullLiteral && context.AliasProvider != null ) {
                return UnaryOperator.GetExpression ( leftOperand, useAlias, false, context.AliasProvider.IsNotNull);
            }

            return base.GetExpression( useAlias );
        }

        public override object Resolve() {
            return ResolveBoolean();
        }

        /// <summary>
        /// Negates each equality rule: both null gives false, exactly one null gives true, and the
        /// boolean, numeric, date and object comparisons follow in the same order with inverted
        /// results.
        /// </summary>
        public Boolean ResolveBoolean() {

            if( leftOperand.IsNull() ) {
                if( rightOperand.IsNull() ) {
                    return false;
                }
                return true;
            }

            if( rightOperand.IsNull() ) {
                if( leftOperand.IsNull() ) {
                    return false;
                }
                return true;
            }

            // 'a' != 0; 'a' == 'b'
            if( this.canResolveBoolean() ) {

                Boolean leftBoolValue;
                if( leftOperand is IBooleanElement ) {
                    leftBoolValue = ( ( IBooleanElement ) leftOperand ).ResolveBoolean();
                } else {
                    leftBoolValue = ( ( INumericElement ) leftOperand ).ResolveBoolean();
                }

                Boolean rightBoolValue = false;
                if( rightOperand is IBooleanElement ) {
                    rightBoolValue = ( ( IBooleanElement ) rightOperand ).ResolveBoolean();
                } else {
                    rightBoolValue = ( ( INumericElement ) rightOperand ).ResolveBoolean();
                }

                return leftBoolValue != rightBoolValue;
            }

            // '1' != 0, 0 == 0
            if( this.canResolveNumeric() ) {
                return ( ( INumericElement ) leftOperand ).ResolveNumeric() != ( ( INumericElement ) rightOperand ).ResolveNumeric();
            }

            // x != x
            if( this.canResolveDateTime() ) {
                return ( ( IDateTimeElement ) leftOperand ).ResolveDate() != ( ( IDateTimeElement ) rightOperand ).ResolveDate();
            }

            // x != x
            return !leftOperand.Resolve().Equals( rightOperand.Resolve() );
        }

        protected override String GetAlias() {
            if( context.AliasProvider == null ) {
                return base.GetAlias();
            }

            return context.AliasProvider.NotEquals;
        }
    }

    public class OrOperator : BinaryOperator, IBooleanElement {

        public OrOperator(OperatorToken token)
            : base( token ) {

        }

        public override object Resolve() {
            return ResolveBoolean();
        }

        public Boolean ResolveBoolean() {

            // Short-circuits: the right operand is resolved only when the left one is false.
            return ( ( IBooleanElement ) leftOperand ).ResolveBoolean() || ( ( IBooleanElement ) rightOperand ).ResolveBoolean();
        }

        protected override String GetAlias() {
            if( context.AliasProvider == null )
                return base.GetAlias();

            return context.AliasProvider.Or;
        }
    }

    /// <summary>
    /// A placeholder operator with no operands: it pops nothing, resolves to null, prints nothing
    /// and renders as an empty string.
    /// </summary>
    public class ParenthesisOperator : GenericOperator {

        public ParenthesisOperator(OperatorToken token) : base(token) {

        }

        public override object Resolve() { return null; }

        public override void FillArguments(Stack<Element> arguments) { }

        public override void Print() { }

        public override String GetExpression(Boolean useAlias) {
            return "";
        }

        public override Literal FindLiteralVariableValue(VariableLiteral variableLiteral) {
            return null;
        }

        /// <summary>
        /// Returns only an alias set through the Alias property, with no token fallback, so it is
        /// null until one is assigned.
        /// </summary>
        protected override String GetAlias() {
            return sAlias;
        }
    }

    public class SubstractOperator : BinaryOperator, INumericElement {

        public SubstractOperator( OperatorToken token )
            : base( token ) {

        }

        public override object Resolve() {
            return ResolveNumeric();
        }

        public Decimal ResolveNumeric() {

            this.applyNumericOperandsValidation();

            // Subtracts left minus right in operand order, e.g. 10 - 3.25 gives 6.75.
            return ( ( INumericElement ) leftOperand ).ResolveNumeric() - ( ( INumericElement ) rightOperand ).ResolveNumeric();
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

            return context.AliasProvider.Substract;
        }
    }
}
