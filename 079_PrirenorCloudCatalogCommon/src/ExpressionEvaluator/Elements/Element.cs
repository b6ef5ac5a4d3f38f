namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements
{
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Literals;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Interface;
    using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;

    /// <summary>
    /// Representation of an element in a XQL expression.
    /// </summary>
    public abstract class Element
    {
        /// <summary>
        /// The current token associated to the element
        /// </summary>
        protected Token token;

        /// <summary>
        /// The parent associated to this element
        /// </summary>
        protected Element parent;

        /// <summary>
        /// Allows overriding the element representation in string form
        /// </summary>
        protected string sAlias;

        /// <summary>
        /// Set by the factories after construction; alias lookups in operators read it.
        /// </summary>
        protected ExpressionParserContext context;

        /// <summary>
        /// Gets the token.
        /// </summary>
        /// <value>The token.</value>
        public Token Token { get { return this.token; } }

        /// <summary>
        /// Prints this the element
        /// </summary>
        public abstract void Print();

        /// <summary>
        /// Resolve this the element and gets the evaluation from the expression parser / evaluator ----
        /// this takes in consideration the current <see cref="Elements"/> instance.
        /// </summary>
        /// <returns>The evaluation from internal expression.</returns>
        public abstract object Resolve();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="token">The <see cref="OperatorToken"/> for this element</param>
        public Element(Token token)
        {
            // The token is used later for printing and as the default alias, so operations that
            // use it need it non-null.
            this.token = token;
        }

        /// <summary>
        /// Gets an expression representation from the BinaryTree.
        /// </summary>
        /// <returns>The evaluation from internal operator.</returns>
        public abstract string GetExpression(bool useAlias);

        /// <summary>
        /// Gets or sets the parent element.
        /// </summary>
        /// <value>The parent.</value>
        public Element Parent
        {
            get
            {
                return parent;
            }
            set
            {
                this.parent = value;
            }
        }
        /// <summary>
        /// The string representation for this element
        /// </summary>
        public string Alias
        {
            get
            {
                // Computed on each read, so a subclass override of GetAlias wins over a value set
                // through this setter.
                return this.GetAlias();
            }
            set
            {
                this.sAlias = value;
            }
        }

        public virtual ExpressionParserContext Context
        {
            get { return this.context; }
            set
            {
                this.context = value;
            }
        }
        /// <summary>
        /// Returns true if the element is considered the main expression of the 
        /// evaluator's context.
        /// </summary>
        public bool IsRoot { get; set; }


        /// <summary>
        /// Gets the literal value from the element.  The element is a part of a binary or unary tree.  This method
        /// performs a tree search to find a literal that is related to the given VariableLiteral and returns the given
        /// string to represent that value.
        /// </summary>
        /// <param name="literal"></param>
        /// <returns></returns>
        public virtual string GetLiteralValue(VariableLiteral literal)
        {
            // Empty string means no related literal was found; callers test Length rather than
            // null.
            return "";
        }

        public virtual bool IsNull()
        {
            return false;
        }

        protected virtual string GetAlias()
        {
            // The token text is cached as the alias on first use and reused afterwards.
            if(this.sAlias == null)
            {
                this.sAlias = this.token.ToString();
            }

            return this.sAlias;
        }
    }
}
