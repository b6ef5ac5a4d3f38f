/*
 * Quoted string literal that can also act as a date. Every method drops the first and last
 * character of the token text before using it. Resolve picks between the text and a DateTime from
 * the parent operator: a date is returned next to a date operand of a binary operator, or under a
 * unary operator when parsing succeeds. IsDate parses with the context culture and caches a
 * success for ResolveDate.
 */
using System;
using System.Globalization;
using Vision.Expression.Exceptions;
using Vision.Expression.Interface;
using Vision.Expression.Tokens;

namespace Vision.Expression.Elements.Literals
{
	public class StringLiteral : Literal, IDateTimeElement
	{
		public StringLiteral(Token token) : base(token)
		{
		}

		public override void Print()
		{
			Console.Write("$S$" + token);
		}

		private const string DATETIME_FORMAT = "yyyy#MM#dd#HH#mm#ss";
		private DateTime? internalDateTimeValue = null;

		public override object Resolve()
		{
			// Under a binary operator the literal becomes a date only if the other operand
			// implements IDateTimeElement and reports IsDate; under a unary operator a failed date
			// parse is swallowed and the plain text is returned.
			if (parent is BinaryOperator)
			{
				Element other = ((parent as BinaryOperator).LeftOperand == this) ? (parent as BinaryOperator).RightOperand : (parent as BinaryOperator).LeftOperand;
				if ((other is IDateTimeElement) && (other as IDateTimeElement).IsDate())
				{
					return ResolveDate();
				}
			}
			else if (parent is UnaryOperator)
			{
				try
				{
					return ResolveDate();
				}
				catch
				{
				}
			}
			return new string(token.Representation, 1, token.Representation.Length - 2);
		}

		public DateTime ResolveDate()
		{
			// Only IsDate fills this cache, so calling IsDate first spares ResolveDate a second
			// parse.
			if (internalDateTimeValue != null)
			{
				return internalDateTimeValue.Value;
			}
			string svalue = new string(token.Representation, 1, token.Representation.Length - 2);
			try
			{
				return deserializeDateTimeValue(svalue, context.Culture);
			}
			catch (Exception ex)
			{
				throw new ExpressionParserException(string.Format("Cannot parse datetime value '{0}' against culture '{1}', Format Expected was: '{2}'", svalue, context.Culture.Name, context.Culture.DateTimeFormat.ShortDatePattern), ex);
			}
		}

		public bool IsDate()
		{
			DateTime dateValue;
			string svalue = new string(token.Representation, 1, token.Representation.Length - 2);
			if (DateTime.TryParse(svalue, context.Culture, DateTimeStyles.None, out dateValue))
			{
				internalDateTimeValue = dateValue;
				return true;
			}
			return canDeserializeDateTimeValue(svalue, context.Culture);
		}

		private DateTime deserializeDateTimeValue(string sValue, CultureInfo culture)
		{
			DateTime result;
			// Text containing '#' must match DATETIME_FORMAT exactly; other text is tried with the
			// current culture, then converted with the context culture, and that last failure is
			// what ResolveDate reports.
			if (sValue.Contains("#"))
			{
				return DateTime.ParseExact(sValue, DATETIME_FORMAT, culture);
			}

			bool res = DateTime.TryParse(sValue, out result);
			if (!res)
				return Convert.ToDateTime(sValue, culture);

			return result;
		}

		private bool canDeserializeDateTimeValue(string sValue, CultureInfo culture)
		{
			DateTime dResult;
			if (sValue.Contains("#"))
			{
				return DateTime.TryParseExact(sValue, DATETIME_FORMAT, culture, DateTimeStyles.None, out dResult);
			}

			if (DateTime.TryParse(sValue, out dResult))
			{
				return true;
			}

			return DateTime.TryParse(sValue, culture, DateTimeStyles.None, out dResult);
		}

	}
}
