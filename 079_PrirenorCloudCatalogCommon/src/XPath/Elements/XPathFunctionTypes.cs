/*
 * Maps the function names that may appear in an XPath expression to their XPathFunctionType
 * values. A token passed to GetFunctionTypeFromToken yields either its enum value or an
 * XPathParserException. A name not listed in this table is therefore rejected by this lookup.
 * Adding a function means adding both an enum member and a key here.
 */
using System.Collections.Generic;
using Prirenor.Cloud.Catalog.Common.XPath.Exceptions;

namespace Prirenor.Cloud.Catalog.Common.XPath.Elements
{
    /// <summary>
    /// The table is private and only read after it is initialized, so one instance serves all
    /// callers.
    /// </summary>
    public static class XPathFunctionTypes
    {
        /// <summary>
        /// Keys match exactly and case-sensitively, because the dictionary uses the default string
        /// comparer: "Sum" resolves to SUM, while "sum" or "SUM" throws. Each key appears once. A
        /// repeated key in this initializer would fail the type's static initialization, since
        /// collection initializers call Add. The entries cover aggregates, comparisons, emptiness
        /// and null tests, string and date conversions, paging and sorting, entity and user
        /// lookups, actions, and the logical And and Or.
        /// </summary>
        private static Dictionary<string, XPathFunctionType> types = new Dictionary<string, XPathFunctionType>()
        {
            { "Sum", XPathFunctionType.SUM },
            { "Count", XPathFunctionType.COUNT },
            { "Max", XPathFunctionType.MAX },
            { "Min", XPathFunctionType.MIN },
            { "Avg", XPathFunctionType.AVG },
            { "Equals", XPathFunctionType.EQUALS },
            { "NotEquals", XPathFunctionType.NOTEQUALS },
            { "LessThan", XPathFunctionType.LESSTHAN },
            { "LessEqualsThan", XPathFunctionType.LESSEQUALSTHAN },
            { "GreaterThan", XPathFunctionType.GREATERTHAN },
            { "GreaterEqualsThan", XPathFunctionType.GREATEREQUALSTHAN },
            { "Like", XPathFunctionType.LIKE },
            { "DoesNotContain", XPathFunctionType.DOESNOTCONTAIN },
            { "BeginsWith", XPathFunctionType.BEGINSWITH },
            { "DoesNotBeginsWith", XPathFunctionType.DOESNOTBEGINWITH },
            { "IsTrue", XPathFunctionType.ISTRUE },
            { "IsFalse", XPathFunctionType.ISFALSE },
            { "IsEmpty", XPathFunctionType.ISEMPTY },
            { "IsNotEmpty", XPathFunctionType.ISNOTEMPTY },
            { "IsNull", XPathFunctionType.ISNULL },
            { "IsNotNull", XPathFunctionType.ISNOTNULL },
            { "Concat", XPathFunctionType.CONCAT },
            { "Substring", XPathFunctionType.SUBSTRING },
            { "ToStringDate", XPathFunctionType.TOSTRINGDATE },
            { "ToStringDateUnix", XPathFunctionType.TOSTRINGDATEUNIX },
            { "ToDate", XPathFunctionType.TODATE },
            { "ToDateUnix", XPathFunctionType.TODATEUNIX },
            { "Exists", XPathFunctionType.EXISTS },
            { "Empty", XPathFunctionType.EMPTY },
            { "DistinctValues", XPathFunctionType.DISTINCTVALUES },
            { "Filter", XPathFunctionType.FILTER },
            { "Page", XPathFunctionType.PAGE },
            { "TotalPages", XPathFunctionType.TOTALPAGES },
            { "IndexOf", XPathFunctionType.INDEXOF },
            { "Remove", XPathFunctionType.REMOVE },
            { "Columns", XPathFunctionType.COLUMNS },
            { "AllColumns", XPathFunctionType.ALLCOLUMNS },
            { "Sort", XPathFunctionType.SORT },
            { "MultiSort", XPathFunctionType.MULTISORT },
            { "Localize", XPathFunctionType.LOCALIZE },
            { "LocalizeValue", XPathFunctionType.LOCALIZEVALUE },
            { "SortedSearch", XPathFunctionType.SORTEDSEARCH },
            { "Search", XPathFunctionType.SEARCH },
            { "EntityEnabled", XPathFunctionType.ENTITYENABLED },
            { "EntityList", XPathFunctionType.ENTITYLIST },
            { "RuleEvaluateFilter", XPathFunctionType.RULEEVALUATEFILTER },
            { "MultipleXpathValues", XPathFunctionType.MULTIPLEXPATHVALUES },
            { "GetXPath", XPathFunctionType.GETXPATH },
            { "XPathMetavalue", XPathFunctionType.XPATHMETAVALUE },
            { "Rule", XPathFunctionType.RULE },
            { "CaseContext", XPathFunctionType.CASECONTEXT },
            { "GlobalFilter", XPathFunctionType.GLOBALFILTER },
            { "RelatedItems", XPathFunctionType.RELATEDITEMS },
            { "GetUserIdFromXpathContext", XPathFunctionType.GETUSERIDFROMXPATHCONTEXT },
            { "UserAuthInfo", XPathFunctionType.USERAUTHINFO },
            { "AllStakeholders", XPathFunctionType.ALLSTAKEHOLDERS },
            { "StakeholderAssociates", XPathFunctionType.STAKEHOLDERASSOCIATES },
            { "Stakeholders", XPathFunctionType.STAKEHOLDERS },
            { "EntityActions", XPathFunctionType.ENTITYACTIONS },
            { "ExecuteAction", XPathFunctionType.EXECUTEACTION },
            { "ExecuteConstructor", XPathFunctionType.EXECUTECONSTRUCTOR },
            { "ActivityItems", XPathFunctionType.ACTIVITYITEMS },
            { "GetActivityWork", XPathFunctionType.GETACTIVITYWORK },
            { "EntityTemplate", XPathFunctionType.ENTITYTEMPLATE },
            { "EntityConstructors", XPathFunctionType.ENTITYCONSTRUCTORS },
            { "FileNotUploaded", XPathFunctionType.FILENOTUPLOADED },
            { "FileUploaded", XPathFunctionType.FILEUPLOADED },
            { "IsInvalidEmail", XPathFunctionType.ISINVALIDEMAIL },
            { "LetterEdited", XPathFunctionType.LETTEREDITED },
            { "LetterNotEdited", XPathFunctionType.LETTERNOTEDITED },
            { "Thumbnail", XPathFunctionType.THUMBNAIL },
            { "GeneratePrintFiles", XPathFunctionType.GENERATEPRINTFILES },
            { "BaNow", XPathFunctionType.BANOW },
            { "Constant", XPathFunctionType.CONSTANT },
            { "ExportTable", XPathFunctionType.EXPORTABLE },
            { "SendEmail", XPathFunctionType.SENDEMAIL },
            { "And", XPathFunctionType.AND },
            { "Or", XPathFunctionType.OR }
        };

        /// <summary>
        /// One TryGetValue does both the membership test and the fetch. A miss becomes a parser
        /// error rather than some default enum value, so an unknown name such as "Total" stops
        /// parsing instead of being read as a function.
        /// </summary>
        internal static XPathFunctionType GetFunctionTypeFromToken(string token)
        {
            XPathFunctionType functionType;
            if (types.TryGetValue(token, out functionType))
            {
                return functionType;
            }
            else
            {
                throw new XPathParserException("Invalid function token");
            }
        }
    }
}
