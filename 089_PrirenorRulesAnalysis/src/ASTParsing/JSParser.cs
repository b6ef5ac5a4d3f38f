/*
 * Turns script source into a JSNode tree with a GOLD LALR parser whose tables are loaded from an
 * embedded compiled grammar. Parse runs the parser's message loop. On each Reduction message,
 * CreateElement wraps the reduction in a JSNode, so later reductions receive earlier subtrees as
 * JSNode data and raw tokens as leaves. On Accept, the last reduction becomes the root. Failures
 * are reported through the public FailMessage, FailLine and FailColumn fields of this instance,
 * not through the returned result.
 */
using GOLD;
using System;
using System.IO;
using System.Reflection;

namespace Prirenor.RulesAnalysis.ASTParsing
{
    public class JSParser
    {
        /// <summary>
        /// Tables are loaded once in the constructor, and every Parse call reuses this same parser
        /// object.
        /// </summary>
        readonly Parser parser = new Parser();

        /// <summary>
        /// Root is set only on success and is never cleared, so after a failed Parse it still holds
        /// the tree from an earlier successful parse.
        /// </summary>
        public object Root;
        public string FailMessage;
        public int FailLine;
        public int FailColumn;

        public JSParser()
        {
            // The resource name must match the embedded file exactly. If no stream is found, the
            // BinaryReader constructor throws and the JSParser cannot be created.
            var rulesGrammarStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Prirenor.RulesAnalysis.PrirenorJavaScriptGrammar.egt");

            using (rulesGrammarStream)
            {
                using (var reader = new BinaryReader(rulesGrammarStream))
                {
                    parser.LoadTables(reader);
                }
            }
        }

        object CreateElement(Reduction reduction)
        {
            var jsNode = new JSNode();
            // The node type is the name of the production's left-hand nonterminal, while
            // Production holds the text of the whole rule.
            var nodeType = reduction.Parent.Head().Name();

            jsNode.Production = reduction.Parent.Text();
            jsNode.NodeType = nodeType;

            for (var i = 0; i < reduction.Count(); i++)
            {
                // Symbols reduced earlier carry a JSNode in Data, put there by the Reduction case
                // in Parse. Terminal tokens do not, so each one is wrapped as a leaf with a null
                // NodeType.
                JSNode subRoot = reduction[i].Data as JSNode;
                if (subRoot == null)
                {
                    jsNode.AddChild(new JSNode(reduction[i]));
                }
                else if(subRoot.NodeType.Contains("New Line"))
                {
                    continue;
                }
                else
                {
                    jsNode.AddChild(subRoot);
                }
            }

            return jsNode;
        }

        public JSParsingResult Parse(string jsCode, bool trim)
        {
            StringReader stringReader = new StringReader(jsCode);

            var result = new JSParsingResult();
            // Failure details are reset at the start of each call so that a successful parse
            // leaves them empty.
            this.FailMessage = "";
            this.FailLine = 0;
            this.FailColumn = 0;
            result.Succeed = false;
            this.parser.Open(stringReader);
            // With trimming on, GOLD skips reductions of rules whose right side is a single
            // nonterminal, so the tree has fewer pass-through nodes.
            this.parser.TrimReductions = trim;

            bool done = false;
            while (!done)
            {
                // Each call advances the parser to its next message. Messages with no case below,
                // such as a token being read, just let the loop continue.
                ParseMessage response = this.parser.Parse();

                switch (response)
                {
                    case ParseMessage.LexicalError:     // Cannot recognize token
                        this.FailMessage = "Lexical Error:\n"
                                         + "Position: " + this.parser.CurrentPosition().Line + ", " + this.parser.CurrentPosition().Column + "\n"
                                         + "Read: " + this.parser.CurrentToken().Data;
                        this.FailLine = this.parser.CurrentPosition().Line;
                        this.FailColumn = this.parser.CurrentPosition().Column;
                        done = true;
                        break;

                    case ParseMessage.SyntaxError:      // Token is not expected
                        this.FailMessage = "Syntax Error:\n"
                                         + "Position: " + this.parser.CurrentPosition().Line + ", " + this.parser.CurrentPosition().Column + "\n"
                                         + "Read: " + this.parser.CurrentToken().Data + "\n"
                                         + "Expecting: " + this.parser.ExpectedSymbols().Text();
                        this.FailLine = this.parser.CurrentPosition().Line;
                        this.FailColumn = this.parser.CurrentPosition().Column;
                        done = true;
                        break;

                    case ParseMessage.Reduction:        // Create a token with a new odject in the user data field
                        // Assigning the JSNode here stores it as the data of the reduced symbol,
                        // which is how CreateElement later finds it in reduction[i].Data.
                        this.parser.CurrentReduction = CreateElement((Reduction)this.parser.CurrentReduction);
                        break;

                    case ParseMessage.Accept:           // Parsing succeeded
                        this.Root = this.parser.CurrentReduction;
                        // The cast relies on every reduction having passed through CreateElement
                        // first.
                        result.Code = (JSNode)this.Root;
                        done = true;
                        result.Succeed = true;
                        break;

                    // An internal error ends the parse with Succeed false and an empty
                    // FailMessage.
                    case ParseMessage.InternalError:    // Internl Error
                        done = true;
                        break;

                    case ParseMessage.NotLoadedError:   // Tables are not loaded before parsing
                        this.FailMessage = "Tables not loaded";
                        done = true;
                        break;

                    case ParseMessage.GroupError:
                        this.FailMessage = "Runaway group";
                        done = true;
                        break;
                }
            }

            // The result carries only Succeed and Code, so callers read FailMessage, FailLine and
            // FailColumn from this instance to learn why a parse failed.
            return result;
        }
    }
}
