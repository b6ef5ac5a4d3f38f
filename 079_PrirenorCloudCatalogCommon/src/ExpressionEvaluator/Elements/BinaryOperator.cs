namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Exceptions;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;
    /// <summary>
    /// Binary Operator base Implementation
    /// </summary>
    public abstract class BinaryOperator : GenericOperator
    {
        protected Element leftOperand;
        protected Element rightOperand;
        public Element LeftOperand { get { return this.leftOperand; } set { this.leftOperand = value; } }
        public Element RightOperand { get { return this.rightOperand; } set { this.rightOperand = value; } }
        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryOperator"/> class.
        /// </summary>
        /// <param name="token">The token.</param>
        public BinaryOperator(OperatorToken token)
            : base(token)
        {
        }

        #region IGenericOperator Members
        /// <summary>
        /// Fills the <see cref="Elements"/> (operands) of a binary operator
        /// </summary>
        /// <param name="arguments">The <see cref="Elements"/> stack</param>
        public override void FillArguments(Stack<Element> arguments)
        {
            // Operands come off a postfix stack, so the right operand is on top and must be popped
            // first.
            this.rightOperand = arguments.Pop();
            this.leftOperand = arguments.Pop();

            // Null checks allow either pop to yield null; the parent is set only for real
            // elements.
            if(this.leftOperand != null)
            {
                this.leftOperand.Parent = this;
            }

            if(this.rightOperand != null)
            {
                this.rightOperand.Parent = this;
            }
        }
        #endregion


        #region IElement Members
        /// <summary>
        /// Prints the element
        /// </summary>
        public override void Print()
        {
            Console.Write("( ");
            // Print and GetExpression dereference both operands and need them filled beforehand.
            this.leftOperand.Print();
            Console.Write(this.token.ToString());
            this.rightOperand.Print();
            Console.Write(" )");
        }

        /// <summary>
        /// Gets the expression from this element
        /// </summary>
        /// <returns>The resulting expression</returns>
        public override string GetExpression(bool useAlias)
        {
            // Only nested operators get parentheses; the root prints bare, e.g. "a = 1" at the
            // root but "( a = 1 )" below it.
            if(!this.IsRoot)
            {
                return "( " + this.leftOperand.GetExpression(useAlias) + " " + this.Alias + " " + this.rightOperand.GetExpression(useAlias) + " )";
            }
            else
            {
                return this.leftOperand.GetExpression(useAlias) + " " + this.Alias + " " + this.rightOperand.GetExpression(useAlias);
            }
        }
        #endregion

        /// <summary>
        /// <see cref="Object"/> Override
        /// </summary>
        /// <returns>The converted string</returns>
        public override string ToString()
        {
            return this.leftOperand + token.ToString() + this.rightOperand;
        }

        public override Literal FindLiteralVariableValue(VariableLiteral variableLiteral)
        {
            // Matching is by reference, so only this exact VariableLiteral instance counts; the
            // other side is returned only if it is a Literal.
            return (leftOperand == variableLiteral) ? rightOperand as Literal :
                           ((rightOperand == variableLiteral) ? leftOperand as Literal :
                           null);
        }

        public override string GetLiteralValue(VariableLiteral variableLiteral)
        {
            // Returns the text of the operand opposite the variable, e.g. "5" for the tree of "x =
            // 5" when asked about x.
            if(leftOperand == variableLiteral)
            {
                return this.rightOperand.ToString();
            }
            else if(rightOperand == variableLiteral)
            {
                return this.leftOperand.ToString();
            }
            else
            {
                // Descends left into any operator but right only into binary operators; an empty
                // string means not found.
                if(this.leftOperand is GenericOperator)
                {
                    string result = this.leftOperand.GetLiteralValue(variableLiteral);
                    if(result.Length > 0) return result;
                }
                if(this.rightOperand is BinaryOperator)
                {
                    string result = this.rightOperand.GetLiteralValue(variableLiteral);
                    if(result.Length > 0) return result;
                }
            }

            return "";
        }

        /// <summary> 
        /// Apply validation for operands of an operator, if it is too numeric in their types
        /// </summary>
        protected void applyNumericOperandsValidation()
        {
            // Throws on the first side that does not implement INumericElement, left checked
            // before right.
            INumericElement leftNumericOperand = (this.leftOperand as INumericElement);
            INumericElement rightNumericOperand = (this.rightOperand as INumericElement);

            //Left Operand has invalid datatype associated
            if(leftNumericOperand == null)
            {
                throw new InvalidDataTypeException(this, this.leftOperand);
            }
            else
            {
                //Rigth Operand has invalid datatype associated
                if(rightNumericOperand == null)
                {
                    throw new InvalidDataTypeException(this, this.rightOperand);
                }
            }
        }

        //Checks to assure numeric resolution
        /// <summary>
        /// Determines whether this instance can resolve numeric
        /// </summary>
        /// <returns><c>true</c> if this instance can resolve numeric; otherwise, <c>false</c>.</returns>
        protected virtual bool canResolveNumeric()
        {
            return canResolveNumeric(this.leftOperand, this.rightOperand);
        }

        protected static bool canResolveNumeric(Element leftOperand, Element rightOperand)
        {
            INumericElement leftNumericOperand = (leftOperand as INumericElement);
            INumericElement rightNumericOperand = (rightOperand as INumericElement);

            // Both sides must report numeric and at least one must be a VariableLiteral; two
            // constants never resolve here.
            if(leftNumericOperand != null && rightNumericOperand != null)
            {
                if(leftNumericOperand.IsNumeric() && rightNumericOperand.IsNumeric())
                {
                    if(leftOperand is VariableLiteral || rightOperand is VariableLiteral)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether this instance can resolve date time.
        /// </summary>
        /// <returns><c>true</c> if this instance can resolve date time; otherwise, <c>false</c>.</returns>
        protected virtual bool canResolveDateTime()
        {
            return canResolveDateTime(leftOperand, rightOperand);
        }

        protected static bool canResolveDateTime(Element leftOperand, Element rightOperand)
        {
            IDateTimeElement leftTimeOperand = (leftOperand as IDateTimeElement);
            IDateTimeElement rightTimeOperand = (rightOperand as IDateTimeElement);

            // Same rule as the numeric check: both dates and at least one side a VariableLiteral.
            if(leftTimeOperand != null && rightTimeOperand != null)
            {
                if(leftTimeOperand.IsDate() && rightTimeOperand.IsDate())
                {
                    if(leftOperand is VariableLiteral || rightOperand is VariableLiteral)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether this instance can resolve boolean.
        /// </summary>
        /// <returns><c>true</c> if this instance can resolve boolean; otherwise, <c>false</c>.</returns>
        protected virtual bool canResolveBoolean()
        {
            return canResolveBoolean(leftOperand, rightOperand);
        }

        protected static bool canResolveBoolean(Element leftOperand, Element rightOperand)
        {
            bool canResolveBoolean;
            // Accepts boolean pairs, or boolean mixed with numeric, but never numeric with
            // numeric.
            if(leftOperand is IBooleanElement && rightOperand is IBooleanElement ||
                leftOperand is IBooleanElement && rightOperand is INumericElement ||
                leftOperand is INumericElement && rightOperand is IBooleanElement)
            {
                // At least one side must be a variable, and every variable or numeric side must
                // also allow a boolean reading.
                canResolveBoolean = leftOperand is VariableLiteral ||
                                rightOperand is VariableLiteral;

                VariableLiteral leftValOp = leftOperand as VariableLiteral;
                if(leftValOp != null)
                {
                    canResolveBoolean = canResolveBoolean && leftValOp.MayBeBoolean();
                }
                VariableLiteral rightValOp = rightOperand as VariableLiteral;
                if(rightValOp != null)
                {
                    canResolveBoolean = canResolveBoolean && rightValOp.MayBeBoolean();
                }

                if(leftOperand is INumericElement && leftValOp == null)
                {
                    canResolveBoolean = canResolveBoolean && ((INumericElement)leftOperand).MayBeBoolean();
                }
                if(rightOperand is INumericElement && rightValOp == null)
                {
                    canResolveBoolean = canResolveBoolean && ((INumericElement)rightOperand).MayBeBoolean();
                }
            }
            else
            {
                canResolveBoolean = false;
            }
            return canResolveBoolean;
        }

        /// <summary>
        /// Operands the is collection, 
        /// the method verifies any operand (not the EnumeratedSetLiteral variable 
        /// )and determines if the operand represent an enumerated collection of items
        /// </summary>
        /// <param name="operand"></param>
        protected static bool OperandIsCollection(Element operand)
        {
            // A StringLiteral is never a collection; only an XPathVariableLiteral whose value is
            // an ArrayList counts.
            bool IsCollection = false;
            if(operand is StringLiteral)
            {
                IsCollection = false;
            }
            else if(operand is XPathVariableLiteral && (((VariableLiteral)operand).InternalValue) is ArrayList)
            {
                //list type definition
                IsCollection = true;
            }

            return IsCollection;
        }

        /// <summary>
        /// Resolves the EnumeratedSetLiteral (must go the left side of the operand), 
        /// and resolves the literal value on the right side of the operand. Then apply 
        /// the operand between that resulting Elements checking the enumeraded set(in case of IN operand)
        /// </summary>
        /// <param name="collectionOperand"></param>
        /// <param name="literalOperand"></param>
        protected static bool ResolveCollection(Element collectionOperand, Element literalOperand)
        {
            bool result = false;
            // The collection operand must be a VariableLiteral holding an ArrayList, otherwise the
            // cast or the Count access throws.
            ArrayList enumeratedItems = ((VariableLiteral)collectionOperand).InternalValue as ArrayList;
            for(int i = 0; i < enumeratedItems.Count; i++)
            {
                // Items are matched with Equals against the resolved value's string form, so an
                // item must be stored as a string to match.
                if(enumeratedItems[i].Equals(literalOperand.Resolve().ToString()))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }
    }
}
