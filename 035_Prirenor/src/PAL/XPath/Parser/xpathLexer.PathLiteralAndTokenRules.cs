/*
 * Splits an input character stream into tokens: dot-separated path segments with optional
 * condition parts, integer and decimal number literals, single-character punctuation, two styles
 * of quoted string, and whitespace. The base Lexer calls mTokens for each token. mTokens asks
 * dfa91 to predict which of its 128 alternatives applies and then runs exactly one m-rule method.
 * Each rule consumes characters from the shared input stream and may call smaller rules such as
 * mLETTER, mDOT or mCONDEXP. It then writes its token type and channel into the shared state
 * object, and the emitted token is built from that. Bad input ends in a thrown
 * MismatchedSetException, NoViableAltException or EarlyExitException, and InitDFAs must have
 * created dfa91 before mTokens first runs.
 */
using Antlr.Runtime;
using Antlr.Runtime.Tree;

namespace PrireNor.PAL.XPath.Parser {
    public partial class xpathLexer : Lexer {
        /// <summary>
        /// Matches one mLETTER and then greedily consumes every following character in the
        /// IS_NOT_EMPTYEXPR..OPERATOR_FALSE, TOTALPAGESEXPR..ENTITYTEMPLATESEXP or
        /// SEARCHEXPR..XPATH_PO ranges, or equal to ENTITYLISTEXPR. It stops at the first character
        /// outside them, and end of input (lookahead -1) fails every test. For example, a letter,
        /// three in-set characters and then a DOT consume four characters and leave the DOT for the
        /// caller.
        /// </summary>
        [Antlr.Runtime.GrammarRuleAttribute("ATTR")]
        private void mATTR() {
            int type = ATTR;
            // Channel 0 is the default channel a parser reads; among the rules here, only mWS
            // switches to another channel.
            int channel = 0;
            {
                this.mLETTER();
                // The loop may run zero times, so a lone letter is already a complete ATTR.
                bool more1117 = true;
                do {
                    // 2 means leave the loop; it becomes 1 only when the next character is in the
                    // accepted set.
                    int alt1117 = 2;
                    try {
                        int LA1_0 = input.LA(1);
                        if ((((((LA1_0 >= IS_NOT_EMPTYEXPR && LA1_0 <= OPERATOR_FALSE) || (LA1_0 >= TOTALPAGESEXPR && LA1_0 <= ENTITYTEMPLATESEXP)) || LA1_0 == ENTITYLISTEXPR) || (LA1_0 >= SEARCHEXPR && LA1_0 <= XPATH_PO)))) {
                            alt1117 = 1;
                        }

                    } finally {
                    }
                    switch (alt1117) {
                    case 1:
                    {
                        // Tests the same set again before consuming. On a mismatch, Recover runs
                        // and the exception is rethrown, so the caller still sees the failure.
                        if (input.LA(1) >= IS_NOT_EMPTYEXPR && input.LA(1) <= OPERATOR_FALSE || input.LA(1) >= TOTALPAGESEXPR && input.LA(1) <= ENTITYTEMPLATESEXP || input.LA(1) == ENTITYLISTEXPR || input.LA(1) >= SEARCHEXPR && input.LA(1) <= XPATH_PO) {
                            input.Consume();
                        } else {
                            MismatchedSetException mse = new MismatchedSetException(null, input);
                            this.Recover(mse);
                            throw mse;
                        }


                    }
                    break;

                    default:
                    more1117 = false;
                    break;
                    }
                } while (more1117);

            }

            // Written only after the last character is consumed; when mATTR runs as a sub-rule,
            // its caller overwrites these values with its own type.
            state.type = type;
            state.channel = channel;
        }
        /// <summary>
        /// Empty overridable pair for the XPATH rule; the base class does nothing in either.
        /// </summary>
        protected virtual void Enter_XPATH() {
        }
        protected virtual void Leave_XPATH() {
        }

