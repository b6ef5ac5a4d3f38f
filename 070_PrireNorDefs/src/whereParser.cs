namespace PrireNor.Defs
{
    using Antlr.Runtime;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;

    /// ANTLR Lib for C#
    [CLSCompliant(false)]
    [GeneratedCode("ANTLR", "3.3 Nov 30, 2010 12:45:30")]  
    public class whereParser : Parser
    {
        #region Variables
        public const int EOF = -1;
        public const int OR = 4;
        public const int AND = 5;
        public const int LPARENT = 6;
        public const int RPARENT = 7;
        public const int OPER = 8;
        public const int IN = 9;
        public const int COMMA = 10;
        public const int INT = 11;
        public const int FLOAT = 12;
        public const int STRING = 13;
        public const int XPATH = 14;
        public const int LIKE = 15;
        public const int DOT = 16;
        public const int LETTER = 17;
        public const int DIGIT = 18;
        public const int ID = 19;
        public const int EXPONENT = 20;
        public const int WS = 21;
        public const int HEX_DIGIT = 22;
        public const int UNICODE_ESC = 23;
        public const int OCTAL_ESC = 24;
        public const int ESC_SEQ = 25;
        internal static readonly string[] tokenNames = new string[] { 
		"<invalid>", "<EOR>", "<DOWN>", "<UP>", "OR", "AND", "LPARENT", "RPARENT", "OPER", 
		"IN", "COMMA", "INT", "FLOAT", "STRING", "XPATH", "LIKE", "DOT", "LETTER", "DIGIT", 
		"ID", "EXPONENT", "WS", "HEX_DIGIT", "UNICODE_ESC", "OCTAL_ESC", "ESC_SEQ"
    };
        private static readonly bool[] decisionCanBacktrack = new bool[0];
        #endregion

        #region Constructors
        public whereParser(ITokenStream input)
            : this(input, new RecognizerSharedState())
        {
        }

        #endregion

        #region Properties
        public override string[] TokenNames
        {
            get { return whereParser.tokenNames; }
        }

        public override string GrammarFileName
        {
            get { return @"D:\Dv\PrireNorSuite_100x\Source\PrivaTo\PrireNor.Defs\QueryEngine\where.g"; }
        }

        private List<string> _literals = new List<string>();
        public List<string> Literals
        {
            get { return _literals; }
        }

        #endregion

        public whereParser(ITokenStream input, RecognizerSharedState state) : base(input, state)
        {
            OnCreated();
        }

        protected virtual void OnCreated() { }
        protected virtual void EnterRule(string ruleName, int ruleIndex) { }
        protected virtual void LeaveRule(string ruleName, int ruleIndex) { }

        protected virtual void Enter_eval() { }
        protected virtual void Leave_eval() { }

        // $ANTLR start "eval"
        // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:48:1: eval : boolean_expr EOF ;
        [GrammarRule("eval")]
        public void eval()
        {
            try
            {
                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:48:1: ( boolean_expr EOF )
                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:48:3: boolean_expr EOF
                {
                    PushFollow(Follow._boolean_expr_in_eval55);
                    boolean_expr();
                    PopFollow();


                    Match(input, EOF, Follow._EOF_in_eval57);

                }

            }
            catch (RecognitionException re)
            {
                ReportError(re);
                Recover(input, re);
            }
            finally
            {
            }
            return;
        }

        protected virtual void Enter_boolean_expr() { }
        protected virtual void Leave_boolean_expr() { }

        // $ANTLR start "boolean_expr"
        // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:50:1: boolean_expr : boolean_term ( OR boolean_term )* ;
        [GrammarRule("boolean_expr")]
        private void boolean_expr()
        {
            try
            {
                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:50:1: ( boolean_term ( OR boolean_term )* )
                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:50:3: boolean_term ( OR boolean_term )*
                {
                    PushFollow(Follow._boolean_term_in_boolean_expr66);
                    boolean_term();
                    PopFollow();


                    // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:50:16: ( OR boolean_term )*
                    try
                    {
                        while (true)
                        {
                            int alt1 = 2;
                            try
                            {
                                int LA1_0 = input.LA(1);

                                if ((LA1_0 == OR))
                                {
                                    alt1 = 1;
                                }


                            }
                            finally
                            {
                            }
                            if (alt1 != 1)
                            {
                                break;
                            }

                            // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:50:18: OR boolean_term
                            Match(input, OR, Follow._OR_in_boolean_expr69);
                            PushFollow(Follow._boolean_term_in_boolean_expr71);
                            boolean_term();
                            PopFollow();
                        }

                    }
                    finally
                    {
                    }

                }

            }
            catch (RecognitionException re)
            {
                ReportError(re);
                Recover(input, re);
            }
            finally
            {
            }
            return;
        }

        protected virtual void Enter_boolean_term() { }
        protected virtual void Leave_boolean_term() { }

        // $ANTLR start "boolean_term"
        // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:52:1: boolean_term : boolean_value ( AND boolean_value )* ;
        [GrammarRule("boolean_term")]
        private void boolean_term()
        {
            try
            {
                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:52:1: ( boolean_value ( AND boolean_value )* )
                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:52:3: boolean_value ( AND boolean_value )*
                {
                    PushFollow(Follow._boolean_value_in_boolean_term83);
                    boolean_value();
                    PopFollow();


                    // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:52:17: ( AND boolean_value )*
                    try
                    {
                        while (true)
                        {
                            int alt2 = 2;
                            try
                            {
                                int LA2_0 = input.LA(1);

                                if ((LA2_0 == AND))
                                {
                                    alt2 = 1;
                                }


                            }
                            finally
                            {
                            }
                            if (alt2 != 1)
                            {
                                break;
                            }

                            // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:52:19: AND boolean_value
                            Match(input, AND, Follow._AND_in_boolean_term86);
                            PushFollow(Follow._boolean_value_in_boolean_term88);
                            boolean_value();
                            PopFollow();
                        }

                    }
                    finally
                    {
                    }

                }

            }
            catch (RecognitionException re)
            {
                ReportError(re);
                Recover(input, re);
            }
            finally
            {
            }
            return;
        }

        protected virtual void Enter_boolean_value() { }
        protected virtual void Leave_boolean_value() { }

        // $ANTLR start "boolean_value"
        // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:54:1: boolean_value : ( parenthesized_boolean | nonparenthesized_boolean );
        [GrammarRule("boolean_value")]
        private void boolean_value()
        {
            try
            {
                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:54:1: ( parenthesized_boolean | nonparenthesized_boolean )
                int alt3 = 2;
                try
                {
                    int LA3_0 = input.LA(1);

                    if ((LA3_0 == LPARENT))
                    {
                        alt3 = 1;
                    }
                    else if (((LA3_0 >= INT && LA3_0 <= XPATH)))
                    {
                        alt3 = 2;
                    }
                    else
                    {
                        NoViableAltException nvae = new NoViableAltException("", 3, 0, input);

                        throw nvae;
                    }
                }
                finally
                {
                }
                switch (alt3)
                {
                    case 1:
                        // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:54:3: parenthesized_boolean
                        {
                            PushFollow(Follow._parenthesized_boolean_in_boolean_value99);
                            parenthesized_boolean();
                            PopFollow();


                        }
                        break;
                    case 2:
                        // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:54:28: nonparenthesized_boolean
                        {
                            PushFollow(Follow._nonparenthesized_boolean_in_boolean_value103);
                            nonparenthesized_boolean();
                            PopFollow();


                        }
                        break;
                }
            }
            catch (RecognitionException re)
            {
                ReportError(re);
                Recover(input, re);
            }
            finally
            {
            }
            return;
        }

        protected virtual void Enter_parenthesized_boolean() { }
        protected virtual void Leave_parenthesized_boolean() { }

        // $ANTLR start "parenthesized_boolean"
        // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:56:1: parenthesized_boolean : LPARENT boolean_expr RPARENT ;
        [GrammarRule("parenthesized_boolean")]
        private void parenthesized_boolean()
        {
            try
            {
                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:56:1: ( LPARENT boolean_expr RPARENT )
                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:56:3: LPARENT boolean_expr RPARENT
                {
                    Match(input, LPARENT, Follow._LPARENT_in_parenthesized_boolean113);
                    PushFollow(Follow._boolean_expr_in_parenthesized_boolean115);
                    boolean_expr();
                    PopFollow();


                    Match(input, RPARENT, Follow._RPARENT_in_parenthesized_boolean117);

                }

            }
            catch (RecognitionException re)
            {
                ReportError(re);
                Recover(input, re);
            }
            finally
            {
            }
            return;
        }

        protected virtual void Enter_nonparenthesized_boolean() { }
        protected virtual void Leave_nonparenthesized_boolean() { }

        // $ANTLR start "nonparenthesized_boolean"
        // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:58:1: nonparenthesized_boolean : unary_expr ( ( OPER unary_expr ) | ( IN LPARENT list_values RPARENT ) ) ;
        [GrammarRule("nonparenthesized_boolean")]
        private void nonparenthesized_boolean()
        {
            try
            {
                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:58:1: ( unary_expr ( ( OPER unary_expr ) | ( IN LPARENT list_values RPARENT ) ) )
                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:58:3: unary_expr ( ( OPER unary_expr ) | ( IN LPARENT list_values RPARENT ) )
                {
                    PushFollow(Follow._unary_expr_in_nonparenthesized_boolean127);
                    unary_expr();
                    PopFollow();


                    // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:58:14: ( ( OPER unary_expr ) | ( IN LPARENT list_values RPARENT ) )
                    int alt4 = 2;
                    try
                    {
                        int LA4_0 = input.LA(1);

                        if ((LA4_0 == OPER))
                        {
                            alt4 = 1;
                        }
                        else if ((LA4_0 == IN))
                        {
                            alt4 = 2;
                        }
                        else
                        {
                            NoViableAltException nvae = new NoViableAltException("", 4, 0, input);

                            throw nvae;
                        }
                    }
                    finally
                    {
                    }
                    switch (alt4)
                    {
                        case 1:
                            // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:58:15: ( OPER unary_expr )
                            {
                                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:58:15: ( OPER unary_expr )
                                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:58:16: OPER unary_expr
                                {
                                    Match(input, OPER, Follow._OPER_in_nonparenthesized_boolean132);
                                    PushFollow(Follow._unary_expr_in_nonparenthesized_boolean134);
                                    unary_expr();
                                    PopFollow();


                                }


                            }
                            break;
                        case 2:
                            // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:58:33: ( IN LPARENT list_values RPARENT )
                            {
                                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:58:33: ( IN LPARENT list_values RPARENT )
                                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:58:34: IN LPARENT list_values RPARENT
                                {
                                    Match(input, IN, Follow._IN_in_nonparenthesized_boolean140);
                                    Match(input, LPARENT, Follow._LPARENT_in_nonparenthesized_boolean142);
                                    PushFollow(Follow._list_values_in_nonparenthesized_boolean144);
                                    list_values();
                                    PopFollow();


                                    Match(input, RPARENT, Follow._RPARENT_in_nonparenthesized_boolean146);

                                }


                            }
                            break;
                    }
                }

            }
            catch (RecognitionException re)
            {
                ReportError(re);
                Recover(input, re);
            }
            finally
            {
            }
            return;
        }

        protected virtual void Enter_list_values() { }
        protected virtual void Leave_list_values() { }

        // $ANTLR start "list_values"
        // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:60:1: list_values : unary_expr ( COMMA unary_expr )* ;
        [GrammarRule("list_values")]
        private void list_values()
        {
            try
            {
                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:60:1: ( unary_expr ( COMMA unary_expr )* )
                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:60:3: unary_expr ( COMMA unary_expr )*
                {
                    PushFollow(Follow._unary_expr_in_list_values157);
                    unary_expr();
                    PopFollow();


                    // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:60:14: ( COMMA unary_expr )*
                    try
                    {
                        while (true)
                        {
                            int alt5 = 2;
                            try
                            {
                                int LA5_0 = input.LA(1);

                                if ((LA5_0 == COMMA))
                                {
                                    alt5 = 1;
                                }


                            }
                            finally
                            {
                            }
                            if (alt5 != 1)
                            {
                                break;
                            }

                            // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:60:16: COMMA unary_expr
                            Match(input, COMMA, Follow._COMMA_in_list_values160);
                            PushFollow(Follow._unary_expr_in_list_values162);
                            unary_expr();
                            PopFollow();
                        }

                    }
                    finally
                    {
                    }

                }

            }
            catch (RecognitionException re)
            {
                ReportError(re);
                Recover(input, re);
            }
            finally
            {
            }
            return;
        }

        protected virtual void Enter_unary_expr() { }
        protected virtual void Leave_unary_expr() { }

        // $ANTLR start "unary_expr"
        // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:62:1: unary_expr : ( constant_expr | xpath_expr );
        [GrammarRule("unary_expr")]
        private void unary_expr()
        {
            try
            {
                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:62:1: ( constant_expr | xpath_expr )
                int alt6 = 2;
                try
                {
                    int LA6_0 = input.LA(1);

                    if (((LA6_0 >= INT && LA6_0 <= STRING)))
                    {
                        alt6 = 1;
                    }
                    else if ((LA6_0 == XPATH))
                    {
                        alt6 = 2;
                    }
                    else
                    {
                        NoViableAltException nvae = new NoViableAltException("", 6, 0, input);

                        throw nvae;
                    }
                }
                finally
                {
                }
                switch (alt6)
                {
                    case 1:
                        // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:62:3: constant_expr
                        {
                            PushFollow(Follow._constant_expr_in_unary_expr174);
                            constant_expr();
                            PopFollow();


                        }
                        break;
                    case 2:
                        // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:62:20: xpath_expr
                        {
                            PushFollow(Follow._xpath_expr_in_unary_expr178);
                            xpath_expr();
                            PopFollow();


                        }
                        break;
                }
            }
            catch (RecognitionException re)
            {
                ReportError(re);
                Recover(input, re);
            }
            finally
            {
            }
            return;
        }

        protected virtual void Enter_constant_expr() { }
        protected virtual void Leave_constant_expr() { }

        // $ANTLR start "constant_expr"
        // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:64:1: constant_expr : ( INT | FLOAT | STRING );
        [GrammarRule("constant_expr")]
        private void constant_expr()
        {
            try
            {
                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:64:1: ( INT | FLOAT | STRING )
                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:
                {
                    if ((input.LA(1) >= INT && input.LA(1) <= STRING))
                    {
                        input.Consume();
                        state.errorRecovery = false;

                    }
                    else
                    {
                        MismatchedSetException mse = new MismatchedSetException(null, input);
                        throw mse;
                    }


                }

            }
            catch (RecognitionException re)
            {
                ReportError(re);
                Recover(input, re);
            }
            finally
            {
            }
            return;
        }

        protected virtual void Enter_xpath_expr() { }
        protected virtual void Leave_xpath_expr() { }

        // $ANTLR start "xpath_expr"
        // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:65:1: xpath_expr : a= XPATH ;
        [GrammarRule("xpath_expr")]
        private void xpath_expr()
        {
            IToken a = null;

            try
            {
                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:65:11: (a= XPATH )
                // D:\\Dv\\PrireNorSuite_100x\\Source\\PrivaTo\\PrireNor.Defs\\QueryEngine\\where.g:65:13: a= XPATH
                {
                    a = (IToken)Match(input, XPATH, Follow._XPATH_in_xpath_expr205);

                    _literals.Add(a != null ? a.Text : default(string));
                }

            }
            catch (RecognitionException re)
            {
                ReportError(re);
                Recover(input, re);
            }
            finally
            {
            }
            return;
        }

        #region Follow sets
        private static class Follow
        {
            public static readonly BitSet _boolean_expr_in_eval55 = new BitSet(new ulong[] { 0UL });
            public static readonly BitSet _EOF_in_eval57 = new BitSet(new ulong[] { 2UL });
            public static readonly BitSet _boolean_term_in_boolean_expr66 = new BitSet(new ulong[] { 18UL });
            public static readonly BitSet _OR_in_boolean_expr69 = new BitSet(new ulong[] { 30784UL });
            public static readonly BitSet _boolean_term_in_boolean_expr71 = new BitSet(new ulong[] { 18UL });
            public static readonly BitSet _boolean_value_in_boolean_term83 = new BitSet(new ulong[] { 34UL });
            public static readonly BitSet _AND_in_boolean_term86 = new BitSet(new ulong[] { 30784UL });
            public static readonly BitSet _boolean_value_in_boolean_term88 = new BitSet(new ulong[] { 34UL });
            public static readonly BitSet _parenthesized_boolean_in_boolean_value99 = new BitSet(new ulong[] { 2UL });
            public static readonly BitSet _nonparenthesized_boolean_in_boolean_value103 = new BitSet(new ulong[] { 2UL });
            public static readonly BitSet _LPARENT_in_parenthesized_boolean113 = new BitSet(new ulong[] { 30784UL });
            public static readonly BitSet _boolean_expr_in_parenthesized_boolean115 = new BitSet(new ulong[] { 128UL });
            public static readonly BitSet _RPARENT_in_parenthesized_boolean117 = new BitSet(new ulong[] { 2UL });
            public static readonly BitSet _unary_expr_in_nonparenthesized_boolean127 = new BitSet(new ulong[] { 768UL });
            public static readonly BitSet _OPER_in_nonparenthesized_boolean132 = new BitSet(new ulong[] { 30784UL });
            public static readonly BitSet _unary_expr_in_nonparenthesized_boolean134 = new BitSet(new ulong[] { 2UL });
            public static readonly BitSet _IN_in_nonparenthesized_boolean140 = new BitSet(new ulong[] { 64UL });
            public static readonly BitSet _LPARENT_in_nonparenthesized_boolean142 = new BitSet(new ulong[] { 30784UL });
            public static readonly BitSet _list_values_in_nonparenthesized_boolean144 = new BitSet(new ulong[] { 128UL });
            public static readonly BitSet _RPARENT_in_nonparenthesized_boolean146 = new BitSet(new ulong[] { 2UL });
            public static readonly BitSet _unary_expr_in_list_values157 = new BitSet(new ulong[] { 1026UL });
            public static readonly BitSet _COMMA_in_list_values160 = new BitSet(new ulong[] { 30784UL });
            public static readonly BitSet _unary_expr_in_list_values162 = new BitSet(new ulong[] { 1026UL });
            public static readonly BitSet _constant_expr_in_unary_expr174 = new BitSet(new ulong[] { 2UL });
            public static readonly BitSet _xpath_expr_in_unary_expr178 = new BitSet(new ulong[] { 2UL });
            public static readonly BitSet _set_in_constant_expr0 = new BitSet(new ulong[] { 2UL });
            public static readonly BitSet _XPATH_in_xpath_expr205 = new BitSet(new ulong[] { 2UL });
        }
        #endregion Follow sets
    }

}
