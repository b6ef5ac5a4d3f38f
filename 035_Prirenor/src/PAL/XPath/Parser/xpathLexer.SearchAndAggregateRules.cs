// The variable 'variable' is assigned but its value is never used.
#pragma warning disable 168, 219
#pragma warning disable 162

using Antlr.Runtime;

namespace PrireNor.PAL.XPath.Parser {
public partial class xpathLexer : Antlr.Runtime.Lexer {

    /// <summary>
    /// Recognizes keywords of an expression language at the current input position: string tests
    /// such as "begins-with" and "does-not-contain", aggregates such as "count", "avg", "min" and
    /// "max", and terms such as "sort", "page" and "columns", plus two rules that test fixed
    /// sequences of single characters. Each rule method matches its text and, only on success,
    /// writes its token type and the default channel into the shared recognizer state, which the
    /// lexer reads when it builds the token. Most keyword rules accept two spellings, all lowercase
    /// or with a capital first letter, chosen by peeking at one character, or at two for the forms
    /// starting with '.'. Three keyword rules accept a single spelling. Any mismatch ends a rule
    /// with an ANTLR recognition exception before the state is written. Each rule also has a pair
    /// of empty, overridable Enter_/Leave_ hooks.
    /// </summary>
    protected virtual void Enter_BEGINS_WITHEXPR() {}
    /// <summary>
    /// Empty by default; a subclass can override this and its Enter_ partner to add per-rule
    /// behaviour without editing the matching code.
    /// </summary>
    protected virtual void Leave_BEGINS_WITHEXPR() {}

