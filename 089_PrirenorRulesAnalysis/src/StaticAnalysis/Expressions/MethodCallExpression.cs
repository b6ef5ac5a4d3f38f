/*
 * Represents a method call found during analysis, linking the call's node to its receiver and
 * method nodes, matched known-method or known-array definitions, arguments and any enclosing call.
 * Setting VarNode or MethodNode also refreshes the cached name strings, so those names stay in
 * step with the nodes.
 */
using System;
using System.Collections.Generic;
using Prirenor.RulesAnalysis.ASTParsing;
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;
using Prirenor.RulesAnalysis.StaticAnalysis.KnownMethods;

namespace Prirenor.RulesAnalysis.StaticAnalysis.Expressions
{
    internal class MethodCallExpression : Expression
    {
        private JSNode varNode;

        private JSNode methodNode;

        internal KnownMethod KnownMethodDefinition { get; set; }

        internal KnownMethod MispelledKnownMethodDefinition { get; set; }

        internal KnownArray KnownArrayDefinition { get; set; }

        internal MethodCallStyle Style { get; set; }

        internal MethodCallExpression ParentCall { get; set; }

        internal List<Expression> Arguments { get; set; }

        internal string VarName { get; set; }

        internal string MethodName { get; private set; }

        internal JSNode VarNode
        {
            get
            {
                return varNode;
            }

            set
            {
                varNode = value;
                VarName = varNode == null ? null : varNode.ToString();
            }
        }

        internal JSNode MethodNode
        {
            get
            {
                return methodNode;
            }

            set
            {
                methodNode = value;
                MethodName = methodNode.ToString();
            }
        }

        internal MethodCallExpression(JSNode node)
        {
            Node = node;
            // New calls default to the variable style and an empty argument list, so Arguments is
            // not null after construction.
            Style = MethodCallStyle.Variable;
            Arguments = new List<Expression>();
        }

        internal bool WorksWithParent 
        { 
            get
            {
                // True only when the matched definition works with a parent entity and the
                // receiver name is present and not Me.Context; a null VarName gives false.
                if(KnownMethodDefinition?.WorksWithParentEntity ?? false)
                {
                    return !(VarName?.Equals("Me.Context") ?? true);
                }

                return false;
            }
        }
    }
}
