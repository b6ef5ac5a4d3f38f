/*
 * Node for a lambda call whose variable name and function type are found among its children on
 * first read and then cached. Because the Lazy values are fixed once read, Variable and
 * FunctionType must not be read before the parser has attached every child.
 */
using Prirenor.oData.Core.Query.Actions.Evaluators;
using Prirenor.oData.Core.Query.Actions.Evaluators.Functions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.oData.Core.Query.Actions.Parsers.Elements
{
    public class LambdaFunctionElement<T> : FunctionElement<T>
    {
        Lazy<string> _variable;
        Lazy<FunctionType> _functionType;

        public LambdaFunctionElement(string type) : base(type) {

            _variable = new Lazy<string>(GetVariable);
            _functionType = new Lazy<FunctionType>(GetFunctionType);
        }

        internal string Variable
        {
            get { return _variable.Value; }
        }

        internal override FunctionType FunctionType
        {
            get { return _functionType.Value; }
        }

        /// <summary>
        /// Skips both the lambda identifier and the range variable, so only operand nodes remain,
        /// or the children of an Arguments node if one is found.
        /// </summary>
        internal override List<Element<T>> GetArguments()
        {
            var arguments = new List<Element<T>>();
            foreach (var child in EvaluableChildren())
            {
                // If the children is a lambda function, we can't evaluate at this level
                if (!child.IsLambdaFunctionIdentifier() && !child.IsLambdaVariable())
                {
                    if(child.Type == ElementTypes.Arguments)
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

        /// <summary>
        /// Returns the token of the first LambdaVariable child, or null when there is none.
        /// </summary>
        internal string GetVariable()
        {
            foreach (var child in EvaluableChildren())
            {
                if (child.IsLambdaVariable())
                {
                    return child.Token;
                }
            }
            return null;
        }

        /// <summary>
        /// With no lambda identifier child the type is NONE; an identifier with an unknown name
        /// throws oDataParsingInvalidTokenException.
        /// </summary>
        internal FunctionType GetFunctionType()
        {
            foreach (var child in EvaluableChildren())
            { 
                if (child.IsLambdaFunctionIdentifier())
                {
                    return FunctionTypes.GetFunctionTypeFromToken(child.Token);
                }
            }
            return FunctionType.NONE;
        }
    }
}
