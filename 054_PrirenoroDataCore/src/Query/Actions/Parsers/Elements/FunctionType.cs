/*
 * Lists the built-in functions a filter expression can name, plus NONE, covering string, date and
 * time, math, type-check, geographic and lambda functions.
 */
namespace Prirenor.oData.Core.Query.Actions.Parsers.Elements
{
    /// <summary>
    /// function type
    /// </summary>
    public enum FunctionType
    {
        NONE,
        CONTAINS,
        ENDSWITH,
        STARTSWITH,
        LENGTH,
        INDEXOF,
        SUBSTRING,
        TOLOWER,
        TOUPPER,
        TRIM,
        CONCAT,
        YEAR,
        MONTH,
        DAY,
        HOUR,
        MINUTE,
        SECOND,
        FRACTIONALSECONDS,
        DATE,
        TIME,
        TOTALOFFSETMINUTES,
        NOW,
        MINDATETIME,
        MAXDATETIME,
        ROUND,
        CEILING,
        FLOOR,
        CAST,
        ISOF,
        GEODISTANCE,
        GEOLENGTH,
        GEOINTERSECTS,
        /// <summary>
        /// ANY and ALL take a lambda, and oDataInvalidLambaFunctionContext is raised when the entry
        /// before them is not an array.
        /// </summary>
        ANY,
        ALL
    }
}
