namespace PrireNor.PAL.XPath.Parser
{
using Antlr.Runtime;

// The constructor and prediction of decision 91, the token decision whose tables in xpathLexer.Dfa91Tables/.Dfa91TableSetup
// are incomplete, and the keyword decisions 40, 49, 56, 57, 59, 60 and 61, whose prediction tables are not in the tree.
// Each keyword decision only chooses between spellings of one keyword, so the choice is made by
// comparing the input with each spelling; the alternative numbers are the case labels the rules
// switch on.
public partial class xpathLexer
{
    #region DFA

    private class LiteralAlternativesDFA : DFA
    {
        private readonly int[] _alternatives;
        private readonly string[] _spellings;
        private readonly string _description;

        protected LiteralAlternativesDFA(BaseRecognizer recognizer, int decisionNumber, string description, int[] alternatives, string[] spellings)
        {
            this.recognizer = recognizer;
            this.decisionNumber = decisionNumber;
            _description = description;
            _alternatives = alternatives;
            _spellings = spellings;
        }

        public override string Description
        {
            get { return _description; }
        }

        public override int Predict(IIntStream input)
        {
            for (int alt = 0; alt < _spellings.Length; alt++)
            {
                string spelling = _spellings[alt];
                int i = 0;
                while (i < spelling.Length && input.LA(i + 1) == spelling[i])
                {
                    i++;
                }
                if (i == spelling.Length)
                {
                    return _alternatives[alt];
                }
            }
            NoViableAltException nvae = new NoViableAltException(_description, decisionNumber, 0, input);
            Error(nvae);
            throw nvae;
        }
    }

    private class DFA40 : LiteralAlternativesDFA
    {
        public DFA40(BaseRecognizer recognizer)
            : base(recognizer, 40, "216:18: ( 'generateprintfiles' | 'generatePrintFiles' )",
                new[] { 1, 2 }, new[] { "generateprintfiles", "generatePrintFiles" })
        {
        }
    }

    private class DFA49 : LiteralAlternativesDFA
    {
        public DFA49(BaseRecognizer recognizer)
            : base(recognizer, 49, "225:36: ( 'stakeholdersassociates' | 'stakeholdersAssociates' )",
                new[] { 1, 2 }, new[] { "stakeholdersassociates", "stakeholdersAssociates" })
        {
        }
    }

    private class DFA56 : LiteralAlternativesDFA
    {
        public DFA56(BaseRecognizer recognizer)
            : base(recognizer, 56, "241:17: ( 'stakeholders' | 'Stakeholders' | 'StakeHolders' | 'STAKEHOLDERS' )",
                new[] { 1, 2, 3, 4 }, new[] { "stakeholders", "Stakeholders", "StakeHolders", "STAKEHOLDERS" })
        {
        }
    }

    private class DFA57 : LiteralAlternativesDFA
    {
        public DFA57(BaseRecognizer recognizer)
            : base(recognizer, 57, "246:19: ( '.stakeholders' | '.Stakeholders' | '.StakeHolders' | '.STAKEHOLDERS' )",
                new[] { 1, 2, 3, 5 }, new[] { ".stakeholders", ".Stakeholders", ".StakeHolders", ".STAKEHOLDERS" })
        {
        }
    }

    private class DFA59 : LiteralAlternativesDFA
    {
        public DFA59(BaseRecognizer recognizer)
            : base(recognizer, 59, "691:5: ( 'executeaction' | 'executeAction' )",
                new[] { 1, 2 }, new[] { "executeaction", "executeAction" })
        {
        }
    }

    private class DFA60 : LiteralAlternativesDFA
    {
        public DFA60(BaseRecognizer recognizer)
            : base(recognizer, 60, "697:5: ( 'executeconstructor' | 'executeConstructor' )",
                new[] { 1, 2 }, new[] { "executeconstructor", "executeConstructor" })
        {
        }
    }

    private class DFA61 : LiteralAlternativesDFA
    {
        public DFA61(BaseRecognizer recognizer)
            : base(recognizer, 61, "702:5: ( 'activityitems' | 'activityItems' )",
                new[] { 1, 2 }, new[] { "activityitems", "activityItems" })
        {
        }
    }

    private partial class DFA91
    {
        public DFA91(BaseRecognizer recognizer, SpecialStateTransitionHandler specialStateTransition)
            : base(specialStateTransition)
        {
            this.recognizer = recognizer;
            this.decisionNumber = 91;
            this.eot = DFA91_eot;
            this.eof = DFA91_eof;
            this.min = DFA91_min;
            this.max = DFA91_max;
            this.accept = DFA91_accept;
            this.special = DFA91_special;
            this.transition = DFA91_transition;
        }

        public override string Description
        {
            get { return "1:1: Tokens"; }
        }

        /// <summary>
        /// The token decision. Its tables (xpathLexer.Dfa91Tables/.Dfa91TableSetup) hold only a few transitions, so each token
        /// rule is tried from the current character instead: the rule that matches the longest text
        /// wins, and on a tie the rule listed first (the lower alternative) wins, so "count(" is a
        /// COUNTEXPR while "counter" is an ATTR and "Orders.count" one XPATH.
        /// </summary>
        public override int Predict(IIntStream input)
        {
            var lexer = (xpathLexer)recognizer;
            if (lexer.trialAlternative != 0)
            {
                return lexer.trialAlternative;
            }
            int start = input.Index;
            int best = 0;
            int bestLength = 0;
            for (int alt = 1; alt <= TokenRuleCount; alt++)
            {
                int marker = input.Mark();
                lexer.trialAlternative = alt;
                try
                {
                    lexer.mTokens();
                    if (input.Index - start > bestLength)
                    {
                        best = alt;
                        bestLength = input.Index - start;
                    }
                }
                catch (RecognitionException)
                {
                    // this rule does not match here
                }
                finally
                {
                    lexer.trialAlternative = 0;
                    input.Rewind(marker);
                }
            }
            if (best == 0)
            {
                NoViableAltException nvae = new NoViableAltException(Description, decisionNumber, 0, input);
                Error(nvae);
                throw nvae;
            }
            return best;
        }

        /// <summary>The alternatives of mTokens: one a token rule, WS last.</summary>
        private const int TokenRuleCount = 128;
    }

    /// <summary>Set while DFA91 tries one token rule: mTokens then runs that rule.</summary>
    private int trialAlternative;

    #endregion DFA
}
}