        /// <summary>
        /// Matches a chain of ATTR segments joined by the IS_NOT_NULLEXPR character, the same
        /// character mDOT matches. Each segment may be followed by one mCONDEXP, entered only when
        /// the next character is ENTITYCONSTRUCTORSEXP. The two alternatives differ only in how the
        /// chain begins: bare, or after a leading PAGEEXPR_PO character.
        /// </summary>
        [Antlr.Runtime.GrammarRuleAttribute("XPATH")]
        private void mXPATH() {
            int type = XPATH;
            int channel = 0;
            // The choice uses one character of lookahead. A first character in
            // TOTALPAGESEXPR..ENTITYTEMPLATESEXP or SEARCHEXPR..XPATH_PO picks the bare form, and
            // PAGEEXPR_PO picks the prefixed form. Anything else, end of input included, throws
            // before any character is consumed.
            int alt1126 = 2;
            int LA1126_0 = input.LA(1);
            if (((((((LA1126_0 >= TOTALPAGESEXPR && LA1126_0 <= ENTITYTEMPLATESEXP)) || (LA1126_0 >= SEARCHEXPR && LA1126_0 <= XPATH_PO)))))) {
                alt1126 = 1;
            } else



                        if ((LA1126_0 == PAGEEXPR_PO)) {
                            alt1126 = 2;
                        } else {
                            // GENERATEPRINTFILESEXPR sits in the exception's decision-number slot,
                            // and 0 is the state; both only label the error.
                            NoViableAltException nvae_d1126s0 =
                                new NoViableAltException("", GENERATEPRINTFILESEXPR, 0, input);

                            throw nvae_d1126s0;
                        }

            switch (alt1126) {
            case 1:
            {
                // The first segment. mATTR writes ATTR into state.type, which the assignment at
                // the end of this method replaces.
                this.mATTR();
                // The optional condition is taken only if the character right after the segment is
                // ENTITYCONSTRUCTORSEXP; otherwise nothing is consumed here.
                int alt1122 = 2;
                try {
                    int LA1_0 = input.LA(1);
                    if ((LA1_0 == ENTITYCONSTRUCTORSEXP)) {
                        alt1122 = 1;
                    }
                } finally {
                }
                switch (alt1122) {
                case 1:
                {
                    this.mCONDEXP();

                }
                break;

                }

                // Zero or more further segments. Once the separator is matched, mATTR must
                // succeed, because a separator with no segment after it is not backed out of.
                // Trace: segment, separator, segment, ENTITYCONSTRUCTORSEXP... runs mATTR, skips
                // the condition, matches the separator, runs mATTR, runs mCONDEXP, then checks the
                // next character again.
                bool more1124 = true;
                do {
                    int alt1124 = 2;
                    try {
                        int LA1_0 = input.LA(1);
                        if ((LA1_0 == IS_NOT_NULLEXPR)) {
                            alt1124 = 1;
                        }

                    } finally {
                    }
                    switch (alt1124) {
                    case 1:
                    {
                        // The separator is matched inline with Match rather than through mDOT, so
                        // state.type is not touched between segments.
                        this.Match(IS_NOT_NULLEXPR);
                        this.mATTR();
                        int alt1123 = 2;
                        try {
                            int LA1_0 = input.LA(1);
                            if ((LA1_0 == ENTITYCONSTRUCTORSEXP)) {
                                alt1123 = 1;
                            }
                        } finally {
                        }
                        switch (alt1123) {
                        case 1:
                        {
                            this.mCONDEXP();

                        }
                        break;

                        }


                    }
                    break;

                    default:
                    more1124 = false;
                    break;
                    }
                } while (more1124);



            }
            break;
            case 2:
            {
                // The prefix is consumed first. From here on, the chain is read exactly as in the
                // bare form.
                this.Match(PAGEEXPR_PO);
                this.mATTR();
                int alt1125 = 2;
                try {
                    int LA1_0 = input.LA(1);
                    if ((LA1_0 == ENTITYCONSTRUCTORSEXP)) {
                        alt1125 = 1;
                    }
                } finally {
                }
                switch (alt1125) {
                case 1:
                {
                    this.mCONDEXP();

                }
                break;

                }

                // The same separator-segment-condition repetition as in the bare form.
                bool more1127 = true;
                do {
                    int alt1127 = 2;
                    try {
                        int LA1_0 = input.LA(1);
                        if ((LA1_0 == IS_NOT_NULLEXPR)) {
                            alt1127 = 1;
                        }

                    } finally {
                    }
                    switch (alt1127) {
                    case 1:
                    {
                        this.Match(IS_NOT_NULLEXPR);
                        this.mATTR();
                        int alt1128 = 2;
                        try {
                            int LA1_0 = input.LA(1);
                            if ((LA1_0 == ENTITYCONSTRUCTORSEXP)) {
                                alt1128 = 1;
                            }
                        } finally {
                        }
                        switch (alt1128) {
                        case 1:
                        {
                            this.mCONDEXP();

                        }
                        break;

                        }


                    }
                    break;

                    default:
                    more1127 = false;
                    break;
                    }
                } while (more1127);



            }
            break;

            }
            // These assignments run after all nested mATTR and mCONDEXP calls, each of which sets
            // its own type. Writing XPATH last is what turns the whole match into one XPATH token.
            state.type = type;
            state.channel = channel;
        }
        /// <summary>
        /// Empty overridable pair for the ATTR_PO rule.
        /// </summary>
        protected virtual void Enter_ATTR_PO() {
        }
        protected virtual void Leave_ATTR_PO() {
        }

        /// <summary>
        /// Matches a DOT followed by the same letter-then-set pattern as mATTR. The pattern is
        /// written out inline instead of calling mATTR, and the DOT and the name together become
        /// one ATTR_PO token.
        /// </summary>
        [Antlr.Runtime.GrammarRuleAttribute("ATTR_PO")]
        private void mATTR_PO() {
            int type = ATTR_PO;
            int channel = 0;
            {
                // mDOT sets state.type to DOT; the assignment at the end of this method replaces
                // it with ATTR_PO.
                this.mDOT();
                this.mLETTER();
                bool more1130 = true;
                do {
                    int alt1130 = 2;
                    try {
                        int LA1_0 = input.LA(1);
                        // The same character set as in mATTR; if one set changes, the two rules no
                        // longer accept the same name characters.
                        if (((((((LA1_0 >= IS_NOT_EMPTYEXPR && LA1_0 <= OPERATOR_FALSE) || (LA1_0 >= TOTALPAGESEXPR && LA1_0 <= ENTITYTEMPLATESEXP)) || LA1_0 == ENTITYLISTEXPR) || (LA1_0 >= SEARCHEXPR && LA1_0 <= XPATH_PO))))) {
                            alt1130 = 1;
                        }

                    } finally {
                    }
                    switch (alt1130) {
                    case 1:
                    {
                        if (input.LA(1) >= IS_NOT_EMPTYEXPR && input.LA(1) <= OPERATOR_FALSE || input.LA(1) >= TOTALPAGESEXPR && input.LA(1) <= ENTITYTEMPLATESEXP || input.LA(1) == ENTITYLISTEXPR || input.LA(1) >= SEARCHEXPR && input.LA(1) <= XPATH_PO) {
                            input.Consume();
                        } else {
                            MismatchedSetException mse = new MismatchedSetException(null, input);
                            this.Recover(mse);
                            throw mse;
                        }


                    }
                    break;

                    default:
                    more1130 = false;
                    break;
                    }
                } while (more1130);

            }

            // Emitted on the default channel, covering the DOT and every name character consumed.
            state.type = type;
            state.channel = channel;
        }
        /// <summary>
        /// Empty overridable pair for the XPATH_PO rule.
        /// </summary>
        protected virtual void Enter_XPATH_PO() {
        }
        protected virtual void Leave_XPATH_PO() {
        }

