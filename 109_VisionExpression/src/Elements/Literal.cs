/*
 * Provides the base node types of the expression tree and the factory that turns a token into a
 * typed literal. Every element holds its token, an optional parent, an alias and the parser
 * context; the alias is computed on demand and is the token text unless a subclass substitutes a
 * provider word. LiteralFactory classifies a token's text through a fixed order of tests: quoted
 * string, true, false, null, number, comma list, dotted path, @ parameter and, failing all of
 * these, variable. It then attaches the context, which the alias overrides read.
 */
using Vision.Expression.Tokens;
using System;

namespace Vision.Expression.Elements {
    public abstract class Element {
        protected Token token;
        protected Element parent;
        protected string sAlias;
        /// <summary>
        /// Set after construction through Context; operators read its AliasProvider when building
        /// their alias, so it has to be assigned before aliases or expressions are requested.
        /// </summary>
        protected ExpressionParserContext context;

        public Element (Token token) {
            this.token = token;
        }


        public Token Token {
            get { return this.token; }
        }

        public Element Parent {
            get { return this.parent; }
            set { this.parent = value; }
        }

        public string Alias {
            get { return GetAlias(); }
            set { sAlias = value; }
        }

        public virtual ExpressionParserContext Context {
            get{return context;}
            set{ context=value;}
        }

        public abstract void Print ();

        public abstract object Resolve();

        public abstract string GetExpression(bool useAlias);

        /// <summary>
        /// Default for elements that pair no value with a variable; the empty string is the
        /// not-found signal that BinaryOperator checks.
        /// </summary>
        public virtual string GetLiteralValue(Elements.Literals.VariableLiteral literal){
            return "";
        }

        /// <summary>
        /// Elements are non-null unless a subclass says otherwise; the comparison operators test
        /// this before anything else.
        /// </summary>
        public virtual bool IsNull() {
            return false;
        }

        /// <summary>
        /// Fills the cache with the token text on first use, so an alias assigned earlier through
        /// the setter takes precedence over the token.
        /// </summary>
        protected virtual string GetAlias() {
            if( sAlias == null ) {
                sAlias = token.ToString();
            }

            return sAlias;
        }
    }

    public abstract class Literal : Element {

        public Literal (Token token)
            : base (token) {

        }

        public override void Print ()
        {
            System.Console.Write(token.ToString());
        }

        /// <summary>
        /// With aliases on, prints the alias, which for a literal is its token text unless another
        /// alias was set.
        /// </summary>
        public override string GetExpression(bool useAlias) {
            if( useAlias ) {
                return this.Alias;
            }
            return token.ToString();
        }

        public override string ToString ()
        {
            return token.ToString();
        }
    }

    public class LiteralFactory {
        const int QUOTE = 39;
        const int DOUBLEQUOTE = 34;

        /// <summary>
        /// Each literal made here gets the context at once, because its alias lookup goes through
        /// that context.
        /// </summary>
        public static Literal CreateLiteral( Token token, ExpressionParserContext context ) {
            Literal literal = internalCreateLiteral( token );
            literal.Context = context;
            return literal;
        }

        private static Literal internalCreateLiteral( Token token ) {
            //String?
            int size = token.Representation.Length;

            // Quotes are tested first, so 'true' or "12" in quotes stays a string. A zero-length
            // representation makes the read at index 0 throw.
            if( ( token.Representation[ 0 ] == '\'' && token.Representation[ size - 1 ] == '\'' )
                || ( token.Representation[ 0 ] == '"' && token.Representation[ size - 1 ] == '"' ) ) {

                return new Literals.StringLiteral( token );
            }

            //Boolean True?
            if( size == 4 )
                if( token.Representation[ 0 ] == 't' || token.Representation[ 0 ] == 'T' )
                    if( token.Representation[ 1 ] == 'r' || token.Representation[ 1 ] == 'R' )
                        if( token.Representation[ 2 ] == 'u' || token.Representation[ 2 ] == 'U' )
                            if( token.Representation[ 3 ] == 'e' || token.Representation[ 3 ] == 'E' )
                                return new Literals.BooleanLiteral( token, true );
            
            //Boolean False?
            if( size == 5 )
                if( token.Representation[ 0 ] == 'f' || token.Representation[ 0 ] == 'F' )
                    if( token.Representation[ 1 ] == 'a' || token.Representation[ 1 ] == 'A' )
                        if( token.Representation[ 2 ] == 'l' || token.Representation[ 2 ] == 'L' )
                            if( token.Representation[ 3 ] == 's' || token.Representation[ 3 ] == 'S' )
                                if( token.Representation[ 4 ] == 'e' || token.Representation[ 4 ] == 'E' )
                                    return new Literals.BooleanLiteral( token, false );
            
            //NULL Literal
            if( size == 4 ) {
                // Unlike true and false, null is recognised only in lower case; NULL falls through
                // the later tests and becomes a variable.
                if( token.Representation[ 0 ] == 'n' && token.Representation[ 1 ] == 'u' && token.Representation[ 2 ] == 'l' && token.Representation[ 3 ] == 'l' ) {
                    return new Literals.NullLiteral( token );
                }
            }
            
            bool isNumber = true;
            int decimalSeparatorsCount = 0;
            int inClauseSeparatorsCount = 0;
            int xpathSeparatorsCount = 0;

            // Digits (Char.IsNumber, which also accepts other Unicode numerals), '-', ',' and '.'
            // keep a token numeric while it has at most one separator. E.g. -3.5 and 1,5 are
            // numbers; 1,2,3 has two separators, so it is not one, and its commas make it an
            // InClauseLiteral.
            for( int i = 0; i < size; i++ ) {
                char iChar = token.Representation[ i ];

                bool isDecimalCharacter = ( iChar == ',' || iChar == '.' );
                if( isDecimalCharacter ) {
                    decimalSeparatorsCount++;
                }
                
                //inClause: Ej: sex in ('male', 'female'). This is not valid as a single literal.
                if (iChar == ','){
                    inClauseSeparatorsCount ++;
                }

                //XPathVariable: Ej: mypath.myvar. This is not valid as a single literal.
                if (iChar == '.') {
                    xpathSeparatorsCount ++;
                }

                if( decimalSeparatorsCount > 1 )
                    isNumber = false;

                if( !Char.IsNumber( iChar ) && !isDecimalCharacter && iChar !='-' ) {
                    isNumber = false;
                }
            }
            
            // Numeric
            if( isNumber ) {
                return new Literals.NumericLiteral( token );
            }

            //It has "," character but is not a number.
            if (inClauseSeparatorsCount > 0){
                return new Literals.InClauseLiteral( token );
            }
            
            // Dotted text reaches here only when it is not numeric and has no comma, e.g. a.b or
            // 1.2.3.
            if (xpathSeparatorsCount > 0){
                return new Literals.XPathVariableLiteral( token );
            }


            if( token.GetCharAt( 0 ) == '@' ) {
                return new Literals.ParameterLiteral( token );

            }

            // Variable
            return new Literals.VariableLiteral( token );
        }

    }
}
