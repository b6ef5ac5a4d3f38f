// Lexer and parser of the complex xpath grammar, written by hand in place of the classes ANTLR
// generated from PrirenorComplexXPath.g (neither the grammar nor the generated code is in the
// tree). XPathComplexHelper walks the tree these classes build, and its ToString writes an xpath
// back in the same form.
//
//   main      : expr EOF                        -> ^(<root> expr)
//   expr      : andExpr (('or' | '|' | '||') andExpr)*          -> ^(OrToken l r)
//   andExpr   : cmpExpr (('and' | '&' | '&&') cmpExpr)*         -> ^(AndToken l r)
//   cmpExpr   : primary ( ('=' | '==' | '<>' | '!=' | '>' | '>=' | '<' | '<=' | 'like' | '~') primary
//                       | 'in' list | 'not' 'in' list | 'is' 'null' | 'is' 'not' 'null' )?
//   list      : '(' primary (',' primary)* ')'  -> ^(In l item...) / ^(NotIn l item...)
//   primary   : '(' expr ')'                    -> ^(Parentheses expr)
//             | '[' expr ']'                    -> ^(XPathFilter expr)
//             | '<' 'Rule' ':' NAME '>'         -> ^(RuleExpression NAME)
//             | '<' path '>'                    -> ^(XPathRoot item...)   (absolute path)
//             | NAME '(' expr ')'               -> ^(XPathFunction NAME expr)
//             | path                            -> ^(XPath item...)
//             | NUMBER | '-' NUMBER | STRING | 'true' | 'false' | 'null'
//   path      : item ('.' item)*
//   item      : NAME ('[' expr ']')?            -> ^(XPathItem NAME ^(XPathFilter expr)?)
//
// Keywords are read without regard to case. Strings are quoted with ' or " (a doubled quote
// stands for itself) and keep their quotes in the token text, as ToString writes them back.
// Operator nodes carry the text as written ("is not null" and "not in" joined by one space).
// A syntax error throws a RecognitionException with the offending token (parser) or position
// (lexer); TryParsing reports it.
using System;
using System.Globalization;
using Antlr.Runtime;
using Antlr.Runtime.Tree;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar
{
    /// <summary>
    /// Lexer of the complex xpath grammar. Token types are the GrammarNodeType values, plus the
    /// punctuation and keyword constants below, which never become tree nodes.
    /// </summary>
    public class PrirenorComplexXPathLexer : Lexer
    {
        public const int LParen = 100;
        public const int RParen = 101;
        public const int LBracket = 102;
        public const int RBracket = 103;
        public const int Dot = 104;
        public const int Comma = 105;
        public const int Colon = 106;
        public const int Minus = 107;
        public const int NotKeyword = 108;
        public const int IsKeyword = 109;

        public PrirenorComplexXPathLexer(ICharStream input)
            : base(input)
        {
        }

        /// <summary>
        /// Lexical errors are not skipped: the exception reaches the parser's caller.
        /// </summary>
        public override void ReportError(RecognitionException e)
        {
            throw e;
        }

        public override void mTokens()
        {
            int c = input.LA(1);

            if (c == ' ' || c == '\t' || c == '\r' || c == '\n')
            {
                while (input.LA(1) == ' ' || input.LA(1) == '\t' || input.LA(1) == '\r' || input.LA(1) == '\n')
                    input.Consume();
                Skip();
                return;
            }

            if (char.IsDigit((char)c))
            {
                ConsumeDigits();
                if (input.LA(1) == '.' && input.LA(2) >= 0 && char.IsDigit((char)input.LA(2)))
                {
                    input.Consume();
                    ConsumeDigits();
                }
                state.type = (int)GrammarNodeType.NumberToken;
                return;
            }

            if (char.IsLetter((char)c) || c == '_')
            {
                while (input.LA(1) >= 0 && (char.IsLetterOrDigit((char)input.LA(1)) || input.LA(1) == '_'))
                    input.Consume();
                state.type = KeywordType(Text);
                return;
            }

            if (c == '\'' || c == '"')
            {
                input.Consume();
                while (true)
                {
                    int n = input.LA(1);
                    if (n == CharStreamConstants.EndOfFile)
                        throw new MismatchedTokenException(c, input);
                    input.Consume();
                    if (n == c)
                    {
                        // A doubled quote is part of the text
                        if (input.LA(1) != c)
                            break;
                        input.Consume();
                    }
                }
                state.type = (int)GrammarNodeType.StringToken;
                return;
            }

            // An unknown character is reported at its own position
            if (c == CharStreamConstants.EndOfFile || "()[].,:-~&|=!<>".IndexOf((char)c) < 0)
                throw new NoViableAltException(string.Empty, 0, 0, input);

            input.Consume();
            int next = input.LA(1);
            switch (c)
            {
                case '(': state.type = LParen; return;
                case ')': state.type = RParen; return;
                case '[': state.type = LBracket; return;
                case ']': state.type = RBracket; return;
                case '.': state.type = Dot; return;
                case ',': state.type = Comma; return;
                case ':': state.type = Colon; return;
                case '-': state.type = Minus; return;
                case '~': state.type = (int)GrammarNodeType.LikeToken; return;
                case '&':
                    if (next == '&') input.Consume();
                    state.type = (int)GrammarNodeType.AndToken;
                    return;
                case '|':
                    if (next == '|') input.Consume();
                    state.type = (int)GrammarNodeType.OrToken;
                    return;
                case '=':
                    state.type = TakeIf(next, '=', GrammarNodeType.EqualEqualToken, GrammarNodeType.EqualToken);
                    return;
                case '!':
                    if (next != '=')
                        break;
                    input.Consume();
                    state.type = (int)GrammarNodeType.BangEqualToken;
                    return;
                case '>':
                    state.type = TakeIf(next, '=', GrammarNodeType.GreaterThanOrEqualToken, GrammarNodeType.GreaterThanToken);
                    return;
                case '<':
                    if (next == '>')
                    {
                        input.Consume();
                        state.type = (int)GrammarNodeType.NotEqualToken;
                        return;
                    }
                    state.type = TakeIf(next, '=', GrammarNodeType.LessThanOrEqualToken, GrammarNodeType.LessThanToken);
                    return;
            }

            throw new NoViableAltException(string.Empty, 0, 0, input);
        }

        private int TakeIf(int next, char expected, GrammarNodeType ifTaken, GrammarNodeType otherwise)
        {
            if (next != expected)
                return (int)otherwise;
            input.Consume();
            return (int)ifTaken;
        }

        private void ConsumeDigits()
        {
            while (input.LA(1) >= 0 && char.IsDigit((char)input.LA(1)))
                input.Consume();
        }

        private static int KeywordType(string word)
        {
            switch (word.ToLower(CultureInfo.InvariantCulture))
            {
                case "and": return (int)GrammarNodeType.AndToken;
                case "or": return (int)GrammarNodeType.OrToken;
                case "like": return (int)GrammarNodeType.LikeToken;
                case "in": return (int)GrammarNodeType.In;
                case "not": return NotKeyword;
                case "is": return IsKeyword;
                case "null": return (int)GrammarNodeType.NullToken;
                case "true":
                case "false": return (int)GrammarNodeType.BooleanToken;
                default: return (int)GrammarNodeType.NameToken;
            }
        }
    }

    /// <summary>
    /// Parser of the complex xpath grammar (recursive descent). It builds the CommonTree that
    /// XPathComplexHelper walks: node types are GrammarNodeType values.
    /// </summary>
    public class PrirenorComplexXPathParser : Parser
    {
        private readonly ITokenStream _tokens;

        public PrirenorComplexXPathParser(ITokenStream input)
            : base(input)
        {
            _tokens = input;
        }

        /// <summary>
        /// Start rule. The tree's root holds the whole expression as its only child.
        /// </summary>
        public AstParserRuleReturnScope<CommonTree, IToken> main()
        {
            AstParserRuleReturnScope<CommonTree, IToken> retval = new AstParserRuleReturnScope<CommonTree, IToken>();
            retval.Start = _tokens.LT(1);

            CommonTree root = new CommonTree();
            root.AddChild(Expr());
            Expect(CharStreamConstants.EndOfFile);

            retval.Tree = root;
            retval.Stop = _tokens.LT(-1);
            return retval;
        }

        private CommonTree Expr()
        {
            CommonTree left = AndExpr();
            while (Is(GrammarNodeType.OrToken))
                left = Node(Take(), left, AndExpr());
            return left;
        }

        private CommonTree AndExpr()
        {
            CommonTree left = CmpExpr();
            while (Is(GrammarNodeType.AndToken))
                left = Node(Take(), left, CmpExpr());
            return left;
        }

        private CommonTree CmpExpr()
        {
            CommonTree left = Primary();
            switch ((GrammarNodeType)_tokens.LA(1))
            {
                case GrammarNodeType.EqualToken:
                case GrammarNodeType.EqualEqualToken:
                case GrammarNodeType.NotEqualToken:
                case GrammarNodeType.BangEqualToken:
                case GrammarNodeType.GreaterThanToken:
                case GrammarNodeType.GreaterThanOrEqualToken:
                case GrammarNodeType.LessThanToken:
                case GrammarNodeType.LessThanOrEqualToken:
                case GrammarNodeType.LikeToken:
                    return Node(Take(), left, Primary());
                case GrammarNodeType.In:
                    return List(Take(), left);
            }

            if (_tokens.LA(1) == PrirenorComplexXPathLexer.NotKeyword)
            {
                IToken not = Take();
                IToken inToken = Expect((int)GrammarNodeType.In);
                return List(Joined(GrammarNodeType.NotIn, not, inToken), left);
            }

            if (_tokens.LA(1) == PrirenorComplexXPathLexer.IsKeyword)
            {
                IToken isToken = Take();
                if (_tokens.LA(1) == PrirenorComplexXPathLexer.NotKeyword)
                {
                    IToken not = Take();
                    IToken nullToken = Expect((int)GrammarNodeType.NullToken);
                    return Node(Joined(GrammarNodeType.IsNotNullToken, isToken, not, nullToken), left);
                }
                IToken isNull = Expect((int)GrammarNodeType.NullToken);
                return Node(Joined(GrammarNodeType.IsNullToken, isToken, isNull), left);
            }

            return left;
        }

        private CommonTree List(IToken operatorToken, CommonTree left)
        {
            CommonTree node = Node(operatorToken, left);
            Expect(PrirenorComplexXPathLexer.LParen);
            node.AddChild(Primary());
            while (_tokens.LA(1) == PrirenorComplexXPathLexer.Comma)
            {
                Take();
                node.AddChild(Primary());
            }
            Expect(PrirenorComplexXPathLexer.RParen);
            return node;
        }

        private CommonTree Primary()
        {
            IToken token = _tokens.LT(1);
            switch (token.Type)
            {
                case PrirenorComplexXPathLexer.LParen:
                    {
                        Take();
                        CommonTree node = Node(Imaginary(GrammarNodeType.Parentheses, token), Expr());
                        Expect(PrirenorComplexXPathLexer.RParen);
                        return node;
                    }
                case PrirenorComplexXPathLexer.LBracket:
                    return Filter();
                case PrirenorComplexXPathLexer.Minus:
                    {
                        Take();
                        IToken number = Expect((int)GrammarNodeType.NumberToken);
                        return new CommonTree(new CommonToken(number) { Text = "-" + number.Text });
                    }
                case (int)GrammarNodeType.NumberToken:
                case (int)GrammarNodeType.StringToken:
                case (int)GrammarNodeType.BooleanToken:
                case (int)GrammarNodeType.NullToken:
                    return new CommonTree(Take());
                case (int)GrammarNodeType.LessThanToken:
                    {
                        Take();
                        CommonTree node;
                        if (_tokens.LA(1) == (int)GrammarNodeType.NameToken && _tokens.LA(2) == PrirenorComplexXPathLexer.Colon
                            && string.Equals(_tokens.LT(1).Text, "Rule", StringComparison.OrdinalIgnoreCase))
                        {
                            Take();
                            Take();
                            node = Node(Imaginary(GrammarNodeType.RuleExpression, token), new CommonTree(Expect((int)GrammarNodeType.NameToken)));
                        }
                        else
                        {
                            node = Path(GrammarNodeType.XPathRoot, token);
                        }
                        Expect((int)GrammarNodeType.GreaterThanToken);
                        return node;
                    }
                case (int)GrammarNodeType.NameToken:
                    {
                        if (_tokens.LA(2) == PrirenorComplexXPathLexer.LParen)
                        {
                            IToken name = Take();
                            Take();
                            CommonTree node = Node(Imaginary(GrammarNodeType.XPathFunction, name), new CommonTree(name), Expr());
                            Expect(PrirenorComplexXPathLexer.RParen);
                            return node;
                        }
                        return Path(GrammarNodeType.XPath, token);
                    }
            }

            throw new NoViableAltException(string.Empty, 0, 0, _tokens);
        }

        private CommonTree Path(GrammarNodeType pathType, IToken start)
        {
            CommonTree path = Node(Imaginary(pathType, start));
            do
            {
                IToken name = Expect((int)GrammarNodeType.NameToken);
                CommonTree item = Node(Imaginary(GrammarNodeType.XPathItem, name), new CommonTree(name));
                if (_tokens.LA(1) == PrirenorComplexXPathLexer.LBracket)
                    item.AddChild(Filter());
                path.AddChild(item);
            }
            while (_tokens.LA(1) == PrirenorComplexXPathLexer.Dot && Take() != null);
            return path;
        }

        private CommonTree Filter()
        {
            IToken open = Expect(PrirenorComplexXPathLexer.LBracket);
            CommonTree node = Node(Imaginary(GrammarNodeType.XPathFilter, open), Expr());
            Expect(PrirenorComplexXPathLexer.RBracket);
            return node;
        }

        private bool Is(GrammarNodeType type)
        {
            return _tokens.LA(1) == (int)type;
        }

        private IToken Take()
        {
            IToken token = _tokens.LT(1);
            _tokens.Consume();
            return token;
        }

        private IToken Expect(int type)
        {
            if (_tokens.LA(1) != type)
                throw new MismatchedTokenException(type, _tokens);
            return Take();
        }

        private static CommonTree Node(IToken token, params CommonTree[] children)
        {
            CommonTree node = new CommonTree(token);
            foreach (CommonTree child in children)
                node.AddChild(child);
            return node;
        }

        /// <summary>
        /// A node token of the given type placed at the token it starts from.
        /// </summary>
        private static IToken Imaginary(GrammarNodeType type, IToken at)
        {
            return new CommonToken(at) { Type = (int)type, Text = type.ToString() };
        }

        /// <summary>
        /// One operator token for a multi-word operator, e.g. "is not null".
        /// </summary>
        private static IToken Joined(GrammarNodeType type, params IToken[] words)
        {
            string[] texts = new string[words.Length];
            for (int i = 0; i < words.Length; i++)
                texts[i] = words[i].Text;
            return new CommonToken(words[0]) { Type = (int)type, Text = string.Join(" ", texts) };
        }
    }
}