        /// <summary>
        /// Like the bare form of mXPATH, but it must start with a DOT: DOT, ATTR, an optional
        /// CONDEXP, then zero or more separator-ATTR-optional CONDEXP repetitions. The separator is
        /// the same character mDOT matches, so a run of DOT segment DOT segment is consumed in one
        /// call. Whether this rule or mATTR_PO handles a given input is settled by dfa91 in
        /// mTokens; neither method checks the other.
        /// </summary>
        [Antlr.Runtime.GrammarRuleAttribute("XPATH_PO")]
        private void mXPATH_PO() {
            int type = XPATH_PO;
            int channel = 0;
            this.mDOT();
            this.mATTR();
            // The condition after the first segment is optional and is chosen on a single
            // ENTITYCONSTRUCTORSEXP character.
            int alt1131 = 2;
            try {
                int LA1_0 = input.LA(1);
                if ((LA1_0 == ENTITYCONSTRUCTORSEXP)) {
                    alt1131 = 1;
                }
            } finally {
            }
            switch (alt1131) {
            case 1:
            {
                this.mCONDEXP();

            }
            break;

            }

            // Repeats for as long as the next character is the separator; each pass requires a
            // full mATTR.
            bool more1133 = true;
            do {
                int alt1133 = 2;
                try {
                    int LA1_0 = input.LA(1);
                    if ((LA1_0 == IS_NOT_NULLEXPR)) {
                        alt1133 = 1;
                    }

                } finally {
                }
                switch (alt1133) {
                case 1:
                {
                    this.Match(IS_NOT_NULLEXPR);
                    this.mATTR();
                    int alt1132 = 2;
                    try {
                        int LA1_0 = input.LA(1);
                        if ((LA1_0 == ENTITYCONSTRUCTORSEXP)) {
                            alt1132 = 1;
                        }
                    } finally {
                    }
                    switch (alt1132) {
                    case 1:
                    {
                        this.mCONDEXP();

                    }
                    break;

                    }


                }
                break;

                default:
                more1133 = false;
                break;
                }
            } while (more1133);

            // Overwrites the DOT and ATTR types set by the nested calls, so the token is XPATH_PO.
            state.type = type;
            state.channel = channel;
        }
        /// <summary>
        /// Empty overridable pair for the INT rule.
        /// </summary>
        protected virtual void Enter_INT() {
        }
        protected virtual void Leave_INT() {
        }

        /// <summary>
        /// One or more characters in the IS_NOT_EMPTYEXPR..OPERATOR_FALSE range, each matched with
        /// MatchRange, which throws on a character outside the range.
        /// </summary>
        [Antlr.Runtime.GrammarRuleAttribute("INT")]
        private void mINT() {
            int type = INT;
            int channel = 0;
            {
                // cnt1134 counts the matched characters. It is what lets the default branch tell
                // 'no more characters' apart from 'no characters at all'.
                int cnt1134 = 0;
                bool more1134 = true;
                do {
                    int alt1134 = 2;
                    try {
                        int LA1_0 = input.LA(1);
                        if (((((LA1_0 >= IS_NOT_EMPTYEXPR && LA1_0 <= OPERATOR_FALSE)))))
                            alt1134 = 1;
                    } finally {
                    }
                    switch (alt1134) {
                    case 1:
                    {
                        this.MatchRange(IS_NOT_EMPTYEXPR, OPERATOR_FALSE);

                    }
                    break;

                    default:
                    // Example: with three in-range characters followed by something else, cnt1134
                    // reaches 3 and the fourth pass stops the loop here. With no in-range
                    // character, cnt1134 is 0 and the exception below is thrown.
                    if (cnt1134 >= 1) {
                        more1134 = false;
                        break;
                    }
                    // USERAUTHEXPR fills the decision-number slot of the EarlyExitException.
                    EarlyExitException eee1134 =
                        new EarlyExitException(USERAUTHEXPR, input);
                    throw eee1134;
                    }
                    cnt1134++;
                } while (more1134);

            }

            // Only reached after at least one character, so an INT token is never empty.
            state.type = type;
            state.channel = channel;
        }
        /// <summary>
        /// Empty overridable pair for the NUMBER rule.
        /// </summary>
        protected virtual void Enter_NUMBER() {
        }
        protected virtual void Leave_NUMBER() {
        }

        /// <summary>
        /// A number with a mandatory DOT: one or more mDIGIT calls, then mDOT, then zero or more
        /// mDIGIT calls. mDIGIT is entered only when the lookahead is in the same range mINT uses.
        /// A run with no DOT throws in mDOT here, and choosing between this rule and mINT for such
        /// input is left to dfa91.
        /// </summary>
        [Antlr.Runtime.GrammarRuleAttribute("NUMBER")]
        private void mNUMBER() {
            int type = NUMBER;
            int channel = 0;
            {
                {
                    // At least one digit is required before the DOT. With zero digits, an
                    // EarlyExitException carrying ALLCOLUMNSEXPR as its decision number is thrown.
                    int cnt1135 = 0;
                    bool more1135 = true;
                    do {
                        int alt1135 = 2;
                        try {
                            int LA1_0 = input.LA(1);
                            if (((((LA1_0 >= IS_NOT_EMPTYEXPR && LA1_0 <= OPERATOR_FALSE)))))
                                alt1135 = 1;
                        } finally {
                        }
                        switch (alt1135) {
                        case 1:
                        {
                            this.mDIGIT();

                        }
                        break;

                        default:
                        if (cnt1135 >= 1) {
                            more1135 = false;
                            break;
                        }
                        EarlyExitException eee1135 =
                            new EarlyExitException(ALLCOLUMNSEXPR, input);
                        throw eee1135;
                        }
                        cnt1135++;
                    } while (more1135);

                }
                // Mandatory: mDOT throws if the next character is not IS_NOT_NULLEXPR.
                this.mDOT();
                // The fraction part may be empty, so two digits followed by the DOT and nothing
                // more still form a NUMBER.
                bool more1136 = true;
                do {
                    int alt1136 = 2;
                    try {
                        int LA1_0 = input.LA(1);
                        if (((((LA1_0 >= IS_NOT_EMPTYEXPR && LA1_0 <= OPERATOR_FALSE)))))
                            alt1136 = 1;
                    } finally {
                    }
                    switch (alt1136) {
                    case 1:
                    {
                        this.mDIGIT();

                    }
                    break;

                    default:
                    more1136 = false;
                    break;
                    }
                } while (more1136);

            }

            // Replaces the DIGIT and DOT types left by the sub-rules with NUMBER.
            state.type = type;
            state.channel = channel;
        }
        /// <summary>
        /// Empty overridable pair for the LPARENT rule.
        /// </summary>
        protected virtual void Enter_LPARENT() {
        }
        protected virtual void Leave_LPARENT() {
        }

