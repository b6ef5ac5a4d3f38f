/*
 * Turns an xpath expression into a tree of INode objects and back into text. TryParsing runs the
 * ANTLR lexer and parser, then MakeXPathNode walks the resulting CommonTree recursively,
 * dispatching on each grammar node type to builders for paths, filters, functions, rule
 * references, unary, binary and n-ary operators and literals. Path items are resolved one by one
 * against entity metadata read through the IPersistenceManager; problems are added to the
 * AdviseDictionary as Error objects while the builders return false or null. A private Context
 * object carries the current entity, the global entity, the task and the workflow: path items
 * advance its entity, operators clone it per operand, and absolute paths restart from the global
 * entity. ToString renders any node back to text recursively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes;
using PrireNor.PL.Entities.Commons.XPaths.XPathItems;
using PrireNor.PL.Entities.Validations.Advise;
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.PrireNorObjects.Scopes;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.PrireNorObjects;
using PrireNor.PL.Entities.PrireNorObjects.Rules;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.ManagerVOs
{
    /// <summary>
    /// Helper class used to parse xpath strings
    /// </summary>
    public abstract class XPathComplexHelper
    {
        /// <summary>
        /// Mutable state passed down the recursive build. ContextEntity is the entity the next path
        /// item is resolved against, and it moves forward as attributes, facts and scopes resolve.
        /// GlobalContextEntity is the starting point for absolute paths, while Task and Workflow
        /// feed scope and rule lookups.
        /// </summary>
        private class Context
        {
            public Entity ContextEntity;
            public readonly Entity GlobalContextEntity;
            public readonly Task Task;
            public readonly Workflow Workflow;
            /// <summary>
            /// Set by AddXPathItemsToXPath once a path is built; the operator builders read it from
            /// their left operand's context to decide on system entity substitution.
            /// </summary>
            public bool HasEntityId = false;
            /// <summary>
            /// Starts false; the absolute path case copies it from its inner context back to the
            /// caller's context.
            /// </summary>
            public bool HasFileAttributeId = false;

            public Context(Entity contextEntity, Entity globalContextEntity, Task task,
                Workflow workflow)
            {
                ContextEntity = contextEntity;
                GlobalContextEntity = globalContextEntity;
                Workflow = workflow;
                Task = task;
            }

            /// <summary>
            /// Copies the three references and both flags into a new Context, so assigning
            /// ContextEntity or a flag on the copy leaves this one untouched; the Entity, Task and
            /// Workflow objects themselves are shared between both contexts.
            /// </summary>
            public Context Clone()
            {
                Context newContext = new Context(ContextEntity, GlobalContextEntity,
                    Task, Workflow);
                newContext.HasEntityId = HasEntityId;
                newContext.HasFileAttributeId = HasFileAttributeId;
                return newContext;
            }
        }

        #region Public methods

        /// <summary>
        /// Tries the parsing the given text and creates a syntatic tree to represent the given xpath
        /// </summary>
        public static bool TryParsing(string xpath, Entity contextEntity, 
            Entity globalContextEntity, Task task, Workflow workflow, 
            IPersistenceManager persistenceManager, AdviseDictionary errorList, 
            Information innerAdvise, out INode rootNode)
        {
            // Cleared first so every false return leaves the caller with a null root.
            rootNode = null;

            // Parse the xpath using the antlr grammar
            ICharStream input = new ANTLRStringStream(xpath);
            PrirenorComplexXPathLexer lex = new PrirenorComplexXPathLexer(input);
            // The token stream is created empty and then bound to the lexer, from which it reads
            // its tokens once the parser starts.
            CommonTokenStream tokens = new CommonTokenStream();
            tokens.TokenSource = lex;
            PrirenorComplexXPathParser p = new PrirenorComplexXPathParser(tokens);
            CommonTree mainGrammar;

            // Try to parse the xpath
            try
            {
                // main is the grammar's start rule; its AST is taken as a CommonTree, and a result
                // of any other type becomes null and is caught by the check below.
                mainGrammar = p.main().Tree as CommonTree;
            }
            // Cannot parse, report the syntax error
            catch (RecognitionException ex)
            {
                IAdvise err = new PrireNor.PL.Entities.Validations.Advise.Error(innerAdvise);
                // When the exception carries the offending token, the message names the token text
                // with its line and column; otherwise only the exception's own line and column are
                // available.
                if (ex.Token != null)
                {
                    IToken errorToken = ex.Token;
                    err.Name = string.Format(PrirenorObjectsErrorMessages.XPathComplexManager_GrammarParsingError, xpath, errorToken.Text,
                        errorToken.Line, errorToken.CharPositionInLine);
                }
                // If the exception has no reference to the token, report only the position
                else
                {
                    err.Name = string.Format(PrirenorObjectsErrorMessages.XPathComplexManager_UndefinedGrammarParsingError, xpath,
                        ex.Line, ex.CharPositionInLine);
                }
                
                // The syntax error is recorded and parsing stops before any INode is built.
                errorList.Add(err);
                return false;
            }
            

            // Check for parsing errors
            if (lex.Failed || p.Failed || mainGrammar == null)
            {
                // Reached when no exception escaped but the lexer or parser set its Failed flag,
                // or no tree came back; the message carries only the xpath text.
                IAdvise err = new PrireNor.PL.Entities.Validations.Advise.Error(string.Format(PrirenorObjectsErrorMessages.XPathComplexManager_GrammarUndefinedError, xpath));
                err.InnerAdvise = innerAdvise;
                errorList.Add(err);
                return false;
            }

            // Get the first child node (which is the first child of the node 'main')
            IList<ITree> rootChilds = mainGrammar.Children;
            // Only the first child of the main rule is built; any further children of the main
            // grammar node are not visited.
            CommonTree baseTreeNode = rootChilds[0] as CommonTree;

            // Make a MAIN node, which encapsulates the whole xpath
            INode mainNode = new MainTreeNode();

            // Create a context to store relevant information as it goes through the tree
            Context curContext = new Context(contextEntity, globalContextEntity, task, workflow);

            // Process the base tree node
            INode childNode = MakeXPathNode(mainNode, baseTreeNode, ref curContext, persistenceManager, errorList, innerAdvise,
                xpath);
            // A null child means some nested builder failed; whatever advises that builder added
            // are already in errorList.
            if(childNode != null)
            {
                mainNode.AddChild(childNode);
                rootNode = mainNode;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the string representing the xpath represented by the given node
        /// </summary>
        public static string ToString(INode baseNode)
        {
            // A null node renders as an empty string, so a missing operand or filter simply
            // contributes nothing to the text of its parent.
            if (baseNode == null)
                return string.Empty;

            // Each case renders one node kind and recurses through ToString, ToStringChildrenList
            // or ToStringItemList, so the output follows the shape of the tree.
            switch(baseNode.NodeType)
            {
                case NodeType.Main:
                    {
                        // Top-level children are joined with single spaces and no enclosing marks.
                        return ToStringChildrenList(baseNode.Children, null, null, " ");
                    }

                case NodeType.Filter:
                    {
                        // A filter prints as its children in square brackets, e.g. children
                        // printing a and b give "[a b]"; ToStringItemList appends this directly
                        // after the filtered item's value.
                        return ToStringChildrenList(baseNode.Children, "[", "]", " ");
                    }

                case NodeType.Rule:
                    {
                        RuleNode ruleNode = baseNode as RuleNode;
                        // Example: a rule node whose Rule.Name is Check prints as "<Rule:Check>".
                        return string.Format("<Rule:{0}>", ruleNode.Rule.Name);
                    }

                case NodeType.XPathFunction:
                    {
                        FunctionXPathNode funcNode = baseNode as FunctionXPathNode;
                        // The function name is followed by its single argument in parentheses,
                        // e.g. name count over an argument printing a.b gives "count(a.b)".
                        return string.Format("{0}({1})", funcNode.FunctionName, ToString(funcNode.Argument));
                    }

                case NodeType.XPath:
                    {
                        XPathNode xpathNode = baseNode as XPathNode;
                        // Items are joined with dots; absolute paths are wrapped in angle
                        // brackets, so items a and b print "<a.b>" when absolute and "a.b"
                        // otherwise.
                        if (xpathNode.IsAbsolute)
                            return ToStringItemList(xpathNode.Items, "<", ">", ".");
                        return ToStringItemList(xpathNode.Items, null, null, ".");
                    }
                case NodeType.Parentheses:
                    {
                        return ToStringChildrenList(baseNode.Children, "(", ")", " ");
                    }
                case NodeType.UnaryOperator:
                    {
                        UnaryOperatorNode uoNode = baseNode as UnaryOperatorNode;
                        // The operator text is passed as the right-hand identifier, so it is
                        // written after the operand: an operand printing x with OperatorDesc "is
                        // null" gives "x is null " including the padding spaces.
                        return ToStringChildrenList(baseNode.Children, null, " " + uoNode.OperatorDesc + " ", null);
                    }
                case NodeType.BinaryOperator:
                    {
                        BinaryOperatorNode boNode = baseNode as BinaryOperatorNode;
                        // Children are joined by the operator text padded with spaces, e.g.
                        // children printing a.b and 5 with = give "a.b = 5".
                        return ToStringChildrenList(baseNode.Children, null, null, " " + boNode.OperatorDesc + " ");
                    }
                case NodeType.NAryOperator:
                    {
                        NAryOperatorNode nNode = baseNode as NAryOperatorNode;
                        StringBuilder nExpr = new StringBuilder();

                        // Reads LeftOperand and RightOperandList rather than Children: left
                        // operand, padded operator, then the right operands in parentheses joined
                        // by commas without spaces, e.g. "a.id in (1,2,3)".
                        nExpr.Append(ToString(nNode.LeftOperand));
                        nExpr.Append(" " + nNode.OperatorDesc + " ");
                        
                        nExpr.Append(ToStringChildrenList(nNode.RightOperandList, "(", ")", ","));

                        return nExpr.ToString();
                    }
                case NodeType.SystemEntityId:
                    {
                        SystemEntityIdNode seiNode = baseNode as SystemEntityIdNode;
                        // Prints the Id of the loaded system entity rather than the literal that
                        // was typed in the xpath.
                        return seiNode.SystemEntity.Id.ToString();
                    }
                case NodeType.SimpleData:
                    {
                        SimpleDataNode sdNode = baseNode as SimpleDataNode;
                        // Literal nodes print the token text stored when they were built.
                        return sdNode.Value;
                    }
                case NodeType.Name:
                    {
                        NameNode nameNode = baseNode as NameNode;
                        return nameNode.Value;
                    }
                default:
                    {
                        // Any other node kind renders as an empty string.
                        return string.Empty;
                    }
            }
        }

        #endregion Public methods

        #region Private methods for parsing

        /// <summary>
        /// Creates a node of the the type specified by the type of <code>grammarNode</code>, model it as a logical node (INode), 
        /// adds it as a child of <code>parentNode</code>, and parses the children recursively.
        /// NOTICE THAT THE PARAMETER <code>curContext</code> WILL SERVE ONLY TO PROPPAGATE INFORMATION OF THE CURRENT ENTITY. 
        /// IT WILL NOT BE CHANGED.
        /// </summary>
        static INode MakeXPathNode(INode parentNode, ITree grammarNode, ref Context curContext, IPersistenceManager persistenceManager,
            AdviseDictionary errorList, Information innerAdvise, string xpath)
        {
            // A missing grammar node yields null, which every caller treats as failure.
            if (grammarNode == null)
                return null;
            // The guard lets only paths, functions and filters through without a parent;
            // TryLoadingXPathItem relies on this to build item filters with no parent. The other
            // kinds call AddChild on parentNode.
            if (grammarNode.Type != (int)GrammarNodeType.XPath &&
                grammarNode.Type != (int)GrammarNodeType.XPathFunction && 
                grammarNode.Type != (int)GrammarNodeType.XPathFilter &&
                parentNode == null)
                return null;

            INode node = null;
            // Dispatch on the ANTLR token type; a type with no case leaves node null, so an
            // unknown construct ends the build as a failure without an advise.
            switch((GrammarNodeType)grammarNode.Type)
            {
                // All Paths, relative and absolute 
                case GrammarNodeType.XPath:
                    {
                        // A relative path resolved against the current context; its items advance
                        // the shared Context object, so the caller sees the entity the path ends
                        // on and whether it ends with an id item.
                        node = new XPathNode(parentNode, false, true);

                        if (parentNode != null)
                        {
                            parentNode.AddChild(node);
                        }

                        // If any item fails to resolve, null is returned, although the XPathNode
                        // has already been attached to a non-null parent above.
                        if (!AddXPathItemsToXPath((XPathNode)node, grammarNode, curContext, persistenceManager, errorList, innerAdvise,
                            xpath))
                            return null;

                        break;
                    }
                case GrammarNodeType.XPathFunction:
                    {
                        // Name and argument extraction, node creation and attachment all happen in
                        // TryAddingXPathFunction.
                        if (!TryAddingXPathFunction(parentNode, grammarNode, curContext, persistenceManager, errorList, innerAdvise, xpath,
                            out node))
                            return null;

                        break;
                    }

                case GrammarNodeType.XPathFilter:
                    {
                        // Filter children are built in order against the same context; the first
                        // failing child aborts the filter.
                        node = new FilterXPathNode(parentNode);
                        
                        if (parentNode != null)
                        {
                            parentNode.AddChild(node);
                        }

                        if (!MakeXPathTree(node, grammarNode, curContext, persistenceManager, errorList, innerAdvise, xpath))
                            return null;

                        break;
                    }
                
                // An absolute path restarts from the global context entity. The resolved entity and
                // the id and file flags are then copied back so an enclosing operator can see them.
                case GrammarNodeType.XPathRoot: 
                    {
                        // The new context starts with both entity fields set to the global entity
                        // and both flags false, so the entity reached so far by the enclosing
                        // expression plays no part in resolving this path.
                        Context newContext = new Context(curContext.GlobalContextEntity, 
                            curContext.GlobalContextEntity, curContext.Task, curContext.Workflow);

                        node = new XPathNode(parentNode, true, false);
                        parentNode.AddChild(node);

                        if (!AddXPathItemsToXPath((XPathNode)node, grammarNode, newContext, persistenceManager, errorList, innerAdvise,
                            xpath))
                            return null;

                        // After these copies, any sibling built later with the same context
                        // continues from the entity the absolute path ended on.
                        curContext.HasEntityId = newContext.HasEntityId;
                        curContext.HasFileAttributeId = newContext.HasFileAttributeId;
                        curContext.ContextEntity = newContext.ContextEntity;

                        break;
                    }
                case GrammarNodeType.XPathSuper:
                    {
                        // Built like a relative path on the caller's own context, so its items
                        // continue from the current entity and update it.
                        node = new XPathNode(parentNode, false, false);
                        parentNode.AddChild(node);

                        if (!AddXPathItemsToXPath((XPathNode)node, grammarNode, curContext, persistenceManager, errorList, innerAdvise,
                            xpath))
                            return null;

                        break;
                    }

                case GrammarNodeType.XPathNowExpr:
                    {
                        // A now-expression produces no node; returning null makes the enclosing
                        // build fail, and no advise is added for it here.
                        return null;
                    }

                
                case GrammarNodeType.RuleExpression:
                    {
                        // Rule references are looked up by name; on failure a RuleNode may already
                        // be attached to the parent even though null is returned.
                        if (!TryAddingRuleExpression(parentNode, grammarNode, 
                            curContext, persistenceManager, errorList, innerAdvise, xpath, out node))
                        {
                            return null;
                        }
                        break;
                    }

                // Parentheses
                case GrammarNodeType.Parentheses:
                    {
                        // Unlike most cases, the parentheses node is not attached here; its
                        // children are built under it, and the node is returned for the caller to
                        // place.
                        node = new ParenthesesNode(parentNode);

                        if (!MakeXPathTree(node, grammarNode, curContext, persistenceManager, errorList, 
                            innerAdvise, xpath))
                            return null;
                        
                        break;
                    }
                
                // Operators, unary and binary
                case GrammarNodeType.AndToken:
                    {
                        // Each operator case maps its token type to an operator enum and keeps the
                        // token's own text as the description, which ToString later prints back.
                        if (!TryAddingBinaryOperator(parentNode, grammarNode, BinaryOperatorType.LogicalAnd, grammarNode.Text, curContext, persistenceManager,
                            errorList, innerAdvise, xpath, out node))
                            return null;

                        break;
                    }
                case GrammarNodeType.OrToken:
                    {
                        if (!TryAddingBinaryOperator(parentNode, grammarNode, BinaryOperatorType.LogicalOr, grammarNode.Text, curContext, persistenceManager,
                            errorList, innerAdvise, xpath, out node))
                            return null;

                        break;
                    }

                case GrammarNodeType.IsNullToken:
                    {
                        if (!TryAddingUnaryOperator(parentNode, grammarNode, UnaryOperatorType.IsNull, grammarNode.Text, curContext, persistenceManager,
                            errorList, innerAdvise, xpath, out node))
                            return null;
                        
                        break;
                    }
                case GrammarNodeType.IsNotNullToken:
                    {
                        if (!TryAddingUnaryOperator(parentNode, grammarNode, UnaryOperatorType.IsNotNull, grammarNode.Text, curContext, persistenceManager,
                            errorList, innerAdvise, xpath, out node))
                            return null;
                        break;
                    }

                case GrammarNodeType.GreaterThanOrEqualToken:
                    {
                        if (!TryAddingBinaryOperator(parentNode, grammarNode, BinaryOperatorType.GreaterOrEqualsThan, grammarNode.Text, curContext, persistenceManager,
                            errorList, innerAdvise, xpath, out node))
                            return null;
                        break;
                    }
                case GrammarNodeType.LessThanOrEqualToken:
                    {
                        if (!TryAddingBinaryOperator(parentNode, grammarNode, BinaryOperatorType.LesserOrEqualsThan, grammarNode.Text, curContext, persistenceManager,
                            errorList, innerAdvise, xpath, out node))
                            return null;
                        break;
                    }
                case GrammarNodeType.LessThanToken:
                    {
                        if (!TryAddingBinaryOperator(parentNode, grammarNode, BinaryOperatorType.LesserThan, grammarNode.Text, curContext, persistenceManager,
                            errorList, innerAdvise, xpath, out node))
                            return null;
                        break;
                    }
                case GrammarNodeType.GreaterThanToken:
                    {
                        if (!TryAddingBinaryOperator(parentNode, grammarNode, BinaryOperatorType.GreaterThan, grammarNode.Text, curContext, persistenceManager,
                            errorList, innerAdvise, xpath, out node))
                            return null;
                        break;
                    }
                case GrammarNodeType.EqualEqualToken:
                // Both spellings of equality produce Equals; since the description is the token
                // text, ToString reproduces whichever spelling was written.
                case GrammarNodeType.EqualToken:
                    {
                        if (!TryAddingBinaryOperator(parentNode, grammarNode, BinaryOperatorType.Equals, grammarNode.Text, curContext, persistenceManager, errorList,
                            innerAdvise, xpath, out node))
                            return null;

                        break;
                    }
                case GrammarNodeType.NotEqualToken:
                // Both inequality spellings map to NotEquals, again keeping the written spelling
                // for display.
                case GrammarNodeType.BangEqualToken:
                    {
                        if (!TryAddingBinaryOperator(parentNode, grammarNode, BinaryOperatorType.NotEquals, grammarNode.Text, curContext, persistenceManager, errorList,
                            innerAdvise, xpath, out node))
                            return null;

                        break;
                    }
                case GrammarNodeType.LikeToken:
                    {
                        if (!TryAddingBinaryOperator(parentNode, grammarNode, BinaryOperatorType.Like, grammarNode.Text, curContext, persistenceManager, errorList,
                            innerAdvise, xpath, out node))
                            return null;

                        break;
                    }

                case GrammarNodeType.In:
                    {
                        // In and NotIn build an n-ary node: one left operand followed by any
                        // number of right operands.
                        if (!TryAddingNAryOperator(parentNode, grammarNode, NAryOperatorType.InExpr, grammarNode.Text, curContext, persistenceManager, errorList,
                            innerAdvise, xpath, out node))
                            return null;
                        break;
                    }
                case GrammarNodeType.NotIn:
                    {
                        if (!TryAddingNAryOperator(parentNode, grammarNode, NAryOperatorType.NotInExpr, grammarNode.Text, curContext, persistenceManager, errorList,
                            innerAdvise, xpath, out node))
                            return null;
                        break;
                    }

                // Simple data
                case GrammarNodeType.NullToken:
                    {
                        // Literals keep the raw token text plus a type tag; Number literals are
                        // the ones the operator builders may later swap for system entity nodes.
                        node = new SimpleDataNode(parentNode, grammarNode.Text, SimpleDataType.Null);
                        parentNode.AddChild(node);
                        break;
                    }

                case GrammarNodeType.BooleanToken:
                    {
                        node = new SimpleDataNode(parentNode, grammarNode.Text, SimpleDataType.Boolean);
                        parentNode.AddChild(node);
                        break;
                    }

                case GrammarNodeType.NumberToken:
                    {
                        node = new SimpleDataNode(parentNode, grammarNode.Text, SimpleDataType.Number);
                        parentNode.AddChild(node);
                        break;
                    }

                case GrammarNodeType.StringToken:
                    {
                        node = new SimpleDataNode(parentNode, grammarNode.Text, SimpleDataType.Text);
                        parentNode.AddChild(node);
                        break;
                    }

                // Name node
                case GrammarNodeType.NameToken:
                    {
                        // A bare name token becomes a NameNode holding the token text.
                        node = new NameNode(parentNode, grammarNode.Text);
                        parentNode.AddChild(node);
                        break;
                    }
            }

            // Returns the built node, or null when the grammar type matched no case.
            return node;
        }

        /// <summary>
        /// Resolves each XPathItem child of a path grammar node in order and appends the results to
        /// xpathNode. Positions count from 0, so a.b.id yields items at positions 0, 1 and 2.
        /// Because Context is a class, curContext below is the caller's own object, and
        /// TryLoadingXPathItem advances its ContextEntity as each item resolves, so the caller sees
        /// the final entity. A non-item child or an unresolved item returns false at once, leaving
        /// earlier items in place.
        /// </summary>
        static bool AddXPathItemsToXPath(XPathNode xpathNode, ITree grammarNode, Context context,
            IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise, string xpath)
        {
            // Nothing to resolve counts as success.
            if (xpathNode == null || grammarNode == null)
                return true;

            // Save the entity so far, in case we need to get back
            Context curContext = context;
            
            IComplexXPathItem curItem = null;
            int curPosition = 0;

            // Go thru all tokens, processing them one at a time
            foreach (ITree child in ((CommonTree)grammarNode).Children)
            {
                if (child.Type == (int)GrammarNodeType.XPathItem)
                {
                    // Load the XPathItem, only if the current type is the expected one
                    if (!TryLoadingXPathItem(child, curPosition++, ref curContext, persistenceManager, errorList,
                        innerAdvise, xpath, out curItem))
                    {
                        return false;
                    }

                    xpathNode.AddItem(curItem);
                }
                else
                {
                    // Any child that is not an XPathItem makes the whole path invalid; no advise
                    // is added here.
                    return false;
                }
            }

            // True only when the path has at least one item and the last one is of type EntityId,
            // e.g. a.b.id; a path with no items sets it false.
            curContext.HasEntityId = (curItem != null && curItem.Type == XPathItemType.EntityId);
            return true;
        }

        /// <summary>
        /// Builds every child grammar node under baseNode, sharing one Context so that entity
        /// changes made by one child are seen by the next. The first child that yields null stops
        /// the loop and returns false, and children already built remain under baseNode. Each
        /// returned node is then passed to AddChild on baseNode.
        /// </summary>
        static bool MakeXPathTree(INode baseNode, ITree grammarNode, Context context,
            IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise, string xpath)
        {
            if (baseNode == null || grammarNode == null)
                return true;

            Context curContext = context;

            // Iterate through all children nodes
            foreach (ITree child in ((CommonTree)grammarNode).Children)
            {
                INode newChild = MakeXPathNode(baseNode, child, ref curContext, persistenceManager, errorList, 
                    innerAdvise, xpath);

                if (newChild != null)
                {
                    baseNode.AddChild(newChild);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a unary operator from the first child grammar node only; any further children are
        /// skipped. The operand is built on a clone of the context, so navigation inside it does
        /// not move the caller's entity. The operator node is attached to parentNode only after the
        /// operand succeeds, so a failed operand leaves nothing attached to the parent.
        /// </summary>
        static bool TryAddingUnaryOperator(INode parentNode, ITree baseTreeNode, 
                UnaryOperatorType operatorType, string operatorDesc, Context curContext, 
                IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise, 
                string xpath, out INode node)
        {
            node = null;

            UnaryOperatorNode uNode = new UnaryOperatorNode(parentNode, operatorType, operatorDesc);

            INode childNode = null;

            // Go thru all children nodes
            foreach (ITree child in ((CommonTree)baseTreeNode).Children)
            {
                // Process the first child only
                if (childNode == null)
                {
                    Context newContext = curContext.Clone();

                    childNode = MakeXPathNode(uNode, child, ref newContext, persistenceManager,
                        errorList, innerAdvise, xpath);

                    if (childNode == null)
                    {
                        return false;
                    }
                }
            }

            uNode.Operand = childNode;
            parentNode.AddChild(uNode);
            node = uNode;

            return true;
        }

        /// <summary>
        /// Builds a binary operator from the first two child grammar nodes, each on its own clone
        /// of the context, and ignores any further children. The left operand's clone is inspected
        /// after building: its HasEntityId flag and the entity it ended on decide whether a numeric
        /// right operand is replaced by a system entity node.
        /// </summary>
        static bool TryAddingBinaryOperator(INode parentNode, ITree baseTreeNode, BinaryOperatorType operatorType,
            string operatorDesc, Context curContext, IPersistenceManager persistenceManager, 
            AdviseDictionary errorList, Information innerAdvise, string xpath, out INode node)
        {
            node = null;
                
            BinaryOperatorNode bNode = new BinaryOperatorNode(parentNode, operatorType, operatorDesc);
            bool hasEntityIdItem = false;
            Entity lastContextEntity = null;

            INode leftOperand = null;
            INode rightOperand = null;

            // Go thru all children nodes
            foreach (ITree child in ((CommonTree)baseTreeNode).Children)
            {
                // Process the first child only
                if (leftOperand == null)
                {
                    Context newContext = curContext.Clone();
                    leftOperand = MakeXPathNode(bNode, child, ref newContext, persistenceManager,
                        errorList, innerAdvise, xpath);

                    if (leftOperand == null)
                        return false;

                    // Captured from the left operand only; the right operand's clone is discarded,
                    // so nothing it resolves affects the check below.
                    hasEntityIdItem = newContext.HasEntityId;
                    lastContextEntity = newContext.ContextEntity;
                }
                else if (rightOperand == null)
                {
                    Context newContext = curContext.Clone();
                    rightOperand = MakeXPathNode(bNode, child, ref newContext, persistenceManager,
                        errorList, innerAdvise, xpath);

                    if (rightOperand == null)
                        return false;
                }
            }

            bNode.LeftOperand = leftOperand;
            bNode.RightOperand = rightOperand;

            // Substitution needs IsSystemEntityId to pass, a non-null entity and a ContentType of
            // 1. Example: for x.id = 5 where the left path ends on an id item of an entity with Id
            // 42 and ContentType 1, the literal 5 is looked up and replaced by a
            // SystemEntityIdNode; with an entity Id of 10000 or more, or a string literal, the
            // right operand stays as written.
            if (IsSystemEntityId(bNode, hasEntityIdItem, lastContextEntity) 
                                    && lastContextEntity != null 
                                    && lastContextEntity.ContentType == 1)
            {
                // A failed lookup fails the whole operator before it is attached to parentNode.
                if(!TryLoadingSystemEntity(bNode, lastContextEntity, persistenceManager, errorList, innerAdvise, xpath, out rightOperand))
                {
                    return false;
                }
               
                // Only the RightOperand property is swapped; the children that MakeXPathNode
                // attached to bNode are left as they are, and ToString of a binary node reads
                // those children.
                bNode.RightOperand = rightOperand;
            }

            // Attached last, so the parent only receives operators whose operands were all built.
            parentNode.AddChild(bNode);
            node = bNode;

            return true;
        }

        /// <summary>
        /// Same pattern as the binary builder, except every child after the first becomes a right
        /// operand, in order. Each operand is built on its own clone of the context, and the left
        /// operand's flag and entity decide system entity substitution for the numeric right
        /// operands.
        /// </summary>
        static bool TryAddingNAryOperator(INode parentNode, ITree baseTreeNode, NAryOperatorType operatorType,
            string operatorDesc, Context curContext, IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise, 
            string xpath, out INode node)
        {
            node = null;

            NAryOperatorNode nNode = new NAryOperatorNode(parentNode, operatorType, operatorDesc);
            bool hasEntityIdItem = false;
            Entity lastContextEntity = null;

            INode leftOperand = null;
            List<INode> rightOperands = new List<INode>();

            // Go thru all children nodes
            foreach (ITree child in ((CommonTree)baseTreeNode).Children)
            {
                // Process the first child only
                if (leftOperand == null)
                {
                    Context newContext = curContext.Clone();
                    leftOperand = MakeXPathNode(nNode, child, ref newContext, persistenceManager,
                        errorList, innerAdvise, xpath);

                    if (leftOperand == null)
                        return false;

                    hasEntityIdItem = newContext.HasEntityId;
                    lastContextEntity = newContext.ContextEntity;
                }
                else
                {
                    Context newContext = curContext.Clone();
                    INode rightOperand = MakeXPathNode(nNode, child, ref newContext, persistenceManager,
                        errorList, innerAdvise, xpath);

                    if (rightOperand == null)
                        return false;

                    rightOperands.Add(rightOperand);
                }
            }

            nNode.LeftOperand = leftOperand;
            nNode.RightOperandList = rightOperands;

            // Same conditions as the binary case; when they hold, every Number literal in the list
            // is looked up, e.g. (1,'x',2) becomes two system entity nodes around the unchanged
            // 'x'.
            if (IsSystemEntityId(nNode, hasEntityIdItem, lastContextEntity)
                      && lastContextEntity != null
                      && lastContextEntity.ContentType == 1)
            {
                if (!TryLoadingSystemEntity(nNode, lastContextEntity, persistenceManager, errorList, innerAdvise, xpath, out rightOperands))
                {
                    return false;
                }

                // ToString renders n-ary nodes from RightOperandList, so the printed form shows
                // the loaded system entity ids.
                nNode.RightOperandList = rightOperands;
            }

            parentNode.AddChild(nNode);
            node = nNode;

            return true;
        }

        /// <summary>
        /// Decides whether the right-hand numbers of a comparison are read as system entity ids. It
        /// returns true only for Equals and NotEquals binary nodes, or In and NotIn n-ary nodes,
        /// whose left operand is a path ending on an id item, whose right side holds a Number
        /// literal, and whose entity is null or has an Id below 10000; every other node kind or
        /// operator gives false.
        /// </summary>
        static bool IsSystemEntityId(INode node, bool hasEntityIdItem, Entity lastContextEntity)
        {
            if (node.NodeType == NodeType.BinaryOperator)
            {
                BinaryOperatorNode binaryNode = (BinaryOperatorNode)node;
                switch (binaryNode.OperatorType)
                {
                    case BinaryOperatorType.Equals:
                    case BinaryOperatorType.NotEquals:
                        {
                            if (binaryNode.LeftOperand.NodeType != PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes.NodeType.XPath)
                            {
                                return false;
                            }

                            if (!hasEntityIdItem)
                            {
                                return false;
                            }

                            if (binaryNode.RightOperand.NodeType != PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes.NodeType.SimpleData)
                            {
                                return false;
                            }

                            SimpleDataNode simpleRightNode = (SimpleDataNode)binaryNode.RightOperand;
                            if (simpleRightNode.Type != SimpleDataType.Number)
                            {
                                return false;
                            }

                            // An entity Id of 9999 passes this test and 10000 does not; a null
                            // entity passes here, but both callers also require a non-null entity.
                            if (lastContextEntity != null 
                                && lastContextEntity.Id >= 10000)
                            {
                                return false;
                            }

                            return true;
                        }
                }
            }
            else if (node.NodeType == NodeType.NAryOperator)
            {
                NAryOperatorNode nNode = (NAryOperatorNode)node;
                switch (nNode.OperatorType)
                {
                    case NAryOperatorType.InExpr:
                    case NAryOperatorType.NotInExpr:
                        {
                            if (nNode.LeftOperand.NodeType != PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes.NodeType.XPath)
                            {
                                return false;
                            }

                            if (!hasEntityIdItem)
                            {
                                return false;
                            }

                            // One Number anywhere in the list is enough; the other operands may be
                            // strings, paths or anything else.
                            bool isThereAnyNumber = false;
                            foreach (INode operandNode in nNode.RightOperandList)
                            {
                                if (operandNode.NodeType == PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes.NodeType.SimpleData)
                                {
                                    SimpleDataNode simpleOperandNode = (SimpleDataNode)operandNode;
                                    if (simpleOperandNode.Type == SimpleDataType.Number)
                                    {
                                        isThereAnyNumber = true;
                                        break;
                                    }
                                }
                            }

                            if (!isThereAnyNumber)
                            {
                                return false;
                            }

                            if (lastContextEntity != null
                                && lastContextEntity.Id >= 10000)
                            {
                                return false;
                            }

                            return true;
                        }
                }
            }

            return false;
        }

        /// <summary>
        /// Looks up the system entity named by the numeric right operand and returns a
        /// SystemEntityIdNode for it, parented to bNode. The cast relies on the caller having
        /// checked that the right operand is a Number SimpleDataNode. The literal text is passed
        /// unchanged as the search id; a null result from SystemEntityHelper means failure, and
        /// this method adds no advise of its own.
        /// </summary>
        static bool TryLoadingSystemEntity(BinaryOperatorNode bNode, Entity contextEntity, 
            IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise, string xpath,
            out INode node)
        {
            node = null;
            SimpleDataNode rightSimpleDataNode = (SimpleDataNode)bNode.RightOperand;
            string searchEntityId = rightSimpleDataNode.Value;

            ISystemEntity systemEntity = SystemEntityHelper.ReturnCorrespondentSystemEntity(contextEntity, persistenceManager, searchEntityId, errorList, innerAdvise);
            
            if (systemEntity == null)
            {
                return false;
            }

            node = new SystemEntityIdNode(bNode, systemEntity);
            return true;
        }

        /// <summary>
        /// Builds a replacement right-operand list: Number literals are looked up and replaced by
        /// SystemEntityIdNode objects parented to nNode, and all other operands are kept in their
        /// original order. The first lookup that returns null aborts with false, and the caller
        /// then returns false without using the partial list.
        /// </summary>
        static bool TryLoadingSystemEntity(NAryOperatorNode nNode, Entity contextEntity, 
            IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise, string xpath,
            out List<INode> nodes)
        {
            nodes = new List<INode>();
            
            foreach (INode child in nNode.RightOperandList)
            {
                INode tempNode = child;

                if (child.NodeType == NodeType.SimpleData)
                {
                    SimpleDataNode simpleDataNode = (SimpleDataNode)child;
                    if (simpleDataNode.Type == SimpleDataType.Number)
                    {
                        string searchEntityId = simpleDataNode.Value;

                        ISystemEntity systemEntity = SystemEntityHelper.ReturnCorrespondentSystemEntity(contextEntity, persistenceManager, searchEntityId, errorList, innerAdvise);

                        if (systemEntity == null)
                        {
                            return false;
                        }

                        tempNode = new SystemEntityIdNode(nNode, systemEntity);
                    }
                }

                nodes.Add(tempNode);
            }
 
            return true;
        }

        /// <summary>
        /// Builds a RuleNode from the first NameToken child of the rule expression. When the name
        /// is missing, and when the rule cannot be found, a RuleNode is still attached to
        /// parentNode and returned through node, but the method returns false, so MakeXPathNode
        /// reports failure. For a present name, ReadRuleByNameAndIdWorkflow adds the advise for a
        /// missing or ambiguous rule.
        /// </summary>
        static bool TryAddingRuleExpression(INode parentNode, ITree baseNode, Context curContext, IPersistenceManager persistenceManager, 
            AdviseDictionary errorList, Information innerAdvise, string xpath, out INode node)
        {
            INode ruleNode = null;

            ITree nameNode = GetNameNode(baseNode);
            string ruleName = null;
            if(nameNode != null)
            {
                ruleName = nameNode.Text;
            }

            if (ruleName == null)
            {
                PrireNor.PL.Entities.Validations.Advise.Error err = new PrireNor.PL.Entities.Validations.Advise.Error(string.Format(
                    PrirenorObjectsErrorMessages.XPathComplexManager_ErrorRuleNotFound, xpath));
                err.InnerAdvise = innerAdvise;
                errorList.Add(err);

                ruleNode = new RuleNode(parentNode, null);

                parentNode.AddChild(ruleNode);
                node = ruleNode;

                return false;
            }

            Rule rule = ReadRuleByNameAndIdWorkflow(curContext, xpath, ruleName, persistenceManager, errorList, innerAdvise);

            ruleNode = new RuleNode(parentNode, rule);
            parentNode.AddChild(ruleNode);
            node = ruleNode;

            // Success means a rule was found; when several matched, the first is used and true is
            // returned even though an advise was added.
            return rule != null;
        }

        /// <summary>
        /// Finds a rule by name, preferring one bound to the current workflow and falling back to
        /// one with no workflow. The workflow comes from the context's Workflow, or from its Task's
        /// Workflow when that is null; with neither, only the generic query runs. An empty result
        /// adds a not-found error and returns null, more than one match adds an error but still
        /// returns the first, and exactly one match is returned without advise.
        /// </summary>
        static Rule ReadRuleByNameAndIdWorkflow(Context curContext, string xpath, string ruleName, IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise)
        {
            Rule rule = null;

            if (ruleName != null)
            {
                // Search the workflow where the xpath is processed
                Workflow workflow = null;
                if (curContext.Workflow != null)
                {
                    workflow = curContext.Workflow;
                }
                else if (curContext.Task != null)
                {
                    workflow = curContext.Task.Workflow;
                }

                List<Rule> rules = null;
                // Single quotes are doubled so the name stays inside the quoted literal of the
                // query text, e.g. it's becomes it''s.
                string escapedRuleName = ruleName.Replace("'", "''");

                // Search specified rule first
                if (workflow != null)
                {
                    // Example: rule Check in workflow 7 gives the query ruleName = 'Check' and
                    // idWorkflow = 7.
                    string query = string.Format("ruleName = '{0}' and idWorkflow = {1}", escapedRuleName, workflow.Id);
                    rules = persistenceManager.Query<Rule>(query);
                }

                // Search generic rule
                if (rules == null || rules.Count == 0)
                {
                    // Runs when no workflow is known or the workflow-specific query returned
                    // nothing.
                    string query = string.Format("ruleName = '{0}' and idWorkflow is null", escapedRuleName);
                    rules = persistenceManager.Query<Rule>(query);
                }


                if (rules == null || rules.Count == 0)
                {
                    PrireNor.PL.Entities.Validations.Advise.Error err = new PrireNor.PL.Entities.Validations.Advise.Error(string.Format(
                        PrirenorObjectsErrorMessages.XPathComplexManager_ErrorRuleNameNotFound, xpath, ruleName));
                    err.InnerAdvise = innerAdvise;
                    errorList.Add(err);
                }
                else if (rules.Count > 1)
                {
                    PrireNor.PL.Entities.Validations.Advise.Error err = new PrireNor.PL.Entities.Validations.Advise.Error();
                    err.Name = string.Format(PrirenorObjectsErrorMessages.XPathComplexManager_ErrorRuleNameMoreThanOne, xpath, ruleName);
                    err.InnerAdvise = innerAdvise;
                    errorList.Add(err);

                    // Ambiguity is reported but does not stop the build; which match is first
                    // depends on the order in which the query returns rows.
                    rule = rules[0];
                }
                else
                {
                    rule = rules[0];
                }
            }

            return rule;
        }

        /// <summary>
        /// Resolves one path item: its name token against the current entity, then its optional
        /// filter. If several name or filter children exist, the last of each wins. The
        /// ContextEntity field of curContext is passed by reference into TryParsingItem, so
        /// resolving the item moves the shared context to the item's target entity before the
        /// filter is built.
        /// </summary>
        static bool TryLoadingXPathItem(ITree baseNode, int pos, ref Context curContext,
            IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise, string xpath,
            out IComplexXPathItem xpathItem)
        {
            ITree itemNameNode = null;
            ITree filterNode = null;
            // Iterate through all children nodes
            foreach (ITree child in ((CommonTree)baseNode).Children)
            {
                if (child.Type == (int)GrammarNodeType.NameToken)
                {
                    itemNameNode = child;
                }
                else if (child.Type == (int)GrammarNodeType.XPathFilter)
                {
                    filterNode = child;
                }
            }

            string itemName = null;
            if(itemNameNode != null)
            {
                itemName = itemNameNode.Text;
            }
            
            IXPathItem innerXpathItem;
            if (TryParsingItem(itemName, pos, ref curContext.ContextEntity, curContext.Task,
                curContext.Workflow, persistenceManager, errorList, innerAdvise, out innerXpathItem))
            {
                // The resolved simple item is wrapped so it can carry a filter node.
                xpathItem = new ComplexItem(innerXpathItem);
            }
            else
            {
                // An item that resolves neither as a simple item nor as a scope is reported with
                // its name and ends the path.
                PrireNor.PL.Entities.Validations.Advise.Error err = new PrireNor.PL.Entities.Validations.Advise.Error(
                        string.Format(PrirenorObjectsErrorMessages.XPathComplexManager_ErrorAttributeNotFound, xpath, itemName));
                err.InnerAdvise = innerAdvise;
                errorList.Add(err);

                xpathItem = null;
                return false;
            }


            // If the xpathItem is a relationship, 
            // tries to load the filter
            if (filterNode != null)
            {
                // The filter is built on a clone, so its own paths start from the entity this item
                // leads to and cannot move the outer path's entity.
                Context newContext = curContext.Clone();

                // Built with no parent, which MakeXPathNode's guard admits for a filter grammar
                // node; a null result fails the item without an advise from this method.
                xpathItem.FilterNode = MakeXPathNode(null, filterNode, ref newContext, persistenceManager, errorList,
                    innerAdvise, xpath);
                if (xpathItem.FilterNode == null)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the first NameToken child of the node, or null when there is none; later name
        /// tokens are ignored.
        /// </summary>
        static ITree GetNameNode(ITree rootNode)
        {
            // Iterate through all children nodes
            foreach (ITree child in ((CommonTree)rootNode).Children)
            {
                if (child.Type == (int)GrammarNodeType.NameToken)
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Splits the function grammar node into a name and one argument: a NameToken or ScopeToken
        /// child gives the name, the last such child winning, and the first other child is the
        /// argument. A second non-name child, or a missing name or argument, returns false with no
        /// advise. The function node is attached to parentNode before its argument is built, and
        /// the argument uses the caller's context object itself rather than a clone, so navigation
        /// inside it moves the shared entity.
        /// </summary>
        static bool TryAddingXPathFunction(INode parentNode, ITree grammarNode, Context curContext,
            IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise, string xpath, out INode node)
        {
            node = null;

            ITree funcNameNode = null;
            ITree exprNode = null;

            // Iterate through all children nodes
            foreach (ITree child in ((CommonTree)grammarNode).Children)
            {
                if (child.Type == (int)GrammarNodeType.NameToken)
                {
                    funcNameNode = child;
                }
                else if (child.Type == (int)GrammarNodeType.ScopeToken)
                {
                    funcNameNode = child;
                }
                else if (exprNode == null)
                {
                    exprNode = child;
                }
                else
                {
                    return false;
                }
            }

            if (funcNameNode == null || exprNode == null)
            {
                node = null;
                return false;
            }

            FunctionXPathNode fNode = new FunctionXPathNode(parentNode, funcNameNode.Text);
            parentNode.AddChild(fNode);

            INode argNode = MakeXPathNode(fNode, exprNode, ref curContext, persistenceManager, errorList, innerAdvise, xpath);
            // On argument failure the function node stays attached to the parent while the call
            // reports false.
            if (argNode == null)
                return false;

            fNode.Argument = argNode;

            node = fNode;
            return true;
        }

        /// <summary>
        /// Resolves a single item name against the current entity: first through
        /// TryParsingItemSimple, then as a task scope, then as a workflow scope. The flags handed
        /// to TryParsingItemSimple are locals that start false on each call. On success
        /// contextEntity may be moved to the entity the item leads to, so the next item resolves
        /// from there; on failure it returns false with newXPathItem null.
        /// </summary>
        static bool TryParsingItem(string xpathItem, int pos, ref Entity contextEntity, Task task, Workflow workflow,
            IPersistenceManager persistenceManager, AdviseDictionary errorList, Information innerAdvise, out IXPathItem newXPathItem)
        {
            // Make it easier in order to call TryParsingItemSimple without too many arguments
            bool isFactItemXPath = false;
            bool isEntity = false;
            ScopeItemDefinition scope;
            bool isFileAttribute = false;
                        
            // Try first as simple item 
            if (TryParsingItemSimple(xpathItem, pos, persistenceManager, ref contextEntity, ref isFactItemXPath, ref isFileAttribute, ref isEntity,
                out newXPathItem))
            {
                return true;
            }

            // Otherwise, load the particular XPathItem constructor and try to load it
            if (CommonSimpleXPathParser.IsTaskScope(xpathItem, task, persistenceManager, out scope))
            {
                // A task scope always replaces the context entity with the scope's entity.
                newXPathItem = new ScopeAttributeItem(scope, pos);
                contextEntity = scope.Entity;
                return true;
            }
            else if (CommonSimpleXPathParser.IsWorkflowScope(xpathItem, workflow, persistenceManager, out scope))
            {
                if (scope.ItemType == 3)
                    isFactItemXPath = true;
                
                newXPathItem = new ScopeAttributeItem(scope, pos);

                // Unlike the task scope, a workflow scope without an entity leaves the context
                // entity unchanged.
                if (scope.Entity != null)
                {
                    // Set the workflow entity as context
                    // Ex: cases.myentity.attribute
                    contextEntity = scope.Entity;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Trys the parsing item.
        /// </summary>
        /// <param name="xpathItem">The xpath item.</param>
        /// <param name="pos">The pos.</param>
        /// <param name="persistenceManager">The persistence manager.</param>
        /// <param name="contextEntity">The process entity.</param>
        /// <param name="isFactItemXPath">if set to <c>true</c> [is fact item X path].</param>
        /// <param name="isEntity">set to <c>true</c> when the item after a fact is checked as the entity itself.</param>
        /// <param name="isFileAttribute">if set to <c>true</c> [the previous item is a file attribute].</param>
        /// <param name="newXPathItem">New X path item.</param>
        /// <returns>true if succesful.</returns>
        public static bool TryParsingItemSimple(string xpathItem, int pos, IPersistenceManager persistenceManager,
            ref Entity contextEntity, ref bool isFactItemXPath, ref bool isEntity, ref bool isFileAttribute, out IXPathItem newXPathItem)
        {
            // Cleared so every false return leaves the out value null.
            newXPathItem = null;

            // Item is "id" or "surrogateKey"
            // we do not need to parse further the xpathItem. Just put the entity as context
            if (xpathItem.Equals("id", StringComparison.InvariantCultureIgnoreCase) ||
               (contextEntity != null && xpathItem.Equals(contextEntity.SurrogateKey, StringComparison.InvariantCultureIgnoreCase)))
            {
                // Checked before anything else and ignoring case, so id, ID or the entity's
                // SurrogateKey resolve to an id item even if an attribute has the same name; the
                // context entity is not changed.
                newXPathItem = new EntityIdAttributeItem(contextEntity, xpathItem, pos);
                return true;
            }

            if(isFileAttribute)
            {
                // The flag is consumed by this call whether or not the item matches; only fileName
                // and data are accepted after a file attribute, and anything else falls through to
                // the normal lookups.
                isFileAttribute = false;
                if(xpathItem.Equals("fileName", StringComparison.InvariantCultureIgnoreCase) ||
                    xpathItem.Equals("data", StringComparison.InvariantCultureIgnoreCase))
                {
                    newXPathItem = new FileAttributeItem(xpathItem, pos);
                    return true;
                }
            }

            // If the last xpath item, obtained the fact, tries to parse the item from the
            // target entity
            if (isFactItemXPath)
            {
                // After a fact only the target entity's own name is accepted; the flag is
                // consumed, and any other name fails without trying attributes or facts.
                isFactItemXPath = false;
                isEntity = true;

                // After a fact only the target entity itself is accepted
                if (IsSameEntity(contextEntity, xpathItem, ref isEntity, out newXPathItem))
                {
                    return true;
                }

                return false;
            }


            // ** LOAD THE BASIC XPATH ITEM CONSTRUCTORS ** ///

            // Entity attribute, ignore game rules and relationships
            PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute att;
            if (contextEntity != null &&
                CommonSimpleXPathParser.IsEntityAttribute(xpathItem, contextEntity, persistenceManager, out att))
            {
                // An attribute whose AttributeType is 1002 sets isFileAttribute, so the next call
                // made with the same flag variable accepts fileName or data.
                if(att.AttributeType == 1002)
                {
                    isFileAttribute = true;
                }
                newXPathItem = new EntityAttributeItem(att, pos);
                // The context moves to the attribute's RelatedEntity, against which the next item
                // is resolved.
                contextEntity = att.RelatedEntity;
                return true;
            }

            // Entity relationship
            Fact fact;
            if (contextEntity != null &&
                CommonSimpleXPathParser.IsFact(xpathItem, contextEntity, persistenceManager, out fact))
            {
                // A fact moves the context to its RightEntity and sets the flag, so the next call
                // made with the same flag variables must name that right entity itself.
                isFactItemXPath = true;
                newXPathItem = new FactItem(fact, pos);
                contextEntity = fact.RightEntity;
                return true;
            }

            // Neither an attribute nor a fact of the current entity; the caller then tries the
            // scopes.
            return false;
        }

        /// <summary>
        /// Matches the item against the context entity's Name, ignoring case, and on a match
        /// returns an EntityItem for that entity with position 0 regardless of where the item
        /// appears. A null entity or a different name returns false with a null item.
        /// </summary>
        static bool IsSameEntity(Entity contextEntity, string xpathItem, ref bool isEntity, out IXPathItem newXPathItem)
        {
            newXPathItem = null;

            if (contextEntity == null)
                return false;

            // Tries to interpret item as the same entity
            if (contextEntity.Name.Equals(xpathItem, StringComparison.InvariantCultureIgnoreCase))
            {
                isEntity = true;
                newXPathItem = new EntityItem(contextEntity, 0);
                return true;
            }

            return false;
        }

        #endregion Private methods for parsing

        #region Private methods for string conversion

        /// <summary>
        /// Writes leftIdentifier, then each child's ToString with separator between them, then
        /// rightIdentifier; null identifiers are skipped and a null list gives just the
        /// identifiers, e.g. "[]". A null separator adds nothing between children, since
        /// concatenating null with a string yields that string.
        /// </summary>
        static string ToStringChildrenList(IList<INode> list, string leftIdentifier, string rightIdentifier, string separator)
        {
            StringBuilder map = new StringBuilder();

            if (leftIdentifier != null)
            {
                map.Append(leftIdentifier);
            }
            
            if (list != null)
            {
                // Iterates through all items in the list passed in.
                bool first = true;
                foreach (INode childNode in list)
                {
                    if (first)
                    {
                        map.Append(ToString(childNode));
                        first = false;
                    }
                    else
                    {
                        map.Append(separator + ToString(childNode));
                    }
                }
            }

            if (rightIdentifier != null)
            {
                map.Append(rightIdentifier);
            }
            return map.ToString();
        }

        /// <summary>
        /// Same layout as ToStringChildrenList for path items: each item prints its ValueItem,
        /// followed directly by its filter text when it has one, e.g. items a and b, with b
        /// filtered on c = 1, and a dot separator give "a.b[c = 1]".
        /// </summary>
        static string ToStringItemList(IList<IComplexXPathItem> list, string leftIdentifier, string rightIdentifier, string separator)
        {
            StringBuilder map = new StringBuilder();

            if (leftIdentifier != null)
            {
                map.Append(leftIdentifier);
            }

            if (list != null)
            {
                // Iterates through all items in the list passed in.
                bool first = true;
                string curVS;
                foreach (IComplexXPathItem item in list)
                {
                    if(!item.HasFilter)
                    {
                        curVS = item.ValueItem;
                    }
                    else
                    {
                        curVS = string.Format("{0}{1}", item.ValueItem, ToString(item.FilterNode));
                    }

                    if (first)
                    {
                        map.Append(curVS);
                        first = false;
                    }
                    else
                    {
                        map.Append(separator + curVS);
                    }
                }
            }

            if (rightIdentifier != null)
            {
                map.Append(rightIdentifier);
            }

            return map.ToString();
        }

        #endregion
    }
}
