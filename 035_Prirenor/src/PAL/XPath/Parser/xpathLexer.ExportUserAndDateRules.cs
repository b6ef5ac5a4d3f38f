/*
 * Recognizes keyword tokens of the xpath expression language, most of which accept two to four
 * spellings that differ only in letter case, such as 'exporttable' and 'exportTable'. Each m-rule
 * first picks an alternative, either by calling Predict on a prediction object or by a chain of
 * input.LA(k) comparisons, and then calls Match with the chosen literal, which consumes its
 * characters from the shared input stream. Only after Match succeeds does the rule write its token
 * type and the default channel into the shared state, which the Lexer base class reads when it
 * emits the token. Lookahead that fits no alternative throws NoViableAltException carrying the
 * decision and state numbers where the choice failed.
 */
namespace PrireNor.PAL.XPath.Parser {
    using Antlr.Runtime;

    
    public partial class xpathLexer : Lexer {
        /// <summary>
        /// Lexes 'generateprintfiles' or 'generatePrintFiles'. Unlike the rules that follow, it has
        /// no Enter/Leave hook pair and no outer try/finally, so its structure is just predict,
        /// match, record.
        /// </summary>
        [GrammarRule("GENERATEPRINTFILESEXPR")]
        private void mGENERATEPRINTFILESEXPR() {
            // The type and channel are kept in locals and copied into state only at the end, so a
            // rule that throws partway through leaves state.type and state.channel as they were.
            int _type = GENERATEPRINTFILESEXPR;
            int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

            // The starting value of 2 never decides anything, because the next statement either
            // overwrites alt40 or throws.
            int alt40 = 2;
            try 
            {
                // dfa40 looks ahead at the coming characters and returns the alternative number
                // that the switch below uses to choose a spelling.
                alt40 = dfa40.Predict(input);
            }
            catch (NoViableAltException) {
                // A bare throw rethrows the prediction failure with its original stack trace.
                // Together with the empty finally, this means a failed prediction reaches the
                // caller exactly as if there were no try block.
                throw;
            }
            finally 
            {
            }
            // Alternative 1 matches the all-lowercase spelling and alternative 2 the spelling with
            // capital P and F. No other value has a case here.
            switch (alt40) 
            {
                case 1 :
                    // xpath.g:216:19: 'generateprintfiles'
                    {
                    	Match("generateprintfiles"); 


                    }
                    break;
                case 2 :
                    // xpath.g:216:40: 'generatePrintFiles'
                    {
                    	Match("generatePrintFiles"); 


                    }
                    break;

            }
            // These writes run only if Match did not throw, so a token type is never recorded for
            // text that failed to match.
            state.type = _type;
            state.channel = _channel;
        }
        
        // $ANTLR start "EXPORTTABLEEXPR"
        protected virtual void Enter_EXPORTTABLEEXPR() {}
        /// <summary>
        /// This pair of empty protected virtual hooks is named after the rule. A subclass can
        /// override them, but mEXPORTTABLEEXPR below never calls either one, so overriding them has
        /// no effect on this rule.
        /// </summary>
        protected virtual void Leave_EXPORTTABLEEXPR() {}

        // $ANTLR start EXPORTTABLEEXPR
        [GrammarRule("EXPORTTABLEEXPR")]
        private void mEXPORTTABLEEXPR() // throws RecognitionException [2]
        {
            // The finally block is empty, so any NoViableAltException from the lookahead chain, or
            // any failure inside Match, passes straight out to the caller.
            try 
            {
            int _type = EXPORTTABLEEXPR;
            int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

            // xpath.g:217:15: ( 'exporttable' | 'exportTable' )
            int alt41 = 2;
            // The spelling is chosen by peeking at up to seven characters with input.LA(k),
            // comparing each one with the integer value of a token-type constant. LA only peeks,
            // so the input position does not move until Match runs.
            int LA41_0 = input.LA(1);

            // Each test must pass before the next character is examined. The first failing test
            // throws a state number one less than the position it checked, so a mismatch at LA(1)
            // reports state 0 and a mismatch at LA(3) reports state 2.
            if ( (LA41_0 == CONCATEXPR) ) {
                int LA41_1 = input.LA(2);

                if ( (LA41_1 == GETXPATHEXPR_PO) ) {
                    int LA41_2 = input.LA(3);

                    if ( (LA41_2 == GET_ACTIVITY_WORK) ) {
                        int LA41_3 = input.LA(4);

                        if ( (LA41_3 == ACTIVITY_ITEMS) ) {
                            int LA41_4 = input.LA(5);

                            if ( (LA41_4 == FILTEREXPR_PO) ) {
                                int LA41_5 = input.LA(6);

                                if ( (LA41_5 == CONSTANTEXPR) ) {
                                    int LA41_6 = input.LA(7);

                                    // Only the seventh character separates the spellings. If it
                                    // equals CONSTANTEXPR's value, alternative 1 ('exporttable')
                                    // is chosen; if it equals ALLSTAKEHOLDERSEXPR's value,
                                    // alternative 2 ('exportTable') is chosen; any other value
                                    // throws with state 6.
                                    if ( (LA41_6 == CONSTANTEXPR) ) {
                                        alt41 = 1;
                                    }
                                    else if ( (LA41_6 == ALLSTAKEHOLDERSEXPR) ) {
                                        alt41 = 2;
                                    }
                                    else {
                                        // The description string is empty, so decision 41 and the
                                        // state number are the only information the exception
                                        // gives about where prediction stopped.
                                        NoViableAltException nvae_d41s6 =
                                            new NoViableAltException("", 41, 6, input);

                                        throw nvae_d41s6;
                                    }
                                }
                                else {
                                    NoViableAltException nvae_d41s5 =
                                        new NoViableAltException("", 41, 5, input);

                                    throw nvae_d41s5;
                                }
                            }
                            else {
                                NoViableAltException nvae_d41s4 =
                                    new NoViableAltException("", 41, 4, input);

                                throw nvae_d41s4;
                            }
                        }
                        else {
                            NoViableAltException nvae_d41s3 =
                                new NoViableAltException("", 41, 3, input);

                            throw nvae_d41s3;
                        }
                    }
                    else {
                        NoViableAltException nvae_d41s2 =
                            new NoViableAltException("", 41, 2, input);

                        throw nvae_d41s2;
                    }
                }
                else {
                    NoViableAltException nvae_d41s1 =
                        new NoViableAltException("", 41, 1, input);

                    throw nvae_d41s1;
                }
            }
            else {
                NoViableAltException nvae_d41s0 =
                    new NoViableAltException("", 41, 0, input);

                throw nvae_d41s0;
            }
            // Every path that reaches this switch has set alt41 to 1 or 2, because each branch of
            // the chain above either assigns it or throws.
            switch (alt41) 
            {
                case 1 :
                    // xpath.g:217:19: 'exporttable'
                    {
                    	// Match checks all eleven characters of the literal and throws at the
                    	// first one that differs. Seven were already peeked, so the last four are
                    	// checked only here.
                    	Match("exporttable"); 


                    }
                    break;
                case 2 :
                    // xpath.g:217:35: 'exportTable'
                    {
                    	Match("exportTable"); 


                    }
                    break;

            }
            // This runs only after one of the two Match calls returned normally.
            state.type = _type;
            state.channel = _channel;
        }
        finally 
        {
        }
        }
        // $ANTLR end EXPORTTABLEEXPR
        protected virtual void Enter_SENDEMAILEXPR() {}
		/// <summary>
		/// These empty hooks are named after SENDEMAILEXPR, but mSENDEMAILEXPR never calls them.
		/// </summary>
		protected virtual void Leave_SENDEMAILEXPR() {}

