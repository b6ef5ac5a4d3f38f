/*
 * Quoted string constant that may stand for a date. Resolve returns the text without its first and
 * last characters, unless the parent operator calls for a date. That happens under a binary
 * operator whose other operand reports IsDate, or under any unary operator where a date parse
 * succeeds. Date parsing tries the fixed '#' format, then the context culture, then the current
 * culture.
 */
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;
using System;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;
using System.Globalization;
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Exceptions;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals
{
    public class StringLiteral : Literal, IDateTimeElement
    {
        /// <summary>
        /// Set only by IsDate after a successful context-culture parse. ResolveDate then returns it
        /// without reparsing, so calling IsDate first saves a second parse.
        /// </summary>
        DateTime? internalDateTimeValue = null;
        /// <summary>
        /// '#' is not a DateTime format specifier, so ParseExact expects that character literally
        /// between the parts.
        /// </summary>
        private const string DATETIME_FORMAT = @"yyyy#MM#dd#HH#mm#ss";

        public StringLiteral(Token token) : base(token) { }
                
        public override void Print() 
        {
            Console.Write("$S$" + token);
        }

        public override Object Resolve()
        {            
            if( parent is BinaryOperator )
            {
                Element counterpart = ((parent as BinaryOperator).LeftOperand == this) ? (parent as BinaryOperator).RightOperand : (parent as BinaryOperator).LeftOperand;                
                // A string compared with a StringLiteral that parses as a date, or with a
                // VariableLiteral holding a DateTime, resolves as a date here.
                if ( counterpart is IDateTimeElement && (counterpart as IDateTimeElement).IsDate() )
                {                    
                    return ResolveDate();
                }
            }else if( parent is UnaryOperator )
            {
                // Under a unary operator, a failed date parse is swallowed and the plain text is
                // returned instead.
                try{
                    return ResolveDate();
                }catch( Exception ){}
            }
            // Strips the first and last characters, the quotes, so 'abc' becomes abc.
            return new string(token.Representation, 1, token.Representation.Length - 2);
        }

        public DateTime ResolveDate()
        {
            if (internalDateTimeValue.HasValue)
            {
                return internalDateTimeValue.Value;
            }
            // Parsing runs on every call unless IsDate cached a value; results from the '#' path
            // and from the current-culture fallback are never stored.
            string sValue = new string(token.Representation, 1, token.Representation.Length - 2);
            try
            {                
                return deserializeDateTimeValue(sValue, context.Culture);
            }
            catch (Exception e)
            {
                // Any parse failure is rethrown as ExpressionParserException with the text, the
                // culture name and that culture's short date pattern, keeping the original as the
                // inner exception.
                throw new ExpressionParserException(String.Format("Cannot parse datetime value '{0}' against culture '{1}', Format Expected was: '{2}'", sValue, context.Culture.Name, context.Culture.DateTimeFormat.ShortDatePattern), e);
            }
        }

        public bool IsDate()
        {
            DateTime? tempDateTime = null;
            string sValue = new string(token.Representation, 1, token.Representation.Length - 2);
            DateTime innerDateTimeValue = DateTime.MinValue;
            // Only this first parse fills the cache. Success through canDeserializeDateTimeValue
            // returns true without storing a value, so ResolveDate parses again.
            if (DateTime.TryParse(sValue, context.Culture, DateTimeStyles.None, out innerDateTimeValue))
            {
                tempDateTime = innerDateTimeValue;
                internalDateTimeValue = tempDateTime;
                return true;
            }
            else
            {
                bool canParse = canDeserializeDateTimeValue(sValue, context.Culture);
                if (canParse)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Text containing '#' must match "yyyy#MM#dd#HH#mm#ss" exactly, e.g.
        /// "2021#03#04#05#06#07"; otherwise the context-culture parse runs before the current
        /// culture.
        /// </summary>
        private DateTime deserializeDateTimeValue( string sValue, CultureInfo culture )
        {
            if (sValue.Contains("#"))
            {
                return DateTime.ParseExact(sValue, DATETIME_FORMAT, culture);
            }

            DateTime innerDateTimeValue = DateTime.MinValue;

            if (!DateTime.TryParse(sValue, culture, DateTimeStyles.None, out innerDateTimeValue))
            {
                // Throws FormatException when the text is not a date in the current culture either;
                // ResolveDate wraps it.
                return Convert.ToDateTime(sValue);              
            }
            return innerDateTimeValue;
        }

        /// <summary>
        /// Mirrors deserializeDateTimeValue without throwing, but tries the current culture before
        /// the context culture; either success counts.
        /// </summary>
        private bool canDeserializeDateTimeValue(string sValue, CultureInfo culture)
        {
            if (sValue.Contains("#"))
            {
                return DateTime.TryParseExact(sValue, DATETIME_FORMAT, culture, DateTimeStyles.None, out _);
            }

            // DateTime.TryParse without a provider uses the current culture.
            if (DateTime.TryParse(sValue, out _))
            {
                return true;
            }

            if (DateTime.TryParse(sValue, culture, DateTimeStyles.None, out _))
            {
                return true;
            }

            return false;
        }
    }
}
