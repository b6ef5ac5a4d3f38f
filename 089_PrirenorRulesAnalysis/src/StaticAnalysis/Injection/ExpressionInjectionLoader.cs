/*
 * Walks a parsed script tree and records in Result the start position of each statement to
 * instrument and each declared variable with the lines it is visible in. LoadExpressions
 * dispatches on node type; if, if-else and loop statements record their own position, then descend
 * into their blocks, each block giving a scope from its first to its last token line. Functions
 * open a scope spanning their body. Variable scopes start at the declaring line and end with the
 * enclosing scope, or stay open as 0 outside any scope.
 */
using Prirenor.RulesAnalysis.ASTParsing;
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;
using Prirenor.RulesAnalysis.StaticAnalysis.Expressions;
using GOLD;

namespace Prirenor.RulesAnalysis.StaticAnalysis.Injection
{
    internal class ExpressionInjectionLoader
    {
        public RuleInjectorResult Result { get; set; }

        internal ExpressionInjectionLoader()
        {
            Result = new RuleInjectorResult();
        }

        internal void LoadExpressions(JSNode node, VariableScope varScope = null)
        {
            // Other node types are not recorded themselves; the current scope is passed down to
            // their children.
            switch (node.NodeType)
            {
                case "Variable Declaration":
                    CreateVariableDeclaration(node, varScope);
                    break;
                case "Expression Statement":
                    CreateStatementDeclaration(node);
                    break;
                case "If Statement":
                    CreateIfStatementDeclaration(node);
                    break;
                case "If Else Statement":
                    CreateIfElseStatementDeclaration(node);
                    break;
                case "Iteration Statement":
                    CreateIterationStatementDeclaration(node);
                    break;
                case "Function Declaration":
                    CreateFunctionDeclaration(node);
                    break;
                default:
                    foreach (var child in node.ChildNodes)
                    {
                        LoadExpressions(child, varScope);
                    }
                    break;
            }
        }

        private void CreateIterationStatementDeclaration(JSNode node)
        {
            CreateStatementDeclaration(node);

            // Only the scope of the last Statement or Block child is kept for the loop variable.
            VariableScope myvarScope = null;
            foreach (var child in node.ChildNodes)
            {
                if (child.NodeType == "Statement" || child.NodeType == "Block")
                {
                    myvarScope = ProcessBlock(child);
                }
            }

            if (myvarScope == null)
            {
                return;
            }

            // A Variable Declaration at child 3 of a ten- or eight-child loop is the loop
            // variable; with offset 1 it becomes visible one line after its declaration and ends
            // with the body scope.
            bool variableDeclaration = node.ChildNodes.Count == 10 && node.ChildNodes[3].NodeType == "Variable Declaration";
            bool variableStatement = node.ChildNodes.Count == 8 && node.ChildNodes[3].NodeType == "Variable Declaration";

            if (variableDeclaration || variableStatement)
            {
                CreateVariableDeclaration(node.ChildNodes[3], myvarScope, 1);
            }
        }

        private void CreateIfElseStatementDeclaration(JSNode node)
        {
            CreateStatementDeclaration(node);
            ProcessBlock(node.ChildNodes[4]);
            ProcessBlock(node.ChildNodes[6]);
        }

        private void CreateIfStatementDeclaration(JSNode node, bool createStatemet = true)
        {
            if (createStatemet)
            {
                CreateStatementDeclaration(node);
            }

            ProcessBlock(node.ChildNodes[4]);
        }

        /// <summary>
        /// Reached when an else branch is itself an if-else: its own position is not recorded, and
        /// a trailing plain if is processed without one either.
        /// </summary>
        private void CreateIfElseStatementDeclarationAfterElse(JSNode node)
        {
            ProcessBlock(node.ChildNodes[4]);
            if (node.ChildNodes[6].NodeType == "If Statement")
            {
                CreateIfStatementDeclaration(node.ChildNodes[6], false);
            }
            else
            {
                ProcessBlock(node.ChildNodes[6]);
            }
        }

        private void CreateFunctionDeclaration(JSNode node)
        {
            // Eight children mark the anonymous form, with parameters at child 3 and the body at
            // child 6; otherwise the body is child 5, and the scope runs between the tokens around
            // the body.
            var isAnonymousFunction = node.ChildNodes.Count == 8;
            var indexParameters = isAnonymousFunction ? 3 : 0;
            var indexBlock = isAnonymousFunction ? 6 : 5;
            var startLine = node.ChildNodes[indexBlock - 1].Token.Position().Line;
            var blockNode = node.ChildNodes[indexBlock];
            var endLine = node.ChildNodes[indexBlock + 1].Token.Position().Line;

            var varScope = new VariableScope { StartLine = startLine, EndLine = endLine };

            if (isAnonymousFunction)
            {
                ProcessParameterList(varScope, node.ChildNodes[indexParameters]);
            }

            LoadExpressions(blockNode, varScope);
        }

        /// <summary>
        /// The list nests leftwards: three children hold the earlier list, a separator and one
        /// name, so names are added in source order.
        /// </summary>
        private void ProcessParameterList(VariableScope varScope, JSNode node)
        {
            string name = null;
            if(node.ChildNodes.Count == 1)
            {
                name = node.ChildNodes[0].ToString();
            }
            else if (node.ChildNodes.Count == 3)
            {
                ProcessParameterList(varScope, node.ChildNodes[0]);
                name = node.ChildNodes[2].ToString();

            }

            if(name != null)
            {
                Result.Variables.Add(new VariableInfo { VarScope = varScope, Name = name });
            }
        }

        private VariableScope ProcessBlock(JSNode raw)
        {
            // A node that neither is a block nor wraps one as its first child yields no scope,
            // though an if-else there is still walked.
            JSNode block;
            if (raw.NodeType == "Block")
            {
                block = raw;
            }
            else if (raw.ChildNodes[0].NodeType == "Block")
            {
                block = raw.ChildNodes[0];
            }
            else
            {
                if (raw.NodeType == "If Else Statement")
                {
                    CreateIfElseStatementDeclarationAfterElse(raw);
                }

                return null;
            }

            var varScope = new VariableScope { StartLine = block.ChildNodes[0].Token.Position().Line, EndLine = block.ChildNodes[block.ChildNodes.Count - 1].Token.Position().Line };
            LoadExpressions(block, varScope);
            return varScope;
        }

        private void CreateStatementDeclaration(JSNode node)
        {
            var position = GetLeftNodePosition(node);
            if (position != null)
            {
                Result.Statements.Add(new StatementInfo(position));
            }
        }

        /// <summary>
        /// Follows first children down to the leftmost token; returns null when a first child is
        /// null.
        /// </summary>
        private Position GetLeftNodePosition(JSNode node)
        {
            if (node.ChildNodes[0] == null)
            {
                return null;
            }

            if (node.ChildNodes[0].Token != null)
            {
                return node.ChildNodes[0].Token.Position();
            }

            return GetLeftNodePosition(node.ChildNodes[0]);
        }

        private void CreateVariableDeclaration(JSNode node, VariableScope scope, int offset = 0)
        {
            var varNode = node.ChildNodes[0];
            var varScope = new VariableScope { StartLine = varNode.Token.Position().Line + offset, EndLine = scope == null ? 0 : scope.EndLine };
            Result.Variables.Add(new VariableInfo { VarScope = varScope, Name = varNode.ToString() });
        }
    }
}
