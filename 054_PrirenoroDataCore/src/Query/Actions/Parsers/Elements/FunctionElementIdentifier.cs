/*
 * Resolves function names to FunctionType values and defines the node for a function name.
 * FunctionElement and LambdaFunctionElement call GetFunctionTypeFromToken with the identifier's
 * Token. FunctionIdentifierElement keeps the text as written in OriginalToken, for use when
 * rebuilding the expression.
 */
using Prirenor.oData.Core.Exceptions;
using System;
using System.Collections.Generic;

namespace Prirenor.oData.Core.Query.Actions.Parsers.Elements
{
    internal static class FunctionTypes
    {
        /// <summary>
        /// Keys are matched exactly and case-sensitively, so "contains" does not find "Contains".
        /// The Token that FilterParser gives an identifier comes from the grammar production
        /// handle, not from the user's text.
        /// </summary>
        static Dictionary<string, FunctionType> types = new Dictionary<string, FunctionType>
        {
            // String Functions
            { "Contains" , FunctionType.CONTAINS },
            { "EndsWith" , FunctionType.ENDSWITH },
            { "StartsWith" , FunctionType.STARTSWITH },
            { "Length" , FunctionType.LENGTH },
            { "IndexOf" , FunctionType.INDEXOF },
            { "Substring" , FunctionType.SUBSTRING },
            { "ToLower" , FunctionType.TOLOWER },
            { "ToUpper" , FunctionType.TOUPPER },
            { "Trim" , FunctionType.TRIM },
            { "Concat" , FunctionType.CONCAT },

            // DateTime Functions
            { "Year" , FunctionType.YEAR },
            { "Month" , FunctionType.MONTH },
            { "Day" , FunctionType.DAY },
            { "Hour" , FunctionType.HOUR },
            { "Minute" , FunctionType.MINUTE },
            { "Second" , FunctionType.SECOND },
            { "FractionalSeconds" , FunctionType.FRACTIONALSECONDS },
            { "Date" , FunctionType.DATE },
            { "Time" , FunctionType.TIME },
            { "TotalOffsetMinutes" , FunctionType.TOTALOFFSETMINUTES },
            { "Now" , FunctionType.NOW },
            { "MinDatetime" , FunctionType.MINDATETIME },
            { "MaxDatetime" , FunctionType.MAXDATETIME },
            
            // Math Functions
            { "Round" , FunctionType.ROUND },
            { "Floor" , FunctionType.FLOOR },
            { "Ceiling" , FunctionType.CEILING },

            // Type Functions
            { "Cast" , FunctionType.CAST },
            { "IsOf" , FunctionType.ISOF },

            // Geo Functions
            { "GeoDistance" , FunctionType.GEODISTANCE },
            { "GeoLength" , FunctionType.GEOLENGTH },
            { "GeoIntersects" , FunctionType.GEOINTERSECTS },

            // Lambda Functions
            { "Any" , FunctionType.ANY },
            { "All" , FunctionType.ALL }
        };

        /// <summary>
        /// An unknown name raises oDataParsingInvalidTokenException tagged "function".
        /// </summary>
        internal static FunctionType GetFunctionTypeFromToken(string token)
        {
            if (types.TryGetValue(token, out var operatorType))
            {
                return operatorType;
            }
            throw new oDataParsingInvalidTokenException(token, "function");
        }
    }
    /// <summary>
    /// FilterParser fills OriginalToken from the token text; the base AddReductions used by
    /// SearchParser leaves it unset.
    /// </summary>
    public sealed class FunctionIdentifierElement<T> : Element<T>
    {
        internal string OriginalToken { get; set; }

        internal FunctionIdentifierElement(string type) : base(type)
        {
            Type = type;
        }
        
        /// <summary>
        /// Returns the name as written rather than the normalised Token, so rebuilt text keeps the
        /// original spelling.
        /// </summary>
        internal override string CombineTokens(string joinCharacter = "")
        {
            return OriginalToken;
        }
    }
}