        // $ANTLR start "LPARENT"
        [Antlr.Runtime.GrammarRuleAttribute("LPARENT")]
        private void mLPARENT() {
            // The token type is the literal 5 rather than a named constant, unlike most rules
            // here. The single character matched has the code LIKEEXPR.
            int type = 5;
            int channel = 0;
            {
                // Match compares one character; on a different character it recovers and throws,
                // and state is left unset.
                this.Match(LIKEEXPR);

            }

            state.type = type;
            state.channel = channel;
        }
        protected virtual void Enter_RPARENT() {
        }
        protected virtual void Leave_RPARENT() {
        }

        // $ANTLR start "RPARENT"
        [Antlr.Runtime.GrammarRuleAttribute("RPARENT")]
        private void mRPARENT() {
            // The token type is the literal 6; the single character matched has the code
            // LIKEEXPR_PO.
            int type = 6;
            int channel = 0;
            {
                this.Match(LIKEEXPR_PO);

            }

            state.type = type;
            state.channel = channel;
        }
        protected virtual void Enter_LBRAK() {
        }
        protected virtual void Leave_LBRAK() {
        }

        // $ANTLR start "LBRAK"
        [Antlr.Runtime.GrammarRuleAttribute("LBRAK")]
        private void mLBRAK() {
            // Like the other single-character rules below, it consumes exactly one character whose
            // code is given by a constant (ATTR_PO here) and emits its own type on the default
            // channel.
            int type = LBRAK;
            int channel = 0;
            {
                this.Match(ATTR_PO);

            }

            state.type = type;
            state.channel = channel;
        }
        protected virtual void Enter_RBRAK() {
        }
        protected virtual void Leave_RBRAK() {
        }

        // $ANTLR start "RBRAK"
        [Antlr.Runtime.GrammarRuleAttribute("RBRAK")]
        private void mRBRAK() {
            // One character with code OREXPR becomes an RBRAK token.
            int type = RBRAK;
            int channel = 0;
            {
                this.Match(OREXPR);

            }

            state.type = type;
            state.channel = channel;
        }
        protected virtual void Enter_LSBRAK() {
        }
        protected virtual void Leave_LSBRAK() {
        }

        // $ANTLR start "LSBRAK"
        [Antlr.Runtime.GrammarRuleAttribute("LSBRAK")]
        private void mLSBRAK() {
            // The character matched here, ENTITYCONSTRUCTORSEXP, is the same one that starts an
            // optional condition inside the path rules.
            int type = LSBRAK;
            int channel = 0;
            {
                this.Match(ENTITYCONSTRUCTORSEXP);

            }

            state.type = type;
            state.channel = channel;
        }
        protected virtual void Enter_RSBRAK() {
        }
        protected virtual void Leave_RSBRAK() {
        }

        // $ANTLR start "RSBRAK"
        [Antlr.Runtime.GrammarRuleAttribute("RSBRAK")]
        private void mRSBRAK() {
            // One character with code GLOBALFILTEREXPR becomes an RSBRAK token.
            int type = RSBRAK;
            int channel = 0;
            {
                this.Match(GLOBALFILTEREXPR);

            }

            state.type = type;
            state.channel = channel;
        }
        protected virtual void Enter_COLON() {
        }
        protected virtual void Leave_COLON() {
        }

        [Antlr.Runtime.GrammarRuleAttribute("COLON")]
        private void mCOLON() {
            // One character with code LOCALIZEEXPR becomes a COLON token.
            int type = COLON;
            int channel = 0;
            {
                this.Match(LOCALIZEEXPR);

            }

            state.type = type;
            state.channel = channel;
        }
        protected virtual void Enter_DOT() {
        }
        protected virtual void Leave_DOT() {
        }

        /// <summary>
        /// Matches the one IS_NOT_NULLEXPR character. It is used as a token of its own and also
        /// inside mATTR_PO, mXPATH_PO and mNUMBER, whose own type later overwrites DOT.
        /// </summary>
        [Antlr.Runtime.GrammarRuleAttribute("DOT")]
        private void mDOT() {
            int type = DOT;
            int channel = 0;
            {
                this.Match(IS_NOT_NULLEXPR);

            }

            state.type = type;
            state.channel = channel;
        }
        protected virtual void Enter_COMMA() {
        }
        protected virtual void Leave_COMMA() {
        }

        // $ANTLR start "COMMA"
        [Antlr.Runtime.GrammarRuleAttribute("COMMA")]
        private void mCOMMA() {
            // One character with code IS_NULLEXPR becomes a COMMA token.
            int type = COMMA;
            int channel = 0;
            {
                this.Match(IS_NULLEXPR);

            }

            state.type = type;
            state.channel = channel;
        }
        protected virtual void Enter_STRING() {
        }
        protected virtual void Leave_STRING() {
        }

