/*
 * A named variable whose value is supplied later through InternalValue. Setting the value records
 * whether it is a date, a number or a boolean, and the typed resolve methods convert it on demand.
 * The lookup helpers climb from this literal to the root of the operator tree, then go back down
 * through binary operators, collecting the value literals that FindLiteralVariableValue returns
 * for every variable sharing this token.
 */
namespace Prirenor.Expression.Elements.Literals
{
    using System;
    using System.Collections.Generic;
    using Prirenor.Expression.Elements.Binary;
    using Prirenor.Expression.Exceptions;
    using Prirenor.Expression.Interface;
    using Prirenor.Expression.Tokens;

    /// <summary>
    /// Class that store the literal that did not have a quote "'" in the start of the of the literal
    /// </summary>
    public class VariableLiteral : Literal, INumericElement, IBooleanElement, IDateTimeElement
    {
        private enum TokenType
        {
            NONE,
            ARGUMENT,
            OPERATOR,
            OPEN_PARENTHESIS,
            CLOSED_PARENTHESIS
        }

        /// <summary>
        /// A null here means undeclared for Resolve, ResolveBoolean and ResolveDate, and true for
        /// IsNull.
        /// </summary>
        private object internalValue;

        /// <summary>
        /// Starts with the variable's own token; subclasses may replace it with path segments.
        /// </summary>
        protected List<Token> path = new List<Token>();

        private bool bIsDate;

        private bool bIsNumeric;

        private bool bIsBoolean;

        /// <summary>
        /// Value of variable.
        /// </summary>
        public object InternalValue
        {
            get => internalValue;
            set
            {
                // All three flags are recomputed on every set, so assigning null clears them all.
                internalValue = value;

                // Determine data restrictions for operations
                this.bIsDate = value is DateTime;
                // For example, 5 or 2.5m marks the value numeric, the string "12" does so if it
                // parses, and true marks it only as boolean.
                this.bIsNumeric = IsValueNumeric(value);
                this.bIsBoolean = value is bool;
            }
        }

        private static bool IsValueNumeric(object value)
        {
            if (object.Equals(value, null))
            {
                return false;
            }
            decimal dummy;

            if (value is string)
            {
                // A string counts when decimal.TryParse accepts it under the current culture, for
                // example "12" but not "abc".
                return decimal.TryParse((string)value, out dummy);
            }

            var type = value.GetType();
            // && binds tighter than ||, so decimal passes through its own clause; every other
            // primitive except bool, char, IntPtr and UIntPtr counts, such as int, double or byte.
            return type.IsPrimitive &&
                   type != typeof(bool) &&
                   type != typeof(System.Char) &&
                   type != typeof(IntPtr) &&
                   type != typeof(System.UIntPtr) ||
                   type == typeof(decimal);
        }

        /// <summary>
        /// Drill over the value in case it is for example xPaths.
        /// </summary>
        public List<Token> Path
        {
            get => path;
            set => path = value;
        }

        /// <summary>
        /// Indicates if the internal value is a date time or not.
        /// </summary>
        public bool IsDateType
        {
            get => bIsDate;
            set => bIsDate = value;
        }

        public VariableLiteral(Token token) : base(token)
        {
            // A plain variable has a one-element path holding its own token.
            path.Add(token);
        }

        #region IDateTimeElement Implementation

        public bool IsDate()
        {
            return bIsDate;
        }

        #endregion

        #region INumericElement implementation

        /// <summary>
        /// Checks if the internal value of the variable is numeric.
        /// It is used for validation and testing
        /// </summary>
        public bool IsNumeric()
        {
            return this.bIsNumeric;
        }

        #endregion

        #region INumericOrBooleanElement implementation

        /// <summary>
        /// Used for validation and testing.
        /// </summary>
        /// <returns></returns>
        public bool MayBeBoolean()
        {
            return this.bIsBoolean;
        }

        public string GetName()
        {
            return token.ToString();
        }

        public override object Resolve()
        {
            // Null means no value was ever assigned, so it is reported as undeclared instead of
            // being returned.
            if (internalValue == null) throw new UndeclaredVariableException(token);

            return internalValue;
        }

