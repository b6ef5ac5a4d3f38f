/*
 * Resolves operator keywords and defines the operator node. Setting an OperatorElement's Token
 * looks up its OperatorType, so an unknown keyword fails during parsing rather than during
 * evaluation.
 */
using Prirenor.oData.Core.Exceptions;
using System;
using System.Collections.Generic;

namespace Prirenor.oData.Core.Query.Actions.Parsers.Elements
{
    internal static class OperatorTypes
    {
        static Dictionary<string, OperatorType> types = new Dictionary<string, OperatorType>
        {
            { "and", OperatorType.AND },
            { "or", OperatorType.OR},
            { "not", OperatorType.NOT},

            { "eq", OperatorType.EQUALS},
            { "in", OperatorType.IN},
            { "ne", OperatorType.NOTEQUALS},
            { "gt", OperatorType.GREATERTHAN},
            { "ge", OperatorType.GREATEREQUALS},
            { "lt", OperatorType.LESSTHAN},
            { "le", OperatorType.LESSEQUALS},
            { "has", OperatorType.HAS},

            { "add", OperatorType.ADD},
            { "sub", OperatorType.SUB},
            { "mul", OperatorType.MUL},
            { "div", OperatorType.DIV},
            { "mod", OperatorType.MOD}
        };

        /// <summary>
        /// Lowercases the token first, so "GT" and "gt" both give GREATERTHAN.
        /// </summary>
        internal static OperatorType GetOperatorTypeFromToken(string token)
        {
            if (types.TryGetValue(token.ToLower(), out var operatorType))
            {
                return operatorType;
            }
            throw new oDataParsingInvalidTokenException(token, "operator");
        }
    }

    public sealed class OperatorElement<T> : Element<T>
    {
        public OperatorType OperatorType { get; private set; }

        /// <summary>
        /// Only the setter is overridden; reading Token returns the base value.
        /// </summary>
        public override string Token
        {
            set
            {
                OperatorType = OperatorTypes.GetOperatorTypeFromToken(value);
                base.Token = value;
            }
        }

        internal OperatorElement(string type) : base(type)
        {
        }

        /// <summary>
        /// Only NOT counts as unary; the search evaluator treats every other type as binary.
        /// </summary>
        public bool IsUnary() => OperatorType == OperatorType.NOT;

        /// <summary>
        /// The operator keyword node is absorbed into Token instead of becoming a child, so the
        /// remaining children are the operands, in order.
        /// </summary>
        public override void AddChild(Element<T> element)
        {
            if (element.IsOperatorIdentifier())
            {
                Token = element.Token;
                OperatorType = OperatorTypes.GetOperatorTypeFromToken(Token);
            }
            else
            {
                base.AddChild(element);
            }
        }
    }
}