        // $ANTLR start "STRING"
        [Antlr.Runtime.GrammarRuleAttribute("STRING")]
        private void mSTRING() {
            // Two quoted-string forms that differ only in the delimiter, LETTER_EDITEDEXPR or
            // THUMBNAILEXPR_PO. The opening character picks the form, and the body runs until the
            // matching delimiter. An escape made of the MULTISORT character plus a further
            // character is consumed as one unit, so an escaped delimiter does not end the string.
            // Both delimiters are part of the token text.
            int type = STRING;
            int channel = 0;
            // Any first character other than the two delimiters throws NoViableAltException, with
            // MULTIPLEXPATHVALUESEXPR in the decision slot.
            int alt1142 = 2;
            int LA1142_0 = input.LA(1);
            if ((LA1142_0 == LETTER_EDITEDEXPR)) {
                alt1142 = 1;
            } else



                        if ((LA1142_0 == THUMBNAILEXPR_PO)) {
                            alt1142 = 2;
                        } else {
                            NoViableAltException nvae_d1142s0 =
                                new NoViableAltException("", MULTIPLEXPATHVALUESEXPR, 0, input);

                            throw nvae_d1142s0;
                        }

            switch (alt1142) {
            case 1:
            {
                this.Match(LETTER_EDITEDEXPR);
                {
                    // The body loop continues on any code in 0..FILE_NOT_UPLOADEDEXPR or
                    // LETTER_NOT_EDITEDEXPR..65535 and stops on the delimiter. End of input (-1)
                    // fits neither test, so the loop also stops there and the closing Match
                    // throws.
                    bool more1138 = true;
                    do {
                        int alt1138 = 2;
                        try {
                            int LA1_0 = input.LA(1);

                            if (((((LA1_0 >= 0 && LA1_0 <= FILE_NOT_UPLOADEDEXPR) || (LA1_0 >= LETTER_NOT_EDITEDEXPR && LA1_0 <= 65535)))))
                                alt1138 = 1;
                            else



                        if ((LA1_0 == LETTER_EDITEDEXPR)) {
                                alt1138 = 2;
                            }
                        } finally {
                        }
                        switch (alt1138) {
                        case 1:
                        {
                            // Chooses between one plain character and the two-character escape.
                            // The escape is taken only when MULTISORT is followed by the delimiter
                            // and then by some further character, any code 0..65535. If end of
                            // input follows, only the MULTISORT character is consumed, and on the
                            // next pass the delimiter closes the string.
                            int alt1137 = 2;
                            try {
                                int LA1137_0 = input.LA(1);
                                if (LA1137_0 == MULTISORT) {
                                    int LA1137_1 = input.LA(2);
                                    if (LA1137_1 == LETTER_EDITEDEXPR) {
                                        int LA1137_3 = input.LA(3);
                                        if (LA1137_3 >= 0 && LA1137_3 <= 65535) {
                                            alt1137 = 2;
                                        } else {
                                            alt1137 = 1;
                                        }
                                    } else if ((LA1137_1 >= 0 && LA1137_1 <= FILE_NOT_UPLOADEDEXPR) || (LA1137_1 >= LETTER_NOT_EDITEDEXPR && LA1137_1 <= 65535)) {
                                        alt1137 = 1;
                                    } else {
                                        // MULTISORT followed by neither the delimiter nor a body
                                        // character, end of input included, throws with state 1.
                                        NoViableAltException nvae_d1137s1 =
                                            new NoViableAltException("", STAKEHOLDERSASSOCIATESEXPR, 1, input);

                                        throw nvae_d1137s1;
                                    }
                                } else

                                    if ((LA1137_0 >= 0 && LA1137_0 <= FILE_NOT_UPLOADEDEXPR) || (LA1137_0 >= LETTER_NOT_EDITEDEXPR && LA1137_0 <= ENTITYCONSTRUCTORSEXP) || (LA1137_0 >= GLOBALFILTEREXPR && LA1137_0 <= 65535)) {
                                        alt1137 = 1;
                                    } else {
                                        NoViableAltException nvae_d1137s0 =
                                            new NoViableAltException("", STAKEHOLDERSASSOCIATESEXPR, 0, input);

                                        throw nvae_d1137s0;
                                    }
                            } finally {
                            }

                            switch (alt1137) {
                            case 1:
                            {
                                // Checks the body set again before consuming the single character.
                                if (input.LA(1) >= 0 && input.LA(1) <= FILE_NOT_UPLOADEDEXPR || input.LA(1) >= LETTER_NOT_EDITEDEXPR && input.LA(1) <= 65535) {
                                    input.Consume();
                                } else {
                                    MismatchedSetException mse = new MismatchedSetException(null, input);
                                    this.Recover(mse);
                                    throw mse;
                                }


                            }
                            break;
                            case 2:
                            {
                                // Consumes the escape literal in one step; Match(string) throws if
                                // either character differs.
                                this.Match("\\\"");

                            }
                            break;

                            }


                        }
                        break;

                        default:
                        more1138 = false;
                        break;
                        }
                    } while (more1138);

                }
                // The closing delimiter. It throws if the loop stopped on anything else, such as
                // end of input.
                this.Match(LETTER_EDITEDEXPR);

            }
            break;
            case 2:
            {
                // The same structure with THUMBNAILEXPR_PO as the delimiter and the body set
                // 0..BOOLEAN_VALUE plus LIKEEXPR..65535. Errors here carry EXECUTEACTIONEXP as the
                // decision number.
                this.Match(THUMBNAILEXPR_PO);
                {
                    bool more1140 = true;
                    do {
                        int alt1140 = 2;
                        try {
                            int LA1_0 = input.LA(1);

                            if (((((LA1_0 >= 0 && LA1_0 <= BOOLEAN_VALUE) || (LA1_0 >= LIKEEXPR && LA1_0 <= 65535)))))
                                alt1140 = 1;
                            else



                        if ((LA1_0 == THUMBNAILEXPR_PO)) {
                                alt1140 = 2;
                            }
                        } finally {
                        }
                        switch (alt1140) {
                        case 1:
                        {
                            int alt1139 = 2;
                            try {
                                int LA1139_0 = input.LA(1);
                                // Example: MULTISORT, delimiter, any character picks the escape.
                                // MULTISORT, delimiter, end of input takes the plain branch, so
                                // the delimiter then ends the string.
                                if (LA1139_0 == MULTISORT) {
                                    int LA1139_1 = input.LA(2);
                                    if (LA1139_1 == THUMBNAILEXPR_PO) {
                                        int LA1139_3 = input.LA(3);
                                        if (LA1139_3 >= 0 && LA1139_3 <= 65535) {
                                            alt1139 = 2;
                                        } else {
                                            alt1139 = 1;
                                        }
                                    } else if ((LA1139_1 >= 0 && LA1139_1 <= BOOLEAN_VALUE) || (LA1139_1 >= LIKEEXPR && LA1139_1 <= 65535)) {
                                        alt1139 = 1;
                                    } else {
                                        NoViableAltException nvae_d1139s1 =
                                            new NoViableAltException("", EXECUTEACTIONEXP, 1, input);

                                        throw nvae_d1139s1;
                                    }
                                } else

                                    if ((LA1139_0 >= 0 && LA1139_0 <= BOOLEAN_VALUE) || (LA1139_0 >= LIKEEXPR && LA1139_0 <= ENTITYCONSTRUCTORSEXP) || (LA1139_0 >= GLOBALFILTEREXPR && LA1139_0 <= 65535)) {
                                        // Codes strictly between ENTITYCONSTRUCTORSEXP and
                                        // GLOBALFILTEREXPR are refused here too, unless they are
                                        // MULTISORT.
                                        alt1139 = 1;
                                    } else {
                                        NoViableAltException nvae_d1139s0 =
                                            new NoViableAltException("", EXECUTEACTIONEXP, 0, input);

                                        throw nvae_d1139s0;
                                    }
                            } finally {
                            }

                            switch (alt1139) {
                            case 1:
                            {
                                if (input.LA(1) >= 0 && input.LA(1) <= BOOLEAN_VALUE || input.LA(1) >= LIKEEXPR && input.LA(1) <= 65535) {
                                    input.Consume();
                                } else {
                                    MismatchedSetException mse = new MismatchedSetException(null, input);
                                    this.Recover(mse);
                                    throw mse;
                                }


                            }
                            break;
                            case 2:
                            {
                                // The second escape literal, two characters, matched as one unit.
                                this.Match("\\\'");

                            }
                            break;

                            }


                        }
                        break;

                        default:
                        more1140 = false;
                        break;
                        }
                    } while (more1140);

                }
                // The closing delimiter must match the opening one; a string opened with one
                // delimiter cannot be closed by the other.
                this.Match(THUMBNAILEXPR_PO);

            }
            break;

            }
            state.type = type;
            state.channel = channel;
        }
        /// <summary>
        /// Empty overridable pair for the WS rule.
        /// </summary>
        protected virtual void Enter_WS() {
        }
        protected virtual void Leave_WS() {
        }

