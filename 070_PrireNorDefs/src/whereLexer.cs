namespace PrireNor.Defs
{
    using Antlr.Runtime;
    using System;

    /// <summary>
    /// Lexer of the where-clause grammar (where.g) that whereParser reads; the generated lexer is not in
    /// the tree. It gives the parser's token types: OR, AND, IN (any letter case), '(' LPARENT, ')' RPARENT,
    /// ',' COMMA, OPER (=, &lt;&gt;, !=, &lt;, &gt;, &lt;=, &gt;= and the word LIKE, which the parser only
    /// takes as an OPER), INT and FLOAT (an optional leading '-'; a fraction and/or exponent make a FLOAT),
    /// STRING (single-quoted, a backslash escapes the next character) and XPATH (names of letters, digits
    /// and '_' joined by dots, e.g. "customer.name" or "id"). Whitespace goes to the hidden channel.
    /// </summary>
    [CLSCompliant(false)]
    public class whereLexer : Lexer
    {
        public whereLexer(ICharStream input)
            : this(input, new RecognizerSharedState())
        {
        }

        public whereLexer(ICharStream input, RecognizerSharedState state)
            : base(input, state)
        {
        }

        public override string GrammarFileName
        {
            get { return "where.g"; }
        }

        public override void mTokens()
        {
            int c = input.LA(1);
            switch (c)
            {
                case ' ':
                case '\t':
                case '\r':
                case '\n':
                    while (IsWhitespace(input.LA(1)))
                    {
                        input.Consume();
                    }
                    state.type = whereParser.WS;
                    state.channel = TokenChannels.Hidden;
                    return;
                case '(': Single(whereParser.LPARENT); return;
                case ')': Single(whereParser.RPARENT); return;
                case ',': Single(whereParser.COMMA); return;
                case '=': Single(whereParser.OPER); return;
                case '<':
                    input.Consume();
                    if (input.LA(1) == '>' || input.LA(1) == '=')
                    {
                        input.Consume();
                    }
                    state.type = whereParser.OPER;
                    return;
                case '>':
                    input.Consume();
                    if (input.LA(1) == '=')
                    {
                        input.Consume();
                    }
                    state.type = whereParser.OPER;
                    return;
                case '!':
                    input.Consume();
                    Match('=');
                    state.type = whereParser.OPER;
                    return;
                case '\'':
                    input.Consume();
                    while (input.LA(1) != '\'')
                    {
                        if (input.LA(1) == CharStreamConstants.EndOfFile)
                        {
                            throw new MismatchedTokenException('\'', input);
                        }
                        if (input.LA(1) == '\\')
                        {
                            input.Consume();
                            if (input.LA(1) == CharStreamConstants.EndOfFile)
                            {
                                throw new MismatchedTokenException('\'', input);
                            }
                        }
                        input.Consume();
                    }
                    input.Consume();
                    state.type = whereParser.STRING;
                    return;
            }

            if (IsDigit(c) || (c == '-' && IsDigit(input.LA(2))) || (c == '.' && IsDigit(input.LA(2))))
            {
                state.type = Number();
                return;
            }

            if (IsNameStart(c))
            {
                int start = input.Index;
                ConsumeName();
                while (input.LA(1) == '.' && IsNameStart(input.LA(2)))
                {
                    input.Consume();
                    ConsumeName();
                }
                state.type = WordType(input.Substring(start, input.Index - start));
                return;
            }

            throw new NoViableAltException(string.Empty, 0, 0, input);
        }

        /// <summary>
        /// Reads an INT or a FLOAT: [-] digits [. digits] [e [+|-] digits], or [-] . digits [exponent].
        /// </summary>
        private int Number()
        {
            int type = whereParser.INT;
            if (input.LA(1) == '-')
            {
                input.Consume();
            }
            ConsumeDigits();
            if (input.LA(1) == '.')
            {
                input.Consume();
                ConsumeDigits();
                type = whereParser.FLOAT;
            }
            int e = input.LA(1);
            int afterSign = (input.LA(2) == '+' || input.LA(2) == '-') ? 3 : 2;
            if ((e == 'e' || e == 'E') && IsDigit(input.LA(afterSign)))
            {
                for (int i = 1; i < afterSign; i++)
                {
                    input.Consume();
                }
                ConsumeDigits();
                type = whereParser.FLOAT;
            }
            return type;
        }

        /// <summary>
        /// The token type of a name just read: the keywords (any letter case) or an XPATH.
        /// </summary>
        private static int WordType(string word)
        {
            switch (word.ToLowerInvariant())
            {
                case "and": return whereParser.AND;
                case "or": return whereParser.OR;
                case "in": return whereParser.IN;
                case "like": return whereParser.OPER;
            }
            return whereParser.XPATH;
        }

        private void Single(int type)
        {
            input.Consume();
            state.type = type;
        }

        private void ConsumeName()
        {
            while (IsNamePart(input.LA(1)))
            {
                input.Consume();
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
            return c == '_' || (c > 0 && char.IsLetter((char)c));
        }

        private static bool IsNamePart(int c)
        {
            return IsNameStart(c) || IsDigit(c);
        }
    }
}
