/*
 * Holds the DFA91 tables of the xpath ANTLR lexer as string constants and matching static readonly
 * array fields, one pair for each table kind.
 */
namespace PrireNor.PAL.XPath.Parser
{
    public partial class xpathLexer : Antlr.Runtime.Lexer
    {
        partial class DFA91 : Antlr.Runtime.DFA
        {
            const string DFA91_eotS =
                "\u0001\uffff";
            const string DFA91_eofS =
                "\u0501\uffff";
            const string DFA91_minS =
                "";

            const string DFA91_maxS =
                "";

            const string DFA91_acceptS =
                "";

            const string DFA91_specialS =
                "";

            /// <summary>
            /// Unlike the other tables, transitions use an array of strings here and a jagged short
            /// array below.
            /// </summary>
            static readonly string[] DFA91_transitionS;

            static readonly short[] DFA91_eot;
            static readonly short[] DFA91_eof;
            static readonly char[] DFA91_min;
            static readonly char[] DFA91_max;
            static readonly short[] DFA91_accept;
            static readonly short[] DFA91_special;
            static readonly short[][] DFA91_transition;
            }
        }
    }
