/*
 * Named variable whose value is assigned from outside through InternalValue. The setter records
 * whether that value is a date, numeric or boolean, and these flags answer IsDate, IsNumeric and
 * MayBeBoolean for the operators' type checks. The Resolve methods convert the stored value with
 * System.Convert and turn InvalidCastException into InvalidVariableTypeException.
 * XPathVariableLiteral splits a dotted name into path tokens, whereas the base keeps the whole
 * token as its only path entry.
 */
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Exceptions;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;
using System;
using System.Collections.Generic;
using System.Text;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals
{
    public class VariableLiteral : Literal, INumericElement, IBooleanElement, IDateTimeElement
    {
        /// <summary>
        /// Null means unassigned: Resolve and ResolveDate throw UndeclaredVariableException, and
        /// IsNull reports true.
        /// </summary>
        object internalValue = null;
        bool bIsDate;
        bool bIsNumeric;
        bool bIsBoolean;

        protected List<Token> path = new List<Token>();
        public List<Token> Path { get => path; set => path = value; }
        /// <summary>
        /// Writing IsDateType sets the date flag directly, and the next InternalValue assignment
        /// overwrites it.
        /// </summary>
        public bool IsDateType { get => bIsDate; set => bIsDate = value; }

        public object InternalValue
        {
            get => internalValue;
            set 
            { 
                internalValue = value;
                bIsDate = value is DateTime;
                bIsNumeric = IsValueNumeric(value);
                bIsBoolean = value is bool;
            }
        }

        static bool IsValueNumeric(Object value)
        {
            if (object.Equals(value, null)) return false;
            #region Consider a string with numeric value to be numeric too..            
            // A numeric string counts as numeric, such as "12.5" under the current culture, and
            // ResolveNumeric then converts it with Convert.ToDecimal.
            if (value is string)
            {
                decimal d;
                return Decimal.TryParse(value as string, out d);
            }
            #endregion
            Type type = value.GetType();
            // Primitive types other than bool, char and the pointer-sized integers, plus decimal.
            // So int, long, double and float count, while DateTime is not a primitive and does
            // not.
            return (type.IsPrimitive && (type != typeof(Boolean)) && (type != typeof(Char)) && (type != typeof(IntPtr)) && (type != typeof(UIntPtr))) || (type == typeof(decimal)); 
        }

        public VariableLiteral(Token token) : base(token)
        {
            // The base path is just the whole token; XPathVariableLiteral replaces it.
            path.Add(token);
        }

        public bool IsDate()
        {
            return bIsDate;
        }

        public bool IsNumeric()
        {
            return bIsNumeric;
        }

        public bool MayBeBoolean()
        {
            return bIsBoolean;
        }

        public string GetName()
        {
            return token.ToString();
        }

        public override Object Resolve()
        {
            if (internalValue == null)
            {
                throw new UndeclaredVariableException(token);
            }
            return internalValue;
        }

        public bool ResolveBoolean()
        {
            try
            {
                // Convert.ToBoolean accepts bools, numbers (non-zero is true) and True or False in
                // any case. A null value gives false, and a string such as yes raises
                // FormatException, which is not translated.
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
                // A null value converts to 0 rather than throwing, and a non-numeric string raises
                // FormatException, which is not translated.
                return Convert.ToDecimal(internalValue);
            }
            catch (InvalidCastException)
            {
                throw new InvalidVariableTypeException(internalValue, "numeric");
            }
        }


        public DateTime ResolveDate()
        {
            // Unlike the boolean and numeric views, a null value throws here instead of converting
            // to a default.
            if (internalValue == null)
            {
                throw new UndeclaredVariableException(token);
            }
            try
            {
                // Strings are parsed with the context culture; a DateTime value is returned as it
                // is.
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

        public override string GetExpression(bool useAlias)
        {
            if (useAlias)
            {
                return Alias;
            }
            return token.ToString();
        }

        public void ReplaceToken(string newToken)
        {
            // Only the token is replaced: GetName and GetExpression use the new text, while Path
            // keeps the tokens built at construction.
            token = new Token(newToken.ToCharArray(), newToken.Length);
        }

        public Literal GetVariableLiteralValue()
        {
            if (parent == null)
                return null;

            if (parent is GenericOperator)
            {   
                return (parent as GenericOperator).FindLiteralVariableValue(this);
            }
            return null;
        }
    }

    /// <summary>
    /// Path parts come from splitting the token on '.', so a.b.c gives the three tokens a, b and c.
    /// </summary>
    public class XPathVariableLiteral : VariableLiteral
    {
        public XPathVariableLiteral(Token token) : base(token)
        {
            StringBuilder pathPart = new StringBuilder();
            path.Clear();
            foreach (char c in token.Representation)
            {
                // Each dot closes the current part even when it is empty, so a..b gives a, an
                // empty part and b.
                if (c == '.')
                {
                    path.Add(new Token(pathPart.ToString()));
                    pathPart.Clear();
                }
                else
                {
                    pathPart.Append(c);
                }
            }
            // A trailing part is added only when non-empty, so a name ending in a dot, such as a.,
            // gives just a.
            if (pathPart.Length > 0)
            {
                path.Add(new Token(pathPart.ToString()));
            }
        }
    }
}
