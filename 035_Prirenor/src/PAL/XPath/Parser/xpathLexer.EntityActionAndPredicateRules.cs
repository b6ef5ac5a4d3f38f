/*
 * Lexer rules that each recognise one keyword or short literal and mark it as the current token. A
 * rule first picks an alternative by peeking with input.LA, through a chain of character tests, a
 * switch or a DFA's Predict, none of which consume input. It then calls Match on the chosen
 * literal, which consumes it, and writes its token type and DefaultTokenChannel into the shared
 * state. Failed lookahead throws NoViableAltException before anything is consumed. LETTER and
 * DIGIT set no type; they serve as pieces of larger rules, as CONDEXP and WITHNAME use their own
 * sub-rules.
 */
using Antlr.Runtime;
using System.Collections;
using System.Collections.Generic;
using Stack = System.Collections.Generic.Stack<object>;
using System;

namespace	PrireNor.PAL.XPath.Parser {

public partial class xpathLexer : Lexer {
    /// <summary>
    /// Recognises 'entityactions' or 'entityActions'. The two spellings share the six-character
    /// prefix 'entity', so the nested tests walk LA(1) to LA(7) and only the seventh character
    /// decides: 'a' selects alternative 1 and 'A' selects alternative 2. Example: for
    /// 'entityActions' the chain passes e, n, t, i, t, y and then sees 'A', so alt58 becomes 2 and
    /// Match consumes all thirteen characters.
    /// </summary>
    [GrammarRule("ENTITYACTIONSEXP")]
    private void mENTITYACTIONSEXP() 
    {
        int _type = ENTITYACTIONSEXP; int _channel = DefaultTokenChannel;
    	
    	// The initial 2 is never used as it stands: every path through the tests below either
    	// assigns alt58 or throws.
    	int alt58 = 2;
    	int LA58_0 = input.LA(1);
    	
    	if ( (LA58_0 == 'e') )
    	{
    	    int LA58_1 = input.LA(2);
    	    
    	    if ( (LA58_1 == 'n') )
    	    {
    	        int LA58_2 = input.LA(3);
    	        
    	        if ( (LA58_2 == 't') )
    	        {
    	            int LA58_3 = input.LA(4);
    	            
    	            if ( (LA58_3 == 'i') )
    	            {
    	                int LA58_4 = input.LA(5);
    	                
    	                if ( (LA58_4 == 't') )
    	                {
    	                    int LA58_5 = input.LA(6);
    	                    
    	                    if ( (LA58_5 == 'y') )
    	                    {
    	                        int LA58_6 = input.LA(7);
    	                        
    	                        if ( (LA58_6 == 'a') )
    	                        {
    	                            alt58 = 1;
    	                        }
    	                        else if ( (LA58_6 == 'A') )
    	                        {
    	                            alt58 = 2;
    	                        }
    	                        else 
    	                        {
    	                            // The third argument is the state number, which in this chain
    	                            // equals the count of prefix characters already matched, here
    	                            // six. It tells the error reporter where the choice failed.
    	                            // Nothing has been consumed yet, because LA only peeks.
    	                            NoViableAltException nvae =
    	                                new NoViableAltException("", 58, 6, input);
    	                        
    	                            throw nvae;
    	                        }
    	                    }
    	                    else 
    	                    {
    	                        NoViableAltException nvae =
    	                            new NoViableAltException("", 58, 5, input);
    	                    
    	                        throw nvae;
    	                    }
    	                }
    	                else 
    	                {
    	                    NoViableAltException nvae =
    	                        new NoViableAltException("", 58, 4, input);
    	                
    	                    throw nvae;
    	                }
    	            }
    	            else 
    	            {
    	                NoViableAltException nvae =
    	                    new NoViableAltException("", 58, 3, input);
    	            
    	                throw nvae;
    	            }
    	        }
    	        else 
    	        {
    	            NoViableAltException nvae =
    	                new NoViableAltException("", 58, 2, input);
    	        
    	            throw nvae;
    	        }
    	    }
    	    else 
    	    {
    	        NoViableAltException nvae =
    	            new NoViableAltException("", 58, 1, input);
    	    
    	        throw nvae;
    	    }
    	}
    	else 
    	{
    	    // Input that does not start with 'e', including end of input, fails here at state 0.
    	    NoViableAltException nvae =
    	        new NoViableAltException("", 58, 0, input);
    	
    	    throw nvae;
    	}
    	// Match compares and consumes the whole literal, so the characters after the deciding one
    	// are still checked. For example, 'entityactionz' chooses alternative 1 and then fails
    	// inside Match at its last character.
    	switch (alt58) 
    	{
    	case 1 :
    	    // xpath.g:685:7: 'entityactions'
    	    {
    	    	Match("entityactions"); 
    	    	

    	    }
    	    break;
    	case 2 :
    	    // xpath.g:686:7: 'entityActions'
    	    {
    	    	Match("entityActions"); 
    	    	

    	    }
    	    break;
    	
    	}
        // These are written last so the lexer's token-building step sees this rule's type and the
        // default channel, the one the parser reads. A rule that threw above never reaches these
        // lines.
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "EXECUTEACTIONEXP"
    protected virtual void Enter_EXECUTEACTIONEXP() {}
    /// <summary>
    /// Each rule has an empty protected virtual Enter_/Leave_ pair that a subclass may override;
    /// the pairs carry no behaviour of their own.
    /// </summary>
    protected virtual void Leave_EXECUTEACTIONEXP() {}

    // $ANTLR start "EXECUTEACTIONEXP"
    [GrammarRule("EXECUTEACTIONEXP")]
    private void mEXECUTEACTIONEXP() 
    {
        int _type = EXECUTEACTIONEXP;
    	int _channel = DefaultTokenChannel;
    	
    	int alt58 = 2;
    	// The choice is delegated to dfa59, whose Predict inspects lookahead without consuming it
    	// and returns the alternative number. The two literals first differ at the eighth
    	// character, 'a' versus 'A', after the shared 'execute'. The local name alt58 is separate
    	// from the variable of the same name in mENTITYACTIONSEXP.
    	alt58 = dfa59.Predict(input);
    	switch (alt58) 
    	{
    	case 1 :
    	    // xpath.g:691:7: 'executeaction'
    	    {
    	    	Match("executeaction"); 
    	    	

    	    }
    	    break;
    	case 2 :
    	    // xpath.g:692:7: 'executeAction'
    	    {
    	    	Match("executeAction"); 
    	    	

    	    }
    	    break;
    	
    	}
    	state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR end "EXECUTEACTIONEXP"

    // $ANTLR start "EXECUTECONSTRUCTOREXP"
    protected virtual void Enter_EXECUTECONSTRUCTOREXP() {}
    protected virtual void Leave_EXECUTECONSTRUCTOREXP() {}

    // $ANTLR start "EXECUTECONSTRUCTOREXP"
    [GrammarRule("EXECUTECONSTRUCTOREXP")]
    private void mEXECUTECONSTRUCTOREXP() 
    {
        int _type = EXECUTECONSTRUCTOREXP;
    	int _channel = DefaultTokenChannel;
    	
    	int alt59 = 2;
    	// dfa60 chooses between 'executeconstructor' and 'executeConstructor', which also first
    	// differ at the eighth character. Case 1 holds the lowercase spelling and case 2 the
    	// capitalised one.
    	alt59 = dfa60.Predict(input);
    	switch (alt59) 
    	{
    	case 1 :
    	    // xpath.g:697:7: 'executeconstructor'
    	    {
    	    	Match("executeconstructor"); 
    	    	

    	    }
    	    break;
    	case 2 :
    	    // xpath.g:698:7: 'executeConstructor'
    	    {
    	    	Match("executeConstructor"); 
    	    	

    	    }
    	    break;
    	
    	}
    	state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR end "EXECUTECONSTRUCTOREXP"

    // $ANTLR start "ACTIVITY_ITEMS"
    protected virtual void Enter_ACTIVITY_ITEMS() {}
    protected virtual void Leave_ACTIVITY_ITEMS() {}

    // $ANTLR start "ACTIVITY_ITEMS"
    [GrammarRule("ACTIVITY_ITEMS")]
    private void mACTIVITY_ITEMS() 
    {
        int _type = ACTIVITY_ITEMS;
    	int _channel = DefaultTokenChannel;
    	
    	int alt60 = 2;
    	// dfa61 picks between 'activityitems' and 'activityItems'. The shared prefix is
    	// 'activity', so the ninth character, 'i' or 'I', is the first one that differs.
    	alt60 = dfa61.Predict(input);
    	switch (alt60) 
    	{
    	case 1 :
    	    // xpath.g:702:7: 'activityitems'
    	    {
    	    	Match("activityitems"); 
    	    	

    	    }
    	    break;
    	case 2 :
    	    // xpath.g:703:7: 'activityItems'
    	    {
    	    	Match("activityItems"); 
    	    	

    	    }
    	    break;
    	
    	}
    	state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR end "ACTIVITY_ITEMS"

    // $ANTLR start "GET_ACTIVITY_WORK"
    protected virtual void Enter_GET_ACTIVITY_WORK() {}
    protected virtual void Leave_GET_ACTIVITY_WORK() {}

    // $ANTLR start "GET_ACTIVITY_WORK"
    [GrammarRule("GET_ACTIVITY_WORK")]
    private void mGET_ACTIVITY_WORK() 
    {
        int _type = GET_ACTIVITY_WORK;
    	int _channel = DefaultTokenChannel;
    	
    	int alt61 = 2;
    	// Four characters are enough here: after 'get', a fourth character of 'a' selects
    	// 'getactivitywork' and 'A' selects 'getActivityWork'. Any other fourth character throws
    	// with state 3, so input such as 'getXPath' is never taken by this rule; mGETXPATHEXPR
    	// matches that literal instead.
    	int LA61_0 = input.LA(1);
    	
    	if ( (LA61_0 == 'g') )
    	{
    	    int LA61_1 = input.LA(2);
    	    
    	    if ( (LA61_1 == 'e') )
    	    {
    	        int LA61_2 = input.LA(3);
    	        
    	        if ( (LA61_2 == 't') )
    	        {
    	            int LA61_3 = input.LA(4);
    	            
    	            if ( (LA61_3 == 'a') )
    	            {
    	                alt61 = 1;
    	            }
    	            else if ( (LA61_3 == 'A') )
    	            {
    	                alt61 = 2;
    	            }
    	            else 
    	            {
    	                NoViableAltException nvae =
    	                    new NoViableAltException("", 62, 3, input);
    	            
    	                throw nvae;
    	            	 
    	            }
    	        }
    	        else 
    	        {
    	            NoViableAltException nvae =
    	                new NoViableAltException("", 62, 2, input);
    	        
    	            throw nvae;
    	        	 
    	        }
    	    }
    	    else 
    	    {
    	        NoViableAltException nvae =
    	            new NoViableAltException("", 62, 1, input);
    	    
    	        throw nvae;
    	    	 
    	    }
    	}
    	else 
    	{
    	    // A first character other than 'g', or end of input, fails immediately and nothing is
    	    // consumed.
    	    NoViableAltException nvae =
    	        new NoViableAltException("", 62, 0, input);
    	
    	    throw nvae;
    	}
    	switch (alt61) 
    	{
    	case 1 :
    	    // xpath.g:707:7: 'getactivitywork'
    	    {
    	    	Match("getactivitywork"); 
    	    	

    	    }
    	    break;
    	case 2 :
    	    // xpath.g:708:7: 'getActivityWork'
    	    {
    	    	Match("getActivityWork"); 
    	    	

    	    }
    	    break;
    	
    	}
    	state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR end "GET_ACTIVITY_WORK"

    // $ANTLR start "MULTIPLEXPATHVALUESEXPR"
    protected virtual void Enter_MULTIPLEXPATHVALUESEXPR() {}
    protected virtual void Leave_MULTIPLEXPATHVALUESEXPR() {}

    // $ANTLR start "MULTIPLEXPATHVALUESEXPR"
    [GrammarRule("MULTIPLEXPATHVALUESEXPR")]
    private void mMULTIPLEXPATHVALUESEXPR() 
    {
        int _type = MULTIPLEXPATHVALUESEXPR;
    	int _channel = DefaultTokenChannel;
    	
    	int alt62 = 2;
    	int LA62_0 = input.LA(1);
    	
    	// One character of lookahead is enough, because the two spellings differ only in the case
    	// of the leading letter: 'M' gives alternative 1 and 'm' gives alternative 2.
    	if ( (LA62_0 == 'M') )
    	{
    	    alt62 = 1;
    	}
    	else if ( (LA62_0 == 'm') )
    	{
    	    alt62 = 2;
    	}
    	else 
    	{
    	    NoViableAltException nvae =
    	        new NoViableAltException("", 63, 0, input);
    	
    	    throw nvae;
    	}
    	switch (alt62) 
    	{
    	case 1 :
    	    // xpath.g:713:7: 'MultipleXpathValues'
    	    {
    	    	Match("MultipleXpathValues"); 
    	    	

    	    }
    	    break;
    	case 2 :
    	    // xpath.g:714:7: 'multipleXpathValues'
    	    {
    	    	Match("multipleXpathValues"); 
    	    	

    	    }
    	    break;
    	
    	}
    	state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR end "MULTIPLEXPATHVALUESEXPR"

    // $ANTLR start "ENTITYTEMPLATESEXP"
    protected virtual void Enter_ENTITYTEMPLATESEXP() {}
    protected virtual void Leave_ENTITYTEMPLATESEXP() {}

    // $ANTLR start "ENTITYTEMPLATESEXP"
    [GrammarRule("ENTITYTEMPLATESEXP")]
    private void mENTITYTEMPLATESEXP() 
    {
        int _type = ENTITYTEMPLATESEXP;
    	int _channel = DefaultTokenChannel;
    	
    	int alt63 = 2;
    	int LA63_0 = input.LA(1);
    	
    	if ( (LA63_0 == 'e') )
    	{
    	    int LA63_1 = input.LA(2);
    	    
    	    if ( (LA63_1 == 'n') )
    	    {
    	        int LA63_2 = input.LA(3);
    	        
    	        if ( (LA63_2 == 't') )
    	        {
    	            int LA63_3 = input.LA(4);
    	            
    	            if ( (LA63_3 == 'i') )
    	            {
    	                int LA63_4 = input.LA(5);
    	                
    	                if ( (LA63_4 == 't') )
    	                {
    	                    int LA63_5 = input.LA(6);
    	                    
    	                    if ( (LA63_5 == 'y') )
    	                    {
    	                        int LA63_6 = input.LA(7);
    	                        
    	                        // Here the capitalised spelling is alternative 1: a seventh
    	                        // character of 'T' selects 'entityTemplate' and 't' selects
    	                        // 'entitytemplate'. This is the reverse of the order in
    	                        // mENTITYACTIONSEXP, so check the case labels rather than assuming
    	                        // alternative 1 is lowercase.
    	                        if ( (LA63_6 == 'T') )
    	                        {
    	                            alt63 = 1;
    	                        }
    	                        else if ( (LA63_6 == 't') )
    	                        {
    	                            alt63 = 2;
    	                        }
    	                        else 
    	                        {
    	                            NoViableAltException nvae =
    	                                new NoViableAltException("", 64, 6, input);
    	                        
    	                            throw nvae;
    	                        	 
    	                        }
    	                    }
    	                    else 
    	                    {
    	                        NoViableAltException nvae =
    	                            new NoViableAltException("", 64, 5, input);
    	                    
    	                        throw nvae;
    	                    	 
    	                    }
    	                }
    	                else 
    	                {
    	                    NoViableAltException nvae =
    	                        new NoViableAltException("", 64, 4, input);
    	                
    	                    throw nvae;
    	                	 
    	                }
    	            }
    	            else 
    	            {
    	                NoViableAltException nvae =
    	                    new NoViableAltException("", 64, 3, input);
    	            
    	                throw nvae;
    	            	 
    	            }
    	        }
    	        else 
    	        {
    	            NoViableAltException nvae =
    	                new NoViableAltException("", 64, 2, input);
    	        
    	            throw nvae;
    	        	 
    	        }
    	    }
    	    else 
    	    {
    	        NoViableAltException nvae =
    	            new NoViableAltException("", 64, 1, input);
    	    
    	        throw nvae;
    	    	 
    	    }
    	}
    	else 
    	{
    	    NoViableAltException nvae =
    	        new NoViableAltException("", 64, 0, input);
    	
    	    throw nvae;
    	}
    	switch (alt63) 
    	{
    	case 1 :
    	    // xpath.g:718:7: 'entityTemplate'
    	    {
    	    	Match("entityTemplate"); 
    	    	

    	    }
    	    break;
    	case 2 :
    	    // xpath.g:719:7: 'entitytemplate'
    	    {
    	    	Match("entitytemplate"); 
    	    	

    	    }
    	    break;
    	
    	}
    	state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR end "ENTITYTEMPLATESEXP"

    // $ANTLR start "ENTITYCONSTRUCTORSEXP"
    protected virtual void Enter_ENTITYCONSTRUCTORSEXP() {}
    protected virtual void Leave_ENTITYCONSTRUCTORSEXP() {}

    // $ANTLR start "ENTITYCONSTRUCTORSEXP"
    [GrammarRule("ENTITYCONSTRUCTORSEXP")]
    private void mENTITYCONSTRUCTORSEXP() 
    {
        int _type = ENTITYCONSTRUCTORSEXP;
    	int _channel = DefaultTokenChannel;
    	
    	int alt64 = 2;
    	int LA64_0 = input.LA(1);
    	
    	if ( (LA64_0 == 'e') )
    	{
    	    int LA64_1 = input.LA(2);
    	    
    	    if ( (LA64_1 == 'n') )
    	    {
    	        int LA64_2 = input.LA(3);
    	        
    	        if ( (LA64_2 == 't') )
    	        {
    	            int LA64_3 = input.LA(4);
    	            
    	            if ( (LA64_3 == 'i') )
    	            {
    	                int LA64_4 = input.LA(5);
    	                
    	                if ( (LA64_4 == 't') )
    	                {
    	                    int LA64_5 = input.LA(6);
    	                    
    	                    if ( (LA64_5 == 'y') )
    	                    {
    	                        // The 'entity' prefix also opens the action and template rules.
    	                        // Each of the three methods accepts only its own seventh
    	                        // characters ('c' or 'C' here) and throws with state 6 on any
    	                        // other, so choosing among them happens before one of these
    	                        // methods is called.
    	                        int LA64_6 = input.LA(7);
    	                        
    	                        if ( (LA64_6 == 'c') )
    	                        {
    	                            alt64 = 1;
    	                        }
    	                        else if ( (LA64_6 == 'C') )
    	                        {
    	                            alt64 = 2;
    	                        }
    	                        else 
    	                        {
    	                            NoViableAltException nvae =
    	                                new NoViableAltException("", 65, 6, input);
    	                        
    	                            throw nvae;
    	                        	 
    	                        }
    	                    }
    	                    else 
    	                    {
    	                        NoViableAltException nvae =
    	                            new NoViableAltException("", 65, 5, input);
    	                    
    	                        throw nvae;
    	                    	 
    	                    }
    	                }
    	                else 
    	                {
    	                    NoViableAltException nvae =
    	                        new NoViableAltException("", 65, 4, input);
    	                
    	                    throw nvae;
    	                	 
    	                }
    	            }
    	            else 
    	            {
    	                NoViableAltException nvae =
    	                    new NoViableAltException("", 65, 3, input);
    	            
    	                throw nvae;
    	            	 
    	            }
    	        }
    	        else 
    	        {
    	            NoViableAltException nvae =
    	                new NoViableAltException("", 65, 2, input);
    	        
    	            throw nvae;
    	        	 
    	        }
    	    }
    	    else 
    	    {
    	        NoViableAltException nvae =
    	            new NoViableAltException("", 65, 1, input);
    	    
    	        throw nvae;
    	    	 
    	    }
    	}
    	else 
    	{
    	    NoViableAltException nvae =
    	        new NoViableAltException("", 65, 0, input);
    	
    	    throw nvae;
    	}
    	switch (alt64) 
    	{
    	case 1 :
    	    // xpath.g:723:7: 'entityconstructors'
    	    {
    	    	// Example: 'entityConstructors' reaches this method with 'C' as its seventh
    	    	// character, takes alternative 2 and skips this case; 'entityconstructors' takes
    	    	// this one.
    	    	Match("entityconstructors"); 
    	    	

    	    }
    	    break;
    	case 2 :
    	    // xpath.g:724:7: 'entityConstructors'
    	    {
    	    	Match("entityConstructors"); 
    	    	

    	    }
    	    break;
    	
    	}
    	state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR end "ENTITYCONSTRUCTORSEXP"

    // $ANTLR start "IS_EMPTYEXPR"
    protected virtual void Enter_IS_EMPTYEXPR() {}
    protected virtual void Leave_IS_EMPTYEXPR() {}

    // $ANTLR start "IS_EMPTYEXPR"
    [GrammarRule("IS_EMPTYEXPR")]
    private void mIS_EMPTYEXPR() 
    {
        int _type = IS_EMPTYEXPR;
    	int _channel = DefaultTokenChannel;
    	
    	int alt65 = 2;
    	int LA65_0 = input.LA(1);
    	
    	// Only the first letter is examined: 'i' chooses 'is-empty' and 'I' chooses 'Is-empty'.
    	// Because 'is-null', 'is-true' and the others also start with 'i', everything past the
    	// first letter is left to Match. For example, 'is-null' would pick alternative 1 and then
    	// fail in Match at the fourth character, 'n' against 'e'.
    	if ( (LA65_0 == 'i') )
    	{
    	    alt65 = 1;
    	}
    	else if ( (LA65_0 == 'I') )
    	{
    	    alt65 = 2;
    	}
    	else 
    	{
    	    NoViableAltException nvae =
    	        new NoViableAltException("", 66, 0, input);
    	
    	    throw nvae;
    	}
    	switch (alt65) 
    	{
    	case 1 :
    	    // xpath.g:729:7: 'is-empty'
    	    {
    	    	Match("is-empty"); 
    	    	

    	    }
    	    break;
    	case 2 :
    	    // xpath.g:730:7: 'Is-empty'
    	    {
    	    	Match("Is-empty"); 
    	    	

    	    }
    	    break;
    	
    	}
    	state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR end "IS_EMPTYEXPR"

    // $ANTLR start "IS_EMPTYEXPR_PO"
    protected virtual void Enter_IS_EMPTYEXPR_PO() {}
    protected virtual void Leave_IS_EMPTYEXPR_PO() {}

    // $ANTLR start "IS_EMPTYEXPR_PO"
    [GrammarRule("IS_EMPTYEXPR_PO")]
    private void mIS_EMPTYEXPR_PO() 
    {
        int _type = IS_EMPTYEXPR_PO;
    	int _channel = DefaultTokenChannel;
    	
    	int alt66 = 2;
    	int LA66_0 = input.LA(1);
    	
    	// Two characters are peeked: a leading '.' and then 'i' or 'I'. Input such as '.is-null'
    	// passes this choice and is then rejected by Match at the fifth character.
    	if ( (LA66_0 == '.') )
    	{
    	    int LA66_1 = input.LA(2);
    	    
    	    if ( (LA66_1 == 'i') )
    	    {
    	        alt66 = 1;
    	    }
    	    else if ( (LA66_1 == 'I') )
    	    {
    	        alt66 = 2;
    	    }
    	    else 
    	    {
    	        NoViableAltException nvae =
    	            new NoViableAltException("", 67, 1, input);
    	    
    	        throw nvae;
    	    	 
    	    }
    	}
    	else 
    	{
    	    NoViableAltException nvae =
    	        new NoViableAltException("", 67, 0, input);
    	
    	    throw nvae;
    	}
    	switch (alt66) 
    	{
    	case 1 :
    	    // xpath.g:734:7: '.is-empty'
    	    {
    	    	Match(".is-empty"); 
    	    	

    	    }
    	    break;
    	case 2 :
    	    // xpath.g:735:7: '.Is-empty'
    	    {
    	    	Match(".Is-empty"); 
    	    	

    	    }
    	    break;
    	
    	}
    	state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR end "IS_EMPTYEXPR_PO"

    // $ANTLR start "IS_NULLEXPR"
    protected virtual void Enter_IS_NULLEXPR() {}
    protected virtual void Leave_IS_NULLEXPR() {}

    // $ANTLR start "IS_NULLEXPR"
    [GrammarRule("IS_NULLEXPR")]
    private void mIS_NULLEXPR() 
    {
        int _type = IS_NULLEXPR;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:739:7: ( 'is-null' )
    	// xpath.g:739:9: 'is-null'
    	{
    		// There is a single alternative, so there is no lookahead decision and Match does all
    		// the checking. Only the lowercase spelling is accepted here, unlike mIS_EMPTYEXPR,
    		// which also takes 'Is-'.
    		Match("is-null"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "IS_NULLEXPR_PO"
    protected virtual void Enter_IS_NULLEXPR_PO() {}
    protected virtual void Leave_IS_NULLEXPR_PO() {}

    // $ANTLR start "IS_NULLEXPR_PO"
    [GrammarRule("IS_NULLEXPR_PO")]
    private void mIS_NULLEXPR_PO() 
    {
        int _type = IS_NULLEXPR_PO;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:744:7: ( '.is-null' )
    	// xpath.g:744:9: '.is-null'
    	{
    		// The _PO rules match the same word as their plain counterparts with a leading '.'.
    		// This one accepts only the lowercase '.is-null', with no capitalised variant.
    		Match(".is-null"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "GETXPATHEXPR"
    protected virtual void Enter_GETXPATHEXPR() {}
    protected virtual void Leave_GETXPATHEXPR() {}

    // $ANTLR start "GETXPATHEXPR"
    [GrammarRule("GETXPATHEXPR")]
    private void mGETXPATHEXPR() 
    {
        int _type = GETXPATHEXPR;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:748:7: ( 'getXPath' )
    	// xpath.g:748:9: 'getXPath'
    	{
    		// The match is exact and case-sensitive, so 'getxpath' and 'getXpath' are rejected.
    		Match("getXPath"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "GETXPATHEXPR_PO"
    protected virtual void Enter_GETXPATHEXPR_PO() {}
    protected virtual void Leave_GETXPATHEXPR_PO() {}

    // $ANTLR start "GETXPATHEXPR_PO"
    [GrammarRule("GETXPATHEXPR_PO")]
    private void mGETXPATHEXPR_PO() 
    {
        int _type = GETXPATHEXPR_PO;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:753:7: ( '.getXPath' )
    	// xpath.g:753:9: '.getXPath'
    	{
    		// The dot is consumed as part of this token, so '.getXPath' produces a GETXPATHEXPR_PO
    		// token rather than a separate dot followed by GETXPATHEXPR.
    		Match(".getXPath"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "IS_NOT_NULLEXPR"
    protected virtual void Enter_IS_NOT_NULLEXPR() {}
    protected virtual void Leave_IS_NOT_NULLEXPR() {}

    // $ANTLR start "IS_NOT_NULLEXPR"
    [GrammarRule("IS_NOT_NULLEXPR")]
    private void mIS_NOT_NULLEXPR() 
    {
        int _type = IS_NOT_NULLEXPR;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:757:7: ( 'is-not-null' )
    	// xpath.g:757:9: 'is-not-null'
    	{
    		// 'is-not-null' shares the prefix 'is-n' with 'is-null', and the two first differ at
    		// the fifth character, 'o' against 'u'. This method does not make that choice; it only
    		// confirms its own literal and fails in Match if given 'is-null'.
    		Match("is-not-null"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "IS_NOT_NULLEXPR_PO"
    protected virtual void Enter_IS_NOT_NULLEXPR_PO() {}
    protected virtual void Leave_IS_NOT_NULLEXPR_PO() {}

    // $ANTLR start "IS_NOT_NULLEXPR_PO"
    [GrammarRule("IS_NOT_NULLEXPR_PO")]
    private void mIS_NOT_NULLEXPR_PO() 
    {
        int _type = IS_NOT_NULLEXPR_PO;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:762:7: ( '.is-not-null' )
    	// xpath.g:762:9: '.is-not-null'
    	{
    		Match(".is-not-null"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "IS_NOT_EMPTYEXPR"
    protected virtual void Enter_IS_NOT_EMPTYEXPR() {}
    protected virtual void Leave_IS_NOT_EMPTYEXPR() {}

    // $ANTLR start "IS_NOT_EMPTYEXPR"
    [GrammarRule("IS_NOT_EMPTYEXPR")]
    private void mIS_NOT_EMPTYEXPR() 
    {
        int _type = IS_NOT_EMPTYEXPR;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:766:7: ( 'is-not-empty' )
    	// xpath.g:766:9: 'is-not-empty'
    	{
    		// 'is-not-empty' and 'is-not-null' share the seven characters 'is-not-' and first
    		// differ at the eighth, 'e' against 'n'.
    		Match("is-not-empty"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "IS_NOT_EMPTYEXPR_PO"
    protected virtual void Enter_IS_NOT_EMPTYEXPR_PO() {}
    protected virtual void Leave_IS_NOT_EMPTYEXPR_PO() {}

    // $ANTLR start "IS_NOT_EMPTYEXPR_PO"
    [GrammarRule("IS_NOT_EMPTYEXPR_PO")]
    private void mIS_NOT_EMPTYEXPR_PO() 
    {
        int _type = IS_NOT_EMPTYEXPR_PO;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:771:7: ( '.is-not-empty' )
    	// xpath.g:771:9: '.is-not-empty'
    	{
    		Match(".is-not-empty"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "IS_TRUEEXPR"
    protected virtual void Enter_IS_TRUEEXPR() {}
    protected virtual void Leave_IS_TRUEEXPR() {}

    // $ANTLR start "IS_TRUEEXPR"
    [GrammarRule("IS_TRUEEXPR")]
    private void mIS_TRUEEXPR() 
    {
        int _type = IS_TRUEEXPR;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:776:7: ( 'is-true' )
    	// xpath.g:776:9: 'is-true'
    	{
    		Match("is-true"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "IS_TRUEEXPR_PO"
    protected virtual void Enter_IS_TRUEEXPR_PO() {}
    protected virtual void Leave_IS_TRUEEXPR_PO() {}

    // $ANTLR start "IS_TRUEEXPR_PO"
    [GrammarRule("IS_TRUEEXPR_PO")]
    private void mIS_TRUEEXPR_PO() 
    {
        int _type = IS_TRUEEXPR_PO;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:781:7: ( '.is-true' )
    	// xpath.g:781:9: '.is-true'
    	{
    		Match(".is-true"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "IS_FALSEEXPR"
    protected virtual void Enter_IS_FALSEEXPR() {}
    protected virtual void Leave_IS_FALSEEXPR() {}

    // $ANTLR start "IS_FALSEEXPR"
    [GrammarRule("IS_FALSEEXPR")]
    private void mIS_FALSEEXPR() 
    {
        int _type = IS_FALSEEXPR;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:785:7: ( 'is-false' )
    	// xpath.g:785:9: 'is-false'
    	{
    		// 'is-true' and 'is-false' begin with the same 'is-' as the null and empty checks.
    		// Each method here confirms only its own literal, and any other input fails inside
    		// Match.
    		Match("is-false"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "IS_FALSEEXPR_PO"
    protected virtual void Enter_IS_FALSEEXPR_PO() {}
    protected virtual void Leave_IS_FALSEEXPR_PO() {}

    // $ANTLR start "IS_FALSEEXPR_PO"
    [GrammarRule("IS_FALSEEXPR_PO")]
    private void mIS_FALSEEXPR_PO() 
    {
        int _type = IS_FALSEEXPR_PO;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:790:7: ( '.is-false' )
    	// xpath.g:790:9: '.is-false'
    	{
    		Match(".is-false"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "XPATHMETAVALUE"
    protected virtual void Enter_XPATHMETAVALUE() {}
    protected virtual void Leave_XPATHMETAVALUE() {}

    // $ANTLR start "XPATHMETAVALUE"
    [GrammarRule("XPATHMETAVALUE")]
    private void mXPATHMETAVALUE() 
    {
        int _type = XPATHMETAVALUE;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:794:7: ( 'xpath-metavalue' )
    	// xpath.g:794:9: 'xpath-metavalue'
    	{
    		// The hyphen belongs to the literal, so all fifteen characters of 'xpath-metavalue'
    		// are consumed as one token.
    		Match("xpath-metavalue"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "XPATHMETAVALUE_PO"
    protected virtual void Enter_XPATHMETAVALUE_PO() {}
    protected virtual void Leave_XPATHMETAVALUE_PO() {}

    // $ANTLR start "XPATHMETAVALUE_PO"
    [GrammarRule("XPATHMETAVALUE_PO")]
    private void mXPATHMETAVALUE_PO() 
    {
        int _type = XPATHMETAVALUE_PO;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:799:7: ( '.xpath-metavalue' )
    	// xpath.g:799:9: '.xpath-metavalue'
    	{
    		// '.xpath-metavalue' is sixteen characters including the dot, all consumed by this
    		// single Match.
    		Match(".xpath-metavalue"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "NULLEXPR"
    protected virtual void Enter_NULLEXPR() {}
    protected virtual void Leave_NULLEXPR() {}

    // $ANTLR start "NULLEXPR"
    [GrammarRule("NULLEXPR")]
    private void mNULLEXPR() 
    {
        int _type = NULLEXPR;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:803:7: ( 'null' )
    	// xpath.g:803:9: 'null'
    	{
    		// Matches only the four letters 'null'. 'is-null' and '.is-null' have their own rules
    		// and types.
    		Match("null"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "BANOW"
    protected virtual void Enter_BANOW() {}
    protected virtual void Leave_BANOW() {}

    // $ANTLR start "BANOW"
    [GrammarRule("BANOW")]
    private void mBANOW() 
    {
        // The token type here is the literal 4 rather than a named constant as in the other rules.
        // The emitted type is therefore 4 and does not follow any change to the named token-type
        // constants.
        int _type = 4;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:807:7: ( 'BANow' )
    	// xpath.g:807:9: 'BANow'
    	{
    		Match("BANow"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "ANDEXPR"
    protected virtual void Enter_ANDEXPR() {}
    protected virtual void Leave_ANDEXPR() {}

    // $ANTLR start "ANDEXPR"
    [GrammarRule("ANDEXPR")]
    private void mANDEXPR() 
    {
        int _type = ANDEXPR;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:811:7: ( 'and' )
    	// xpath.g:811:9: 'and'
    	{
    		// 'and' and 'or' are matched in lowercase only; 'AND' fails in Match at its first
    		// character.
    		Match("and"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "OREXPR"
    protected virtual void Enter_OREXPR() {}
    protected virtual void Leave_OREXPR() {}

    // $ANTLR start "OREXPR"
    [GrammarRule("OREXPR")]
    private void mOREXPR() 
    {
        int _type = OREXPR;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:815:7: ( 'or' )
    	// xpath.g:815:9: 'or'
    	{
    		Match("or"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "OPERATOR_TRUE"
    protected virtual void Enter_OPERATOR_TRUE() {}
    protected virtual void Leave_OPERATOR_TRUE() {}

    // $ANTLR start "OPERATOR_TRUE"
    [GrammarRule("OPERATOR_TRUE")]
    private void mOPERATOR_TRUE() 
    {
        int _type = OPERATOR_TRUE;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:818:7: ( 'booleanTrue' )
    	// xpath.g:818:9: 'booleanTrue'
    	{
    		// 'booleanTrue' and 'booleanFalse' share the prefix 'boolean'. Each rule accepts only
    		// its own literal, and otherwise fails in Match at the eighth character, 'T' against
    		// 'F'.
    		Match("booleanTrue"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "OPERATOR_FALSE"
    protected virtual void Enter_OPERATOR_FALSE() {}
    protected virtual void Leave_OPERATOR_FALSE() {}

    // $ANTLR start "OPERATOR_FALSE"
    [GrammarRule("OPERATOR_FALSE")]
    private void mOPERATOR_FALSE() 
    {
        int _type = OPERATOR_FALSE;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:821:7: ( 'booleanFalse' )
    	// xpath.g:821:9: 'booleanFalse'
    	{
    		Match("booleanFalse"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR end "OPERATOR_FALSE"

    // $ANTLR start "RULEEXPR"
    protected virtual void Enter_RULEEXPR() {}
    protected virtual void Leave_RULEEXPR() {}

    // $ANTLR start "RULEEXPR"
    [GrammarRule("RULEEXPR")]
    private void mRULEEXPR() 
    {
        int _type = RULEEXPR;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:824:7: ( 'rule' )
    	// xpath.g:824:9: 'rule'
    	{
    		Match("rule"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "RULEEXPR_PO"
    protected virtual void Enter_RULEEXPR_PO() {}
    protected virtual void Leave_RULEEXPR_PO() {}

    // $ANTLR start "RULEEXPR_PO"
    [GrammarRule("RULEEXPR_PO")]
    private void mRULEEXPR_PO() 
    {
        int _type = RULEEXPR_PO;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:828:7: ( '.rule' )
    	// xpath.g:828:9: '.rule'
    	{
    		// Matches the five characters '.rule'; the bare 'rule' above is a different token
    		// type.
    		Match(".rule"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "CASECONTEXT"
    protected virtual void Enter_CASECONTEXT() {}
    protected virtual void Leave_CASECONTEXT() {}

    // $ANTLR start "CASECONTEXT"
    [GrammarRule("CASECONTEXT")]
    private void mCASECONTEXT() 
    {
        int _type = CASECONTEXT;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:831:11: ( 'caseContext' )
    	// xpath.g:831:13: 'caseContext'
    	{
    		// The camel case is required exactly, so 'casecontext' does not match.
    		Match("caseContext"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "THUMBNAILEXPR"
    protected virtual void Enter_THUMBNAILEXPR() {}
    protected virtual void Leave_THUMBNAILEXPR() {}

    // $ANTLR start "THUMBNAILEXPR"
    [GrammarRule("THUMBNAILEXPR")]
    private void mTHUMBNAILEXPR() 
    {
        int _type = THUMBNAILEXPR;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:834:7: ( 'thumbnail' )
    	// xpath.g:834:9: 'thumbnail'
    	{
    		// 'thumbnail' and '.thumbnail' follow the same plain and leading-dot pairing as the
    		// is- rules.
    		Match("thumbnail"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "THUMBNAILEXPR_PO"
    protected virtual void Enter_THUMBNAILEXPR_PO() {}
    protected virtual void Leave_THUMBNAILEXPR_PO() {}

    // $ANTLR start "THUMBNAILEXPR_PO"
    [GrammarRule("THUMBNAILEXPR_PO")]
    private void mTHUMBNAILEXPR_PO() 
    {
        int _type = THUMBNAILEXPR_PO;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:837:7: ( '.thumbnail' )
    	// xpath.g:837:9: '.thumbnail'
    	{
    		Match(".thumbnail"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "GLOBALFILTEREXPR"
    protected virtual void Enter_GLOBALFILTEREXPR() {}
    protected virtual void Leave_GLOBALFILTEREXPR() {}

    // $ANTLR start "GLOBALFILTEREXPR"
    [GrammarRule("GLOBALFILTEREXPR")]
    private void mGLOBALFILTEREXPR() 
    {
        int _type = GLOBALFILTEREXPR;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:840:7: ( 'globalFilter' )
    	// xpath.g:840:9: 'globalFilter'
    	{
    		// 'globalFilter' is a prefix of 'globalFilter_po'. Given 'globalFilter_po', this rule
    		// would stop after twelve characters and leave '_po' unconsumed, so the choice of the
    		// longer token is made before this method runs.
    		Match("globalFilter"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "GLOBALFILTEREXPR_PO"
    protected virtual void Enter_GLOBALFILTEREXPR_PO() {}
    protected virtual void Leave_GLOBALFILTEREXPR_PO() {}

    // $ANTLR start "GLOBALFILTEREXPR_PO"
    [GrammarRule("GLOBALFILTEREXPR_PO")]
    private void mGLOBALFILTEREXPR_PO() 
    {
        int _type = GLOBALFILTEREXPR_PO;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:843:7: ( 'globalFilter_po' )
    	// xpath.g:843:9: 'globalFilter_po'
    	{
    		// Unlike the other _PO rules, which add a leading '.', this one matches the suffix
    		// '_po' after the name.
    		Match("globalFilter_po"); 
    		

    	}
    	
        state.type = _type;
    	state.channel = _channel;
    }

    // $ANTLR start "LETTER"
    protected virtual void Enter_LETTER() {}
    protected virtual void Leave_LETTER() {}

    // $ANTLR start "LETTER"
    [GrammarRule("LETTER")]
    private void mLETTER()
    {
    	// xpath.g:846:13: ( 'a' .. 'z' | 'A' .. 'Z' )
    	// xpath.g:
    	{
    		// Accepts exactly one ASCII letter, A to Z or a to z; accented and other Unicode
    		// letters fail. The rule sets no token type or channel, so it serves only as a piece
    		// of other rules.
    		if ( (input.LA(1) >= 'A' && input.LA(1) <= 'Z') || (input.LA(1) >= 'a' && input.LA(1) <= 'z') )
    		{
    			input.Consume();
    	
    		}
    		else 
    		{
    		    // Recover runs before the throw, so any recovery it performs on the input happens
    		    // before the exception reaches the calling rule.
    		    MismatchedSetException mse = new MismatchedSetException(null,input);
    		    Recover(mse);
    		    throw mse;
    		}
    	
    	}
    	
    }


    // $ANTLR start "DIGIT"
    protected virtual void Enter_DIGIT() {}
    protected virtual void Leave_DIGIT() {}

    // $ANTLR start "DIGIT"
    [GrammarRule("DIGIT")]
    private void mDIGIT() // throws RecognitionException [2]
    {
    	// xpath.g:850:7: ( '0' .. '9' )
    	// xpath.g:850:9: '0' .. '9'
    	{
    		// MatchRange accepts and consumes one character from '0' to '9' inclusive. Like
    		// mLETTER, it leaves the token type alone.
    		MatchRange('0','9'); 
    		

    	}
    	
    }


    // $ANTLR start "BOOLEAN_VALUE"
    protected virtual void Enter_BOOLEAN_VALUE() {}
    protected virtual void Leave_BOOLEAN_VALUE() {}

    // $ANTLR start "BOOLEAN_VALUE"
    [GrammarRule("BOOLEAN_VALUE")]
    private void mBOOLEAN_VALUE() 
    {
        int _type = BOOLEAN_VALUE;
    	int _channel = DefaultTokenChannel;
    	
    	int alt77 = 4;
    	// A switch on the first character picks one of four spellings: 't' gives 'true', 'T' gives
    	// 'True', 'f' gives 'false' and 'F' gives 'False'. A mixed form such as 'TRUE' passes the
    	// choice on 'T' and then fails in Match at 'R' against 'r'.
    	switch ( input.LA(1) ) 
    	{
    	case 't':
    		{
    	    alt77 = 1;
    	    }
    	    break;
    	case 'T':
    		{
    	    alt77 = 2;
    	    }
    	    break;
    	case 'f':
    		{
    	    alt77 = 3;
    	    }
    	    break;
    	case 'F':
    		{
    	    alt77 = 4;
    	    }
    	    break;
    		default:
    		    // Any other first character, including end of input, throws before anything is
    		    // consumed.
    		    NoViableAltException nvae =
    		        new NoViableAltException("", 78, 0, input);
    		
    		    throw nvae;
    	}
    	
    	switch (alt77) 
    	{
    	case 1 :
    	    // xpath.g:861:9: 'true'
    	    {
    	    	Match("true"); 
    	    	

    	    }
    	    break;
    	case 2 :
    	    // xpath.g:862:9: 'True'
    	    {
    	    	Match("True"); 
    	    	

    	    }
    	    break;
    	case 3 :
    	    // xpath.g:863:9: 'false'
    	    {
    	    	Match("false"); 
    	    	

    	    }
    	    break;
    	case 4 :
    	    // xpath.g:864:9: 'False'
    	    {
    	    	Match("False"); 
    	    	

    	    }
    	    break;
    	
    	}
    	state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR end "BOOLEAN_VALUE"

    // $ANTLR start "CONDEXP"
    protected virtual void Enter_CONDEXP() {}
    protected virtual void Leave_CONDEXP() {}

    // $ANTLR start "CONDEXP"
    [GrammarRule("CONDEXP")]
    private void mCONDEXP() 
    {
        int _type = CONDEXP;
    	int _channel = DefaultTokenChannel;
    	
    	// Opens with the left-bracket sub-rule, then consumes characters in a loop until one falls
    	// outside the accepted set, and finally requires the right-bracket sub-rule. Each sub-rule
    	// consumes its own characters.
    	mLSBRAK(); 
    	bool loop78 = true;
    	while (loop78) 
    	{
    	    	int alt78 = 2;
    	    	int LA78_0 = input.LA(1);
    	    	
    	    	if ( ((LA78_0 >= 0 && LA78_0 <= MULTISORT) || (LA78_0 >= GLOBALFILTEREXPR_PO && LA78_0 <= '\uFFFF')) )
    	    	{
    	    	    alt78 = 1;
    	    	}
    	    	else if ( (LA78_0 == GLOBALFILTEREXPR) )
    	    	{
    	    	    alt78 = 2;
    	    	
    	    	}
    	    	switch (alt78) 
    	    	{
    	    	case 1 :
    	    	    // xpath.g:868:9: ~ ( ')' )
    	    	    {
    	    	    	if ( (input.LA(1) >= 0 && input.LA(1) <= MULTISORT) || (input.LA(1) >= GLOBALFILTEREXPR_PO && input.LA(1) <= '\uFFFF') ) 
    	    	    	{
    	    	    	    input.Consume();
    	    	    	
    	    	    	}
    	    	    	else 
    	    	    	{
    	    	    	    MismatchedSetException mse = new MismatchedSetException(null,input);
    	    	    	    Recover(mse);
    	    	    	    throw mse;
    	    	    	}
    	    	    	

    	    	    }
    	    	    break;
    	    	default :
    	    	    // Leaving the loop consumes nothing, so the stopping character is still there
    	    	    // for mRSBRAK; if it does not fit that rule, mRSBRAK raises the error.
    	    	    loop78 = false;
    	    	    break;
    	    	}
    	    	

    	}
    	
    	mRSBRAK(); 
    	
        // Set after the bracket sub-rules have run, so CONDEXP is the type emitted even if those
        // calls wrote their own types into state.
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "WITHNAME"
    protected virtual void Enter_WITHNAME() {}
    protected virtual void Leave_WITHNAME() {}

    // $ANTLR start "WITHNAME"
    [GrammarRule("WITHNAME")]
    private void mWITHNAME() 
    {
        int _type = WITHNAME;
    	int _channel = DefaultTokenChannel;
    	// xpath.g:876:7: ( ATTR COLON )
    	// xpath.g:876:9: ATTR COLON
    	{
    		// ATTR must be followed directly by COLON. No whitespace rule runs between the two
    		// calls, so the name and the colon are consumed together as one WITHNAME token.
    		mATTR(); 
    		mCOLON(); 
    		

    	}
    	
        // Written after mATTR and mCOLON return, so WITHNAME replaces any type those nested calls
        // may have stored in state.
        state.type = _type;
    	state.channel = _channel;
    }
    // $ANTLR start "ATTR"
    protected virtual void Enter_ATTR() {}
    protected virtual void Leave_ATTR() {}
}

}
