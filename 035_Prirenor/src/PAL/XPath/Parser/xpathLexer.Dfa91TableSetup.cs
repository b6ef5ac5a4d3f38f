/*
 * Builds the DFA91 lookup tables once, when the nested DFA class is first used. All 1280 encoded
 * transition rows start empty and a few are filled in. The encoded eot, eof, min, max, accept,
 * special and transition strings are then unpacked into the arrays the ANTLR DFA base class reads
 * when predicting.
 */
namespace PrireNor.PAL.XPath.Parser
{
using System;
using Antlr.Runtime;


public partial class xpathLexer : Lexer
{
    #region DFA
    private partial class DFA91 : DFA
    {
        static DFA91() {
            // There is one row per DFA state. A row left as the empty string unpacks to an empty
            // array, so that state has no outgoing transitions.
            DFA91_transitionS = new string[1280];
            for ( int i=0; i < DFA91_transitionS.Length; i++ ) {
                DFA91_transitionS[i] = "";
            }
            DFA91_transitionS[38] = "\0\u0099";
            DFA91_transitionS[454] = "\u0001\u0250";
            DFA91_transitionS[458] = "\u0001\u0254";
            DFA91_transitionS[526] = "\u0001\u0294";
            DFA91_transitionS[550] = "\u0001\u02AE";
            DFA91_transitionS[554] = "\u0001\u02B1";
            DFA91_transitionS[616] = "\u0001\u02E8";
            DFA91_transitionS[645] = "\u0001\u0304";
            DFA91_transitionS[724] = "\u0001\u034F";
            DFA91_transitionS[799] = "\u0001\u0390\u0001\u0391";

            DFA91_eot = DFA.UnpackEncodedString(DFA91_eotS);
            DFA91_eof = DFA.UnpackEncodedString(DFA91_eofS);
            DFA91_min = DFA.UnpackEncodedStringToUnsignedChars(DFA91_minS);
            DFA91_max = DFA.UnpackEncodedStringToUnsignedChars(DFA91_maxS);
            DFA91_accept = DFA.UnpackEncodedString(DFA91_acceptS);
            DFA91_special = DFA.UnpackEncodedString(DFA91_specialS);

            int numStates = DFA91_transitionS.Length;
            DFA91_transition = new short[numStates][];
            for ( int i=0; i < numStates; i++ ) {
                DFA91_transition[i] = DFA.UnpackEncodedString(DFA91_transitionS[i]);
            }
        }
    }

    #endregion DFA
}
}
