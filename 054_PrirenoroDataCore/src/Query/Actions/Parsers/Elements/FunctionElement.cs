/*
 * Node for a function call. Adding the identifier child copies its token and resolves the
 * FunctionType, and GetArguments returns the call's operand nodes without the identifier.
 */
using Prirenor.oData.Core.Query.Actions.Evaluators;
using Prirenor.oData.Core.Query.Actions.Evaluators.Functions;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.oData.Core.Query.Actions.Parsers.Elements
{     
    public class FunctionElement<T> : Element<T>
    {
        internal virtual FunctionType FunctionType { get; set; }
        
        internal FunctionElement(string type) : base(type)
        {
        }

        /// <summary>
        /// An identifier token missing from FunctionTypes throws during parsing, before the child
        /// is attached.
        /// </summary>
        public override void AddChild(Element<T> element)
        {
            if (element.IsFunctionIdentifier())
            {
                Token = element.Token;
                FunctionType = FunctionTypes.GetFunctionTypeFromToken(Token);
            }

            base.AddChild(element);
        }

        /// <summary>
        /// When an Arguments child is found, its evaluable children are returned at once and any
        /// operands collected before it are dropped. That result is null when the Arguments node
        /// has no children.
        /// </summary>
        internal virtual List<Element<T>> GetArguments()
        {
            var arguments = new List<Element<T>>();
            foreach (var child in EvaluableChildren())
            {
                // If the children is a function, we can't evaluate at this level
                if (!child.IsFunctionIdentifier())
                {
                    if (child.Type == ElementTypes.Arguments)
                    {
                        return child.EvaluableChildren()?.ToList();
                    }
                    else
                    {
                        arguments.Add(child);
                    }
                }
            }
            return arguments;
        }
    }
}