        // $ANTLR start "WS"
        [Antlr.Runtime.GrammarRuleAttribute("WS")]
        private void mWS() {
            // One or more characters from 9..AVGEXPR_PO, DISTINCTEXPR or DOES_NOT_BEGIN_WITH_EXPR.
            // A run of any length becomes a single token.
            int type = WS;
            int channel = 0;
            {
                {
                    int cnt1143 = 0;
                    bool more1143 = true;
                    do {
                        int alt1143 = 2;
                        try {
                            int LA1_0 = input.LA(1);

                            if (((LA1_0 >= 9 && LA1_0 <= AVGEXPR_PO) || LA1_0 == DISTINCTEXPR || LA1_0 == DOES_NOT_BEGIN_WITH_EXPR))
                                alt1143 = 1;


                        } finally {
                        }
                        switch (alt1143) {
                        case 1:
                        {
                            // Tests the same three-part set again before consuming; a mismatch
                            // recovers and rethrows.
                            if ((input.LA(1) >= 9 && input.LA(1) <= AVGEXPR_PO) || input.LA(1) == DISTINCTEXPR || input.LA(1) == DOES_NOT_BEGIN_WITH_EXPR) {
                                input.Consume();
                            } else {
                                MismatchedSetException mse = new MismatchedSetException(null, input);
                                this.Recover(mse);
                                throw mse;
                            }


                        }
                        break;

                        default:
                        // At least one character is required. With zero, an EarlyExitException
                        // carrying ENTITYTEMPLATESEXP as its decision number is thrown.
                        if (cnt1143 >= 1) {
                            more1143 = false;
                            break;
                        }
                        EarlyExitException eee1143 =
                            new EarlyExitException(ENTITYTEMPLATESEXP, input);
                        throw eee1143;
                        }
                        cnt1143++;
                    } while (more1143);

                }

                // The hidden channel keeps the token in the token stream but out of what a parser
                // on the default channel reads.
                channel = TokenChannels.Hidden;
            }

            state.type = type;
            state.channel = channel;
        }

