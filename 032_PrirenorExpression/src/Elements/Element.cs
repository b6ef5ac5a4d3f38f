using System;
using Prirenor.Expression.Elements.Literals;
using Prirenor.Expression.Tokens;
using System.Text;

namespace Prirenor.Expression.Elements
{
	/// <summary>
	/// Element abstract class
    /// Represents an element, which could be an operator
    /// or an operand.
	/// </summary>
	public abstract class Element
	{
		#region Variables
		
        /// <summary>
        /// Element token.
        /// </summary>
        protected Token token;

        protected Element parent;
        protected String sAlias = null;
        protected ExpressionParserContext context;
		#endregion

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="token">Element token</param>
		public Element(Token token)
		{
			this.token = token;
		}

		#endregion

		#region Properties
		/// <summary>
		/// Returns the element token
		/// </summary>
		public Token Token
		{
			get
			{
				return token;
			}
		}

		/// <summary>
		/// Gets or sets Parent
		/// </summary>
		public Element Parent
		{
			get
			{ return parent; }

			set
			{ parent = value; }
		}

        public string Alias
        {
            set { sAlias = value; }
            get { return GetAlias(); }
        }

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        /// <value>The context.</value>
        public virtual ExpressionParserContext Context
        {
            set { context = value; }
            get { return context; }
        }

        public virtual string SQLToken
        {
            get { return Alias; }
        }
		#endregion

		#region Methods
		/// <summary>
		/// Writes a string representation of the element into the console
		/// </summary>
		public abstract void Print();

		/// <summary>
		/// Obtains the resolved value
		/// </summary>
		/// <returns>Resolved value</returns>
		public abstract Object Resolve();

		/// <summary>
		/// Returns the String version of the expression
		/// </summary>
		public abstract string GetExpression(bool useAlias);

        public virtual void BuildSQLExpression(StringBuilder sbSQL, bool isBetweenAnd = false) {
            sbSQL.Append(this.SQLToken);
        }

		public virtual string GetLiteralValue(VariableLiteral literal, bool unquoted = false)
		{
			return "";
		}

		public virtual bool IsNull() {
			return false;
		}

		public virtual bool IsEmpty() {
			return false;
		}
        #endregion

        #region  Protected

        /// <summary>
        /// The alias is taken from the token text the first time and cached, so later token changes
        /// do not alter it.
        /// </summary>
        protected virtual string GetAlias()
        {
            if (sAlias == null)
            {
                sAlias = token.ToString();
            }

            return sAlias;
        }
        #endregion

        #region Utility functions

        /// <summary>
        /// If the text starts with a single or double quote, the first and last characters are
        /// dropped without checking that the last one is a quote.
        /// </summary>
        protected static string UnquoteString(string text)
        {
            string unquotedText = text;

            if (text.Length > 0)
            {
                if (text.Substring(0, 1).Equals("'") || text.Substring(0, 1).Equals("\""))
                {
                    unquotedText = text.Substring(1, text.Length - 2);
                }
            }

            return unquotedText;
        }
        #endregion
    }
}
