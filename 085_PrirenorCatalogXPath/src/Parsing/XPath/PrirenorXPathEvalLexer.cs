/*
 * Splits catalog xpath text into the token types PrirenorXPathEvalParser declares, one token per
 * mTokens call, reporting each through state.type and, for whitespace, state.channel. The first
 * character chooses the path: punctuation is matched in the switch, with one character of
 * lookahead deciding two-character operators; digits start a number; letters or '_' start a word.
 * WordType turns each word into a keyword or a Name, sometimes consuming following words to form a
 * multi-word keyword. The helpers only read ahead with LA and advance with Consume; nothing
 * besides the input position and the shared state carries over between tokens.
 */
namespace Prirenor.Catalog.XPath.Parsing.XPath
{
    using System;
    using Antlr.Runtime;

    /// <summary>
    /// Lexer of the catalog xpath grammar (PrirenorXPathEval.g) that PrirenorXPathEvalParser reads.
    /// The generated lexer is not in the tree; this one gives the parser's token types:
    /// operators and brackets, '/' (T__61, the end of a rule reference such as &lt;rule:Code/&gt;),
    /// 'rule:' (RuleId), quoted strings, numbers, the words true/false, null, and, or, like, in,
    /// "not in", "is null", "is not null" (any letter case), "distinct-values", and names.
    /// Whitespace goes to the hidden channel.
    /// </summary>
    public class PrirenorXPathEvalLexer : Lexer
    {
        public PrirenorXPathEvalLexer()
        {
        }

        /// <summary>
        /// Gives the lexer a fresh RecognizerSharedState, so no state is shared with another
        /// recognizer.
        /// </summary>
        public PrirenorXPathEvalLexer(ICharStream input)
            : this(input, new RecognizerSharedState())
        {
        }

        public PrirenorXPathEvalLexer(ICharStream input, RecognizerSharedState state)
            : base(input, state)
        {
        }

        public override string GrammarFileName { get { return "PrirenorXPathEval.g"; } }

        public override void mTokens()
        {
            int c = input.LA(1);
            switch (c)
            {
                case ' ':
                case '\t':
                case '\r':
                case '\n':
                    // The whole run of blanks, tabs and line breaks becomes one token on the
                    // hidden channel, so the parser skips it.
                    while (IsWhitespace(input.LA(1)))
                    {
                        input.Consume();
                    }
                    state.type = PrirenorXPathEvalParser.Whitespace;
                    state.channel = TokenChannels.Hidden;
                    return;
                case '(': Single(PrirenorXPathEvalParser.LPAR); return;
                case ')': Single(PrirenorXPathEvalParser.RPAR); return;
                case '[': Single(PrirenorXPathEvalParser.LBRAC); return;
                case ']': Single(PrirenorXPathEvalParser.RBRAC); return;
                case '-': Single(PrirenorXPathEvalParser.MINUS); return;
                case '+': Single(PrirenorXPathEvalParser.PLUS); return;
                case '*': Single(PrirenorXPathEvalParser.MUL); return;
                case '@': Single(PrirenorXPathEvalParser.AT); return;
                case ',': Single(PrirenorXPathEvalParser.COMMA); return;
                case '/': Single(PrirenorXPathEvalParser.T__61); return;
                // Pair picks the two-character type when the next character matches: ".." is
                // DOTDOT and "." is DOT, "||" is Or, "::" is CC, ">=" is GREATER_EQUAL, and "=="
                // is EQUALS2.
                case '.': Pair('.', PrirenorXPathEvalParser.DOTDOT, PrirenorXPathEvalParser.DOT); return;
                case '|': Pair('|', PrirenorXPathEvalParser.Or, PrirenorXPathEvalParser.PIPE); return;
                case ':': Pair(':', PrirenorXPathEvalParser.CC, PrirenorXPathEvalParser.COLON); return;
                case '>': Pair('=', PrirenorXPathEvalParser.GREATER_EQUAL, PrirenorXPathEvalParser.GREATER); return;
                case '=': Pair('=', PrirenorXPathEvalParser.EQUALS2, PrirenorXPathEvalParser.EQUALS); return;
                // '<' has two possible followers: "<=" is LESS_EQUAL, "<>" is NOTEQUALS2, and a
                // lone '<' is LESS.
                case '<':
                    input.Consume();
                    if (input.LA(1) == '=')
                    {
                        input.Consume();
                        state.type = PrirenorXPathEvalParser.LESS_EQUAL;
                    }
                    else if (input.LA(1) == '>')
                    {
                        input.Consume();
                        state.type = PrirenorXPathEvalParser.NOTEQUALS2;
                    }
                    else
                    {
                        state.type = PrirenorXPathEvalParser.LESS;
                    }
                    return;
                case '!':
                    input.Consume();
                    // Match makes '!' valid only as part of "!="; likewise a single '&' is an
                    // error, while "&&" is And.
                    Match('=');
                    state.type = PrirenorXPathEvalParser.NOTEQUALS;
                    return;
                case '&':
                    input.Consume();
                    Match('&');
                    state.type = PrirenorXPathEvalParser.And;
                    return;
                case '\'':
                case '"':
                    // A string ends only at the same quote character it began with, so 'a"b' is
                    // one String. There is no escape sequence, end of input before the closing
                    // quote throws, and the quotes stay in the token text.
                    input.Consume();
                    while (input.LA(1) != c)
                    {
                        if (input.LA(1) == CharStreamConstants.EndOfFile)
                        {
                            throw new MismatchedTokenException(c, input);
                        }
                        input.Consume();
                    }
                    input.Consume();
                    state.type = PrirenorXPathEvalParser.String;
                    return;
            }

            if (IsDigit(c))
            {
                ConsumeDigits();
                // The fraction is taken only if a digit follows the dot: "12.5" is one Number,
                // while "12." yields Number "12" and then DOT.
                if (input.LA(1) == '.' && IsDigit(input.LA(2)))
                {
                    input.Consume();
                    ConsumeDigits();
                }
                state.type = PrirenorXPathEvalParser.Number;
                return;
            }

            if (IsNameStart(c))
            {
                // The start index is recorded before consuming, since Substring needs the word's
                // span to classify it.
                int start = input.Index;
                while (IsNamePart(input.LA(1)))
                {
                    input.Consume();
                }
                string word = input.Substring(start, input.Index - start);
                // WordType may consume further characters, so a keyword token can span several
                // words, including the whitespace between them.
                state.type = WordType(word);
                return;
            }

            // Any other character, such as '#', cannot begin a token and throws.
            throw new NoViableAltException(string.Empty, 0, 0, input);
        }