        /// <summary>
        /// Called by the base Lexer once per token. dfa91.Predict looks ahead as far as its tables
        /// need and returns the alternative number. Cases 1 through 128 must stay in the order
        /// those tables were built for, or input would be handed to the wrong rule. Each case runs
        /// exactly one rule method, and the type that rule leaves in state decides the emitted
        /// token.
        /// </summary>
        override public void mTokens() {
            // A failed prediction raises its exception from inside Predict, for example through
            // SpecialStateTransition91, before any rule method runs.
            int alt1147 = dfa91.Predict(input);
            switch (alt1147) {
            case 1:
            {
                this.mLOCALIZEEXPR();

            }
            break;
            case 2:
            {
                this.mLOCALIZEVALUEEXPR();

            }
            break;
            case 3:
            {
                this.mSUMEXPR();

            }
            break;
            case 4:
            {
                this.mCONSTANTEXPR();

            }
            break;
            case 5:
            {
                this.mSUMEXPR_PO();

            }
            break;
            case 6:
            {
                this.mFILTEREXPR();

            }
            break;
            case 7:
            {
                this.mFILTEREXPR_PO();

            }
            break;
            case 8:
            {
                this.mEQUALSEXPR();

            }
            break;
            case 9:
            {
                this.mEQUALSEXPR_PO();

            }
            break;
            case 10:
            {
                this.mNOT_EQUALSEXPR();

            }
            break;
            case 11:
            {
                this.mNOT_EQUALSEXPR_PO();

            }
            break;
            case 12:
            {
                this.mLESSTHANEXPR();

            }
            break;
            case 13:
            {
                this.mLESSTHANEXPR_PO();

            }
            break;
            case 14:
            {
                this.mLESSEQUALSTHANEXPR();

            }
            break;
            case 15:
            {
                this.mLESSEAUALSTHANEXPR_PO();

            }
            break;
            case 16:
            {
                this.mGREATERTHANEXPR();

            }
            break;
            case 17:
            {
                this.mGREATERTHANEXPR_PO();

            }
            break;
            case 18:
            {
                this.mGREATEREQUALSTHANEXPR();

            }
            break;
            case 19:
            {
                this.mGREATEREQUALSTHANEXPR_PO();

            }
            break;
            case 20:
            {
                this.mLIKEEXPR();

            }
            break;
            case 21:
            {
                this.mLIKEEXPR_PO();

            }
            break;
            case 22:
            {
                this.mFILE_NOT_UPLOADEDEXPR();

            }
            break;
            case 23:
            {
                this.mFILE_UPLOADEDEXPR();

            }
            break;
            case 24:
            {
                this.mIS_INVALID_EMAIL_EXPR();

            }
            break;
            case 25:
            {
                this.mBEGINS_WITHEXPR();

            }
            break;
            case 26:
            {
                this.mDOES_NOT_BEGIN_WITH_EXPR();

            }
            break;
            case 27:
            {
                this.mDOES_NOT_CONTAINEXPR();

            }
            break;
            case 28:
            {
                this.mLETTER_EDITEDEXPR();

            }
            break;
            case 29:
            {
                this.mLETTER_NOT_EDITEDEXPR();

            }
            break;
            case 30:
            {
                this.mCOUNTEXPR();

            }
            break;
            case 31:
            {
                this.mCOUNTEXPR_PO();

            }
            break;
            case 32:
            {
                this.mPAGEEXPR();

            }
            break;
            case 33:
            {
                this.mPAGEEXPR_PO();

            }
            break;
            case 34:
            {
                this.mWITHEXPR();

            }
            break;
            case 35:
            {
                this.mINDEXOFEXPR();

            }
            break;
            case 36:
            {
                this.mSEARCHEXPR();

            }
            break;
            case 37:
            {
                this.mSORTEDSEARCHEXPR();

            }
            break;
            case 38:
            {
                this.mSORTEXPR();

            }
            break;
            case 39:
            {
                this.mSORTEXPR_PO();

            }
            break;
            case 40:
            {
                this.mAVGEXPR();

            }
            break;
            case 41:
            {
                this.mAVGEXPR_PO();

            }
            break;
            case 42:
            {
                this.mDISTINCTEXPR();

            }
            break;
            case 43:
            {
                this.mEXISTSEXPR();

            }
            break;
            case 44:
            {
                this.mEMPTYSEXPR();

            }
            break;
            case 45:
            {
                this.mMINEXPR();

            }
            break;
            case 46:
            {
                this.mMAXEXPR();

            }
            break;
            case 47:
            {
                this.mREMOVEEXPR();

            }
            break;
            case 48:
            {
                this.mCOLUMNSEXPR();

            }
            break;
            case 49:
            {
                this.mCOLUMNSEXPR_PO();

            }
            break;
            case 50:
            {
                this.mGENERATEPRINTFILESEXPR();

            }
            break;
            case 51:
            {
                this.mEXPORTTABLEEXPR();

            }
            break;
            case 52:
            {
                this.mSENDEMAILEXPR();

            }
            break;
            case 53:
            {
                this.mMULTISORT();

            }
            break;
            case 54:
            {
                this.mENTITYENABLEDEXPR();

            }
            break;
            case 55:
            {
                this.mGETUSERIDFROMXPATHCONTEXTEXPR();

            }
            break;
            case 56:
            {
                this.mUSERAUTHEXPR();

            }
            break;
            case 57:
            {
                this.mALLCOLUMNSEXPR();

            }
            break;
            case 58:
            {
                this.mALLSTAKEHOLDERSEXPR();

            }
            break;
            case 59:
            {
                this.mSTAKEHOLDERSASSOCIATESEXPR();

            }
            break;
            case 60:
            {
                this.mTOTALPAGESEXPR();

            }
            break;
            case 61:
            {
                this.mTOTALPAGESEXPR_PO();

            }
            break;
            case 62:
            {
                this.mENTITYLISTEXPR();

            }
            break;
            case 63:
            {
                this.mRULEFILTEREXPR();

            }
            break;
            case 64:
            {
                this.mCONCATEXPR();

            }
            break;
            case 65:
            {
                this.mSUBSTRINGEXPR();

            }
            break;
            case 66:
            {
                this.mTOSTRINGDATEEXPR();

            }
            break;
            case 67:
            {
                this.mTOSTRINGDATEUNIXEXPR();

            }
            break;
            case 68:
            {
                this.mTODATEEXPR();

            }
            break;
            case 69:
            {
                this.mTODATEUNIXEXPR();

            }
            break;
            case 70:
            {
                this.mSTAKEHOLDEREXPR();

            }
            break;
            case 71:
            {
                this.mSTAKEHOLDEREXPR_PO();

            }
            break;
            case 72:
            {
                this.mENTITYACTIONSEXP();

            }
            break;
            case 73:
            {
                this.mEXECUTEACTIONEXP();

            }
            break;
            case 74:
            {
                this.mEXECUTECONSTRUCTOREXP();

            }
            break;
            case 75:
            {
                this.mACTIVITY_ITEMS();

            }
            break;
            case 76:
            {
                this.mGET_ACTIVITY_WORK();

            }
            break;
            case 77:
            {
                this.mMULTIPLEXPATHVALUESEXPR();

            }
            break;
            case 78:
            {
                this.mENTITYTEMPLATESEXP();

            }
            break;
            case 79:
            {
                this.mENTITYCONSTRUCTORSEXP();

            }
            break;
            case 80:
            {
                this.mIS_EMPTYEXPR();

            }
            break;
            case 81:
            {
                this.mIS_EMPTYEXPR_PO();

            }
            break;
            case 82:
            {
                this.mIS_NULLEXPR();

            }
            break;
            case 83:
            {
                this.mIS_NULLEXPR_PO();

            }
            break;
            case 84:
            {
                this.mGETXPATHEXPR();

            }
            break;
            case 85:
            {
                this.mGETXPATHEXPR_PO();

            }
            break;
            case 86:
            {
                this.mIS_NOT_NULLEXPR();

            }
            break;
            case 87:
            {
                this.mIS_NOT_NULLEXPR_PO();

            }
            break;
            case 88:
            {
                this.mIS_NOT_EMPTYEXPR();

            }
            break;
            case 89:
            {
                this.mIS_NOT_EMPTYEXPR_PO();

            }
            break;
            case 90:
            {
                this.mIS_TRUEEXPR();

            }
            break;
            case 91:
            {
                this.mIS_TRUEEXPR_PO();

            }
            break;
            case 92:
            {
                this.mIS_FALSEEXPR();

            }
            break;
            case 93:
            {
                this.mIS_FALSEEXPR_PO();

            }
            break;
            case 94:
            {
                this.mXPATHMETAVALUE();

            }
            break;
            case 95:
            {
                this.mXPATHMETAVALUE_PO();

            }
            break;
            case 96:
            {
                this.mNULLEXPR();

            }
            break;
            case 97:
            {
                this.mBANOW();

            }
            break;
            case 98:
            {
                this.mANDEXPR();

            }
            break;
            case 99:
            {
                this.mOREXPR();

            }
            break;
            case 100:
            {
                this.mOPERATOR_TRUE();

            }
            break;
            case 101:
            {
                this.mOPERATOR_FALSE();

            }
            break;
            case 102:
            {
                this.mRULEEXPR();

            }
            break;
            case 103:
            {
                this.mRULEEXPR_PO();

            }
            break;
            case 104:
            {
                this.mCASECONTEXT();

            }
            break;
            case 105:
            {
                this.mTHUMBNAILEXPR();

            }
            break;
            case 106:
            {
                this.mTHUMBNAILEXPR_PO();

            }
            break;
            case 107:
            {
                this.mGLOBALFILTEREXPR();

            }
            break;
            case 108:
            {
                this.mGLOBALFILTEREXPR_PO();

            }
            break;
            case 109:
            {
                this.mBOOLEAN_VALUE();

            }
            break;
            case 110:
            {
                this.mCONDEXP();

            }
            break;
            case 111:
            {
                this.mWITHNAME();

            }
            break;
            case 112:
            {
                // mATTR also serves as a sub-rule of the path rules; here it produces an ATTR
                // token of its own.
                this.mATTR();

            }
            break;
            case 113:
            {
                this.mXPATH();

            }
            break;
            case 114:
            {
                this.mATTR_PO();

            }
            break;
            case 115:
            {
                this.mXPATH_PO();

            }
            break;
            case 116:
            {
                this.mINT();

            }
            break;
            case 117:
            {
                this.mNUMBER();

            }
            break;
            case 118:
            {
                this.mLPARENT();

            }
            break;
            case 119:
            {
                this.mRPARENT();

            }
            break;
            case 120:
            {
                this.mLBRAK();

            }
            break;
            case 121:
            {
                this.mRBRAK();

            }
            break;
            case 122:
            {
                this.mLSBRAK();

            }
            break;
            case 123:
            {
                this.mRSBRAK();

            }
            break;
            case 124:
            {
                this.mCOLON();

            }
            break;
            case 125:
            {
                // mDOT as a whole token, apart from its use inside the path and number rules.
                this.mDOT();

            }
            break;
            case 126:
            {
                this.mCOMMA();

            }
            break;
            case 127:
            {
                // Either quoted form; the opening delimiter is checked inside mSTRING itself.
                this.mSTRING();

            }
            break;
            case 128:
            {
                // Yields a hidden-channel token, unlike every other case here.
                this.mWS();

            }
            break;

            }

        }

