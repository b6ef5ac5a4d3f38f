/*
 * Turns an XPath expression string into an XPathElement tree with a GOLD parser engine and passes
 * finished trees to visitors. Parse checks a shared cache first, then runs ParseExpression under a
 * lock. Each time the engine reduces a production, CreateElement builds a node from the
 * production's head name and folds in the child nodes already built. The Accept message yields the
 * finished root, and engine errors become an XPathParserException.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using Prirenor.Expression.XPath.Cache;
using Prirenor.Expression.XPath.Elements;
using Prirenor.Expression.XPath.Exceptions;
using GOLD;

namespace Prirenor.Expression.XPath
{
    public class XPathParser
    {
        /// <summary>
        /// One engine and one cache serve every instance. The static constructor loads the engine's
        /// tables once, from the grammar bytes.
        /// </summary>
        private static Parser parser = new Parser();
        private static XpathParserCache cache = new XpathParserCache();

        /// <summary>
        /// Per-instance switch: when true, Parse neither reads from nor adds to the shared cache.
        /// </summary>
        public bool CacheDisabled { get; set; }

        static XPathParser()
        {
            LoadTableFile(Grammar.Grammar.xpath);
        }

        private static void LoadTableFile(byte[] bytes)
        {
            parser.LoadTables(new BinaryReader(new MemoryStream(bytes)));
        }

        /// <summary>
        /// Serialises ParseExpression, because the shared engine holds the input and current
        /// reduction of only one parse at a time.
        /// </summary>
        private static object lockObject = new object();

        /// <summary>
        /// Parses de XPath expression and returns the root of the abstract syntax tree
        /// </summary>
        /// <param name="expression">the XPath expression to parse</param>
        /// <returns>the root of the abstract syntax tree</returns>
        public XPathElement Parse(string expression)
        {
            if (!this.CacheDisabled)
            {
                // A cache hit is returned as it is, without taking the lock or parsing again.
                var cachedAst = cache.Get(expression);
                if (cachedAst != null)
                {
                    return cachedAst;
                }
            }

            XPathElement ast = null;
            lock (lockObject)
            {
                ast = ParseExpression(expression);
            }

            if (!this.CacheDisabled)
            {
                // An exception thrown by ParseExpression skips this step, so expressions that fail
                // with a reported error are not stored.
                cache.Add(expression, ast);
            }

            return ast;
        }

        public object PerformVisit(Interfaces.IXPathVisitor visitor, XPathElement root )
        {
            return root.Accept(visitor);
        }

        /// <summary>
        /// Drives the engine one message at a time until an error or Accept. Every error except
        /// InternalError writes exitStatus, and a non-empty status is thrown after the loop.
        /// InternalError ends the loop without a status, so the method returns null.
        /// </summary>
        private XPathElement ParseExpression(string expression)
        {
            XPathElement root = null;
            StringReader sr = new StringReader(expression);
            string exitStatus = "";
            bool end = false;

            parser.Open(sr);
            // With TrimReductions on, the engine does not report reductions for rules whose right
            // side is a single nonterminal, so such rules add no node.
            parser.TrimReductions = true;
            while (!end)
            {
                var response = parser.Parse();
                switch (response)
                {
                    case GOLD.ParseMessage.LexicalError:
                        {
                            exitStatus = "Lexical Error:\nPosition: " +
                                   parser.CurrentPosition().Line + ", " + parser.CurrentPosition().Column +
                                "\nRead: " + parser.CurrentToken().Data;
                            end = true;
                        }
                        break;
                    case GOLD.ParseMessage.SyntaxError:
                        {

                            exitStatus = "Syntax Error:\nPosition: " +
                                     parser.CurrentPosition().Line + ", " + parser.CurrentPosition().Column +
                                  "\nRead: " + parser.CurrentToken().Data +
                                  "\nExpecting: " + parser.ExpectedSymbols().Text();

                            end = true;
                        }
                        break;
                    case GOLD.ParseMessage.InternalError:
                        {
                            end = true;
                        }
                        break;
                    case GOLD.ParseMessage.NotLoadedError:
                        {
                            exitStatus = "Tables not loaded";
                            end = true;
                        }
                        break;
                    case GOLD.ParseMessage.GroupError:
                        {
                            exitStatus = "Runaway group";
                            end = true;
                        }
                        break;
                    case GOLD.ParseMessage.Reduction:
                        {
                            // The built node replaces the engine's reduction object. As a result,
                            // when a parent production is reduced, its child tokens carry
                            // XPathElement data instead of raw reductions.
                            object tempToken = CreateElement(((Reduction)parser.CurrentReduction));

                            if (tempToken != null)
                            {
                                parser.CurrentReduction = tempToken;
                            }
                        }
                        break;
                    case GOLD.ParseMessage.TokenRead:
                        break;
                    case GOLD.ParseMessage.Accept:
                        {
                            root = (XPathElement)parser.CurrentReduction;
                            end = true;
                        }
                        break;
                }
            }

            if (!string.IsNullOrEmpty(exitStatus))
            {
                throw new XPathParserException(
                    string.Format("Cannot parse expression, \r\nExpression: {0}\r\nReason:{1}",
                                    expression, exitStatus));
            }

            return root;
        }

        /// <summary>
        /// Creates the node typed by the production's head name, then fills it from the
        /// production's right-hand symbols.
        /// </summary>
        private object CreateElement(Reduction currentReduction)
        {
            var element = XPathElementFactory.CreateElement(GetTypeFromReduction(currentReduction));
            AddReductions(element, currentReduction);
            return element;
        }

        private void AddReductions(XPathElement element, Reduction currentReduction)
        {
            // A production with one symbol becomes a leaf. A function identifier gets the
            // production's handle text as Token, for the FunctionType lookup, and the symbol's
            // data as OriginalToken. Other leaves take the symbol's data as their text.
            if (currentReduction.Count() == 1)
            {
                var functionIdentifierElement = element as XPathFunctionIdentifierElement;
                if (functionIdentifierElement != null)
                {
                    functionIdentifierElement.Token = currentReduction.Parent.Handle().ToString();
                    functionIdentifierElement.OriginalToken = currentReduction.GetData(0).ToString();
                }
                else
                {
                    var token = currentReduction.GetData(0);
                    element.Token = token.ToString();
                }
                return;
            }

            // Stays true only while every child is a terminal or a leaf of the same type; any
            // structured child clears it.
            bool onlyLexicalElements = true;
            for (int index = 0; index < currentReduction.Count(); index++)
            {
                var reduction = currentReduction[index];
                if (reduction == null)
                {
                    continue;
                }

                EvaluateChildReduction(element, reduction, ref onlyLexicalElements);
                
                // A function that is not the first symbol of a production whose node is a
                // post-order container is flagged PostOrder.
                if(index > 0 && reduction.Data is XPathFunctionElement && element.CanContainPostOrderFunction() )
                {                
                    ((XPathFunctionElement) reduction.Data).PostOrder = true;
                }
            }
            
            // A node built only from lexical pieces is collapsed by ReduceTokens into a single
            // Token with no children.
            if (onlyLexicalElements && element.HasChildren)
            {
                element.ReduceTokens();
            }
        }

        /// <summary>
        /// Routes one right-hand symbol into element. A child node of the same Type is flattened
        /// unless element is a function: its children are spliced in, or, if it is a leaf, its
        /// token is added as a lexical element. This way a rule that repeats its own nonterminal
        /// gives one flat list. Value nodes are also spliced in when they have children. Other
        /// nodes are added whole, and terminals become lexical or operator elements named by their
        /// symbol.
        /// </summary>
        private static void EvaluateChildReduction(XPathElement element, Token reduction, ref bool onlyLexicalElements)
        {
            var reductionData = reduction.Data as XPathElement;
            if (reductionData != null)
            {
                if (element.Type == reductionData.Type && !(element is XPathFunctionElement))
                {
                    if (reductionData.HasChildren)
                    {
                        element.AddChildren(reductionData.Children);
                        onlyLexicalElements = false;
                    }
                    else
                    {
                        element.AddChild(XPathElementFactory.CreateLexicalElement(string.Empty, reductionData.Token));
                    }
                }
                else
                {
                    if (reductionData.IsArgumentValue())
                    {
                        if (reductionData.HasChildren)
                        {
                            element.AddChildren(reductionData.Children);
                        }
                        else
                        {
                            element.AddChild(reductionData);
                        }
                        onlyLexicalElements = false;
                    }
                    else
                    {
                        element.AddChild(reductionData);
                        onlyLexicalElements = false;
                    }
                }
            }
            else
            {
                element.AddChild(XPathElementFactory.CreateLexicalElement(reduction.Parent.Name(),
                                                                          reduction.Data.ToString()));
            }
        }

        private string GetTypeFromReduction(Reduction currentReduction)
        {
            // The Parent of a reduction is its production, and Head is that production's left-hand
            // symbol, whose name is matched against XPathElementTypes.
            return currentReduction.Parent.Head().Name();
        }
    }
}