        /// <summary>
        /// The token type of a word just read; keywords that span several words consume the rest.
        /// </summary>
        private int WordType(string word)
        {
            // Lower-casing makes keywords case-insensitive, so "AND" and "And" both give And; a
            // word that matches no case is a Name.
            switch (word.ToLowerInvariant())
            {
                case "rule":
                    // "rule" becomes RuleId only when a colon follows immediately, and the colon
                    // is consumed into the token; otherwise "rule" is a plain Name.
                    if (input.LA(1) == ':')
                    {
                        input.Consume();
                        return PrirenorXPathEvalParser.RuleId;
                    }
                    break;
                case "distinct":
                    // "-values" must follow "distinct" with no space between them. Lookahead is
                    // needed because '-' is not a name character and so ends the word.
                    if (LookAhead(0, "-values"))
                    {
                        Skip("-values".Length);
                        return PrirenorXPathEvalParser.DISTINCT_FUNCTION;
                    }
                    break;
                case "and": return PrirenorXPathEvalParser.And;
                case "or": return PrirenorXPathEvalParser.Or;
                case "like": return PrirenorXPathEvalParser.LikeToken;
                case "in": return PrirenorXPathEvalParser.In;
                case "true":
                case "false": return PrirenorXPathEvalParser.Boolean;
                case "null": return PrirenorXPathEvalParser.Null;
                case "not":
                    if (FollowedByWord("in"))
                    {
                        return PrirenorXPathEvalParser.NotIn;
                    }
                    break;
                case "is":
                    if (FollowedByWord("null"))
                    {
                        return PrirenorXPathEvalParser.IsNull;
                    }
                    // The mark allows " not" to be undone when "null" does not follow: "is not x"
                    // rewinds so that "is" alone becomes a Name and "not" is lexed next.
                    int mark = input.Mark();
                    if (FollowedByWord("not") && FollowedByWord("null"))
                    {
                        return PrirenorXPathEvalParser.IsNotNull;
                    }
                    input.Rewind(mark);
                    break;
            }
            return PrirenorXPathEvalParser.Name;
        }

        /// <summary>
        /// Consumes whitespace and the word when the word (any letter case) comes next as a whole
        /// word; otherwise consumes nothing.
        /// </summary>
        private bool FollowedByWord(string word)
        {
            int offset = 0;
            while (IsWhitespace(input.LA(offset + 1)))
            {
                offset++;
            }
            // At least one whitespace character must separate the words, and the word must not run
            // on into a name character, so "is nullable" and "not inside" do not form keywords.
            if (offset == 0 || !LookAhead(offset, word) || IsNamePart(input.LA(offset + word.Length + 1)))
            {
                return false;
            }
            Skip(offset + word.Length);
            return true;
        }

        private bool LookAhead(int offset, string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                // LA counts from 1 for the next character, hence offset + i + 1; letter case is
                // ignored on both sides.
                int la = input.LA(offset + i + 1);
                if (la == CharStreamConstants.EndOfFile || char.ToLowerInvariant((char)la) != char.ToLowerInvariant(text[i]))
                {
                    return false;
                }
            }
            return true;
        }

        private void Skip(int count)
        {
            for (int i = 0; i < count; i++)
            {
                input.Consume();
            }
        }

        private void Single(int type)
        {
            input.Consume();
            state.type = type;
        }

        private void Pair(int second, int pairType, int singleType)
        {
            input.Consume();
            if (input.LA(1) == second)
            {
                input.Consume();
                state.type = pairType;
            }
            else
            {
                state.type = singleType;
            }
        }

        private void ConsumeDigits()
        {
            while (IsDigit(input.LA(1)))
            {
                input.Consume();
            }
        }

        private static bool IsWhitespace(int c)
        {
            return c == ' ' || c == '\t' || c == '\r' || c == '\n';
        }

        private static bool IsDigit(int c)
        {
            return c >= '0' && c <= '9';
        }

        private static bool IsNameStart(int c)
        {
            // The c > 0 test keeps end of input and other negative codes out before the char cast.
            return c == '_' || (c > 0 && char.IsLetter((char)c));
        }

        private static bool IsNamePart(int c)
        {
            return IsNameStart(c) || IsDigit(c);
        }
    }
}