    // $ANTLR start "BEGINS_WITHEXPR"
    [Antlr.Runtime.GrammarRule("BEGINS_WITHEXPR")]
    private void mBEGINS_WITHEXPR() {
    // The token kind this rule reports; it reaches state.type only after the whole literal has
    // matched, so a failed match records no type.
    int _type = BEGINS_WITHEXPR;
    // The default channel places the token on the stream the parser reads rather than on a hidden
    // channel.
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
        // Single spelling only: Match compares the input with the literal character by character
        // and raises a recognition error at the first difference, so "Begins-with" fails at its
        // first character because this rule has no capitalized alternative.
        Match("begins-with"); 
        
        // Writing type and channel last means they are set only when Match has returned without
        // throwing.
        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "BEGINS_WITHEXPR"

    protected virtual void Enter_DOES_NOT_BEGIN_WITH_EXPR() {}
    protected virtual void Leave_DOES_NOT_BEGIN_WITH_EXPR() {}

    // $ANTLR start "DOES_NOT_BEGIN_WITH_EXPR"
    [Antlr.Runtime.GrammarRule("DOES_NOT_BEGIN_WITH_EXPR")]
    private void mDOES_NOT_BEGIN_WITH_EXPR() {
    int _type = DOES_NOT_BEGIN_WITH_EXPR;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
        // The accepted text is "does-not-begins-with"; an input of "does-not-begin-with" differs
        // at the 15th character, where the literal has 's' and the input has '-', and is rejected.
        Match("does-not-begins-with"); 
        
        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "DOES_NOT_BEGIN_WITH_EXPR"

    protected virtual void Enter_DOES_NOT_CONTAINEXPR() {}
    protected virtual void Leave_DOES_NOT_CONTAINEXPR() {}

    // $ANTLR start "DOES_NOT_CONTAINEXPR"
    [Antlr.Runtime.GrammarRule("DOES_NOT_CONTAINEXPR")]
    private void mDOES_NOT_CONTAINEXPR() {
    int _type = DOES_NOT_CONTAINEXPR;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
        // Case-sensitive and single-spelling like the two rules above; "Does-not-contain" fails at
        // its first character.
        Match("does-not-contain"); 
        
        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "DOES_NOT_CONTAINEXPR"

    protected virtual void Enter_LETTER_EDITEDEXPR() {}
    protected virtual void Leave_LETTER_EDITEDEXPR() {}

    // $ANTLR start "LETTER_EDITEDEXPR"
    [Antlr.Runtime.GrammarRule("LETTER_EDITEDEXPR")]
    private void mLETTER_EDITEDEXPR() {
    int _type = LETTER_EDITEDEXPR;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
        // "letter-edited" and "letter-not-edited" share the prefix "letter-"; feeding
        // "letter-not-edited" to this Match fails at the 8th character, where the literal has 'e'
        // and the input has 'n'.
        Match("letter-edited"); 
        
        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "LETTER_EDITEDEXPR"

    protected virtual void Enter_LETTER_NOT_EDITEDEXPR() {}
    protected virtual void Leave_LETTER_NOT_EDITEDEXPR() {}

    // $ANTLR start "LETTER_NOT_EDITEDEXPR"
    [Antlr.Runtime.GrammarRule("LETTER_NOT_EDITEDEXPR")]
    private void mLETTER_NOT_EDITEDEXPR() {
    int _type = LETTER_NOT_EDITEDEXPR;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
        // The longer of the two "letter-" literals, 17 characters, all consumed on success.
        Match("letter-not-edited"); 
        
        state.type = _type;
        state.channel = _channel;
    }
    // $ANTLR end "LETTER_NOT_EDITEDEXPR"

    protected virtual void Enter_COUNTEXPR() {}
    protected virtual void Leave_COUNTEXPR() {}

    // $ANTLR start "COUNTEXPR"
    [Antlr.Runtime.GrammarRule("COUNTEXPR")]
    private void mCOUNTEXPR() {
    // Two spellings are accepted here, so the method first chooses an alternative by lookahead and
    // only then calls Match.
    int _type = COUNTEXPR;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
            // The initial 2 never survives to the switch: every path below either overwrites alt2
            // or throws.
            int alt2 = 2;
            // LA(1) peeks at the next character code without consuming it; only this first letter
            // is inspected to pick the spelling.
            int LA2_0 = input.LA(1);
            
            // Lowercase 'c' picks "count" and capital 'C' picks "Count"; for example "Count" sets
            // alt2 = 2 and Match consumes its five characters, while "COUNT" also picks alt 2 but
            // fails inside Match at the 'O'.
            if ( (LA2_0 == 'c') ) {
                alt2 = 1;
            }
            else if ( (LA2_0 == 'C') ) {
                alt2 = 2;
            }
            else {
                // No spelling starts with this character: the exception carries the value of
                // LESSTHANEXPR_PO as its decision number and state 0, marking failure at the first
                // lookahead character, and nothing has been consumed yet.
                NoViableAltException nvae = new NoViableAltException("", LESSTHANEXPR_PO, 0, input);
                
                throw nvae;
            }
            switch (alt2) 
            {
                case 1 :
                     // Match checks the already-peeked first character again along with the rest;
                     // the peek only chose which literal to try.
                     Match("count"); 
                    break;
                case 2 :
                     Match("Count"); 
                    break;
            
            }
            
            // Reached only after one of the two Match calls has succeeded.
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "COUNTEXPR"

    protected virtual void Enter_COUNTEXPR_PO() {}
    protected virtual void Leave_COUNTEXPR_PO() {}

    // $ANTLR start "COUNTEXPR_PO"
    [Antlr.Runtime.GrammarRule("COUNTEXPR_PO")]
    private void mCOUNTEXPR_PO() {
    // The dotted forms need two characters of lookahead, because the letter that decides the
    // spelling comes after the leading '.'.
    int _type = COUNTEXPR_PO;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
            int alt4 = 2;
            int LA4_0 = input.LA(1);
            
            // 0x2e is '.', the first character of both literals; any other first character fails
            // at once.
            if ( (LA4_0 == 0x2e) ) {
                // LA(2) looks one character further, still without consuming; for ".Count", LA4_1
                // is 'C' and alt4 becomes 2.
                int LA4_1 = input.LA(2);
                
                if ( (LA4_1 == 'c') ) {
                    alt4 = 1;
                }
                else if ( (LA4_1 == 'C') ) {
                    alt4 = 2;
                }
                else {
                    // The '.' is present but the next character is neither 'c' nor 'C'; state 1
                    // marks failure at the second lookahead character, so "..count" ends here.
                    NoViableAltException nvae = new NoViableAltException("", LESSEQUALSTHANEXPR, 1, input);
                    
                    throw nvae;
                }
            }
            else {
                // State 0: the input does not start with '.'.
                NoViableAltException nvae = new NoViableAltException("", LESSEQUALSTHANEXPR, 0, input);
                
                throw nvae;
            }
            switch (alt4) 
            {
                case 1 :
                     // Six characters, the dot included, are consumed on success.
                     Match(".count"); 
                    break;
                case 2 :
                     Match(".Count"); 
                    break;
            
            }
            
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "COUNTEXPR_PO"

    protected virtual void Enter_PAGEEXPR() {}
    protected virtual void Leave_PAGEEXPR() {}

    // $ANTLR start "PAGEEXPR"
    [Antlr.Runtime.GrammarRule("PAGEEXPR")]
    private void mPAGEEXPR() {
    int _type = PAGEEXPR;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
            int alt6 = 2;
            int LA6_0 = input.LA(1);
            
            // 'p' picks "page" and 'P' picks "Page"; "PAGE" picks "Page" and then fails at 'A'
            // inside Match.
            if ( (LA6_0 == 'p') ) {
                alt6 = 1;
            }
            else if ( (LA6_0 == 'P') ) {
                alt6 = 2;
            }
            else {
                // The decision number reported is the value of LESSEAUALSTHANEXPR_PO.
                NoViableAltException nvae = new NoViableAltException("", LESSEAUALSTHANEXPR_PO, 0, input);
                
                throw nvae;
            }
            switch (alt6) 
            {
                case 1 :
                     Match("page"); 
                    break;
                case 2 :
                     Match("Page"); 
                    break;
            
            }
            
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "PAGEEXPR"

    protected virtual void Enter_PAGEEXPR_PO() {}
    protected virtual void Leave_PAGEEXPR_PO() {}

    // $ANTLR start "PAGEEXPR_PO"
    [Antlr.Runtime.GrammarRule("PAGEEXPR_PO")]
    private void mPAGEEXPR_PO() {
    int _type = PAGEEXPR_PO;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
            int alt8 = 2;
            int LA8_0 = input.LA(1);
            
            // Same two-step lookahead as the other dotted rules: a '.' first, then 'p' or 'P'.
            if ( (LA8_0 == 0x2e) ) {
                int LA8_1 = input.LA(2);
                
                if ( (LA8_1 == 'p') ) {
                    alt8 = 1;
                }
                else if ( (LA8_1 == 'P') ) {
                    alt8 = 2;
                }
                else {
                    // State 1 here and state 0 below distinguish a failure at the letter from a
                    // missing '.', both reported with the value of GREATERTHANEXPR.
                    NoViableAltException nvae = new NoViableAltException("", GREATERTHANEXPR, 1, input);
                    
                    throw nvae;
                }
            }
            else {
                NoViableAltException nvae = new NoViableAltException("", GREATERTHANEXPR, 0, input);
                
                throw nvae;
            }
            switch (alt8) 
            {
                case 1 :
                     // Consumes ".page" (five characters) or, in case 2, ".Page".
                     Match(".page"); 
                    break;
                case 2 :
                     Match(".Page"); 
                    break;
            
            }
            
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "PAGEEXPR_PO"

    protected virtual void Enter_WITHEXPR() {}
    protected virtual void Leave_WITHEXPR() {}

    // $ANTLR start "WITHEXPR"
    [Antlr.Runtime.GrammarRule("WITHEXPR")]
    private void mWITHEXPR() {
    int _type = WITHEXPR;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
            int alt10 = 2;
            int LA10_0 = input.LA(1);
            
            // 'w' picks "with" and 'W' picks "With"; any other first character throws before
            // anything is consumed.
            if ( (LA10_0 == 'w') ) {
                alt10 = 1;
            }
            else if ( (LA10_0 == 'W') ) {
                alt10 = 2;
            }
            else {
                NoViableAltException nvae = new NoViableAltException("", GREATERTHANEXPR_PO, 0, input);
                
                throw nvae;
            }
            switch (alt10) 
            {
                case 1 :
                     Match("with"); 
                    break;
                case 2 :
                     Match("With"); 
                    break;
            
            }
            
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "WITHEXPR"

    protected virtual void Enter_INDEXOFEXPR() {}
    protected virtual void Leave_INDEXOFEXPR() {}

    // $ANTLR start "INDEXOFEXPR"
    [Antlr.Runtime.GrammarRule("INDEXOFEXPR")]
    private void mINDEXOFEXPR() {
    int _type = INDEXOFEXPR;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
            int alt12 = 2;
            int LA12_0 = input.LA(1);
            
            // Only the first letter varies: "Index-of" is accepted, but "Index-Of" fails at the
            // 'O' inside Match.
            if ( (LA12_0 == 'i') ) {
                alt12 = 1;
            }
            else if ( (LA12_0 == 'I') ) {
                alt12 = 2;
            }
            else {
                NoViableAltException nvae = new NoViableAltException("", GREATEREQUALSTHANEXPR, 0, input);
                
                throw nvae;
            }
            switch (alt12) 
            {
                case 1 :
                     Match("index-of"); 
                    break;
                case 2 :
                     Match("Index-of"); 
                    break;
            
            }
            
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "INDEXOFEXPR"

    protected virtual void Enter_SEARCHEXPR() {}
    protected virtual void Leave_SEARCHEXPR() {}

    // $ANTLR start "SEARCHEXPR"
    [Antlr.Runtime.GrammarRule("SEARCHEXPR")]
    private void mSEARCHEXPR() {
    // Unlike the keyword rules, this one matches no literal: it consumes exactly six single
    // characters in order, and each must have a code equal to one of the two constant values named
    // in that step's test.
    int _type = SEARCHEXPR;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
    
                // Step 1 of 6: LA(1) is compared as an integer with the values of ALLCOLUMNSEXPR
                // and NULLEXPR; if it equals either, the character is consumed, which moves LA(1)
                // forward for the next step.
                if ( input.LA(1) == ALLCOLUMNSEXPR || input.LA(1) == NULLEXPR ) 
                {
                    input.Consume();
                }
                else 
                {
                    // The exception is built with no expected set (null) and the current input;
                    // Recover runs the lexer's recovery before the throw, and the throw skips all
                    // later steps and the state assignment.
                    MismatchedSetException mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
                }
    
                // Step 2: the character must equal the value of RBRAK or CONCATEXPR.
                if ( input.LA(1) == RBRAK || input.LA(1) == CONCATEXPR ) 
                {
                    input.Consume();
                }
                else 
                {
                    MismatchedSetException mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
                }
    
                // Step 3: the value of SEARCHEXPR itself is one of the two accepted here, compared
                // as a character code like any other.
                if ( input.LA(1) == TOTALPAGESEXPR || input.LA(1) == SEARCHEXPR ) 
                {
                    input.Consume();
                }
                else 
                {
                    MismatchedSetException mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
                }
    
                // Step 4: the value of USERAUTHEXPR or FILTEREXPR_PO.
                if ( input.LA(1) == USERAUTHEXPR || input.LA(1) == FILTEREXPR_PO ) 
                {
                    input.Consume();
                }
                else 
                {
                    MismatchedSetException mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
                }
    
                // Step 5: the value of WITHEXPR or SORTEXPR.
                if ( input.LA(1) == WITHEXPR || input.LA(1) == SORTEXPR ) 
                {
                    input.Consume();
                }
                else 
                {
                    MismatchedSetException mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
                }
    
                // Step 6 is the last check; a sequence that fails here has already consumed five
                // characters, and one failing at step 4 has consumed three.
                if ( input.LA(1) == STRING || input.LA(1) == TOSTRINGDATEUNIXEXPR ) 
                {
                    input.Consume();
                }
                else 
                {
                    MismatchedSetException mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
                }
    
    
            // Reached only after all six characters have been consumed.
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "SEARCHEXPR"

    protected virtual void Enter_SORTEDSEARCHEXPR() {}
    protected virtual void Leave_SORTEDSEARCHEXPR() {}

    // $ANTLR start "SORTEDSEARCHEXPR"
    [Antlr.Runtime.GrammarRule("SORTEDSEARCHEXPR")]
    private void mSORTEDSEARCHEXPR() {
    // Twelve single-character steps; steps 7 to 12 test the same value pairs in the same order as
    // the six steps of SEARCHEXPR, so a successful match here always ends with six characters that
    // SEARCHEXPR's tests would also accept.
    int _type = SORTEDSEARCHEXPR;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
    
                // Step 1 of 12 uses the same pair as step 7 and as SEARCHEXPR's first step.
                if ( input.LA(1) == ALLCOLUMNSEXPR || input.LA(1) == NULLEXPR ) 
                {
                    input.Consume();
                }
                else 
                {
                    // Same failure handling as in SEARCHEXPR: Recover, then throw, so no later
                    // step runs and no type is stored.
                    MismatchedSetException mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
                }
    
                // Step 2: the values of SENDEMAILEXPR or ACTIVITY_ITEMS, a pair tested only in
                // this rule.
                if ( input.LA(1) == SENDEMAILEXPR || input.LA(1) == ACTIVITY_ITEMS ) 
                {
                    input.Consume();
                }
                else 
                {
                    MismatchedSetException mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
                }
    
                // Step 3 repeats the pair used again at step 10.
                if ( input.LA(1) == USERAUTHEXPR || input.LA(1) == FILTEREXPR_PO ) 
                {
                    input.Consume();
                }
                else 
                {
                    MismatchedSetException mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
                }
    
                // Step 4: the values of ALLSTAKEHOLDERSEXPR or CONSTANTEXPR.
                if ( input.LA(1) == ALLSTAKEHOLDERSEXPR || input.LA(1) == CONSTANTEXPR ) 
                {
                    input.Consume();
                }
                else 
                {
                    MismatchedSetException mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
                }
    
                // Step 5 uses the same pair as step 8.
                if ( input.LA(1) == RBRAK || input.LA(1) == CONCATEXPR ) 
                {
                    input.Consume();
                }
                else 
                {
                    MismatchedSetException mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
                }
    
                // Step 6: the values of LBRAK or SORTEXPR_PO; after this, the tests repeat the
                // SEARCHEXPR sequence.
                if ( input.LA(1) == LBRAK || input.LA(1) == SORTEXPR_PO ) 
                {
                    input.Consume();
                }
                else 
                {
                    MismatchedSetException mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
                }
    
                // Step 7: the first of the six steps shared with SEARCHEXPR.
                if ( input.LA(1) == ALLCOLUMNSEXPR || input.LA(1) == NULLEXPR ) 
                {
                    input.Consume();
                }
                else 
                {
                    MismatchedSetException mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
                }
    
                if ( input.LA(1) == RBRAK || input.LA(1) == CONCATEXPR ) 
                {
                    input.Consume();
                }
                else 
                {
                    MismatchedSetException mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
                }
    
                // Step 9, matching SEARCHEXPR's step 3.
                if ( input.LA(1) == TOTALPAGESEXPR || input.LA(1) == SEARCHEXPR ) 
                {
                    input.Consume();
                }
                else 
                {
                    MismatchedSetException mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
                }
    
                if ( input.LA(1) == USERAUTHEXPR || input.LA(1) == FILTEREXPR_PO ) 
                {
                    input.Consume();
                }
                else 
                {
                    MismatchedSetException mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
                }
    
                // Step 11, matching SEARCHEXPR's step 5.
                if ( input.LA(1) == WITHEXPR || input.LA(1) == SORTEXPR ) 
                {
                    input.Consume();
                }
                else 
                {
                    MismatchedSetException mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
                }
    
                // Step 12: failing here leaves eleven characters consumed; success means exactly
                // twelve have been consumed before the type is recorded.
                if ( input.LA(1) == STRING || input.LA(1) == TOSTRINGDATEUNIXEXPR ) 
                {
                    input.Consume();
                }
                else 
                {
                    MismatchedSetException mse = new MismatchedSetException(null, input);
                    Recover(mse);
                    throw mse;
                }
    
    
            // Reached only after all twelve steps have passed.
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "SORTEDSEARCHEXPR"

    protected virtual void Enter_SORTEXPR() {}
    protected virtual void Leave_SORTEXPR() {}

    // $ANTLR start "SORTEXPR"
    [Antlr.Runtime.GrammarRule("SORTEXPR")]
    private void mSORTEXPR() {
    int _type = SORTEXPR;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
            int alt26 = 2;
            int LA26_0 = input.LA(1);
            
            // 's' picks "sort" and 'S' picks "Sort"; "SORT" picks the capitalized form and fails
            // at 'O'.
            if ( (LA26_0 == 's') ) {
                alt26 = 1;
            }
            else if ( (LA26_0 == 'S') ) {
                alt26 = 2;
            }
            else {
                // The decision number reported is the value of GREATEREQUALSTHANEXPR_PO.
                NoViableAltException nvae = new NoViableAltException("", GREATEREQUALSTHANEXPR_PO, 0, input);
                
                throw nvae;
            }
            switch (alt26) 
            {
                case 1 :
                     Match("sort"); 
                    break;
                case 2 :
                     Match("Sort"); 
                    break;
            
            }
            
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "SORTEXPR"

    protected virtual void Enter_SORTEXPR_PO() {}
    protected virtual void Leave_SORTEXPR_PO() {}

    // $ANTLR start "SORTEXPR_PO"
    [Antlr.Runtime.GrammarRule("SORTEXPR_PO")]
    private void mSORTEXPR_PO() {
    int _type = SORTEXPR_PO;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
            int alt28 = 2;
            int LA28_0 = input.LA(1);
            
            // A '.' must come first, then 's' or 'S' as the second character.
            if ( (LA28_0 == 0x2e) ) {
                int LA28_1 = input.LA(2);
                
                if ( (LA28_1 == 's') ) {
                    alt28 = 1;
                }
                else if ( (LA28_1 == 'S') ) {
                    alt28 = 2;
                }
                else {
                    // Failure at the letter after the dot (state 1), reported with the value of
                    // FILE_UPLOADEDEXPR.
                    NoViableAltException nvae = new NoViableAltException("", FILE_UPLOADEDEXPR, 1, input);
                    
                    throw nvae;
                }
            }
            else {
                NoViableAltException nvae = new NoViableAltException("", FILE_UPLOADEDEXPR, 0, input);
                
                throw nvae;
            }
            switch (alt28) 
            {
                case 1 :
                     // Consumes ".sort"; case 2 consumes ".Sort".
                     Match(".sort"); 
                    break;
                case 2 :
                     Match(".Sort"); 
                    break;
            
            }
            
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "SORTEXPR_PO"

    protected virtual void Enter_AVGEXPR() {}
    protected virtual void Leave_AVGEXPR() {}

    // $ANTLR start "AVGEXPR"
    [Antlr.Runtime.GrammarRule("AVGEXPR")]
    private void mAVGEXPR() {
    // The type is the literal 9, not a named constant, so changing any named constant's value does
    // not change what this rule records.
    int _type = 9;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
            int alt30 = 2;
            int LA30_0 = input.LA(1);
            
            // 'a' picks "avg" and 'A' picks "Avg".
            if ( (LA30_0 == 'a') ) {
                alt30 = 1;
            }
            else if ( (LA30_0 == 'A') ) {
                alt30 = 2;
            }
            else {
                // The decision number reported is the value of IS_INVALID_EMAIL_EXPR.
                NoViableAltException nvae = new NoViableAltException("", IS_INVALID_EMAIL_EXPR, 0, input);
                
                throw nvae;
            }
            switch (alt30) 
            {
                case 1 :
                     Match("avg"); 
                    break;
                case 2 :
                     Match("Avg"); 
                    break;
            
            }
            
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "AVGEXPR"

    protected virtual void Enter_AVGEXPR_PO() {}
    protected virtual void Leave_AVGEXPR_PO() {}

    // $ANTLR start "AVGEXPR_PO"
    [Antlr.Runtime.GrammarRule("AVGEXPR_PO")]
    private void mAVGEXPR_PO() {
    int _type = AVGEXPR_PO;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
            int alt32 = 2;
            int LA32_0 = input.LA(1);
            
            // Two-character lookahead: '.' first, then 'a' or 'A'.
            if ( (LA32_0 == 0x2e) ) {
                int LA32_1 = input.LA(2);
                
                if ( (LA32_1 == 'a') ) {
                    alt32 = 1;
                }
                else if ( (LA32_1 == 'A') ) {
                    alt32 = 2;
                }
                else {
                    // The decision number here is the value of BEGINS_WITHEXPR, the same constant
                    // that mBEGINS_WITHEXPR records as its token type.
                    NoViableAltException nvae = new NoViableAltException("", BEGINS_WITHEXPR, 1, input);
                    
                    throw nvae;
                }
            }
            else {
                NoViableAltException nvae = new NoViableAltException("", BEGINS_WITHEXPR, 0, input);
                
                throw nvae;
            }
            switch (alt32) 
            {
                case 1 :
                     // Consumes ".avg" (four characters); case 2 consumes ".Avg".
                     Match(".avg"); 
                    break;
                case 2 :
                     Match(".Avg"); 
                    break;
            
            }
            
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "AVGEXPR_PO"

    protected virtual void Enter_DISTINCTEXPR() {}
    protected virtual void Leave_DISTINCTEXPR() {}

    // $ANTLR start "DISTINCTEXPR"
    [Antlr.Runtime.GrammarRule("DISTINCTEXPR")]
    private void mDISTINCTEXPR() {
    int _type = DISTINCTEXPR;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
            int alt34 = 2;
            int LA34_0 = input.LA(1);
            
            // 'd' picks "distinct-values" and 'D' picks "Distinct-values"; only the first letter
            // varies, so "Distinct-Values" fails at the 'V'.
            if ( (LA34_0 == 'd') ) {
                alt34 = 1;
            }
            else if ( (LA34_0 == 'D') ) {
                alt34 = 2;
            }
            else {
                NoViableAltException nvae = new NoViableAltException("", DOES_NOT_BEGIN_WITH_EXPR, 0, input);
                
                throw nvae;
            }
            switch (alt34) 
            {
                case 1 :
                     // A 15-character literal, all consumed on success.
                     Match("distinct-values"); 
                    break;
                case 2 :
                     Match("Distinct-values"); 
                    break;
            
            }
            
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "DISTINCTEXPR"

    protected virtual void Enter_EXISTSEXPR() {}
    protected virtual void Leave_EXISTSEXPR() {}

    // $ANTLR start "EXISTSEXPR"
    [Antlr.Runtime.GrammarRule("EXISTSEXPR")]
    private void mEXISTSEXPR() {
    int _type = EXISTSEXPR;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
            int alt36 = 2;
            int LA36_0 = input.LA(1);
            
            // "exists" and "empty" (matched by mEMPTYSEXPR) share both first-letter spellings;
            // this method does not tell them apart and only chooses between "exists" and "Exists".
            if ( (LA36_0 == 'e') ) {
                alt36 = 1;
            }
            else if ( (LA36_0 == 'E') ) {
                alt36 = 2;
            }
            else {
                // The decision number reported is the value of FILE_NOT_UPLOADEDEXPR.
                NoViableAltException nvae = new NoViableAltException("", FILE_NOT_UPLOADEDEXPR, 0, input);
                
                throw nvae;
            }
            switch (alt36) 
            {
                case 1 :
                     Match("exists"); 
                    break;
                case 2 :
                     Match("Exists"); 
                    break;
            
            }
            
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "EXISTSEXPR"

    protected virtual void Enter_EMPTYSEXPR() {}
    protected virtual void Leave_EMPTYSEXPR() {}

    // $ANTLR start "EMPTYSEXPR"
    [Antlr.Runtime.GrammarRule("EMPTYSEXPR")]
    private void mEMPTYSEXPR() {
    int _type = EMPTYSEXPR;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
            int alt38 = 2;
            int LA38_0 = input.LA(1);
            
            // As in mEXISTSEXPR, 'e' or 'E' only picks the spelling; "exists" sent through this
            // rule picks "empty" and fails at the second character.
            if ( (LA38_0 == 'e') ) {
                alt38 = 1;
            }
            else if ( (LA38_0 == 'E') ) {
                alt38 = 2;
            }
            else {
                // The decision number reported is the value of LETTER_EDITEDEXPR.
                NoViableAltException nvae = new NoViableAltException("", LETTER_EDITEDEXPR, 0, input);
                
                throw nvae;
            }
            switch (alt38) 
            {
                case 1 :
                     Match("empty"); 
                    break;
                case 2 :
                     Match("Empty"); 
                    break;
            
            }
            
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "EMPTYSEXPR"

    protected virtual void Enter_MINEXPR() {}
    protected virtual void Leave_MINEXPR() {}

    // $ANTLR start "MINEXPR"
    [Antlr.Runtime.GrammarRule("MINEXPR")]
    private void mMINEXPR() {
    int _type = MINEXPR;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
            int alt40 = 2;
            int LA40_0 = input.LA(1);
            
            // 'm' or 'M' is shared with mMAXEXPR; "max" sent through this rule picks "min" and
            // fails at the second character, where 'a' meets 'i'.
            if ( (LA40_0 == 'm') ) {
                alt40 = 1;
            }
            else if ( (LA40_0 == 'M') ) {
                alt40 = 2;
            }
            else {
                // The decision number reported is the value of LETTER_NOT_EDITEDEXPR.
                NoViableAltException nvae = new NoViableAltException("", LETTER_NOT_EDITEDEXPR, 0, input);
                
                throw nvae;
            }
            switch (alt40) 
            {
                case 1 :
                     Match("min"); 
                    break;
                case 2 :
                     Match("Min"); 
                    break;
            
            }
            
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "MINEXPR"

    protected virtual void Enter_MAXEXPR() {}
    protected virtual void Leave_MAXEXPR() {}

    // $ANTLR start "MAXEXPR"
    [Antlr.Runtime.GrammarRule("MAXEXPR")]
    private void mMAXEXPR() {
    int _type = MAXEXPR;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
            int alt42 = 2;
            int LA42_0 = input.LA(1);
            
            // Same first-letter choice as mMINEXPR; here it leads to "max" or "Max".
            if ( (LA42_0 == 'm') ) {
                alt42 = 1;
            }
            else if ( (LA42_0 == 'M') ) {
                alt42 = 2;
            }
            else {
                NoViableAltException nvae = new NoViableAltException("", DOES_NOT_CONTAINEXPR, 0, input);
                
                throw nvae;
            }
            switch (alt42) 
            {
                case 1 :
                     Match("max"); 
                    break;
                case 2 :
                     Match("Max"); 
                    break;
            
            }
            
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "MAXEXPR"

    protected virtual void Enter_REMOVEEXPR() {}
    protected virtual void Leave_REMOVEEXPR() {}

    // $ANTLR start "REMOVEEXPR"
    [Antlr.Runtime.GrammarRule("REMOVEEXPR")]
    private void mREMOVEEXPR() {
    int _type = REMOVEEXPR;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
            int alt44 = 2;
            int LA44_0 = input.LA(1);
            
            // 'r' picks "remove" and 'R' picks "Remove".
            if ( (LA44_0 == 'r') ) {
                alt44 = 1;
            }
            else if ( (LA44_0 == 'R') ) {
                alt44 = 2;
            }
            else {
                // The decision number reported is the value of THUMBNAILEXPR.
                NoViableAltException nvae = new NoViableAltException("", THUMBNAILEXPR, 0, input);
                
                throw nvae;
            }
            switch (alt44) 
            {
                case 1 :
                     Match("remove"); 
                    break;
                case 2 :
                     Match("Remove"); 
                    break;
            
            }
            
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "REMOVEEXPR"

    protected virtual void Enter_COLUMNSEXPR() {}
    protected virtual void Leave_COLUMNSEXPR() {}

    // $ANTLR start "COLUMNSEXPR"
    [Antlr.Runtime.GrammarRule("COLUMNSEXPR")]
    private void mCOLUMNSEXPR() {
    int _type = COLUMNSEXPR;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
            int alt46 = 2;
            int LA46_0 = input.LA(1);
            
            // 'c' or 'C' is shared with mCOUNTEXPR; "count" sent through this rule picks "columns"
            // and fails at the third character, where 'u' meets 'l'.
            if ( (LA46_0 == 'c') ) {
                alt46 = 1;
            }
            else if ( (LA46_0 == 'C') ) {
                alt46 = 2;
            }
            else {
                // The decision number reported is the value of BOOLEAN_VALUE.
                NoViableAltException nvae = new NoViableAltException("", BOOLEAN_VALUE, 0, input);
                
                throw nvae;
            }
            switch (alt46) 
            {
                case 1 :
                     Match("columns"); 
                    break;
                case 2 :
                     Match("Columns"); 
                    break;
            
            }
            
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "COLUMNSEXPR"

    protected virtual void Enter_COLUMNSEXPR_PO() {}
    protected virtual void Leave_COLUMNSEXPR_PO() {}

    // $ANTLR start "COLUMNSEXPR_PO"
    [Antlr.Runtime.GrammarRule("COLUMNSEXPR_PO")]
    private void mCOLUMNSEXPR_PO() {
    int _type = COLUMNSEXPR_PO;
    int _channel = Antlr.Runtime.TokenChannels.Default;
    
            int alt48 = 2;
            int LA48_0 = input.LA(1);
            
            // Two-character lookahead: '.' first, then 'c' or 'C'.
            if ( (LA48_0 == 0x2e) ) {
                int LA48_1 = input.LA(2);
                
                if ( (LA48_1 == 'c') ) {
                    alt48 = 1;
                }
                else if ( (LA48_1 == 'C') ) {
                    alt48 = 2;
                }
                else {
                    // Failure at the letter after the dot (state 1), reported with the value of
                    // THUMBNAILEXPR_PO.
                    NoViableAltException nvae = new NoViableAltException("", THUMBNAILEXPR_PO, 1, input);
                    
                    throw nvae;
                }
            }
            else {
                NoViableAltException nvae = new NoViableAltException("", THUMBNAILEXPR_PO, 0, input);
                
                throw nvae;
            }
            switch (alt48) 
            {
                case 1 :
                     // Consumes ".columns" (eight characters); case 2 consumes ".Columns".
                     Match(".columns"); 
                    break;
                case 2 :
                     Match(".Columns"); 
                    break;
            
            }
            
            state.type = _type;
            state.channel = _channel;
    }
    // $ANTLR end "COLUMNSEXPR_PO"

    protected virtual void Enter_GENERATEPRINTFILESEXPR() {}
    /// <summary>
    /// Like every Leave_ hook in this class, an empty virtual method that does nothing unless
    /// overridden.
    /// </summary>
    protected virtual void Leave_GENERATEPRINTFILESEXPR() {}
}
} // namespace PrireNor.PAL.XPath.Parser

#pragma warning restore 168, 219
#pragma warning restore 162
