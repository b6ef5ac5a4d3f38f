/*
 * Turns expression text into an XPathElement tree using the GOLD parser engine and a compiled
 * grammar table loaded from an embedded byte array. Each reduction is replaced by an element built
 * from its children, so the accepted result is the root element. Parsed trees are kept in a static
 * cache keyed by expression text and shared by all instances, unless an instance sets
 * CacheDisabled. PerformVisit runs a visitor over a parsed tree.
 */
namespace Prirenor.Cloud.Catalog.Common.XPath {
    using System;
    using System.IO;
    using System.Linq;
    using Prirenor.Cloud.Catalog.Common.XPath.Cache;
    using Prirenor.Cloud.Catalog.Common.XPath.Exceptions;
    using Prirenor.Cloud.Catalog.Common.XPath.Elements;
    using Prirenor.Cloud.Catalog.Common.XPath.Grammar;
    using Prirenor.Cloud.Catalog.Common.XPath.Interfaces;

    public class XPathParser {
        /// <summary>
        /// All instances share this one engine, which is why ParseExpression locks on it.
        /// </summary>
        private static GOLD.Parser parser;
        private static XpathParserCache cache;
        
        /// <summary>
        /// The static constructor runs once, before the first use of the type. If loading the table
        /// throws, the type cannot be initialised.
        /// </summary>
        static XPathParser() {
            XPathParser.parser = new GOLD.Parser();
            XPathParser.cache = new XpathParserCache();
            LoadTableFile(Grammar.Grammar.xpath);
        }

        private static void LoadTableFile(byte[] bytes)
        {
            XPathParser.parser.LoadTables(new BinaryReader(new MemoryStream(bytes)));
        }
        
        public bool CacheDisabled { get; set; }

        public XPathElement Parse(string expression) {
            // CacheDisabled skips both the lookup and the store for this instance only.
            if (!this.CacheDisabled) {
              var cachedElement = XPathParser.cache.Get(expression);
              if (cachedElement != null) {
                return cachedElement;
              }
            }

            var element = this.ParseExpression(expression);

            // A failed parse throws before this point, so failures are never cached.
            if (!this.CacheDisabled) {
                XPathParser.cache.Add(expression, element);
            }

            return element;
        }
        
        public object PerformVisit(IXPathVisitor visitor, XPathElement root) {
            return root.Accept(visitor);
        }

        private XPathElement ParseExpression(string expression)
        {
            XPathElement result = null;
            var stringReader = new StringReader(expression);
            var errorMessage = "";
            var done = false;

            // Open resets the shared static parser to this input. The lock keeps Parse calls
            // running at the same time from interleaving on that one parser.
            lock (parser)
            {
            parser.Open(stringReader);
            // This option is set again on every call because the shared engine is reopened for
            // each expression.
            parser.TrimReductions = true;
            while (!done)
            {
                // Each call moves the engine forward and reports what happened. The loop runs
                // until an accept or error message sets done.
                var response = parser.Parse();
                switch (response)
                {
                    case GOLD.ParseMessage.LexicalError:
                        errorMessage = "Lexical Error:\n" + "Position: " + parser.CurrentPosition().Line + ", " + parser.CurrentPosition().Column + "\n" + "Read: " + parser.CurrentToken().Data;
                        done = true;
                        break;
                    case GOLD.ParseMessage.SyntaxError:
                        errorMessage = "Syntax Error:\n" + "Position: " + parser.CurrentPosition().Line + ", " + parser.CurrentPosition().Column + "\n" + "Read: " + parser.CurrentToken().Data + "\n" + "Expecting: " + parser.ExpectedSymbols().Text();
                        done = true;
                        break;
                    // No message is set in this case, so no exception is thrown and the method
                    // returns null.
                    case GOLD.ParseMessage.InternalError:
                        done = true;
                        break;
                    case GOLD.ParseMessage.NotLoadedError:
                        errorMessage = "Tables not loaded";
                        done = true;
                        break;
                    case GOLD.ParseMessage.GroupError:
                        errorMessage = "Runaway group";
                        done = true;
                        break;
                    case GOLD.ParseMessage.Accept:
                        // By the time of Accept, each reduction has been replaced by an element in
                        // the Reduction case, so the final reduction can be cast.
                        result = (XPathElement)parser.CurrentReduction;
                        done = true;
                        break;
                    case GOLD.ParseMessage.Reduction:
                        var newReduction = this.CreateElement((GOLD.Reduction)parser.CurrentReduction);
                        // Replacing CurrentReduction makes the new element the Data that the
                        // enclosing rule's reduction sees for this symbol.
                        if(newReduction!=null) parser.CurrentReduction = newReduction;
                        break;
                    case GOLD.ParseMessage.TokenRead:
                        break;
                }
            }
            }
            // The error is raised after the lock has been released.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                throw new XPathParserException(string.Format("Cannot parse expression, \r\nExpression: {0}\r\nReason:{1}", expression, errorMessage));
            }
            return result;
        }

