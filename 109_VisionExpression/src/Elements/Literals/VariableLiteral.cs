/*
 * Named variable whose value is supplied from outside through InternalValue and read back as an
 * object, number, boolean or date. Assigning a value refreshes the type flags behind IsDate,
 * IsNumeric and MayBeBoolean. Resolve, ResolveBoolean and ResolveDate throw
 * UndeclaredVariableException while no value is set, and conversions that fail with
 * InvalidCastException become InvalidVariableTypeException.
 */
using System;
using System.Collections.Generic;
using Vision.Expression.Exceptions;
using Vision.Expression.Interface;
using Vision.Expression.Tokens;
using Vision.Expression.Util;

namespace Vision.Expression.Elements.Literals
{
	public class VariableLiteral : Literal, INumericElement, IBooleanElement, IDateTimeElement
	{
		private object internalValue = null;
		public object InternalValue
		{
			get { return internalValue; }
			set
			{
				// Setting null clears every flag; IsDateType can later change the date flag on its
				// own.
				internalValue = value;
				bIsDate = value is DateTime;
				bIsNumeric = IsValueNumeric(value);
				bIsBoolean = value is Boolean;
			}
		}

		/// <summary>
		/// Strings count as numeric when decimal.TryParse accepts them, such as "12" or "3.5" under
		/// a culture using '.' for decimals; other values count when their type is decimal or a
		/// primitive other than bool, char, IntPtr or UIntPtr.
		/// </summary>
		private static bool IsValueNumeric(object value)
		{
			if (value == null)
				return false;

			string s = value as string;
			if (s != null)
				return decimal.TryParse(s, out var decimalValue);

			var type = value.GetType();
			return (type.IsPrimitive && type != typeof(bool) && type != typeof(char) && type != typeof(IntPtr) && type != typeof(UIntPtr)) || type == typeof(decimal);
		}

		/// <summary>
		/// Starts with the whole token as its single segment; XPathVariableLiteral replaces it with
		/// dot-separated segments.
		/// </summary>
		protected List<Token> path = new List<Token>();
		public List<Token> Path
		{
			get { return path; }
			set { path = value; }
		}

		private bool bIsDate = false;
		public bool IsDateType
		{
			get { return bIsDate; }
			set { bIsDate = value; }
		}

		private bool bIsNumeric = false;
		private bool bIsBoolean = false;

		public VariableLiteral(Token token) : base(token)
		{
			path.Add(token);
		}

		public bool IsDate() { return bIsDate; }
		public bool IsNumeric() { return bIsNumeric; }
		public bool MayBeBoolean() { return bIsBoolean; }
		public string GetName() { return this.token.ToString(); }

		public override object Resolve()
		{
			if (internalValue == null)
			{
				throw new UndeclaredVariableException(token);
			}
			return internalValue;
		}

		public bool ResolveBoolean()
		{
			if (internalValue == null)
			{
				throw new UndeclaredVariableException(token);
			}
			try
			{
				return Convert.ToBoolean(internalValue);
			}
			catch (InvalidCastException)
			{
				throw new InvalidVariableTypeException(internalValue, "boolean");
			}
		}

		/// <summary>
		/// There is no null check here: Convert.ToDecimal turns a null value into 0. A string that
		/// does not parse raises FormatException, which this catch does not convert.
		/// </summary>
		public decimal ResolveNumeric()
		{
			try
			{
				return Convert.ToDecimal(internalValue);
			}
			catch (InvalidCastException)
			{
				throw new InvalidVariableTypeException(internalValue, "numeric");
			}
		}

		public DateTime ResolveDate()
		{
			if (internalValue == null)
			{
				throw new UndeclaredVariableException(token);
			}
			try
			{
				return Convert.ToDateTime(internalValue, context.Culture);
			}
			catch (InvalidCastException)
			{
				throw new InvalidVariableTypeException(internalValue, "datetime");
			}
		}

		public override bool IsNull()
		{
			return (internalValue == null);
		}

		public override string GetExpression(bool useAlias)
		{
			return (token.ToString());
		}

		/// <summary>
		/// Only the token changes; Path keeps the segments built at construction.
		/// </summary>
		public void ReplaceToken(string newToken)
		{
			this.token = new Token(newToken.ToCharArray(), newToken.Length);
		}
		/// <summary>
		/// Only a GenericOperator parent is asked, and a UnaryOperator parent answers null.
		/// </summary>
		public Literal GetVariableLiteralValue()
		{
			if (parent == null)
			{
				return null;
			}
			if (parent is GenericOperator)
			{
				return (parent as GenericOperator).FindLiteralVariableValue(this);
			}
			return null;
		}
	}
}