		// $ANTLR start SENDEMAILEXPR
		[GrammarRule("SENDEMAILEXPR")]
		private void mSENDEMAILEXPR() // throws RecognitionException [2]
		{
			// Lexes 'sendemail' or 'sendEmail' by peeking at five characters, because the two
			// spellings differ only at the fifth.
			try 
			{
			int _type = SENDEMAILEXPR;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

		    // xpath.g:218:12: ( 'sendemail' | 'sendEmail' )
			int alt42 = 2;
			// The first four characters must equal, in order, the values of NULLEXPR, CONCATEXPR,
			// XPATHMETAVALUE_PO and SORTEXPR_PO. Any mismatch throws with a state number from 0 to
			// 3.
			int LA42_0 = input.LA(1);

			if ( (LA42_0 == NULLEXPR) ) {
			    int LA42_1 = input.LA(2);

			    if ( (LA42_1 == CONCATEXPR) ) {
			        int LA42_2 = input.LA(3);

			        if ( (LA42_2 == XPATHMETAVALUE_PO) ) {
			            int LA42_3 = input.LA(4);

			            if ( (LA42_3 == SORTEXPR_PO) ) {
			                int LA42_4 = input.LA(5);

			                // At LA(5), CONCATEXPR's value selects 'sendemail' and RBRAK's value
			                // selects 'sendEmail'. Any other character throws state 4 of decision
			                // 42.
			                if ( (LA42_4 == CONCATEXPR) ) {
			                    alt42 = 1;
			                }
			                else if ( (LA42_4 == RBRAK) ) {
			                    alt42 = 2;
			                }
			                else {
			                    NoViableAltException nvae_d42s4 =
			                        new NoViableAltException("", 42, 4, input);

			                    throw nvae_d42s4;
			                }
			            }
			            else {
			                NoViableAltException nvae_d42s3 =
			                    new NoViableAltException("", 42, 3, input);

			                throw nvae_d42s3;
			            }
			        }
			        else {
			            NoViableAltException nvae_d42s2 =
			                new NoViableAltException("", 42, 2, input);

			            throw nvae_d42s2;
			        }
			    }
			    else {
			        NoViableAltException nvae_d42s1 =
			            new NoViableAltException("", 42, 1, input);

			        throw nvae_d42s1;
			    }
			}
			else {
			    NoViableAltException nvae_d42s0 =
			        new NoViableAltException("", 42, 0, input);

			    throw nvae_d42s0;
			}
			switch (alt42) 
			{
		        case 1 :
		            // xpath.g:218:16: 'sendemail'
		            {
		            	// Five of the nine characters were peeked, so Match is the only check on
		            	// the last four.
		            	Match("sendemail"); 


		            }
		            break;
		        case 2 :
		            // xpath.g:218:29: 'sendEmail'
		            {
		            	Match("sendEmail"); 


		            }
		            break;

			}
			// The type and channel are recorded only after a successful match, just as in every
			// rule in this class.
			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end SENDEMAILEXPR

		// $ANTLR start MULTISORT
		protected virtual void Enter_MULTISORT() {}
		/// <summary>
		/// These empty hooks are named after MULTISORT, but mMULTISORT never calls them.
		/// </summary>
		protected virtual void Leave_MULTISORT() {}

		// $ANTLR start MULTISORT
		[GrammarRule("MULTISORT")]
		private void mMULTISORT() // throws RecognitionException [2]
		{
			// Lexes 'multisort' or 'multiSort'. The spellings first differ at the sixth character,
			// so the chain peeks six deep before it can choose.
			try 
			{
			int _type = MULTISORT;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

		    // xpath.g:219:14: ( 'multisort' | 'multiSort' )
			int alt43 = 2;
			int LA43_0 = input.LA(1);

			// The first five peeked characters are compared with XPATHMETAVALUE, RULEEXPR,
			// STAKEHOLDEREXPR_PO, CONSTANTEXPR and TODATEEXPR. A mismatch at position k throws
			// state k-1 of decision 43.
			if ( (LA43_0 == XPATHMETAVALUE) ) {
			    int LA43_1 = input.LA(2);

			    if ( (LA43_1 == RULEEXPR) ) {
			        int LA43_2 = input.LA(3);

			        if ( (LA43_2 == STAKEHOLDEREXPR_PO) ) {
			            int LA43_3 = input.LA(4);

			            if ( (LA43_3 == CONSTANTEXPR) ) {
			                int LA43_4 = input.LA(5);

			                if ( (LA43_4 == TODATEEXPR) ) {
			                    int LA43_5 = input.LA(6);

			                    // The sixth character decides the spelling: NULLEXPR's value gives
			                    // alternative 1 and ALLCOLUMNSEXPR's value gives alternative 2.
			                    // Anything else throws state 5.
			                    if ( (LA43_5 == NULLEXPR) ) {
			                        alt43 = 1;
			                    }
			                    else if ( (LA43_5 == ALLCOLUMNSEXPR) ) {
			                        alt43 = 2;
			                    }
			                    else {
			                        NoViableAltException nvae_d43s5 =
			                            new NoViableAltException("", 43, 5, input);

			                        throw nvae_d43s5;
			                    }
			                }
			                else {
			                    NoViableAltException nvae_d43s4 =
			                        new NoViableAltException("", 43, 4, input);

			                    throw nvae_d43s4;
			                }
			            }
			            else {
			                NoViableAltException nvae_d43s3 =
			                    new NoViableAltException("", 43, 3, input);

			                throw nvae_d43s3;
			            }
			        }
			        else {
			            NoViableAltException nvae_d43s2 =
			                new NoViableAltException("", 43, 2, input);

			            throw nvae_d43s2;
			        }
			    }
			    else {
			        NoViableAltException nvae_d43s1 =
			            new NoViableAltException("", 43, 1, input);

			        throw nvae_d43s1;
			    }
			}
			else {
			    NoViableAltException nvae_d43s0 =
			        new NoViableAltException("", 43, 0, input);

			    throw nvae_d43s0;
			}
			switch (alt43) 
			{
		        case 1 :
		            // xpath.g:219:18: 'multisort'
		            {
		            	// Six characters were already peeked, so Match alone verifies the
		            	// remaining three of the nine.
		            	Match("multisort"); 


		            }
		            break;
		        case 2 :
		            // xpath.g:219:31: 'multiSort'
		            {
		            	Match("multiSort"); 


		            }
		            break;

			}
			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end MULTISORT

		// $ANTLR start ENTITYENABLEDEXPR
		protected virtual void Enter_ENTITYENABLEDEXPR() {}
		/// <summary>
		/// These empty hooks are named after ENTITYENABLEDEXPR, but mENTITYENABLEDEXPR never calls
		/// them.
		/// </summary>
		protected virtual void Leave_ENTITYENABLEDEXPR() {}

		// $ANTLR start ENTITYENABLEDEXPR
		[GrammarRule("ENTITYENABLEDEXPR")]
		private void mENTITYENABLEDEXPR() // throws RecognitionException [2]
		{
			// Lexes 'entityenabled' or 'entityEnabled'. The thirteen-character spellings first
			// differ at the seventh character, so the chain peeks seven deep.
			try 
			{
			int _type = ENTITYENABLEDEXPR;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

		    // xpath.g:220:20: ( 'entityenabled' | 'entityEnabled' )
			int alt44 = 2;
			// The first six characters must equal CONCATEXPR, XPATHMETAVALUE_PO, CONSTANTEXPR,
			// TODATEEXPR, CONSTANTEXPR and CASECONTEXT in that order. Because the chain only
			// peeks, a mismatch throws without consuming any input.
			int LA44_0 = input.LA(1);

			if ( (LA44_0 == CONCATEXPR) ) {
			    int LA44_1 = input.LA(2);

			    if ( (LA44_1 == XPATHMETAVALUE_PO) ) {
			        int LA44_2 = input.LA(3);

			        if ( (LA44_2 == CONSTANTEXPR) ) {
			            int LA44_3 = input.LA(4);

			            if ( (LA44_3 == TODATEEXPR) ) {
			                int LA44_4 = input.LA(5);

			                if ( (LA44_4 == CONSTANTEXPR) ) {
			                    int LA44_5 = input.LA(6);

			                    if ( (LA44_5 == CASECONTEXT) ) {
			                        int LA44_6 = input.LA(7);

			                        // The seventh character's value decides the spelling:
			                        // CONCATEXPR gives the lowercase spelling and RBRAK gives the
			                        // camel-case one. Anything else throws state 6.
			                        if ( (LA44_6 == CONCATEXPR) ) {
			                            alt44 = 1;
			                        }
			                        else if ( (LA44_6 == RBRAK) ) {
			                            alt44 = 2;
			                        }
			                        else {
			                            NoViableAltException nvae_d44s6 =
			                                new NoViableAltException("", 44, 6, input);

			                            throw nvae_d44s6;
			                        }
			                    }
			                    else {
			                        NoViableAltException nvae_d44s5 =
			                            new NoViableAltException("", 44, 5, input);

			                        throw nvae_d44s5;
			                    }
			                }
			                else {
			                    NoViableAltException nvae_d44s4 =
			                        new NoViableAltException("", 44, 4, input);

			                    throw nvae_d44s4;
			                }
			            }
			            else {
			                NoViableAltException nvae_d44s3 =
			                    new NoViableAltException("", 44, 3, input);

			                throw nvae_d44s3;
			            }
			        }
			        else {
			            NoViableAltException nvae_d44s2 =
			                new NoViableAltException("", 44, 2, input);

			            throw nvae_d44s2;
			        }
			    }
			    else {
			        NoViableAltException nvae_d44s1 =
			            new NoViableAltException("", 44, 1, input);

			        throw nvae_d44s1;
			    }
			}
			else {
			    NoViableAltException nvae_d44s0 =
			        new NoViableAltException("", 44, 0, input);

			    throw nvae_d44s0;
			}
			switch (alt44) 
			{
		        case 1 :
		            // xpath.g:220:24: 'entityenabled'
		            {
		            	// Match verifies the six characters after the seven that were peeked.
		            	Match("entityenabled"); 


		            }
		            break;
		        case 2 :
		            // xpath.g:220:40: 'entityEnabled'
		            {
		            	Match("entityEnabled"); 


		            }
		            break;

			}
			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end ENTITYENABLEDEXPR

		// $ANTLR start GETUSERIDFROMXPATHCONTEXTEXPR
		protected virtual void Enter_GETUSERIDFROMXPATHCONTEXTEXPR() {}
		/// <summary>
		/// These empty hooks are named after GETUSERIDFROMXPATHCONTEXTEXPR, but the rule method
		/// never calls them.
		/// </summary>
		protected virtual void Leave_GETUSERIDFROMXPATHCONTEXTEXPR() {}

		// $ANTLR start GETUSERIDFROMXPATHCONTEXTEXPR
		[GrammarRule("GETUSERIDFROMXPATHCONTEXTEXPR")]
		private void mGETUSERIDFROMXPATHCONTEXTEXPR() // throws RecognitionException [2]
		{
			// Lexes 'getuseridfromxpathcontext' or 'getUserIdFromXpathContext', choosing between
			// them from only the first four characters.
			try 
			{
			int _type = GETUSERIDFROMXPATHCONTEXTEXPR;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

		    // xpath.g:221:29: ( 'getuseridfromxpathcontext' | 'getUserIdFromXpathContext' )
			int alt45 = 2;
			int LA45_0 = input.LA(1);

			if ( (LA45_0 == TOSTRINGDATEEXPR) ) {
			    int LA45_1 = input.LA(2);

			    if ( (LA45_1 == CONCATEXPR) ) {
			        int LA45_2 = input.LA(3);

			        if ( (LA45_2 == CONSTANTEXPR) ) {
			            int LA45_3 = input.LA(4);

			            // The fourth character decides: RULEEXPR's value gives alternative 1 and
			            // STAKEHOLDERSASSOCIATESEXPR's value gives alternative 2. The spellings
			            // also differ later, at the I, F, X and C positions, and those characters
			            // are checked only by Match. For example, text whose fourth character
			            // selects alternative 2 but whose later letters are all lowercase fails
			            // inside Match, not here.
			            if ( (LA45_3 == RULEEXPR) ) {
			                alt45 = 1;
			            }
			            else if ( (LA45_3 == STAKEHOLDERSASSOCIATESEXPR) ) {
			                alt45 = 2;
			            }
			            else {
			                NoViableAltException nvae_d45s3 =
			                    new NoViableAltException("", 45, 3, input);

			                throw nvae_d45s3;
			            }
			        }
			        else {
			            NoViableAltException nvae_d45s2 =
			                new NoViableAltException("", 45, 2, input);

			            throw nvae_d45s2;
			        }
			    }
			    else {
			        NoViableAltException nvae_d45s1 =
			            new NoViableAltException("", 45, 1, input);

			        throw nvae_d45s1;
			    }
			}
			else {
			    NoViableAltException nvae_d45s0 =
			        new NoViableAltException("", 45, 0, input);

			    throw nvae_d45s0;
			}
			switch (alt45) 
			{
		        case 1 :
		            // xpath.g:221:33: 'getuseridfromxpathcontext'
		            {
		            	// Match verifies the 21 characters that follow the four peeked ones in
		            	// this 25-character literal.
		            	Match("getuseridfromxpathcontext"); 


		            }
		            break;
		        case 2 :
		            // xpath.g:221:64: 'getUserIdFromXpathContext'
		            {
		            	Match("getUserIdFromXpathContext"); 


		            }
		            break;

			}
			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end GETUSERIDFROMXPATHCONTEXTEXPR

		// $ANTLR start USERAUTHEXPR
		protected virtual void Enter_USERAUTHEXPR() {}
		/// <summary>
		/// These empty hooks are named after USERAUTHEXPR, but mUSERAUTHEXPR never calls them.
		/// </summary>
		protected virtual void Leave_USERAUTHEXPR() {}

		// $ANTLR start USERAUTHEXPR
		[GrammarRule("USERAUTHEXPR")]
		private void mUSERAUTHEXPR() // throws RecognitionException [2]
		{
			// Lexes 'userauthinfo' or 'userAuthInfo', choosing from the first five characters.
			try 
			{
			int _type = USERAUTHEXPR;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

		    // xpath.g:222:15: ( 'userauthinfo' | 'userAuthInfo' )
			int alt46 = 2;
			int LA46_0 = input.LA(1);

			if ( (LA46_0 == RULEEXPR) ) {
			    int LA46_1 = input.LA(2);

			    if ( (LA46_1 == NULLEXPR) ) {
			        int LA46_2 = input.LA(3);

			        if ( (LA46_2 == CONCATEXPR) ) {
			            int LA46_3 = input.LA(4);

			            if ( (LA46_3 == FILTEREXPR_PO) ) {
			                int LA46_4 = input.LA(5);

			                if ( (LA46_4 == SEARCHEXPR) ) {
			                    alt46 = 1;
			                }
			                else if ( (LA46_4 == TOTALPAGESEXPR) ) {
			                    alt46 = 2;
			                }
			                else {
			                    NoViableAltException nvae_d46s4 =
			                        new NoViableAltException("", 46, 4, input);

			                    throw nvae_d46s4;
			                }
			            }
			            else {
			                NoViableAltException nvae_d46s3 =
			                    new NoViableAltException("", 46, 3, input);

			                throw nvae_d46s3;
			            }
			        }
			        else {
			            NoViableAltException nvae_d46s2 =
			                new NoViableAltException("", 46, 2, input);

			            throw nvae_d46s2;
			        }
			    }
			    else {
			        NoViableAltException nvae_d46s1 =
			            new NoViableAltException("", 46, 1, input);

			        throw nvae_d46s1;
			    }
			}
			else {
			    NoViableAltException nvae_d46s0 =
			        new NoViableAltException("", 46, 0, input);

			    throw nvae_d46s0;
			}
			switch (alt46) 
			{
		        case 1 :
		            // xpath.g:222:19: 'userauthinfo'
		            {
		            	// Seven of the twelve characters remain to be verified by Match after the
		            	// five that were peeked.
		            	Match("userauthinfo"); 


		            }
		            break;
		        case 2 :
		            // xpath.g:222:36: 'userAuthInfo'
		            {
		            	Match("userAuthInfo"); 


		            }
		            break;

			}
			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end USERAUTHEXPR

		// $ANTLR start ALLCOLUMNSEXPR
		protected virtual void Enter_ALLCOLUMNSEXPR() {}
		/// <summary>
		/// These empty hooks are named after ALLCOLUMNSEXPR, but mALLCOLUMNSEXPR never calls them.
		/// </summary>
		protected virtual void Leave_ALLCOLUMNSEXPR() {}

		// $ANTLR start ALLCOLUMNSEXPR
		[GrammarRule("ALLCOLUMNSEXPR")]
		private void mALLCOLUMNSEXPR() // throws RecognitionException [2]
		{
			// Lexes 'allcolumns' or 'allColumns'. Four characters of lookahead are enough because
			// the spellings differ at the fourth.
			try 
			{
			int _type = ALLCOLUMNSEXPR;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

		    // xpath.g:223:16: ( 'allcolumns' | 'allColumns' )
			int alt47 = 2;
			int LA47_0 = input.LA(1);

			// The first three tests use the same constants as in mALLSTAKEHOLDERSEXPR, because
			// both rules share their first three characters. Only the fourth test tells the two
			// rules' spellings apart.
			if ( (LA47_0 == SEARCHEXPR) ) {
			    int LA47_1 = input.LA(2);

			    if ( (LA47_1 == STAKEHOLDEREXPR_PO) ) {
			        int LA47_2 = input.LA(3);

			        if ( (LA47_2 == STAKEHOLDEREXPR_PO) ) {
			            int LA47_3 = input.LA(4);

			            // At the fourth character, SORTEXPR's value gives alternative 1 and
			            // WITHEXPR's value gives alternative 2. Any other value throws state 3 of
			            // decision 47.
			            if ( (LA47_3 == SORTEXPR) ) {
			                alt47 = 1;
			            }
			            else if ( (LA47_3 == WITHEXPR) ) {
			                alt47 = 2;
			            }
			            else {
			                NoViableAltException nvae_d47s3 =
			                    new NoViableAltException("", 47, 3, input);

			                throw nvae_d47s3;
			            }
			        }
			        else {
			            NoViableAltException nvae_d47s2 =
			                new NoViableAltException("", 47, 2, input);

			            throw nvae_d47s2;
			        }
			    }
			    else {
			        NoViableAltException nvae_d47s1 =
			            new NoViableAltException("", 47, 1, input);

			        throw nvae_d47s1;
			    }
			}
			else {
			    NoViableAltException nvae_d47s0 =
			        new NoViableAltException("", 47, 0, input);

			    throw nvae_d47s0;
			}
			switch (alt47) 
			{
		        case 1 :
		            // xpath.g:223:20: 'allcolumns'
		            {
		            	// Match checks the six characters that follow the four peeked ones.
		            	Match("allcolumns"); 


		            }
		            break;
		        case 2 :
		            // xpath.g:223:35: 'allColumns'
		            {
		            	Match("allColumns"); 


		            }
		            break;

			}
			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end ALLCOLUMNSEXPR

		// $ANTLR start ALLSTAKEHOLDERSEXPR
		protected virtual void Enter_ALLSTAKEHOLDERSEXPR() {}
		/// <summary>
		/// These empty hooks are named after ALLSTAKEHOLDERSEXPR, but mALLSTAKEHOLDERSEXPR never
		/// calls them.
		/// </summary>
		protected virtual void Leave_ALLSTAKEHOLDERSEXPR() {}

		// $ANTLR start ALLSTAKEHOLDERSEXPR
		[GrammarRule("ALLSTAKEHOLDERSEXPR")]
		private void mALLSTAKEHOLDERSEXPR() // throws RecognitionException [2]
		{
			// Lexes 'allstakeholders' or 'allStakeholders', which differ only at the fourth
			// character.
			try 
			{
			int _type = ALLSTAKEHOLDERSEXPR;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

		    // xpath.g:224:20: ( 'allstakeholders' | 'allStakeholders' )
			int alt48 = 2;
			int LA48_0 = input.LA(1);

			if ( (LA48_0 == SEARCHEXPR) ) {
			    int LA48_1 = input.LA(2);

			    if ( (LA48_1 == STAKEHOLDEREXPR_PO) ) {
			        int LA48_2 = input.LA(3);

			        if ( (LA48_2 == STAKEHOLDEREXPR_PO) ) {
			            int LA48_3 = input.LA(4);

			            // At the fourth character, NULLEXPR's value selects the lowercase spelling
			            // and ALLCOLUMNSEXPR's value selects the camel-case one. These are
			            // different constants from the ones mALLCOLUMNSEXPR checks at the same
			            // position.
			            if ( (LA48_3 == NULLEXPR) ) {
			                alt48 = 1;
			            }
			            else if ( (LA48_3 == ALLCOLUMNSEXPR) ) {
			                alt48 = 2;
			            }
			            else {
			                NoViableAltException nvae_d48s3 =
			                    new NoViableAltException("", 48, 3, input);

			                throw nvae_d48s3;
			            }
			        }
			        else {
			            NoViableAltException nvae_d48s2 =
			                new NoViableAltException("", 48, 2, input);

			            throw nvae_d48s2;
			        }
			    }
			    else {
			        NoViableAltException nvae_d48s1 =
			            new NoViableAltException("", 48, 1, input);

			        throw nvae_d48s1;
			    }
			}
			else {
			    NoViableAltException nvae_d48s0 =
			        new NoViableAltException("", 48, 0, input);

			    throw nvae_d48s0;
			}
			switch (alt48) 
			{
		        case 1 :
		            // xpath.g:224:23: 'allstakeholders'
		            {
		            	// Eleven of the fifteen characters are verified only by this Match call.
		            	Match("allstakeholders"); 


		            }
		            break;
		        case 2 :
		            // xpath.g:224:41: 'allStakeholders'
		            {
		            	Match("allStakeholders"); 


		            }
		            break;

			}
			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end ALLSTAKEHOLDERSEXPR

		// $ANTLR start STAKEHOLDERSASSOCIATESEXPR
		protected virtual void Enter_STAKEHOLDERSASSOCIATESEXPR() {}
		/// <summary>
		/// These empty hooks are named after STAKEHOLDERSASSOCIATESEXPR, but the rule method never
		/// calls them.
		/// </summary>
		protected virtual void Leave_STAKEHOLDERSASSOCIATESEXPR() {}

		// $ANTLR start STAKEHOLDERSASSOCIATESEXPR
		[GrammarRule("STAKEHOLDERSASSOCIATESEXPR")]
		private void mSTAKEHOLDERSASSOCIATESEXPR() // throws RecognitionException [2]
		{
			// Lexes 'stakeholdersassociates' or 'stakeholdersAssociates'. The choice is delegated
			// to dfa49 instead of an inline chain, and the two spellings differ only at the A
			// after 'stakeholders'.
			try 
			{
			int _type = STAKEHOLDERSASSOCIATESEXPR;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

		    // xpath.g:225:36: ( 'stakeholdersassociates' | 'stakeholdersAssociates' )
			int alt49 = 2;
			try 
			{
			    // Predict's result picks the case in the switch below. A NoViableAltException from
			    // it is rethrown unchanged, and the surrounding finally is empty.
			    alt49 = dfa49.Predict(input);
			}
			catch (NoViableAltException) {
			    throw;
			}
			finally 
			{
			}
			switch (alt49) 
			{
		        case 1 :
		            // xpath.g:225:40: 'stakeholdersassociates'
		            {
		            	// The Match call verifies all 22 characters of the chosen spelling.
		            	Match("stakeholdersassociates"); 


		            }
		            break;
		        case 2 :
		            // xpath.g:225:65: 'stakeholdersAssociates'
		            {
		            	Match("stakeholdersAssociates"); 


		            }
		            break;

			}
			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end STAKEHOLDERSASSOCIATESEXPR

		// $ANTLR start TOTALPAGESEXPR
		protected virtual void Enter_TOTALPAGESEXPR() {}
		/// <summary>
		/// These empty hooks are named after TOTALPAGESEXPR, but mTOTALPAGESEXPR never calls them.
		/// </summary>
		protected virtual void Leave_TOTALPAGESEXPR() {}

		// $ANTLR start TOTALPAGESEXPR
		[GrammarRule("TOTALPAGESEXPR")]
		private void mTOTALPAGESEXPR() // throws RecognitionException [2]
		{
			// Lexes only the exact camel-case spelling 'totalPages'. With one alternative there is
			// nothing to predict, so other casings such as 'totalpages' fail inside Match.
			try 
			{
			int _type = TOTALPAGESEXPR;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

			// xpath.g:226:13: 'totalPages'
			{
				// If the text differs anywhere in the ten characters, Match throws before state is
				// written.
				Match("totalPages"); 


			}

			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end TOTALPAGESEXPR

		// $ANTLR start TOTALPAGESEXPR_PO
		protected virtual void Enter_TOTALPAGESEXPR_PO() {}
		/// <summary>
		/// These empty hooks are named after TOTALPAGESEXPR_PO, but the rule method never calls
		/// them.
		/// </summary>
		protected virtual void Leave_TOTALPAGESEXPR_PO() {}

		// $ANTLR start TOTALPAGESEXPR_PO
		[GrammarRule("TOTALPAGESEXPR_PO")]
		private void mTOTALPAGESEXPR_PO() // throws RecognitionException [2]
		{
			// Lexes '.totalPages' as a single token, with the leading dot included in it, and
			// accepts only this one spelling.
			try 
			{
			int _type = TOTALPAGESEXPR_PO;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

			// xpath.g:227:16: '.totalPages'
			{
				// All eleven characters, the dot included, must match for the token type to be
				// recorded.
				Match(".totalPages"); 


			}

			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end TOTALPAGESEXPR_PO

		// $ANTLR start ENTITYLISTEXPR
		protected virtual void Enter_ENTITYLISTEXPR() {}
		/// <summary>
		/// These empty hooks are named after ENTITYLISTEXPR, but mENTITYLISTEXPR never calls them.
		/// </summary>
		protected virtual void Leave_ENTITYLISTEXPR() {}

		// $ANTLR start ENTITYLISTEXPR
		[GrammarRule("ENTITYLISTEXPR")]
		private void mENTITYLISTEXPR() // throws RecognitionException [2]
		{
			// Lexes 'entity-list' as one token. The hyphen is part of the literal, so the text is
			// not split at it.
			try 
			{
			int _type = ENTITYLISTEXPR;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

			// xpath.g:228:14: 'entity-list'
			{
				// Only the all-lowercase, hyphenated form is accepted, because there are no
				// alternatives.
				Match("entity-list"); 


			}

			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end ENTITYLISTEXPR

		// $ANTLR start RULEFILTEREXPR
		protected virtual void Enter_RULEFILTEREXPR() {}
		/// <summary>
		/// These empty hooks are named after RULEFILTEREXPR, but mRULEFILTEREXPR never calls them.
		/// </summary>
		protected virtual void Leave_RULEFILTEREXPR() {}

		// $ANTLR start RULEFILTEREXPR
		[GrammarRule("RULEFILTEREXPR")]
		private void mRULEFILTEREXPR() // throws RecognitionException [2]
		{
			// Lexes only the lowercase keyword 'ruleevaluatefilter', with no alternative casing.
			try 
			{
			int _type = RULEFILTEREXPR;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

			// xpath.g:230:15: 'ruleevaluatefilter'
			{
				Match("ruleevaluatefilter"); 


			}

			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end RULEFILTEREXPR

		// $ANTLR start CONCATEXPR
		protected virtual void Enter_CONCATEXPR() {}
		/// <summary>
		/// These empty hooks are named after CONCATEXPR, but mCONCATEXPR never calls them.
		/// </summary>
		protected virtual void Leave_CONCATEXPR() {}

		// $ANTLR start CONCATEXPR
		[GrammarRule("CONCATEXPR")]
		private void mCONCATEXPR() // throws RecognitionException [2]
		{
			// Lexes 'concat' or 'Concat'. The spellings differ at the first character, so one
			// character of lookahead decides.
			try 
			{
			int _type = CONCATEXPR;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

		    // xpath.g:232:11: ( 'concat' | 'Concat' )
			int alt50 = 2;
			int LA50_0 = input.LA(1);

			// If LA(1) equals SORTEXPR's value, the lowercase spelling is chosen; if it equals
			// WITHEXPR's value, the capitalized one is chosen. Any other value throws state 0 of
			// decision 50 without consuming input.
			if ( (LA50_0 == SORTEXPR) ) {
			    alt50 = 1;
			}
			else if ( (LA50_0 == WITHEXPR) ) {
			    alt50 = 2;
			}
			else {
			    NoViableAltException nvae_d50s0 =
			        new NoViableAltException("", 50, 0, input);

			    throw nvae_d50s0;
			}
			switch (alt50) 
			{
		        case 1 :
		            // xpath.g:232:14: 'concat'
		            {
		            	// The other five characters are checked only by Match.
		            	Match("concat"); 


		            }
		            break;
		        case 2 :
		            // xpath.g:232:28: 'Concat'
		            {
		            	Match("Concat"); 


		            }
		            break;

			}
			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end CONCATEXPR

		// $ANTLR start SUBSTRINGEXPR
		protected virtual void Enter_SUBSTRINGEXPR() {}
		/// <summary>
		/// These empty hooks are named after SUBSTRINGEXPR, but mSUBSTRINGEXPR never calls them.
		/// </summary>
		protected virtual void Leave_SUBSTRINGEXPR() {}

		// $ANTLR start SUBSTRINGEXPR
		[GrammarRule("SUBSTRINGEXPR")]
		private void mSUBSTRINGEXPR() // throws RecognitionException [2]
		{
			// Lexes 'substring' or 'Substring', which, as in mCONCATEXPR, are told apart by the
			// first character alone.
			try 
			{
			int _type = SUBSTRINGEXPR;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

		    // xpath.g:234:13: ( 'substring' | 'Substring' )
			int alt51 = 2;
			int LA51_0 = input.LA(1);

			// NULLEXPR's value at LA(1) gives 'substring' and ALLCOLUMNSEXPR's value gives
			// 'Substring'. Any other value throws state 0 of decision 51.
			if ( (LA51_0 == NULLEXPR) ) {
			    alt51 = 1;
			}
			else if ( (LA51_0 == ALLCOLUMNSEXPR) ) {
			    alt51 = 2;
			}
			else {
			    NoViableAltException nvae_d51s0 =
			        new NoViableAltException("", 51, 0, input);

			    throw nvae_d51s0;
			}
			switch (alt51) 
			{
		        case 1 :
		            // xpath.g:234:16: 'substring'
		            {
		            	Match("substring"); 


		            }
		            break;
		        case 2 :
		            // xpath.g:234:30: 'Substring'
		            {
		            	Match("Substring"); 


		            }
		            break;

			}
			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end SUBSTRINGEXPR

		// $ANTLR start TOSTRINGDATEEXPR
		protected virtual void Enter_TOSTRINGDATEEXPR() {}
		/// <summary>
		/// These empty hooks are named after TOSTRINGDATEEXPR, but mTOSTRINGDATEEXPR never calls
		/// them.
		/// </summary>
		protected virtual void Leave_TOSTRINGDATEEXPR() {}

		// $ANTLR start TOSTRINGDATEEXPR
		[GrammarRule("TOSTRINGDATEEXPR")]
		private void mTOSTRINGDATEEXPR() // throws RecognitionException [2]
		{
			// Lexes three spellings. 'ToStringDate' differs from the other two at the first
			// character, while 'tostringdate' and 'toStringDate' differ only at the third, so the
			// chain is shallow but has two branches at the top.
			try 
			{
			int _type = TOSTRINGDATEEXPR;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

		    // xpath.g:236:16: ( 'tostringdate' | 'toStringDate' | 'ToStringDate' )
			int alt52 = 3;
			int LA52_0 = input.LA(1);

			// If the first character equals CONSTANTEXPR's value, two more characters are peeked
			// to choose alternative 1 or 2. If it equals ALLSTAKEHOLDERSEXPR's value, alternative
			// 3 is chosen at once with no further lookahead.
			if ( (LA52_0 == CONSTANTEXPR) ) {
			    int LA52_1 = input.LA(2);

			    if ( (LA52_1 == ACTIVITY_ITEMS) ) {
			        int LA52_2 = input.LA(3);

			        if ( (LA52_2 == NULLEXPR) ) {
			            alt52 = 1;
			        }
			        else if ( (LA52_2 == ALLCOLUMNSEXPR) ) {
			            alt52 = 2;
			        }
			        else {
			            // The state numbers in this rule are 0, 1 and 3. A failure at LA(3)
			            // reports state 3, so here the state number is not the count of matched
			            // characters, as it is in the longer chains above.
			            NoViableAltException nvae_d52s3 =
			                new NoViableAltException("", 52, 3, input);

			            throw nvae_d52s3;
			        }
			    }
			    else {
			        NoViableAltException nvae_d52s1 =
			            new NoViableAltException("", 52, 1, input);

			        throw nvae_d52s1;
			    }
			}
			else if ( (LA52_0 == ALLSTAKEHOLDERSEXPR) ) {
			    alt52 = 3;
			}
			else {
			    NoViableAltException nvae_d52s0 =
			        new NoViableAltException("", 52, 0, input);

			    throw nvae_d52s0;
			}
			// alt52 always holds 1, 2 or 3 here, because every branch above either assigns it or
			// throws.
			switch (alt52) 
			{
		        case 1 :
		            // xpath.g:236:19: 'tostringdate'
		            {
		            	Match("tostringdate"); 


		            }
		            break;
		        case 2 :
		            // xpath.g:236:38: 'toStringDate'
		            {
		            	Match("toStringDate"); 


		            }
		            break;
		        case 3 :
		            // xpath.g:236:57: 'ToStringDate'
		            {
		            	Match("ToStringDate"); 


		            }
		            break;

			}
			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end TOSTRINGDATEEXPR

		// $ANTLR start TOSTRINGDATEUNIXEXPR
		protected virtual void Enter_TOSTRINGDATEUNIXEXPR() {}
		/// <summary>
		/// These empty hooks are named after TOSTRINGDATEUNIXEXPR, but the rule method never calls
		/// them.
		/// </summary>
		protected virtual void Leave_TOSTRINGDATEUNIXEXPR() {}

		// $ANTLR start TOSTRINGDATEUNIXEXPR
		[GrammarRule("TOSTRINGDATEUNIXEXPR")]
		private void mTOSTRINGDATEUNIXEXPR() // throws RecognitionException [2]
		{
			// Lexes the three '...WithJsonMvcFormat' spellings of the string-date keyword.
			try 
			{
			int _type = TOSTRINGDATEUNIXEXPR;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

		    // xpath.g:237:21: ( 'tostringdatewithjsonmvcformat' | 'toStringDateWithJsonMvcFormat' | 'ToStringDateWithJsonMvcFormat' )
			int alt53 = 3;
			int LA53_0 = input.LA(1);

			// These tests and constants are the same as in mTOSTRINGDATEEXPR, because all six
			// spellings agree in their first three characters position by position. Everything
			// beyond that is left to Match.
			if ( (LA53_0 == CONSTANTEXPR) ) {
			    int LA53_1 = input.LA(2);

			    if ( (LA53_1 == ACTIVITY_ITEMS) ) {
			        int LA53_2 = input.LA(3);

			        if ( (LA53_2 == NULLEXPR) ) {
			            alt53 = 1;
			        }
			        else if ( (LA53_2 == ALLCOLUMNSEXPR) ) {
			            alt53 = 2;
			        }
			        else {
			            NoViableAltException nvae_d53s3 =
			                new NoViableAltException("", 53, 3, input);

			            throw nvae_d53s3;
			        }
			    }
			    else {
			        NoViableAltException nvae_d53s1 =
			            new NoViableAltException("", 53, 1, input);

			        throw nvae_d53s1;
			    }
			}
			else if ( (LA53_0 == ALLSTAKEHOLDERSEXPR) ) {
			    alt53 = 3;
			}
			else {
			    NoViableAltException nvae_d53s0 =
			        new NoViableAltException("", 53, 0, input);

			    throw nvae_d53s0;
			}
			switch (alt53) 
			{
		        case 1 :
		            // xpath.g:237:24: 'tostringdatewithjsonmvcformat'
		            {
		            	// Match verifies the 26 characters of this 29-character literal that come
		            	// after the three peeked ones.
		            	Match("tostringdatewithjsonmvcformat"); 


		            }
		            break;
		        case 2 :
		            // xpath.g:237:56: 'toStringDateWithJsonMvcFormat'
		            {
		            	Match("toStringDateWithJsonMvcFormat"); 


		            }
		            break;
		        case 3 :
		            // xpath.g:237:91: 'ToStringDateWithJsonMvcFormat'
		            {
		            	Match("ToStringDateWithJsonMvcFormat"); 


		            }
		            break;

			}
			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end TOSTRINGDATEUNIXEXPR

		// $ANTLR start TODATEEXPR
		protected virtual void Enter_TODATEEXPR() {}
		/// <summary>
		/// These empty hooks are named after TODATEEXPR, but mTODATEEXPR never calls them.
		/// </summary>
		protected virtual void Leave_TODATEEXPR() {}

		// $ANTLR start TODATEEXPR
		[GrammarRule("TODATEEXPR")]
		private void mTODATEEXPR() // throws RecognitionException [2]
		{
			// Lexes 'todate', 'toDate' or 'ToDate'. The choice takes one character for the
			// capital-T form and three characters for the other two.
			try 
			{
			int _type = TODATEEXPR;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

		    // xpath.g:239:9: ( 'todate' | 'toDate' | 'ToDate' )
			int alt54 = 3;
			int LA54_0 = input.LA(1);

			if ( (LA54_0 == CONSTANTEXPR) ) {
			    int LA54_1 = input.LA(2);

			    if ( (LA54_1 == ACTIVITY_ITEMS) ) {
			        int LA54_2 = input.LA(3);

			        // The third character decides between the lowercase and camel-case forms. It
			        // is compared with SORTEXPR_PO and LBRAK, not with the constants
			        // mTOSTRINGDATEEXPR uses at the same position.
			        if ( (LA54_2 == SORTEXPR_PO) ) {
			            alt54 = 1;
			        }
			        else if ( (LA54_2 == LBRAK) ) {
			            alt54 = 2;
			        }
			        else {
			            NoViableAltException nvae_d54s3 =
			                new NoViableAltException("", 54, 3, input);

			            throw nvae_d54s3;
			        }
			    }
			    else {
			        NoViableAltException nvae_d54s1 =
			            new NoViableAltException("", 54, 1, input);

			        throw nvae_d54s1;
			    }
			}
			else if ( (LA54_0 == ALLSTAKEHOLDERSEXPR) ) {
			    alt54 = 3;
			}
			else {
			    NoViableAltException nvae_d54s0 =
			        new NoViableAltException("", 54, 0, input);

			    throw nvae_d54s0;
			}
			switch (alt54) 
			{
		        case 1 :
		            // xpath.g:239:12: 'todate'
		            {
		            	// Match checks the last three of the six characters.
		            	Match("todate"); 


		            }
		            break;
		        case 2 :
		            // xpath.g:239:30: 'toDate'
		            {
		            	Match("toDate"); 


		            }
		            break;
		        case 3 :
		            // xpath.g:239:47: 'ToDate'
		            {
		            	Match("ToDate"); 


		            }
		            break;

			}
			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end TODATEEXPR

		// $ANTLR start TODATEUNIXEXPR
		protected virtual void Enter_TODATEUNIXEXPR() {}
		/// <summary>
		/// These empty hooks are named after TODATEUNIXEXPR, but mTODATEUNIXEXPR never calls them.
		/// </summary>
		protected virtual void Leave_TODATEUNIXEXPR() {}

		// $ANTLR start TODATEUNIXEXPR
		[GrammarRule("TODATEUNIXEXPR")]
		private void mTODATEUNIXEXPR() // throws RecognitionException [2]
		{
			// Lexes the three '...WithJsonMvcFormat' spellings of the date keyword.
			try 
			{
			int _type = TODATEUNIXEXPR;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

		    // xpath.g:240:19: ( 'todatewithjsonmvcformat' | 'toDateWithJsonMvcFormat' | 'ToDateWithJsonMvcFormat' )
			int alt55 = 3;
			int LA55_0 = input.LA(1);

			// This chain is identical to the one in mTODATEEXPR. Because the three characters it
			// peeks are the same for both rules, the longer suffix is verified only by Match.
			if ( (LA55_0 == CONSTANTEXPR) ) {
			    int LA55_1 = input.LA(2);

			    if ( (LA55_1 == ACTIVITY_ITEMS) ) {
			        int LA55_2 = input.LA(3);

			        if ( (LA55_2 == SORTEXPR_PO) ) {
			            alt55 = 1;
			        }
			        else if ( (LA55_2 == LBRAK) ) {
			            alt55 = 2;
			        }
			        else {
			            NoViableAltException nvae_d55s3 =
			                new NoViableAltException("", 55, 3, input);

			            throw nvae_d55s3;
			        }
			    }
			    else {
			        NoViableAltException nvae_d55s1 =
			            new NoViableAltException("", 55, 1, input);

			        throw nvae_d55s1;
			    }
			}
			else if ( (LA55_0 == ALLSTAKEHOLDERSEXPR) ) {
			    alt55 = 3;
			}
			else {
			    NoViableAltException nvae_d55s0 =
			        new NoViableAltException("", 55, 0, input);

			    throw nvae_d55s0;
			}
			switch (alt55) 
			{
		        case 1 :
		            // xpath.g:240:22: 'todatewithjsonmvcformat'
		            {
		            	// Twenty of the 23 characters are verified here and nowhere else.
		            	Match("todatewithjsonmvcformat"); 


		            }
		            break;
		        case 2 :
		            // xpath.g:240:50: 'toDateWithJsonMvcFormat'
		            {
		            	Match("toDateWithJsonMvcFormat"); 


		            }
		            break;
		        case 3 :
		            // xpath.g:240:79: 'ToDateWithJsonMvcFormat'
		            {
		            	Match("ToDateWithJsonMvcFormat"); 


		            }
		            break;

			}
			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end TODATEUNIXEXPR

		// $ANTLR start STAKEHOLDEREXPR
		protected virtual void Enter_STAKEHOLDEREXPR() {}
		/// <summary>
		/// These empty hooks are named after STAKEHOLDEREXPR, but mSTAKEHOLDEREXPR never calls
		/// them.
		/// </summary>
		protected virtual void Leave_STAKEHOLDEREXPR() {}

		// $ANTLR start STAKEHOLDEREXPR
		[GrammarRule("STAKEHOLDEREXPR")]
		private void mSTAKEHOLDEREXPR() // throws RecognitionException [2]
		{
			// Lexes four spellings of 'stakeholders': all lowercase, capital S, capital S and H,
			// and all uppercase. They differ at several positions, so the choice is made by dfa56
			// rather than an inline chain.
			try 
			{
			int _type = STAKEHOLDEREXPR;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

		    // xpath.g:241:17: ( 'stakeholders' | 'Stakeholders' | 'StakeHolders' | 'STAKEHOLDERS' )
			int alt56 = 4;
			try 
			{
			    // Predict returns the number of the matching spelling, 1 to 4, or throws
			    // NoViableAltException, which the catch rethrows unchanged.
			    alt56 = dfa56.Predict(input);
			}
			catch (NoViableAltException) {
			    throw;
			}
			finally 
			{
			}

			// The case numbers follow the order of the spellings in the grammar comment above, and
			// each case matches the full twelve-character literal.
			switch (alt56) 
			{
		        case 1 :
		            // xpath.g:241:20: 's' 't' 'a' 'k' 'e' 'h' 'o' 'l' 'd' 'e' 'r' 's'
		            {
		            	Match("stakeholders"); 


		            }
		            break;
		        case 2 :
		            // xpath.g:242:20: 'S' 't' 'a' 'k' 'e' 'h' 'o' 'l' 'd' 'e' 'r' 's'
		            {
		            	Match("Stakeholders"); 


		            }
		            break;
		        case 3 :
		            // xpath.g:243:20: 'S' 't' 'a' 'k' 'e' 'H' 'o' 'l' 'd' 'e' 'r' 's'
		            {
		            	Match("StakeHolders"); 


		            }
		            break;
		        case 4 :
		            // xpath.g:244:20: 'S' 'T' 'A' 'K' 'E' 'H' 'O' 'L' 'D' 'E' 'R' 'S'
		            {
		            	Match("STAKEHOLDERS"); 


		            }
		            break;

			}
			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end STAKEHOLDEREXPR

		// $ANTLR start STAKEHOLDEREXPR_PO
		protected virtual void Enter_STAKEHOLDEREXPR_PO() {}
		/// <summary>
		/// These empty hooks are named after STAKEHOLDEREXPR_PO, but the rule method never calls
		/// them.
		/// </summary>
		protected virtual void Leave_STAKEHOLDEREXPR_PO() {}

		// $ANTLR start STAKEHOLDEREXPR_PO
		[GrammarRule("STAKEHOLDEREXPR_PO")]
		private void mSTAKEHOLDEREXPR_PO() // throws RecognitionException [2]
		{
			// Lexes the same four spellings as mSTAKEHOLDEREXPR, each with a leading dot that
			// becomes part of the token, and takes the choice from dfa57.
			try 
			{
			int _type = STAKEHOLDEREXPR_PO;
			int _channel = Antlr.Runtime.BaseRecognizer.DefaultTokenChannel;

		    // xpath.g:246:19: ( '.stakeholders' | '.Stakeholders' | '.StakeHolders' | '.STAKEHOLDERS' )
			int alt57 = 5;
			try 
			{
			    alt57 = dfa57.Predict(input);
			}
			catch (NoViableAltException) {
			    throw;
			}
			finally 
			{
			}
			// This switch has cases 1, 2, 3 and 5, and the '.STAKEHOLDERS' spelling is matched
			// under 5, which is also alt57's starting value.
			switch (alt57) 
			{
		        case 1 :
		            // xpath.g:246:21: '.' 's' 't' 'a' 'k' 'e' 'h' 'o' 'l' 'd' 'e' 'r' 's'
		            {
		            	// Each literal here is thirteen characters long, the dot included, and
		            	// Match checks all of them.
		            	Match(".stakeholders"); 


		            }
		            break;
		        case 2 :
		            // xpath.g:247:21: '.' 'S' 't' 'a' 'k' 'e' 'h' 'o' 'l' 'd' 'e' 'r' 's'
		            {
		            	Match(".Stakeholders"); 


		            }
		            break;
		        case 3 :
		            // xpath.g:248:21: '.' 'S' 't' 'a' 'k' 'e' 'H' 'o' 'l' 'd' 'e' 'r' 's'
		            {
		            	Match(".StakeHolders"); 


		            }
		            break;
		        case 5 :
		            // xpath.g:249:21: '.' 'S' 'T' 'A' 'K' 'E' 'H' 'O' 'L' 'D' 'E' 'R' 'S'
		            {
		            	Match(".STAKEHOLDERS"); 


		            }
		            break;

			}
			// The token type and channel are recorded only after Match has succeeded.
			state.type = _type;
			state.channel = _channel;
			}
			finally 
			{
			}
		}
		// $ANTLR end STAKEHOLDEREXPR_PO

		// $ANTLR start ENTITYACTIONSEXP
		protected virtual void Enter_ENTITYACTIONSEXP() {}
		/// <summary>
		/// These empty protected virtual hooks are named after ENTITYACTIONSEXP. Their bodies do
		/// nothing, so an override is the only way to give them behavior.
		/// </summary>
		protected virtual void Leave_ENTITYACTIONSEXP() {}
    }
}