        private object CreateElement(GOLD.Reduction currentReduction)
        {
            // The rule head name decides which element subclass the factory builds.
            var element = XPathElementFactory.CreateElement(GetTypeFromReduction(currentReduction));
            this.AddReductions(element, currentReduction);
            return element;
        }

        private void AddReductions(XPathElement element, GOLD.Reduction currentReduction)
        {
            // A rule with one symbol becomes a leaf. A function identifier takes the rule handle
            // text as its Token and the source text as its OriginalToken; any other element takes
            // the string form of the symbol's data.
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
                    var data = currentReduction.GetData(0);
                    element.Token = data.ToString();
                }
                return;
            }

            // Stays true only while every child adds plain text. If it is still true at the end,
            // the children are merged into one token.
            var onlyLexicalElements = true;
            for (var i = 0; i < currentReduction.Count(); i++)
            {
                var token = currentReduction[i];
                if (token != null)
                {
                    EvaluateChildReduction(element, token, ref onlyLexicalElements);

                    // Only a function that is not the first symbol of a post-order container rule
                    // is marked PostOrder.
                    if (i > 0 && token.Data is XPathFunctionElement && element.CanContainPostOrderFunction())
                    {
                        ((XPathFunctionElement) token.Data).PostOrder = true;
                    }
                }
            }

            // ReduceTokens joins with "", so lexical children "a" and "b" become the token "ab"
            // and the child list is dropped.
            if (onlyLexicalElements && element.HasChildren)
            {
                element.ReduceTokens();
            }
        }

        private static void EvaluateChildReduction(XPathElement element, GOLD.Token reduction, ref bool onlyLexicalElements)
        {
            // Data is either an element built by an earlier reduction or the raw text of a
            // terminal.
            var xPathElement = reduction.Data as XPathElement;
            if (xPathElement != null)
            {
                // A child of the same type, as produced by a recursive list rule, is flattened
                // into this node. Function elements are left out so nested calls stay nested.
                if (element.Type == xPathElement.Type && !(element is XPathFunctionElement))
                {
                    if (xPathElement.HasChildren)
                    {
                        element.AddChildren(xPathElement.Children);
                        onlyLexicalElements = false;
                    }
                    else
                    {
                        // A same-type leaf gives only its text, as a lexical child with an empty
                        // type, so the node can still be merged into one token.
                        element.AddChild(XPathElementFactory.CreateLexicalElement(string.Empty, xPathElement.Token));
                    }
                }
                else
                {
                    // A Value wrapper is unwrapped: its children are moved up, or the leaf itself
                    // is kept.
                    if (xPathElement.IsArgumentValue())
                    {
                        if (!xPathElement.HasChildren)
                        {
                            element.AddChild(xPathElement);
                        }
                        else
                        {
                            element.AddChildren(xPathElement.Children);
                        }
                        onlyLexicalElements = false;
                    }
                    else
                    {
                        element.AddChild(xPathElement);
                        onlyLexicalElements = false;
                    }
                }
            }
            else
            {
                // For a terminal, the symbol name is the type, so operator terminals become
                // operator elements and others become lexical text.
                element.AddChild(XPathElementFactory.CreateLexicalElement(reduction.Parent.Name(), reduction.Data.ToString()));
            }
        }

        private string GetTypeFromReduction(GOLD.Reduction currentReduction)
        {
            // The head is the nonterminal on the left side of the reduced rule; its name is the
            // type string.
            return currentReduction.Parent.Head().Name();
        }
    }
}
