/*
 * Turns expression text into an Element tree by driving a GOLD parser engine loaded from a
 * compiled grammar table, with a cache keyed by the expression text. A subclass supplies the
 * shared engine and calls Parse(parser, expression). On a cache miss, ParseExpression runs the
 * engine and replaces every reduction with an Element built by CreateElement, AddReductions and
 * EvaluateChildReduction, so the accepted reduction is the tree's root. The lock and cache are
 * static per closed generic type, so Filter and Search trees each get their own.
 */
using Prirenor.oData.Core.Exceptions;
using Prirenor.oData.Core.Query.Actions.Parsers.Elements;
using GOLD;
using System.IO;

namespace Prirenor.oData.Core.Query.Actions.Parsers
{
    public abstract class BaseParser<T>
    {
        /// <summary>
        /// Serializes use of the subclass's single static engine, which holds parse state between
        /// Open and the final message.
        /// </summary>
        protected static object lockObject = new object();
        internal static ExpressionCache<T> cache = new ExpressionCache<T>();

        public abstract Element<T> Parse(string expression);

        /// <summary>
        /// Reads the engine's tables from an in-memory copy of the grammar bytes; this must happen
        /// before any Parse call.
        /// </summary>
        protected static void LoadTableFile(Parser parser, byte[] bytes)
        {
            parser.LoadTables(new BinaryReader(new MemoryStream(bytes)));
        }

        /// <summary>
        /// The cache is consulted before taking the lock, so a hit never waits on it. A null from
        /// the cache is treated as a miss, and each freshly parsed tree is added under its exact
        /// expression text.
        /// </summary>
        protected Element<T> Parse(Parser parser, string expression)
        {
            var result = cache.Get(expression);

            if(result != null)
            {
                return result;
            }

            Element<T> newParsedExpression = null;
            
            lock (lockObject)
            {
                newParsedExpression = ParseExpression(parser, expression);
            }
            cache.Add(expression, newParsedExpression);
            return newParsedExpression; 
        }

        /// <summary>
        /// Loops on the engine's messages until it accepts or reports an error. Any error text ends
        /// the loop and is thrown as oDataParsingInvalidExpressionException carrying the
        /// expression, so a partial tree is never returned.
        /// </summary>
        protected Element<T> ParseExpression(Parser parser, string expression)
        {
            Element<T> result = null;
            StringReader strReader = new StringReader(expression);
            string ErrorMsg = "";
            bool Done = false;
            parser.Open(strReader);

            parser.TrimReductions = true;

            while (!Done)
            {
                ParseMessage response = parser.Parse();
                switch (response)
                {
                    case ParseMessage.LexicalError:
                        {
                            ErrorMsg = "Lexical Error:\nPosition: "
                                + parser.CurrentPosition().Line.ToString() + ", "
                                + parser.CurrentPosition().Column.ToString() + "\n" +
                            "Read: " + parser.CurrentToken().Data?.ToString();
                            Done = true;
                            break;
                        }
                    case ParseMessage.SyntaxError:
                        {
                            ErrorMsg = "Syntax Error:\nPosition: "
                                + parser.CurrentPosition().Line.ToString() + ", "
                                + parser.CurrentPosition().Column.ToString() + "\n" +
                            "Read: " + parser.CurrentToken().Data?.ToString() + "\n" +
                            "Expecting: " + parser.ExpectedSymbols().Text();
                            Done = true;
                            break;
                        }
                    case ParseMessage.Accept:
                        {
                            // After acceptance, the current reduction is the Element created for
                            // the start rule.
                            result = (Element<T>)parser.CurrentReduction;
                            Done = true;
                            break;
                        }
                    case ParseMessage.Reduction:
                        {
                            // Replacing the reduction with the new Element lets parent reductions
                            // find finished child nodes in their token data. When CreateElement
                            // returns null, the raw reduction stays in place.
                            var createdElement = CreateElement((Reduction)parser.CurrentReduction);
                            if (createdElement != null)
                                parser.CurrentReduction = createdElement;
                            break;
                        }
                    case ParseMessage.TokenRead:
                        {
                            break;
                        }
                    case ParseMessage.GroupError:
                        {
                            ErrorMsg = "Group Error:\nPosition: "
                                + parser.CurrentPosition().Line.ToString() + ", "
                                + parser.CurrentPosition().Column.ToString();
                            Done = true;
                            break;
                        }
                    case ParseMessage.InternalError:
                        {
                            ErrorMsg = "Internal Error";
                            Done = true;
                            break;
                        }
                    case ParseMessage.NotLoadedError:
                        {
                            ErrorMsg = "Tables Not Loaded";
                            Done = true;
                            break;
                        }
                }
            }
            if (!string.IsNullOrEmpty(ErrorMsg))
            {
                throw new oDataParsingInvalidExpressionException(expression, ErrorMsg);
            }

            return result;
        }

        /// <summary>
        /// The element kind comes from the name of the rule's head symbol, matched against the
        /// strings in ElementTypes. For example, a rule headed Function yields a FunctionElement.
        /// </summary>
        protected virtual object CreateElement(Reduction currentReduction)
        {
            var element = ElementFactory<T>.CreateElement(GetTypeFromReduction(currentReduction));

            AddReductions(element, currentReduction);

            return element;
        }

        /// <summary>
        /// A reduction with a single token is treated as a leaf and takes that token's text.
        /// Otherwise each token becomes a child, in order.
        /// </summary>
        protected virtual void AddReductions(Element<T> element, Reduction currentReduction)
        {
            // If this is a lexical element then it will have one and only one token child data
            if (currentReduction.Count() == 1)
            {
                var tokenData = currentReduction.GetData(0);
                element.Token = tokenData.ToString();
            }
            else
            {
                bool onlyLexicalElements = true;

                for (var i = 0; i < currentReduction.Count(); i++)
                {
                    var reduction = currentReduction[i];

                    EvaluateChildReduction(element, reduction, ref onlyLexicalElements);
                }
            }
        }

        /// <summary>
        /// A token whose data is already an Element (a reduced sub-rule) is attached as is. A raw
        /// terminal is wrapped in a LexicalElement holding only its text, which EvaluableChildren
        /// later skips.
        /// </summary>
        protected virtual void EvaluateChildReduction(Element<T> element, GOLD.Token reduction, ref bool onlyLexicalElements)
        {
            if (reduction.Data is Element<T> elementReduction)
            {
                element.AddChild(elementReduction);
                onlyLexicalElements = false;
            }
            else
            {
                element.AddChild(ElementFactory<T>.CreateLexicalElement(reduction.Parent.Name(), reduction.Data.ToString()));
            }
        }

        /// <summary>
        /// Head() is the left-hand symbol of the production that was reduced.
        /// </summary>
        protected string GetTypeFromReduction(Reduction currentReduction)
        {
            return currentReduction.Parent.Head().Name();
        }
    }
}
