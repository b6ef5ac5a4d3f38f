/*
 * Parses an expression and computes its value in a single recursive-descent pass over the token
 * stream, without building a tree: each rule reads its tokens, asks the factory for an expression
 * over values already computed, calls eval() on it and passes the result up. As a result, every
 * argument has been evaluated before the function that takes it is built. eval must run first,
 * because it fills the fields that all actions and argument layouts read, and it starts the
 * relative scope that with() swaps and later restores. Function keywords are resolved through two
 * static tables that pair an expression type with a layout ordering the parsed arguments into the
 * factory's parameter array. Any syntax mismatch throws at once instead of being recovered from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Antlr.Runtime;
using PrireNor.Cache;
using PrireNor.PAL;
using Prirenor.UtilCommon.JSON;

namespace PrireNor.PAL.XPath.Parser
{
    /// <summary>
    /// The old ANTLR xpath parser that XPathParserUtil builds over xpathLexer's tokens. Its grammar
    /// (xpath.g) is not in the tree; the rules below follow the lexer's tokens, the
    /// parameters each IExpressionFactory reads and the new parser's grammar (032's xpath.grm):
    /// <code>
    /// eval       : expression EOF
    /// expression : primary ( FUNCTION_PO arguments | XPATH_PO | ATTR_PO )*
    /// primary    : FUNCTION arguments | XPATH arguments? | ATTR | XPATH_PO arguments? | ATTR_PO
    ///            | STRING | INT | NUMBER | BOOLEAN_VALUE | NULLEXPR
    ///            | WITHEXPR expression LBRAK WITHNAME expression ( COMMA WITHNAME expression )* RBRAK
    ///            | CASECONTEXT ( LPARENT RPARENT )?
    /// arguments  : LPARENT ( expression ( COMMA expression )* )? RPARENT
    /// </code>
    /// A function is a keyword (sum, equals, is-empty, and, entity-list...); its postfix form
    /// (".sum", ".equals"...) takes the value before it as its first argument, as a ".path" after a
    /// value is read on that value (sort(Orders, 'Date').page(1, 10)); a path that ends in a postfix
    /// function takes its arguments the same way (Orders.count()). Each construct is evaluated as
    /// it is recognised, through the factory handed in: 035's ExpressionFactory evaluates on the case
    /// data, 031's builds the browser's validation conditions, 085's writes the references back.
    /// </summary>
    public partial class xpathParser : Antlr.Runtime.Parser
    {
        /// <summary>
        /// eval fills these before any rule runs, and the actions and the layouts in the tables
        /// below read them; they hold the state of the parse in progress and the next eval
        /// overwrites them.
        /// </summary>
        private object objBase;
        private string xpathContext;
        private IExpressionFactory factory;
        private object credential;

        /// <summary>What ".path" items are read on, and with which context: a with's object inside it</summary>
        private object relativeBase;
        /// <summary>
        /// Empty inside a with, so the members' paths are read on the with's value without the
        /// outer context; it is the context primary hands to a leading ".path".
        /// </summary>
        private string relativeContext;

        /// <summary>
        /// Only binds the token stream; eval supplies the base object and the factory, so no rule
        /// can run before it.
        /// </summary>
        public xpathParser(ITokenStream input)
            : base(input)
        {
        }

        /// <summary>The catalog references met while parsing (085's ReferenceTranslator hands in the list it exposes)</summary>
        public System.Collections.Generic.List<Prirenor.BusinessEntities.Catalog.CatalogReference> AllDetectedReferences { get; set; }

        /// <summary>
        /// Built once from xpathLexer's constants; error messages use it to name the found and
        /// expected tokens.
        /// </summary>
        public override string[] TokenNames
        {
            get { return tokenNames; }
        }

        /// <summary>Parses over a context that is not an IXPathable (085's XPathReferenceContext)</summary>
        public object eval(object objBase, string xpathContext, IExpressionFactory factory, object credential)
        {
            // Set before parsing because every action reads these while the tokens are being
            // consumed.
            this.objBase = objBase;
            this.xpathContext = xpathContext;
            this.factory = factory;
            this.credential = credential;
            // At top level a leading ".path" reads on the base object with the same context as a
            // full path; with() replaces this pair only while its members are parsed.
            relativeBase = objBase;
            relativeContext = xpathContext;

            object value = expression();
            // Requiring EOF makes leftover tokens an error: for two paths in a row the first is
            // parsed, the loop in expression stops at the second, and this Match throws.
            Match(input, xpathLexer.EOF, null);
            return value;
        }

        public object eval(IXPathable objBase, string xpathContext, IExpressionFactory factory, object credential)
        {
            // The cast picks the object overload; without it the call would bind back to this more
            // specific overload and recurse.
            return eval((object)objBase, xpathContext, factory, credential);
        }

        #region Rules

        /// <summary>
        /// Reads one primary, then applies ".path" steps and postfix functions left to right on the
        /// value so far: in sort(Orders, 'Date').page(1, 10) the sort result becomes page's first
        /// argument, so PAGE gets [sorted, 1, 10].
        /// </summary>
        private object expression()
        {
            object value = primary();
            while (true)
            {
                IToken token = input.LT(1);
                Function function;
                if (token.Type == xpathLexer.XPATH_PO || token.Type == xpathLexer.ATTR_PO)
                {
                    // ".Name" becomes "Name" read on the value so far; the context is empty
                    // because that value is not the base object.
                    input.Consume();
                    value = Path(value, token.Text.Substring(1), string.Empty);
                }
                else if (PostfixFunctions.TryGetValue(token.Type, out function))
                {
                    input.Consume();
                    // The receiver has no source text (null), so a layout reading Text sees null
                    // for it; XPATHMETAVALUE's postfix branch therefore reads it by value.
                    var args = new Arguments { new Argument(value, null) };
                    // The parentheses are required even with no further arguments, because
                    // arguments() matches LPARENT first.
                    arguments(args);
                    value = Call(function, args, true);
                }
                else
                {
                    // A comma, closing bracket, EOF or any other token ends the chain and is left
                    // for the calling rule.
                    return value;
                }
            }
        }

        private object primary()
        {
            IToken token = input.LT(1);
            Function function;
            switch (token.Type)
            {
                // A full path or attribute is read on the base object with the caller's context,
                // after PathOrPostOrder checks whether its last step is a postfix function.
                case xpathLexer.XPATH:
                case xpathLexer.ATTR:
                    input.Consume();
                    return PathOrPostOrder(objBase, token.Text, xpathContext);
                case xpathLexer.XPATH_PO:
                case xpathLexer.ATTR_PO:
                    input.Consume();
                    // The leading dot is stripped; the path is read on the relative base, which is
                    // the base object outside a with and the with's value inside one.
                    return PathOrPostOrder(relativeBase, token.Text.Substring(1), relativeContext);
                case xpathLexer.STRING:
                    input.Consume();
                    return Constant(token.Text);
                case xpathLexer.INT:
                    input.Consume();
                    // Parsed with the invariant culture; a literal beyond long's range throws
                    // OverflowException rather than a RecognitionException.
                    return Constant(long.Parse(token.Text, CultureInfo.InvariantCulture));
                case xpathLexer.NUMBER:
                    input.Consume();
                    // The invariant culture makes "." the decimal separator whatever the thread's
                    // culture is.
                    return Constant(double.Parse(token.Text, CultureInfo.InvariantCulture));
                case xpathLexer.BOOLEAN_VALUE:
                    input.Consume();
                    // bool.Parse ignores case, so every casing the lexer accepts gives the same
                    // value.
                    return Constant(bool.Parse(token.Text));
                case xpathLexer.NULLEXPR:
                    input.Consume();
                    return Constant(null);
                case xpathLexer.WITHEXPR:
                    input.Consume();
                    return with();
                case xpathLexer.CASECONTEXT:
                    input.Consume();
                    // The empty parentheses are optional; the value comes from the operation cache
                    // under the two keys below and is returned without passing through the
                    // factory.
                    if (input.LA(1) == xpathLexer.LPARENT)
                    {
                        input.Consume();
                        Match(input, xpathLexer.RPARENT, null);
                    }
                    return CCacheManager.OperationCache.GetData("CASE_RULE", "CASECONTEXT");
            }
            // Keywords need a parenthesised list even when they take nothing, since arguments()
            // starts by matching LPARENT.
            if (Functions.TryGetValue(token.Type, out function))
            {
                input.Consume();
                var args = new Arguments();
                arguments(args);
                return Call(function, args, false);
            }
            // No construct starts with this token; Describe adds the position and token to the
            // message.
            throw Describe(new NoViableAltException(string.Empty, 0, 0, input));
        }

        /// <summary>
        /// with Customer { name: .Name, orders: .Orders.count() }: an object whose members are read on
        /// the with's value, as the new parser's with-expression builds it.
        /// </summary>
        private object with()
        {
            // The subject is parsed before the scope is swapped, so a ".path" subject reads on the
            // enclosing with's value: for a nested with .Customer { n: .Name }, Customer is read
            // on the outer value and Name on Customer.
            object subject = expression();
            Match(input, xpathLexer.LBRAK, null);
            // Saving the enclosing pair lets a nested with restore its parent's scope rather than
            // the top level's.
            object outerBase = relativeBase;
            string outerContext = relativeContext;
            relativeBase = subject;
            relativeContext = string.Empty;
            var result = new JSONObject();
            // The finally restores the scope even when a member throws, so a failure never leaves
            // this subject as the relative base.
            try
            {
                while (true)
                {
                    // At least one member is required: an empty pair of brackets fails here, and
                    // so does a comma with no member after it.
                    var name = (IToken)Match(input, xpathLexer.WITHNAME, null);
                    // "name:" is stored as "name", since TrimEnd drops every trailing colon; the
                    // member's value is parsed inside the new scope.
                    result.put(name.Text.TrimEnd(':'), expression());
                    if (input.LA(1) != xpathLexer.COMMA)
                    {
                        break;
                    }
                    input.Consume();
                }
            }
            finally
            {
                relativeBase = outerBase;
                relativeContext = outerContext;
            }
            // The closing bracket is matched once the outer scope is back.
            Match(input, xpathLexer.RBRAK, null);
            return result;
        }

        /// <summary>
        /// A path whose last step is a postfix function and that is followed by its arguments
        /// (Customer.Orders.count(), as the new parser reads it): the lexer takes the whole text as
        /// one path, so it is parted here; the path before the function is its first argument.
        /// </summary>
        private object PathOrPostOrder(object target, string path, string context)
        {
            // The lexer delivers a dotted path ending in a function name as one token, so the last
            // step is split off here: "Customer.Orders.count" followed by "(" gives dot 15, and if
            // ".count" lexes as a postfix function, "Customer.Orders" becomes its first argument.
            int dot = path.LastIndexOf('.');
            Function function;
            // All three conditions must hold: a dot past the first character, an opening
            // parenthesis next, and a last step that lexes alone as a postfix function. Otherwise
            // the whole text stays one path, as with "Customer.Name" with no parenthesis after it.
            if (dot > 0 && input.LA(1) == xpathLexer.LPARENT && PostfixFunctions.TryGetValue(TokenTypeOf(path.Substring(dot)), out function))
            {
                var args = new Arguments { new Argument(Path(target, path.Substring(0, dot), context), null) };
                arguments(args);
                return Call(function, args, true);
            }
            return Path(target, path, context);
        }

        /// <summary>The type of the one token a text is, 0 when it is more than one</summary>
        private static int TokenTypeOf(string text)
        {
            // The text is lexed on its own; 0 is ANTLR's invalid token type, which no table key
            // uses, so text spanning several tokens never matches a function.
            var lexer = new xpathLexer(new ANTLRStringStream(text));
            int type = lexer.NextToken().Type;
            return lexer.NextToken().Type == xpathLexer.EOF ? type : 0;
        }

        /// <summary>
        /// Appends in source order after anything the caller already put first (the receiver of a
        /// postfix call); "()" adds nothing, and a comma with nothing after it fails in primary.
        /// </summary>
        private void arguments(Arguments args)
        {
            Match(input, xpathLexer.LPARENT, null);
            if (input.LA(1) != xpathLexer.RPARENT)
            {
                args.Add(argument());
                while (input.LA(1) == xpathLexer.COMMA)
                {
                    input.Consume();
                    args.Add(argument());
                }
            }
            Match(input, xpathLexer.RPARENT, null);
        }

        private Argument argument()
        {
            // The first token is recorded so that the argument's source text can be rebuilt after
            // its expression is consumed.
            IToken start = input.LT(1);
            object value = expression();
            // LT(-1) is the last token the expression consumed, so Text spans exactly this
            // argument, e.g. "Customer.Name", while Value holds what that path evaluated to.
            return new Argument(value, input.ToString(start, input.LT(-1)));
        }

        #endregion

        #region Actions

        private object Path(object target, string path, string context)
        {
            // AllDetectedReferences is passed as it stands, null unless a caller set it; every
            // path reaches the factory through here.
            return factory.GetExpression(EExpressionType.XPATH, target, path, context, AllDetectedReferences).eval();
        }

        private object Constant(object value)
        {
            // Literals carry the base object with them; the constant function's layout builds the
            // same pair.
            return factory.GetExpression(EExpressionType.CONSTANT, objBase, value).eval();
        }

        private object Call(Function function, Arguments args, bool postfix)
        {
            // The array built by the layout is the factory's parameter list for that type, so its
            // order must match what the factory reads.
            return factory.GetExpression(function.Type, function.Parameters(this, args, postfix)).eval();
        }

        #endregion

        #region Errors

        /// <summary>A syntax error ends the parse (XPathParserUtil reports it as an XpathException)</summary>
        protected override object RecoverFromMismatchedToken(IIntStream input, int ttype, BitSet follow)
        {
            // Throwing here bypasses ANTLR's single-token insertion and deletion, so every failed
            // Match ends the parse with a positioned message.
            throw Describe(new MismatchedTokenException(ttype, input, TokenNames));
        }

        public override object RecoverFromMismatchedSet(IIntStream input, RecognitionException e, BitSet follow)
        {
            // Set mismatches are rethrown unchanged and also end the parse.
            throw e;
        }

        private RecognitionException Describe(RecognitionException e)
        {
            // The header carries the position, and the rest names the tokens through TokenNames.
            string message = GetErrorHeader(e) + " " + GetErrorMessage(e, TokenNames);
            var mismatched = e as MismatchedTokenException;
            if (mismatched != null)
            {
                // Rebuilt so that the exception thrown carries both the composed message and the
                // expected type.
                return new MismatchedTokenException(message, mismatched.Expecting, input, TokenNames);
            }
            return new NoViableAltException(message, string.Empty, 0, 0, input);
        }

        /// <summary>The token names by type, from xpathLexer's constants</summary>
        private static readonly string[] tokenNames = TokenNamesOfLexer();

        private static string[] TokenNamesOfLexer()
        {
            // Sized by WS, so WS must stay the highest token constant or the assignment below
            // throws during type initialisation; types with no constant keep a null name.
            var names = new string[xpathLexer.WS + 1];
            new[] { "<invalid>", "<EOR>", "<DOWN>", "<UP>" }.CopyTo(names, 0);
            // GetFields lists only public fields; every public constant of the lexer must be an
            // int, or the cast throws.
            foreach (var field in typeof(xpathLexer).GetFields())
            {
                // The positive check skips EOF (-1); slots 0 to 3 keep the reserved names unless a
                // constant overwrites them.
                if (field.IsLiteral && (int)field.GetValue(null) > 0)
                {
                    names[(int)field.GetValue(null)] = field.Name;
                }
            }
            return names;
        }

        #endregion

        #region Functions

        /// <summary>
        /// One parsed argument: Value is what its expression evaluated to, and Text is its source
        /// text, or null for the receiver of a postfix call.
        /// </summary>
        private class Argument
        {
            public readonly object Value;
            public readonly string Text;

            public Argument(object value, string text)
            {
                Value = value;
                Text = text;
            }
        }

        /// <summary>
        /// Arguments in source order, with the receiver first for postfix calls; layouts read them
        /// by index.
        /// </summary>
        private class Arguments : List<Argument>
        {
            /// <summary>The value of argument i, null when it is not given</summary>
            public object V(int i)
            {
                // Missing arguments read as null, which pads short calls: equals(a) gives EQUALS
                // [a, null].
                return i < Count ? this[i].Value : null;
            }

            public ArrayList Rest(int from)
            {
                // The values from index from onward, as one ArrayList that a layout passes as a
                // single parameter; empty when from is past the end. MULTIPLEXPATHVALUES spreads
                // it into separate parameters instead.
                return new ArrayList(this.Skip(from).Select(a => a.Value).ToList());
            }

            /// <summary>
            /// Functions that read on an entity take it first, or run on the parser's object when the
            /// first argument is text (as the new parser's factory decides): the entity and how many
            /// arguments it took.
            /// </summary>
            public object Scope(xpathParser parser, out int taken)
            {
                // A first argument that evaluated to null is not a string, so it is taken as the
                // entity: rule(X, 'r') with X null scopes on null, while rule('r') takes nothing
                // and scopes on the base object.
                taken = Count > 0 && !(V(0) is string) ? 1 : 0;
                return taken == 1 ? V(0) : parser.objBase;
            }
        }

        /// <summary>
        /// Turns a call's arguments into the factory's parameter array; postfix tells whether the
        /// first argument was the value before a postfix token.
        /// </summary>
        private delegate object[] Layout(xpathParser parser, Arguments args, bool postfix);

        /// <summary>
        /// Pairs the type the factory builds with the layout of its parameters; the prefix and
        /// postfix forms share one instance.
        /// </summary>
        private class Function
        {
            public readonly EExpressionType Type;
            public readonly Layout Parameters;

            public Function(EExpressionType type, Layout parameters)
            {
                Type = type;
                Parameters = parameters;
            }
        }

        /// <summary>A function that takes its first n arguments' values as they are</summary>
        private static Function Values(EExpressionType type, int n)
        {
            // Takes exactly n values: extra arguments are dropped and missing ones are null, so
            // sum(a, b) passes only a, and and(x) passes [x, null].
            return new Function(type, (p, a, postfix) => Enumerable.Range(0, n).Select(a.V).ToArray());
        }

        private static Function Scoped(EExpressionType type, Func<xpathParser, object, Arguments, int, object[]> layout)
        {
            // Postfix is ignored, and the layout receives the scope and the index of the first
            // argument after it. For example, exportTable(ent, 'grid', 'csv', rows, 'h1') takes 1,
            // so the format is V(2), the records are V(3) and the headers start at 4;
            // exportTable('csv', 'grid', rows) takes 0, so the format is V(0) and the records are
            // V(2).
            return new Function(type, (p, a, postfix) =>
            {
                int taken;
                object scope = a.Scope(p, out taken);
                return layout(p, scope, a, taken);
            });
        }

        /// <summary>
        /// Keyed by keyword token type; a keyword absent here fails in primary. PostfixFunctions
        /// indexes this table in its own initializer, so it must stay declared after it: static
        /// initializers run in textual order, and it would otherwise throw during type
        /// initialisation. ALLSTAKEHOLDERSEXPR reads on the base object with one argument and on
        /// the first argument otherwise. entity-list('Orders', 'cond') passes null for partial
        /// count and false for show disabled, and Convert.ToBoolean throws on text it cannot read
        /// as a boolean.
        /// </summary>
        private static readonly Dictionary<int, Function> Functions = new Dictionary<int, Function>
        {
            { xpathLexer.BANOW, Values(EExpressionType.BANOW, 0) },
            { xpathLexer.OPERATOR_TRUE, Values(EExpressionType.OPERATOR_TRUE, 0) },
            { xpathLexer.OPERATOR_FALSE, Values(EExpressionType.OPERATOR_FALSE, 0) },
            { xpathLexer.SUMEXPR, Values(EExpressionType.SUM, 1) },
            { xpathLexer.AVGEXPR, Values(EExpressionType.AVG, 1) },
            { xpathLexer.MINEXPR, Values(EExpressionType.MIN, 1) },
            { xpathLexer.MAXEXPR, Values(EExpressionType.MAX, 1) },
            { xpathLexer.COUNTEXPR, Values(EExpressionType.COUNT, 1) },
            { xpathLexer.DISTINCTEXPR, Values(EExpressionType.DISTINCT, 1) },
            { xpathLexer.EXISTSEXPR, Values(EExpressionType.EXISTS, 1) },
            { xpathLexer.EMPTYSEXPR, Values(EExpressionType.EMPTY, 1) },
            { xpathLexer.EQUALSEXPR, Values(EExpressionType.EQUALS, 2) },
            { xpathLexer.NOT_EQUALSEXPR, Values(EExpressionType.NOT_EQUALS, 2) },
            { xpathLexer.LESSTHANEXPR, Values(EExpressionType.LESS_THAN, 2) },
            { xpathLexer.LESSEQUALSTHANEXPR, Values(EExpressionType.LESS_EQUALS_THAN, 2) },
            { xpathLexer.GREATERTHANEXPR, Values(EExpressionType.GREATER_THAN, 2) },
            { xpathLexer.GREATEREQUALSTHANEXPR, Values(EExpressionType.GREATER_EQUALS_THAN, 2) },
            { xpathLexer.LIKEEXPR, Values(EExpressionType.LIKE, 2) },
            { xpathLexer.DOES_NOT_CONTAINEXPR, Values(EExpressionType.DOESNOTCONTAIN, 2) },
            { xpathLexer.BEGINS_WITHEXPR, Values(EExpressionType.BEGINSWITH, 2) },
            { xpathLexer.DOES_NOT_BEGIN_WITH_EXPR, Values(EExpressionType.DOESNOTBEGINWITH, 2) },
            { xpathLexer.IS_EMPTYEXPR, Values(EExpressionType.IS_EMPTY, 1) },
            { xpathLexer.IS_NULLEXPR, Values(EExpressionType.IS_NULL, 1) },
            { xpathLexer.IS_NOT_NULLEXPR, Values(EExpressionType.IS_NOT_NULL, 1) },
            { xpathLexer.IS_NOT_EMPTYEXPR, Values(EExpressionType.IS_NOT_EMPTY, 1) },
            { xpathLexer.IS_TRUEEXPR, Values(EExpressionType.IS_TRUE, 1) },
            { xpathLexer.IS_FALSEEXPR, Values(EExpressionType.IS_FALSE, 1) },
            { xpathLexer.FILE_UPLOADEDEXPR, Values(EExpressionType.FILEUPLOADED, 1) },
            { xpathLexer.FILE_NOT_UPLOADEDEXPR, Values(EExpressionType.FILENOTUPLOADED, 1) },
            { xpathLexer.LETTER_EDITEDEXPR, Values(EExpressionType.LETTEREDITED, 1) },
            { xpathLexer.LETTER_NOT_EDITEDEXPR, Values(EExpressionType.LETTERNOTEDITED, 1) },
            { xpathLexer.IS_INVALID_EMAIL_EXPR, Values(EExpressionType.ISINVALIDEMAIL, 1) },
            { xpathLexer.ANDEXPR, Values(EExpressionType.AND_LOGICALOPERATOR, 2) },
            { xpathLexer.OREXPR, Values(EExpressionType.OR_LOGICALOPERATOR, 2) },
            { xpathLexer.THUMBNAILEXPR, Values(EExpressionType.THUMBNAIL, 4) },
            { xpathLexer.LOCALIZEEXPR, Values(EExpressionType.LOCALIZE, 1) },
            { xpathLexer.PAGEEXPR, Values(EExpressionType.PAGE, 3) },
            { xpathLexer.TOTALPAGESEXPR, Values(EExpressionType.TOTAL_PAGES, 2) },
            { xpathLexer.INDEXOFEXPR, Values(EExpressionType.INDEX_OF, 2) },
            { xpathLexer.REMOVEEXPR, Values(EExpressionType.REMOVE, 2) },
            { xpathLexer.SORTEXPR, Values(EExpressionType.SORT, 2) },
            { xpathLexer.FILTEREXPR, Values(EExpressionType.FILTER, 2) },
            { xpathLexer.CONCATEXPR, Values(EExpressionType.CONCAT, 2) },
            { xpathLexer.SUBSTRINGEXPR, Values(EExpressionType.SUBSTRING, 3) },
            { xpathLexer.TOSTRINGDATEEXPR, Values(EExpressionType.TODATESTRING, 2) },
            { xpathLexer.TOSTRINGDATEUNIXEXPR, Values(EExpressionType.TODATESTRINGUNIX, 1) },
            { xpathLexer.TODATEEXPR, Values(EExpressionType.TODATE, 2) },
            { xpathLexer.TODATEUNIXEXPR, Values(EExpressionType.TODATEUNIX, 1) },
            { xpathLexer.STAKEHOLDEREXPR, Values(EExpressionType.STAKEHOLDER, 1) },
            { xpathLexer.STAKEHOLDERSASSOCIATESEXPR, Values(EExpressionType.STAKEHOLDERSASSOCIATES, 1) },
            { xpathLexer.ACTIVITY_ITEMS, Values(EExpressionType.ACTIVITY_ITEMS, 1) },
            { xpathLexer.GET_ACTIVITY_WORK, Values(EExpressionType.GET_ACTIVITY_WORK, 1) },
            { xpathLexer.GETXPATHEXPR, Values(EExpressionType.XPATH, 2) },
            { xpathLexer.COLUMNSEXPR, new Function(EExpressionType.COLUMNS, (p, a, postfix) => new object[] { a.V(0), a.Rest(1) }) },
            { xpathLexer.MULTISORT, new Function(EExpressionType.MULTISORT, (p, a, postfix) => new[] { a.V(0), a.V(1), a.Rest(2) }) },
            { xpathLexer.GLOBALFILTEREXPR, new Function(EExpressionType.GLOBALFILTER, (p, a, postfix) => new[] { a.V(0), a.V(1), a.Rest(2) }) },
            { xpathLexer.MULTIPLEXPATHVALUESEXPR, new Function(EExpressionType.MULTIPLEXPATHVALUES, (p, a, postfix) => a.Rest(0).ToArray()) },
            { xpathLexer.CONSTANTEXPR, new Function(EExpressionType.CONSTANT, (p, a, postfix) => new[] { p.objBase, a.V(0) }) },
            { xpathLexer.ENTITYENABLEDEXPR, new Function(EExpressionType.ENTITYENABLED, (p, a, postfix) => new[] { a.Count == 0 ? p.objBase : a.V(0) }) },
            { xpathLexer.GETUSERIDFROMXPATHCONTEXTEXPR, new Function(EExpressionType.GETUSERIDFROMXPATHCONTEXT, (p, a, postfix) => new[] { a.Count == 0 ? p.objBase : a.V(0), p.xpathContext }) },
            { xpathLexer.ALLCOLUMNSEXPR, new Function(EExpressionType.ALLCOLUMNS, (p, a, postfix) => new[] { p.objBase, p.xpathContext, a.V(0) }) },
            { xpathLexer.ALLSTAKEHOLDERSEXPR, new Function(EExpressionType.ALLSTAKEHOLDERS, (p, a, postfix) => a.Count == 1 ? new[] { p.objBase, p.xpathContext, a.V(0) } : new[] { a.V(0), p.xpathContext, a.V(1) }) },
            { xpathLexer.GENERATEPRINTFILESEXPR, new Function(EExpressionType.GENERATEPRINTFILES, (p, a, postfix) => new object[] { p.objBase, p.xpathContext, a.Rest(0) }) },
            { xpathLexer.SENDEMAILEXPR, new Function(EExpressionType.SENDEMAIL, (p, a, postfix) => new[] { p.objBase, p.xpathContext, a.V(0), a.V(1), a.V(2), a.V(3), a.V(4) }) },
            { xpathLexer.ENTITYACTIONSEXP, new Function(EExpressionType.ENTITYACTIONS, (p, a, postfix) => new[] { a.V(0), a.V(1), a.V(2), a.V(3), p.credential }) },
            { xpathLexer.ENTITYCONSTRUCTORSEXP, new Function(EExpressionType.ENTITYCONSTRUCTORS, (p, a, postfix) => new[] { a.V(0), a.V(1), a.V(2), a.V(3), p.credential }) },
            { xpathLexer.EXECUTEACTIONEXP, new Function(EExpressionType.EXECUTEACTION, (p, a, postfix) => new[] { a.V(0), a.V(1), p.credential, p.objBase as IScopeable }) },
            { xpathLexer.EXECUTECONSTRUCTOREXP, new Function(EExpressionType.EXECUTECONSTRUCTOR, (p, a, postfix) => new[] { a.V(0), a.V(1), p.credential, p.objBase as IScopeable }) },
            { xpathLexer.ENTITYTEMPLATESEXP, new Function(EExpressionType.ENTITYTEMPLATE, (p, a, postfix) => new[] { a.V(0), a.V(1), p.objBase as IScopeable, p.xpathContext }) },
            // xpath-metavalue(Path, 'metavalue', localized, localizable text) reads the path's text on
            // the parser's object; after a value, .xpath-metavalue('metavalue', localized) reads on it
            { xpathLexer.XPATHMETAVALUE, new Function(EExpressionType.XPATHMETAVALUE, (p, a, postfix) => postfix
                ? new[] { a.V(0), a.V(1), a.V(2) }
                : new[] { p.objBase, a.Count > 0 ? a[0].Text : null, a.V(1), p.xpathContext, a.V(2), a.V(3) }) },
            { xpathLexer.LOCALIZEVALUEEXPR, Scoped(EExpressionType.LOCALIZEVALUE, (p, s, a, i) => new[] { s, a.V(i), p.xpathContext }) },
            { xpathLexer.USERAUTHEXPR, Scoped(EExpressionType.USERAUTH, (p, s, a, i) => new[] { s, p.xpathContext, a.V(i) }) },
            { xpathLexer.RULEEXPR, Scoped(EExpressionType.RULE, (p, s, a, i) => new[] { s, a.V(i), null, p.xpathContext }) },
            { xpathLexer.RULEFILTEREXPR, Scoped(EExpressionType.RULEFILTER, (p, s, a, i) => new[] { s, p.xpathContext, a.V(i), a.V(i + 1) }) },
            { xpathLexer.SEARCHEXPR, Scoped(EExpressionType.SEARCH, (p, s, a, i) => new[] { s, a.V(i), a.V(i + 1), p.xpathContext, a.Rest(i + 2) }) },
            { xpathLexer.SORTEDSEARCHEXPR, Scoped(EExpressionType.SORTEDSEARCH, (p, s, a, i) => new[] { s, a.V(i), a.V(i + 1), a.V(i + 2), p.xpathContext, a.Rest(i + 3) }) },
            // entity-list([entity,] 'name', 'condition'[, partial count[, show disabled]])
            { xpathLexer.ENTITYLISTEXPR, Scoped(EExpressionType.ENTITYLIST, (p, s, a, i) => new[]
                {
                    s, a.V(i), a.V(i + 1), p.xpathContext,
                    a.Count > i + 2 ? (bool?)Convert.ToBoolean(a.V(i + 2)) : null,
                    a.Count > i + 3 && Convert.ToBoolean(a.V(i + 3))
                }) },
            // exportTable('format', 'grid', records, headers...) on the parser's object, or
            // exportTable(entity, 'grid', 'format', records, headers...)
            { xpathLexer.EXPORTTABLEEXPR, Scoped(EExpressionType.EXPORTTABLE, (p, s, a, i) => new[]
                {
                    s, a.V(1), p.xpathContext, a.V(i == 0 ? 0 : 2), a.V(i + 2),
                    a.Skip(i + 3).Select(h => Convert.ToString(h.Value)).ToList()
                }) },
        };

        /// <summary>The postfix forms: the value before them is their first argument</summary>
        private static readonly Dictionary<int, Function> PostfixFunctions = new Dictionary<int, Function>
        {
            { xpathLexer.SUMEXPR_PO, Functions[xpathLexer.SUMEXPR] },
            { xpathLexer.AVGEXPR_PO, Functions[xpathLexer.AVGEXPR] },
            { xpathLexer.COUNTEXPR_PO, Functions[xpathLexer.COUNTEXPR] },
            { xpathLexer.EQUALSEXPR_PO, Functions[xpathLexer.EQUALSEXPR] },
            { xpathLexer.NOT_EQUALSEXPR_PO, Functions[xpathLexer.NOT_EQUALSEXPR] },
            { xpathLexer.LESSTHANEXPR_PO, Functions[xpathLexer.LESSTHANEXPR] },
            { xpathLexer.LESSEAUALSTHANEXPR_PO, Functions[xpathLexer.LESSEQUALSTHANEXPR] },
            { xpathLexer.GREATERTHANEXPR_PO, Functions[xpathLexer.GREATERTHANEXPR] },
            { xpathLexer.GREATEREQUALSTHANEXPR_PO, Functions[xpathLexer.GREATEREQUALSTHANEXPR] },
            { xpathLexer.LIKEEXPR_PO, Functions[xpathLexer.LIKEEXPR] },
            { xpathLexer.IS_EMPTYEXPR_PO, Functions[xpathLexer.IS_EMPTYEXPR] },
            { xpathLexer.IS_NULLEXPR_PO, Functions[xpathLexer.IS_NULLEXPR] },
            { xpathLexer.IS_NOT_NULLEXPR_PO, Functions[xpathLexer.IS_NOT_NULLEXPR] },
            { xpathLexer.IS_NOT_EMPTYEXPR_PO, Functions[xpathLexer.IS_NOT_EMPTYEXPR] },
            { xpathLexer.IS_TRUEEXPR_PO, Functions[xpathLexer.IS_TRUEEXPR] },
            { xpathLexer.IS_FALSEEXPR_PO, Functions[xpathLexer.IS_FALSEEXPR] },
            { xpathLexer.THUMBNAILEXPR_PO, Functions[xpathLexer.THUMBNAILEXPR] },
            { xpathLexer.PAGEEXPR_PO, Functions[xpathLexer.PAGEEXPR] },
            { xpathLexer.TOTALPAGESEXPR_PO, Functions[xpathLexer.TOTALPAGESEXPR] },
            { xpathLexer.COLUMNSEXPR_PO, Functions[xpathLexer.COLUMNSEXPR] },
            { xpathLexer.GLOBALFILTEREXPR_PO, Functions[xpathLexer.GLOBALFILTEREXPR] },
            { xpathLexer.SORTEXPR_PO, Functions[xpathLexer.SORTEXPR] },
            { xpathLexer.FILTEREXPR_PO, Functions[xpathLexer.FILTEREXPR] },
            { xpathLexer.STAKEHOLDEREXPR_PO, Functions[xpathLexer.STAKEHOLDEREXPR] },
            { xpathLexer.XPATHMETAVALUE_PO, Functions[xpathLexer.XPATHMETAVALUE] },
            { xpathLexer.RULEEXPR_PO, Functions[xpathLexer.RULEEXPR] },
            { xpathLexer.GETXPATHEXPR_PO, Functions[xpathLexer.GETXPATHEXPR] },
        };

        #endregion
    }
}
