/*
 * Walks a parsed syntax tree of JSNode objects recursively and turns it into semantic data:
 * method-call, known-array, xpath and argument expressions, and variable and function definitions.
 * Every node passes through LoadExpressions, which dispatches on the node-type string to a
 * handler. Handlers recurse back into LoadExpressions for child nodes. Each definition carries a
 * VariableScope, a line range taken from token positions. It usually runs from the declaring line
 * to the end line of the enclosing scope, or to int.MaxValue when there is no scope. All results,
 * contexts and warnings go to the single ExpressionReplacementSolver passed to the constructor,
 * which is the only state the class keeps.
 */
using Prirenor.RulesAnalysis.ASTParsing;
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;
using Prirenor.RulesAnalysis.StaticAnalysis.Expressions;
using Prirenor.RulesAnalysis.StaticAnalysis.KnownMethods;
using GOLD;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.RulesAnalysis.StaticAnalysis.Expand
{
    /// <summary>
    /// Translates from syntactic to semantic expression model, stores already solved semantic expressions.
    /// </summary>
    internal class ExpressionLoader
    {
        /// <summary>
        /// Receives every definition, context, warning and solve request made by this loader. It is
        /// set once by the constructor and never replaced.
        /// </summary>
        private ExpressionReplacementSolver replacementSolver;

        /// <summary>
        /// The first child's text picks the loop kind. For a for-loop, the child count picks how
        /// the header is loaded. With 7 children, children 2 and 4 are an assignment target and
        /// value. With 8 children, children 3 and 5 are a declared name and its initializer. With
        /// more than 8 children, the children between the keyword and the last two are loaded
        /// generically.
        /// </summary>
        private void CreateIterationStatement(JSNode node, VariableScope scope)
        {
            string iterationKind = node.ChildNodes[0].ToString();
            bool isDoWhile = iterationKind == "do";
            bool isFor = iterationKind == "for";
            bool isWhile = iterationKind == "while";
            int count = node.ChildNodes.Count;

            // A for-loop body is its last child. A do-while body is child 1 and its condition
            // child 4. A while body is child 4 and its condition child 2.
            JSNode statementNode = isFor ? node.ChildNodes[count - 1]
                : isDoWhile ? node.ChildNodes[1]
                : isWhile ? node.ChildNodes[4]
                : null;

            // Header and body share the body's line range, so a header variable is visible from
            // its own line to the body's last line.
            VariableScope blockScope = GetBlockScope(statementNode);

            if (isFor && count == 7)
            {
                CreateAssignment(node.ChildNodes[2], node.ChildNodes[4], blockScope);
            }
            if (isFor && count == 8)
            {
                CreateVariableDeclaration(node.ChildNodes[3], node.ChildNodes[5], blockScope);
            }
            if (isFor && count > 8)
            {
                // The last two children are excluded, and the body (the last child) is loaded at
                // the end. Example: with 10 children, indices 2 to 7 are loaded here.
                for (int i = 2; i < count - 2; i++)
                {
                    LoadExpressions(node.ChildNodes[i], blockScope);
                }
            }
            // A 12-child for-loop also satisfies the count > 8 test, so indices 2 to 9 are loaded
            // first. Child 3 is then declared without an initializer, and children 6 and 9 are
            // loaded again.
            if (isFor && count == 12)
            {
                CreateVariableDeclaration(node.ChildNodes[3], null, blockScope);
                LoadExpressions(node.ChildNodes[6], blockScope);
                LoadExpressions(node.ChildNodes[9], blockScope);
            }
            if (isWhile)
            {
                LoadExpressions(node.ChildNodes[2], blockScope);
            }
            if (isDoWhile)
            {
                LoadExpressions(node.ChildNodes[4], blockScope);
            }

            // The body is loaded after the header, so definitions made in the header are already
            // registered with the solver when the body's uses are seen.
            LoadExpressions(statementNode, blockScope);
        }

        private VariableScope GetBlockScope(JSNode statement)
        {
            JSNode block = statement.NodeType == "Block" ? statement
                : statement.ChildNodes[0].NodeType == "Block" ? statement.ChildNodes[0]
                : null;

            Token first, last;
            if (block == null)
            {
                first = last = statement.GetFirstValidToken();
            }
            else
            {
                // The line range runs from the token of the block's first child to the token of
                // its last child.
                first = block.ChildNodes[0].Token;
                last = block.ChildNodes[block.ChildNodes.Count - 1].Token;
            }

            return new VariableScope { StartLine = first.Position().Line, EndLine = last.Position().Line };

        }

        /// <summary>
        /// Computes its own scope from the tokens of the first and last children. Only children of
        /// the four statement kinds listed are loaded, so other children of the block are skipped.
        /// A nested Block reached through LoadExpressions also comes here and gets its own line
        /// range instead of the caller's scope.
        /// </summary>
        public void ProcessBlock(JSNode block)
        {
            GOLD.Token firstToken = block.ChildNodes[0].Token;
            GOLD.Token lastToken = block.ChildNodes[block.ChildNodes.Count - 1].Token;

            VariableScope blockScope = new VariableScope { StartLine = firstToken.Position().Line, EndLine = lastToken.Position().Line };

            foreach (JSNode child in block.ChildNodes)
            {
                if (child.NodeType == "Statement" || child.NodeType == "Statement List" || child.NodeType == "Expression Statement" || child.NodeType == "Variable Statement")
                {
                    LoadExpressions(child, blockScope);
                }
            }
        }

        internal ExpressionLoader(ExpressionReplacementSolver expReplacementSolver)
        {
            replacementSolver = expReplacementSolver;
        }

        /// <summary>
        /// Analyse the given AST node, its descendants, and create relevant semantic expressions.
        /// If the given node, or any of its descendants is a reference to a prirenor rule, then 'mark'
        /// such semantic expression with the specific definition of the invoked rule (already invoking
        /// LoadRule, in order to account for it in dependencies).
        /// </summary>
        /// <param name="node">Syntax node to semantically analyse.</param>
        /// <param name="scope">Scope of the function</param>
        internal Expression LoadExpressions(JSNode node, VariableScope scope = null)
        {
            // Only arrays, calls and xpath expressions produce a value. Every statement-like case
            // returns null, and callers such as CreateAssignment then treat the right side as
            // having no expression.
            Expression returnValue = null;

            switch (node.NodeType)
            {
                case "Array Expression":
                    returnValue = CreateMethodArray(node);
                    break;
                case "Call Expression":
                    returnValue = CreateMethodCall(node);
                    break;
                case "Prirenor XPath Expression":
                    returnValue = CreatePrirenorXPathExpression(node);
                    break;
                case "Assignment Expression":
                    CreateAssignmentExpression(node, scope);
                    break;
                case "Variable Declaration":
                    CreateVariableDeclarationExpression(node, scope);
                    break;
                case "Iteration Statement":
                    CreateIterationStatement(node, scope);
                    break;
                case "Function Declaration":
                    CreateFunctionDeclaration(node, scope);
                    break;
                case "Try Statement":
                    CreateTryStatement(node, scope);
                    break;
                // The incoming scope is dropped here, because ProcessBlock derives the scope from
                // the block's own lines.
                case "Block":
                    ProcessBlock(node);
                    break;
                // Nodes without a dedicated handler are either recorded as identifier uses or
                // traversed further.
                default:
                    ProcessGenericNodes(node, scope);
                    break;
            }
            return returnValue;
        }

        private void ProcessGenericNodes(JSNode node, VariableScope scope)
        {
            if (node.NodeType == "Partial Primary Expression" && node.ChildNodes.Count == 1)
            {
                string nodeStr = node.ToString();
                // If the parent's first child is "new", this identifier is a constructor's type
                // name. GetVarType resolves that name, so it is not recorded as a variable use.
                if (node.Parent.ChildNodes[0].ToString() == "new")
                {
                    return; // new Enumerator(...)
                }
                if (node.Parent.NodeType == "Member Expression")
                {
                    return; // skip array properties
                }
                GOLD.Position startPos = node.GetFirstValidToken().Position();
                VariableScope tempScope = new VariableScope { StartLine = startPos.Line, EndLine = scope == null ? int.MaxValue : scope.EndLine };
                VariableDefinition definition = new VariableDefinition(nodeStr, startPos) { Scope = tempScope };
                replacementSolver.AddUnassignedVariableDefinition(definition);
                return;
            }
            // Member expressions that start with "new" are not descended at all. Their type name
            // and arguments are handled only through GetVarType when they appear as an initializer
            // or assigned value.
            if (node.NodeType == "Member Expression" && node.ChildNodes[0].ToString() == "new")
            {
                return;
            }
            // Any other node passes the same scope down to each child.
            foreach (JSNode childNode in node.ChildNodes)
            {
                LoadExpressions(childNode, scope);
            }
        }

        /// <summary>
        /// This loads an array declaration.
        /// </summary>
        /// <param name="node">Node to semantically analyse.</param>
        /// <returns>The resulting expression.</returns>
        private Expression CreateMethodArray(JSNode node)
        {
            // Child 0 is the indexed variable and child 2 the index argument. The method returns
            // null unless the variable text splits into a receiver and a member that
            // KnownMethodsTable.MatchArray recognises, and the argument yields an expression.
            JSNode varNode = node.ChildNodes[0];
            string nodeString = varNode.ToString();
            // Any xpath inside the node is solved first and stored as context under the variable's
            // text, whether or not the known-array match below succeeds.
            JSNode bizNode = node.GetFirstNodeOfType("Prirenor XPath Expression");
            if (bizNode != null)
            {
                Expression exp = CreatePrirenorXPathExpression(bizNode);
                replacementSolver.AddContextFromExpression(nodeString, exp);
            }

            // we expect something like [A].[B]. If we ask for the last period we get [B] , and the context is given by the stuff behind this.
            int decLength = nodeString.LastIndexOf('.');
            // When there is no period, or the last period comes before the last 'ɜ' character, the
            // text is not split and the method returns null. Example: "[A].[B]" splits into
            // varName "[A]" and methodName "[B]".
            int xpathLength = nodeString.LastIndexOf("ɜ");
            if (decLength == -1 || decLength < xpathLength)
            {
                return null;
            }

            string varName = nodeString.Substring(0, decLength);
            string methodName = nodeString.Substring(decLength + 1);
            KnownArray knownArrayDef = KnownMethodsTable.MatchArray(varName, methodName);
            if (knownArrayDef == null)
            {
                return null;
            }

            // ProcessArgument can return null, for example for a non-string Literal or a number
            // that fails to parse. In that case no known-array expression is built.
            Expression argument = ProcessArgument(node.ChildNodes[2]);
            if (argument == null)
            {
                return null;
            }

            MethodCallExpression knownArrayExpression = new MethodCallExpression(node);
            knownArrayExpression.KnownArrayDefinition = knownArrayDef;
            knownArrayExpression.Arguments.Add(argument);
            knownArrayExpression.VarNode = varNode;
            knownArrayExpression.VarName = varName;
            // The expression is solved before it is stored as context under the full indexed text.
            // That way, later lookups of the same text find the solved call.
            replacementSolver.SolveKnownArrayCall(knownArrayExpression);

            replacementSolver.AddContextFromExpression(node.ToString(), knownArrayExpression);

            return knownArrayExpression;
        }

        /// <summary>
        /// Records the receiver node on the call. When the receiver evaluated to an xpath
        /// expression, that xpath is also stored as context under the call's VarName.
        /// </summary>
        private void SetVarNode(MethodCallExpression methodCall, Expression varExp, JSNode node)
        {
            methodCall.VarNode = node;

            if (varExp is PrirenorXPathExpression)
            {
                //This is the case for knwonArrays .Iterate. They are not identified until now in ExpressionCreator.CreateMethodCallExpression.
                replacementSolver.AddContextFromExpression(methodCall.VarName, varExp);
            }
        }

        /// <summary>
        /// This loads a prirenor xpath expression.
        /// </summary>
        /// <param name="node">Node to semantically analyse.</param>
        /// <returns>The resulting expression.</returns>
        private PrirenorXPathExpression CreatePrirenorXPathExpression(JSNode node)
        {
            // The xpath is solved against the solver's BaseContext rather than against any
            // variable's context.
            PrirenorXPathExpression bizXPathExp = new PrirenorXPathExpression(node);
            RuleContext baseContext = this.replacementSolver.BaseContext;
            //There is no previous context here, we want to check whether this is a reference to a prirenor rule.
            this.replacementSolver.SolvePrirenorXpathExpression(bizXPathExp, baseContext);
            return bizXPathExp;
        }

        /// <summary>
        /// This loads an assignation expression such as 'a = 5;'.
        /// </summary>
        /// <param name="node">Node to semantically analyse.</param>
        private void CreateAssignmentExpression(JSNode node, VariableScope scope)
        {
            // Child 0 is the target and child 2 the value. When the assignment sits directly under
            // an if or if-else statement, only a warning is recorded, and neither side is loaded
            // or recorded.
            JSNode leftNode = node.ChildNodes[0];
            JSNode rightNode = node.ChildNodes[2];

            if ((node.Parent?.NodeType == "If Statement" || node.Parent?.NodeType == "If Else Statement"))
            {
                replacementSolver.AddWarning(node, "Assigment in conditional expression; did you mean to use == instead of = ?");
                return;
            }

            CreateAssignment(leftNode, rightNode, scope);
        }

        /// <summary>
        /// A target that is a plain identifier or array expression becomes a variable definition.
        /// Any other target is loaded as an ordinary expression with no scope. An xpath target
        /// yields no definition, so it is loaded and solved like any other xpath.
        /// </summary>
        private void CreateAssignment(JSNode leftNode, JSNode rightNode, VariableScope scope)
        {
            VariableDefinition def = GetVariableDefinition(null, leftNode, scope);
            if (def == null)
            {
                LoadExpressions(leftNode, null); // e.g. ((xpath).value).value = ...
            }
            // The value is loaded with a null scope, so identifiers found inside it get unassigned
            // definitions that run to int.MaxValue. The value is then checked for being a
            // reference to another variable.
            Expression rightExpression = LoadExpressions(rightNode, null);
            VariableDefinition assignDef = GetVariableDefinition(rightExpression, rightNode, scope);

            // Assigning into an xpath only validates the variable on the right, when there is one.
            // No context is added.
            if (leftNode.NodeType == "Prirenor XPath Expression")
            {
                if (assignDef != null)
                {
                    replacementSolver.ValidateVariableWhenIsAssignedToXpath(assignDef);
                }
                return;
            }

            if (def != null)
            {
                // If the value is not a variable, the target takes a constructor type (or null)
                // and the value's expression as context. If it is a variable, its context is
                // copied, with a flag set when the value is an array expression.
                if (assignDef == null)
                {
                    def.Type = GetVarType(rightNode);
                    replacementSolver.AddContextFromExpression(def, rightExpression);
                }
                else
                {
                    replacementSolver.AddContextFromAssignment(def, assignDef, rightNode?.NodeType == "Array Expression");
                }
            }
        }

        /// <summary>
        /// This loads a variable declaration statement such as 'var a = 5;'.
        /// </summary>
        /// <param name="node">Node to semantically analyse.</param>
        private void CreateVariableDeclarationExpression(JSNode node, VariableScope scope)
        {
            // Child 0 is the declared name. With 2 children the initializer is child 1's child 1,
            // unwrapped from a Primary Expression to its first child. With 4 children it is child
            // 3's child 1. With any other count the name is declared without a value.
            JSNode leftNode = node.ChildNodes[0];
            JSNode rightNode = null;
            if (node.ChildNodes.Count == 2)
            {
                rightNode = node.ChildNodes[1].ChildNodes[1];
                if (rightNode.NodeType == "Primary Expression")
                {
                    rightNode = rightNode.ChildNodes[0];
                }
            }
            else if (node.ChildNodes.Count == 4)
            {
                rightNode = node.ChildNodes[3].ChildNodes[1];
            }

            CreateVariableDeclaration(leftNode, rightNode, scope);
        }

        /// <summary>
        /// The definition is registered before anything else, so a declaration without a value
        /// still creates one. A function-expression value is handled as a function named after the
        /// variable, and the variable gets no type or context.
        /// </summary>
        private void CreateVariableDeclaration(JSNode leftNode, JSNode rightNode, VariableScope scope)
        {
            VariableDefinition leftDef = CreateVariableDefinition(leftNode, scope);

            if (rightNode == null)
            {
                return;
            }

            if (rightNode.NodeType == "Function Expression")
            {
                ProcessFunctionExpression(leftDef.Name, rightNode, scope);
                return;
            }

            // The type is taken from a "new" expression before the value is loaded. Context then
            // comes either from the value's expression or from the variable it refers to.
            leftDef.Type = GetVarType(rightNode);
            Expression rightExpression = LoadExpressions(rightNode, null);
            var rightDef = GetVariableDefinition(rightExpression, rightNode, scope);
            if (rightDef == null)
            {
                replacementSolver.AddContextFromExpression(leftDef, rightExpression);
            }
            else
            {
                replacementSolver.AddContextFromAssignment(leftDef, rightDef, rightNode?.NodeType == "Array Expression");
            }
        }

        /// <summary>
        /// The name is the node's full text. The scope runs from the node's first valid token line
        /// to the enclosing scope's end line, or to int.MaxValue without a scope. Declarations and
        /// parameters are registered through AddVariableDefinition, while uses go through
        /// AddUnassignedVariableDefinition.
        /// </summary>
        private VariableDefinition CreateVariableDefinition(JSNode node, VariableScope scope)
        {
            string nodeText = node.ToString();
            GOLD.Position startPos = node.GetFirstValidToken().Position();
            VariableScope tempScope = new VariableScope { StartLine = startPos.Line, EndLine = scope == null ? int.MaxValue : scope.EndLine };
            VariableDefinition leftDef = new VariableDefinition(nodeText, startPos) { Scope = tempScope };
            replacementSolver.AddVariableDefinition(leftDef);
            return leftDef;
        }

        /// <summary>
        /// If the given expression (containing the expression of the given node) is a (the value of a) variable definition, then
        /// create and return the variable definition.
        /// </summary>
        /// <param name="exp">Semantic expression (with only expression).</param>
        /// <param name="node">Syntactic expression (with variable name).</param>
        /// <returns>The variable definition for the expression and node if one was found, null otherwise.</returns>
        private VariableDefinition GetVariableDefinition(Expression exp, JSNode node, VariableScope scope)
        {
            // Builds a new definition describing the referenced variable without registering it
            // with the solver. The definition takes the caller's scope unchanged.
            string varName = null;
            if ((exp as MethodCallExpression)?.KnownArrayDefinition != null)
            {
                varName = node.ToString(); // e.g. [[L5]].D
            }
            else
            {
                // A Primary Expression is unwrapped recursively through its first child. A
                // single-child Partial Primary Expression gives its own text. An array expression
                // gives the text of its indexed variable, so a[0] yields "a". Any other shape
                // returns null, meaning the value is not a variable reference.
                if (node.NodeType == "Primary Expression")
                {
                    return GetVariableDefinition(exp, node.ChildNodes[0], scope);
                }
                if (node.NodeType == "Partial Primary Expression" && node.ChildNodes.Count == 1)
                {
                    varName = node.ToString();
                }
                else if (node.NodeType == "Array Expression")
                {
                    varName = node.ChildNodes[0].ToString();
                }
            }

            if (varName == null)
            {
                return null;
            }

            VariableDefinition variableDefinition = new VariableDefinition(varName, GetPosition(node));
            variableDefinition.Scope = scope;

            return variableDefinition;
        }

        /// <summary>
        /// Only the shape new Type(args) yields a type: three children, the first being "new" and
        /// the last being Arguments. The solver resolves the type name using the loaded arguments
        /// and the type token's position. Every other node returns null.
        /// </summary>
        private string GetVarType(JSNode node)
        {
            bool IsMemberNodeConstructor = node?.NodeType == "Member Expression" && node.ChildNodes?.Count == 3 && node.ChildNodes[0].ToString().Equals("new") && node.ChildNodes[2].NodeType == "Arguments";

            string varType = null;
            if (IsMemberNodeConstructor)
            {
                varType = node.ChildNodes[1].ToString();
                var varTypeToken = node.ChildNodes[1].GetFirstValidToken();
                // The constructor's arguments are loaded here, because ProcessGenericNodes does
                // not descend into "new" member expressions.
                var arguments = GetArguments(node.ChildNodes[2]);
                varType = replacementSolver.SolveTypeConstructor(varType, arguments, varTypeToken.Position());
            }

            return varType;
        }

        /// <summary>
        /// Follows first children down until it reaches a node that carries a token, and uses that
        /// token's position. It returns null when the first child is null.
        /// </summary>
        private GOLD.Position GetPosition(JSNode node)
        {
            if (node.Token == null)
            {
                JSNode child = node.ChildNodes[0];
                if (child != null)
                {
                    return GetPosition(child);
                }
                return null;
            }
            return node.Token.Position();
        }

        /// <summary>
        /// The parts are located from the end of the child list. For [try, B, C], B is the try
        /// block and C is the catch. For [try, B, F], B is the try block and there is no catch. For
        /// [try, B, C, F], the second-last child is not a Block, so the third-last (B) is the try
        /// block, C is the catch and F is the finally.
        /// </summary>
        private void CreateTryStatement(JSNode node, VariableScope scope)
        {
            var childCount = node.ChildNodes.Count;
            var tryNode = node.ChildNodes[childCount - 2].NodeType == "Block" ? node.ChildNodes[childCount - 2] : node.ChildNodes[childCount - 3];
            var catchNode = (node.ChildNodes[childCount - 1].NodeType == "Catch") ? node.ChildNodes[childCount - 1] : (node.ChildNodes[childCount - 2].NodeType == "Catch") ? node.ChildNodes[childCount - 2] : null;
            var finallyNode = (node.ChildNodes[childCount - 1].NodeType == "Finally") ? node.ChildNodes[childCount - 1] : null;

            var tryScope = GetBlockScope(tryNode);
            LoadExpressions(tryNode, tryScope);

            if (catchNode != null)
            {
                // The catch block is the catch node's last child, and its parameter is child 2.
                // The parameter is declared in the block's scope before the block is loaded, so
                // uses inside the block follow the definition.
                var catchBlock = catchNode.ChildNodes[catchNode.ChildNodes.Count - 1];
                var catchScope = GetBlockScope(catchBlock);
                CreateVariableDefinition(catchNode.ChildNodes[2], catchScope);
                LoadExpressions(catchBlock, catchScope);
            }

            if (finallyNode != null)
            {
                // The finally block is the finally node's last child, and it is loaded in its own
                // line range.
                var finallyBlock = finallyNode.ChildNodes[finallyNode.ChildNodes.Count - 1];
                var finallyScope = GetBlockScope(finallyBlock);
                LoadExpressions(finallyBlock, finallyScope);
            }
        }

        /// <summary>
        /// Exactly 8 children means a parameter list at index 3 and a body at index 6. Any other
        /// count means no parameters and a body at index 5. The function name is child 1.
        /// </summary>
        private void CreateFunctionDeclaration(JSNode node, VariableScope scope)
        {
            bool hasParams = node.ChildNodes.Count == 8;
            int paramIndex = hasParams ? 3 : 0;
            int blockIndex = hasParams ? 6 : 5;

            var functionNameNode = node.ChildNodes[1];
            var name = functionNameNode.ToString();
            CreateFunction(node, scope, name, hasParams, paramIndex, blockIndex);
        }

        /// <summary>
        /// A function expression has one child fewer than a declaration because it has no name.
        /// Exactly 7 children means parameters at index 2 and a body at index 5, otherwise the body
        /// is at index 4. The name comes from the declared variable.
        /// </summary>
        private void ProcessFunctionExpression(string name, JSNode node, VariableScope scope)
        {
            bool hasParams = node.ChildNodes.Count == 7;
            int paramIndex = hasParams ? 2 : 0;
            int blockIndex = hasParams ? 5 : 4;

            CreateFunction(node, scope, name, hasParams, paramIndex, blockIndex);
        }

        /// <summary>
        /// The function's inner scope spans the lines of the tokens just before and just after the
        /// body node. Parameters are declared in that scope.
        /// </summary>
        private void CreateFunction(JSNode node, VariableScope scope, string name, bool hasParams, int paramIndex, int blockIndex)
        {
            VariableScope functionScope = new VariableScope
            {
                StartLine = node.ChildNodes[blockIndex - 1].Token.Position().Line,
                EndLine = node.ChildNodes[blockIndex + 1].Token.Position().Line
            };

            List<VariableDefinition> parameters = hasParams ? ProcessFunctionParameters(node.ChildNodes[paramIndex], functionScope) : null;
            int count = parameters == null ? 0 : parameters.Count;
            GOLD.Position position = node.ChildNodes[0].Token.Position();

            // The function definition is scoped from the line of child 0's token to the enclosing
            // scope's end, or to int.MaxValue. Its arity is the parameter count, which is 0 when
            // there are no parameters.
            VariableScope tempScope = new VariableScope { StartLine = position.Line, EndLine = scope == null ? int.MaxValue : scope.EndLine };
            FunctionDefinition functionDef = new FunctionDefinition(name, count, position) { Scope = tempScope };
            replacementSolver.AddFunctionDefinition(functionDef);

            var blockNode = node.ChildNodes[blockIndex];
            // When the body is a Block, ProcessBlock recomputes the scope from the block itself
            // rather than using functionScope.
            LoadExpressions(blockNode, functionScope);
        }

        private List<VariableDefinition> ProcessFunctionParameters(JSNode node, VariableScope scope)
        {
            List<VariableDefinition> parameters = new List<VariableDefinition>();

            ProcessFunctionParameter(parameters, node, scope);

            return parameters;
        }

        /// <summary>
        /// A one-child node is a single parameter. Otherwise child 0 holds the preceding parameters
        /// and child 2 the last one. Recursing into child 0 first appends parameters in source
        /// order: for "a, b, c", a is added first, then b, then c.
        /// </summary>
        private void ProcessFunctionParameter(List<VariableDefinition> parameters, JSNode node, VariableScope scope)
        {
            if (node.ChildNodes.Count == 1)
            {
                parameters.Add(CreateVariableDefinition(node.ChildNodes[0], scope));
            }
            else
            {
                ProcessFunctionParameter(parameters, node.ChildNodes[0], scope);
                parameters.Add(CreateVariableDefinition(node.ChildNodes[2], scope));
            }
        }

        /// <summary>
        /// This loads a method call such as 'b.Randomize(123, "False")'.
        /// </summary>
        /// <param name="node">Node to semantically analyse.</param>
        /// <returns>The resulting expression.</returns>
        private MethodCallExpression CreateMethodCall(JSNode node)
        {
            MethodCallExpression result = new MethodCallExpression(node);

            if (node.ChildNodes.Count == 2)
            {
                JSNode varNode = node.ChildNodes[0];

                switch (varNode.NodeType)
                {
                    // For receiver.method(...), the receiver is loaded first and becomes VarNode,
                    // and child 2 is the method name.
                    case "Member Expression":
                        Expression varExp = LoadExpressions(varNode.ChildNodes[0]);
                        result.Style = MethodCallStyle.Variable;
                        SetVarNode(result, varExp, varNode.ChildNodes[0]);
                        result.MethodNode = varNode.ChildNodes[2];
                        break;
                    // A chained call such as a.b().c() builds the earlier call recursively as
                    // ParentCall, and takes child 2 as the method name.
                    case "Call Expression":
                        result.Style = MethodCallStyle.CallChain;
                        result.ParentCall = CreateMethodCall(varNode.ChildNodes[0]);
                        result.MethodNode = varNode.ChildNodes[2];
                        break;
                    // A bare function name is treated as a static call with no receiver.
                    case "Primary Expression":
                    case "Partial Primary Expression":
                        result.VarNode = null;
                        result.Style = MethodCallStyle.StaticCall;
                        result.MethodNode = varNode.ChildNodes[0];
                        break;
                }

                result.Arguments = GetArguments(node.ChildNodes[1]);

                // The call is matched only after its arguments are loaded. A known method goes to
                // SolveKnownMethodInvocation, and anything else is tried as a library rule
                // invocation.
                result.KnownMethodDefinition = KnownMethodsTable.MatchMethod(result);

                if (result.KnownMethodDefinition == null)
                {
                    replacementSolver.SolveLibraryRuleInvocation(result);
                }
                else
                {
                    replacementSolver.SolveKnownMethodInvocation(result);
                }
            }
            else
            {
                foreach (JSNode child in node.ChildNodes)
                {
                    LoadExpressions(child);
                }
            }

            return result;
        }

        /// <summary>
        /// An Arguments node with three children holds a list as its middle child. Any other count,
        /// such as empty parentheses, yields an empty list.
        /// </summary>
        private List<Expression> GetArguments(JSNode node)
        {
            List<Expression> arguments = new List<Expression>();

            if (node.ChildNodes.Count == 3)
            {
                ProcessArgumentList(arguments, node.ChildNodes[1]);
            }

            return arguments;
        }

        /// <summary>
        /// Nested Argument List nodes are flattened. Children with a null node type add nothing.
        /// Every other child adds exactly one entry, which may be null.
        /// </summary>
        private void ProcessArgumentList(List<Expression> args, JSNode node)
        {
            if (node.NodeType == "Argument List")
            {
                foreach (JSNode child in node.ChildNodes)
                {
                    ProcessArgumentList(args, child);
                }
            }
            else if (node.NodeType != null)
            {
                args.Add(ProcessArgument(node));
            }
        }

        /// <summary>
        /// Calls and xpaths become expressions, quoted literals become String arguments, numbers
        /// become Number arguments, and concatenations become Additive arguments. A Function
        /// Parameter unwraps its first child. Anything else is loaded for its side effects and kept
        /// as raw text of type Expression.
        /// </summary>
        private Expression ProcessArgument(JSNode node)
        {
            Expression arg = null;

            switch (node.NodeType)
            {
                case "Call Expression":
                    arg = CreateMethodCall(node);
                    break;
                case "Prirenor XPath Expression":
                    arg = CreatePrirenorXPathExpression(node);
                    break;
                case "Literal":
                    arg = ProcessLiteral(node);
                    break;
                case "Numeric Literal":
                    arg = ProcessNumericLiteral(node);
                    break;
                case "Additive Expression":
                    arg = ProcessAdditiveExpression(node, arg);
                    break;
                case "Function Parameter":
                    arg = (node.ChildNodes.Count == 0) ? null : ProcessArgument(node.ChildNodes[0]);
                    break;
                default:
                    LoadExpressions(node);
                    arg = new ArgumentExpression { Node = node, Type = ArgumentType.Expression, Text = node.ToString() };
                    break;
            }

            return arg;
        }

        /// <summary>
        /// The first string literal in the concatenation becomes the argument, retyped as Additive
        /// and carrying the full concatenated text. Without any string literal, the arg passed in
        /// is returned unchanged, which from ProcessArgument is null.
        /// </summary>
        private Expression ProcessAdditiveExpression(JSNode node, Expression arg)
        {
            ArgumentExpression stringLiteral = null;
            var text = ConcatAdditiveExpression(node, ref stringLiteral, "");
            if (stringLiteral != null)
            {
                stringLiteral.Type = ArgumentType.Additive;
                stringLiteral.AdditiveText = text;
                arg = stringLiteral;
            }

            return arg;
        }

        /// <summary>
        /// Only quoted text produces an argument; the first and last characters are removed.
        /// Example: "abc" becomes abc. Any other literal returns null.
        /// </summary>
        private ArgumentExpression ProcessLiteral(JSNode node)
        {
            ArgumentExpression stringLiteral = null;
            JSNode literalNode = node.ChildNodes[0];
            string literalVal = node.ToString();
            if (literalVal[0] == '"' || literalVal[0] == '\'')
            {
                literalVal = literalVal.Remove(literalVal.Length - 1, 1).Remove(0, 1);
                stringLiteral = new ArgumentExpression { Node = literalNode, Type = ArgumentType.String, Text = literalVal };
            }

            return stringLiteral;
        }

        /// <summary>
        /// The text is trimmed and parsed with double.TryParse, which uses the current culture's
        /// number format. If parsing fails, the method returns null.
        /// </summary>
        private ArgumentExpression ProcessNumericLiteral(JSNode node)
        {
            ArgumentExpression literal = null;
            JSNode literalNode = node.ChildNodes[0];
            double literalVal = 0;
            if (double.TryParse(node.ToString().Trim(), out literalVal))
            {
                literal = new ArgumentExpression { Node = literalNode, Type = ArgumentType.Number, Number = literalVal };
            }

            return literal;
        }

        /// <summary>
        /// Children are walked left to right, and nested additive nodes share the running text and
        /// the first literal. Quoted literals add their unquoted text, numbers add the double's
        /// string form, and booleans add their raw text. Example, with operator children that have
        /// no node type: "id" + 5 + x gives "id51=1", with the "id" literal as argExp.
        /// </summary>
        private string ConcatAdditiveExpression(JSNode node, ref ArgumentExpression argExp, string text)
        {
            foreach (JSNode child in node.ChildNodes)
            {
                switch (child.NodeType)
                {
                    case "Additive Expression":
                        text = ConcatAdditiveExpression(child, ref argExp, text);
                        break;
                    case "Literal":
                        var literal = ProcessLiteral(child);
                        // Only the first string literal met is kept as the argument object; later
                        // literals only add text.
                        if (argExp == null)
                            argExp = literal;
                        text += literal.Text;
                        break;
                    case "Numeric Literal":
                        text += ProcessNumericLiteral(child).Number;
                        break;
                    case "Boolean Literal":
                        text += child.ToString();
                        break;
                    case null:
                        break;
                    default:
                        LoadExpressions(child);
                        // adding 1=1 means that the additive text was not fully solved
                        // but we want to keep the analysis going anyway
                        text += "1=1";
                        break;
                }
            }

            return text;
        }

    }
}
