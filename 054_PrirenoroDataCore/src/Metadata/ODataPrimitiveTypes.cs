/*
 * Maps the short primitive type names used in JSON metadata to OData Edm type names, using exact,
 * case-sensitive keys.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.oData.Core.Metadata
{
    class ODataPrimitiveTypes
    {

        /// <summary>
        /// The initializer can use the constants declared below because const values are fixed at
        /// compile time and do not depend on declaration order. Only the listed spellings match:
        /// "int" maps to Edm.Int32, "int32" has no entry, and "dateTime" and "dateTimeOffset" are
        /// camel case.
        /// </summary>
        internal static Dictionary<string, string> Mapper = new Dictionary<string, string>()
        {
            { "binary", Binary },
            { "boolean", Boolean },
            { "byte", Byte },
            { "dateTime", DateTime },
            { "decimal", Decimal },
            { "double", Double },
            { "single", Single },
            { "guid", Guid },
            { "int16", Int16 },
            { "int", Int32 },
            { "int64", Int64 },
            { "sbyte", SByte },
            { "string", String },
            { "dateTimeOffset", DateTimeOffset },
            { "time", Time }
        };


            /// <summary>
            /// Each constant is one Edm type name, used as a value in Mapper.
            /// </summary>
            internal const string Binary = "Edm.Binary";
            internal const string Boolean = "Edm.Boolean";
            internal const string Byte = "Edm.Byte";
            internal const string DateTime = "Edm.DateTime";
            internal const string Decimal = "Edm.Decimal";
            internal const string Double = "Edm.Double";
            internal const string Single = "Edm.Single";
            internal const string Guid = "Edm.Guid";
            internal const string Int16 = "Edm.Int16";
            internal const string Int32 = "Edm.Int32";
            internal const string Int64 = "Edm.Int64";
            internal const string SByte = "Edm.SByte";
            internal const string String = "Edm.String";
            internal const string Time = "Edm.Time";
            internal const string DateTimeOffset = "Edm.DateTimeOffset";
        }
}