        /// <summary>
        /// Builds the prediction DFAs after the base class has set up its own. Only dfa91 gets a
        /// SpecialStateTransitionHandler, so its special states are resolved by
        /// SpecialStateTransition91. mTokens depends on dfa91 existing before the first token is
        /// read.
        /// </summary>
        protected override void InitDFAs() {
            // Runs first, so any setup in the base class is finished before the derived DFAs are
            // created.
            base.InitDFAs();
            dfa40 = new DFA40(this);
            dfa49 = new DFA49(this);
            dfa56 = new DFA56(this);
            dfa57 = new DFA57(this);
            dfa59 = new DFA59(this);
            dfa60 = new DFA60(this);
            dfa61 = new DFA61(this);
            dfa91 = new DFA91(this, new SpecialStateTransitionHandler(SpecialStateTransition91));

        }

        /// <summary>
        /// Resolves a special state of dfa91 that depends on runtime lookahead. For state 0 it
        /// peeks one character: any code 0..65535 moves to state 153, and end of input moves to
        /// state 152. For example, with the input exhausted, LA(1) is -1 and the result is 152.
        /// Every other state number falls through to the error path.
        /// </summary>
        private int SpecialStateTransition91(DFA dfa, int s, IIntStream _input) {
            // The local input shadows the lexer's field, so lookahead reads the stream the DFA
            // passes in.
            IIntStream input = _input;
            // _s keeps the incoming state number because s is reassigned below, and the error
            // report needs the original.
            int _s = s;
            switch (s) {
            case 0:
                int LA1147_152 = input.LA(1);

                // -1 means 'no transition'. Both branches below replace it, so case 0 always
                // returns a state.
                s = -1;
                if (((((LA1147_152 >= 0 && LA1147_152 <= 65535)))))
                    s = 153;
                else

                    s = 152;

                if (s >= 0) return s;
                break;
            }
            // Reached only for states other than 0. dfa.Error is notified first, then the
            // exception is thrown so the current token is abandoned; ENTITYCONSTRUCTORSEXP fills
            // the decision slot.
            NoViableAltException nvae =
                new NoViableAltException(dfa.Description, ENTITYCONSTRUCTORSEXP, _s, input);
            dfa.Error(nvae);
            throw nvae;
        }
        /// <summary>
        /// An empty array, so no decision in this lexer is marked as able to backtrack.
        /// </summary>
        private static readonly bool[] decisionCanBacktrack = new bool[0];
    }
}
