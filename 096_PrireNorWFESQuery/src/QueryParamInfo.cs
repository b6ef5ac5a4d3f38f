/*
 * Shared query parameter types: a path with range and search type strings, the kinds of parameter,
 * search and clause, and the string prefixes for search and range types.
 */
namespace PrireNor.WFES.Query
{
    public struct QueryParamInfo
    {
        /// <summary>
        /// A value type with public fields, so assigning or passing it copies all three fields.
        /// </summary>
        public string sPath;
        public string sRangeType;
        public string sSearchType;
    }

    public enum EParamType
    {
        /// <summary>
        /// None is zero, which is also the value of an uninitialized EParamType.
        /// </summary>
        None = 0,
        Value = 1,
        Range = 2,
        ReportExcel = 3,
        Favorites = 4,
        // Names the callers of another version use.
        Exact,
        /// <summary>
        /// Counting on from Favorites, Exact is 5, so In is 6 and Attribute ends at 13; inserting a
        /// name in between shifts every later value.
        /// </summary>
        In,
        Input,
        Scalar,
        Simple,
        Simple_Filter,
        Sort,
        Attribute
    }

    public struct RenderSearchTypePrefix
    {
        /// <summary>
        /// Upper-case forms of ESearchType's first three names; as const fields, these values are
        /// compiled into the code of callers.
        /// </summary>
        public const string Exact = "EXACT";
        public const string Approx = "APPROX";
        public const string NullOrExact = "NULLOREXACT";
    }

    public struct RenderRangeTypePrefix
    {
        public const string None = "NONE";
        public const string From = "FROM";
        public const string To = "TO";
    }

    public enum ESearchType
    {
        Exact = 1,
        Approx = 2,
        NullOrExact = 3,
        // Names the callers of another version use.
        BeginsWith,
        /// <summary>
        /// BeginsWith takes 4 after NullOrExact, so Containing is 5 and Wildcard ends at 41.
        /// </summary>
        Containing,
        Contains,
        Different_to,
        EmptyFilter,
        Equal,
        GreaterOrEqual,
        GreaterThan,
        Greater_Than,
        Greater_Than_or_Equal,
        InCustomField,
        InSearch,
        LessOrEqual,
        LessThan,
        Less_Than,
        Less_Than_or_Equal,
        Like_Search_BegingEnd,
        Like_Search_Wildcard,
        NotEmptyFilter,
        NotEqual,
        NotEqualOrNull,
        NotExact,
        NotExactOrNull,
        NotNullValue,
        NullFilter,
        NullValue,
        NullandValue,
        Search_Not_Null,
        Search_Null,
        SimpleWild,
        Special,
        SpecialDate,
        SpecialEquals,
        SpecialLess,
        SpecialMoreEquals,
        SpecialPeriod,
        Undefined,
        Wildcard
    }

    public enum EAddToClauses
    {
        /// <summary>
        /// The unvalued SELECT follows Both and so equals 4.
        /// </summary>
        Open = 1,
        Closed = 2,
        Both = 3,
        // Names the callers of another version use.
        SELECT
    }

    public enum EClauseType
    {
        Select = 1,
        Where = 2,
        Order = 3,
        Group = 4
    }

}