        public bool ResolveBoolean()
        {
            if (internalValue == null) throw new UndeclaredVariableException(token);
            try
            {
                // Convert.ToBoolean maps non-zero numbers to true and accepts "True" and "False"
                // strings; only InvalidCastException is translated, so a FormatException from a
                // malformed string propagates.
                return Convert.ToBoolean(internalValue);
            }
            catch (InvalidCastException)
            {
                throw new InvalidVariableTypeException(internalValue, "boolean");
            }
        }

        public decimal ResolveNumeric()
        {
            try
            {
                // A null value converts to 0 through Convert.ToDecimal instead of raising
                // UndeclaredVariableException; only InvalidCastException is wrapped.
                return Convert.ToDecimal(internalValue);
            }
            catch (InvalidCastException)
            {
                throw new InvalidVariableTypeException(internalValue, "numeric");
            }
        }

        public DateTime ResolveDate()
        {
            if (internalValue == null) throw new UndeclaredVariableException(token);
            try
            {
                // Strings are parsed with the context culture, so the context must be set before a
                // date is resolved.
                return Convert.ToDateTime(internalValue, context.Culture);
            }
            catch (InvalidCastException)
            {
                throw new InvalidVariableTypeException(internalValue, "datetime");
            }
        }

        public override bool IsNull()
        {
            return internalValue == null;
        }

        public override bool IsEmpty()
        {
            // Null, or any value whose text form is empty, counts as empty.
            return string.IsNullOrEmpty(InternalValue?.ToString());
        }

        #endregion

        public override string GetExpression(bool useAlias)
        {
            //Disable name resolution since that could have varying results
            return token.ToString();
        }

        public void ReplaceToken(string newToken)
        {
            // Only the token is replaced; the path built in the constructor still holds the old
            // token.
            token = new Token(newToken.ToCharArray(), newToken.Length);
        }

        public Literal GetVariableLiteralValue()
        {
            if (parent == null)
                return null;

            if (parent is GenericOperator)
                return (parent as GenericOperator).FindLiteralVariableValue(this);

            return null;
        }

        /// <summary>
        /// Gets a collection of the operators at the right and the left side
        /// </summary>
        /// <returns></returns>
        public List<Literal> GetVariableLiteralValueList()
        {
            List<Literal> literals = new List<Literal>();
            // The walk starts from the parent, so the literal must already be attached to a tree;
            // the loop then climbs to the root.
            Element element = parent;
            while (element.Parent != null)
            {
                element = element.Parent;
            }

            // Only a binary root is searched; any other root yields an empty list.
            if (element is BinaryOperator)
                literals.AddRange(GetLiteralsBinary(element, Token));

            return literals;
        }

        public List<Literal> GetLiteralsBinary(Element element, Token token)
        {
            // Traverses depth-first, the left subtree before the right, so literals come out in
            // the order their variables occur. Parameter literals are skipped, and operands that
            // are neither binary operators nor variable literals, such as unary operators, are not
            // searched.
            List<Literal> literals = new List<Literal>();

            if (element is BinaryOperator)
            {
                var binaryOperator = element as BinaryOperator;

                // Validate if left operator is binary operator
                if (binaryOperator.LeftOperand is BinaryOperator)
                {
                    literals.AddRange(GetLiteralsBinary(binaryOperator.LeftOperand, token));
                }
                else if (binaryOperator.LeftOperand is VariableLiteral && !(binaryOperator.LeftOperand is ParameterLiteral))
                {
                    AddLiteral(token, literals, binaryOperator, binaryOperator.LeftOperand as VariableLiteral);
                }

                // Validate if right operator is binary operator
                if (binaryOperator.RightOperand is BinaryOperator)
                {
                    literals.AddRange(GetLiteralsBinary(binaryOperator.RightOperand, token));
                }
                else if (binaryOperator.RightOperand is VariableLiteral && !(binaryOperator.RightOperand is ParameterLiteral))
                {
                    AddLiteral(token, literals, binaryOperator, binaryOperator.RightOperand as VariableLiteral);
                }
            }
            return literals;
        }

        private static void AddLiteral(Token token, List<Literal> literals, BinaryOperator bOperator, VariableLiteral literal)
        {
            // Only variables whose token compares equal to the requested one contribute, and the
            // value is looked up through the operator that directly holds that variable.
            if (literal.token == token)
            {
                Literal literalVariable = bOperator.FindLiteralVariableValue(literal);

                //Avoid null elements in list 
                if (literalVariable != null)
                {
                    literals.Add(literalVariable);
                }
            }
        }
    }
}
