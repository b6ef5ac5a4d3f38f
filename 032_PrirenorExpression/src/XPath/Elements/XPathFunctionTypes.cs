/*
 * Maps the function names written in XPath expressions to XPathFunctionType values and rejects
 * unknown names with an XPathParserException. The table is built once during static initialization
 * and only read afterwards, so a lookup always works against the same fixed set of names.
 */
using Prirenor.Expression.XPath.Exceptions;
using System;
using System.Collections.Generic;


namespace Prirenor.Expression.XPath.Elements
{
    public static class XPathFunctionTypes
    {
        /// <summary>
        /// Lookup uses the default string comparer, which is case-sensitive, so "sum" does not
        /// match "Sum". A key repeated in this initializer throws while the class initializes, and
        /// then every use of the class fails. Enum names do not always equal the key in upper case:
        /// "DoesNotBeginsWith" maps to DOESNOTBEGINWITH, "ExportTable" to EXPORTABLE and
        /// "GetDisplayAttribNameEntity" to GETDISPLAYATTRIBUTENAMEENTITY, so check both sides when
        /// adding or editing an entry. "And" and "Or" are functions here, separate from the
        /// &amp;&amp; and || operators.
        /// </summary>
        private static Dictionary<string, XPathFunctionType> types = new Dictionary<string, XPathFunctionType>()
            {
            {"Sum", XPathFunctionType.SUM},
            {"Count", XPathFunctionType.COUNT},
            {"Max", XPathFunctionType.MAX},
            {"Min", XPathFunctionType.MIN},
            {"Avg", XPathFunctionType.AVG},
            {"Equals", XPathFunctionType.EQUALS},
            {"NotEquals", XPathFunctionType.NOTEQUALS},
            {"LessThan", XPathFunctionType.LESSTHAN},
            {"LessEqualsThan", XPathFunctionType.LESSEQUALSTHAN},
            {"GreaterThan", XPathFunctionType.GREATERTHAN},
            {"GreaterEqualsThan", XPathFunctionType.GREATEREQUALSTHAN},
            {"Like", XPathFunctionType.LIKE},
            {"DoesNotContain", XPathFunctionType.DOESNOTCONTAIN},
            {"BeginsWith", XPathFunctionType.BEGINSWITH},
            {"DoesNotBeginsWith", XPathFunctionType.DOESNOTBEGINWITH},
            {"IsTrue", XPathFunctionType.ISTRUE},
            {"IsFalse", XPathFunctionType.ISFALSE},
            {"IsEmpty", XPathFunctionType.ISEMPTY},
            {"IsNotEmpty", XPathFunctionType.ISNOTEMPTY},
            {"IsNull", XPathFunctionType.ISNULL},
            {"IsNotNull", XPathFunctionType.ISNOTNULL},
            {"Concat", XPathFunctionType.CONCAT},
            {"Substring", XPathFunctionType.SUBSTRING},
            {"ToStringDate", XPathFunctionType.TOSTRINGDATE},
            {"ToStringDateUnix", XPathFunctionType.TOSTRINGDATEUNIX},
            {"ToDate", XPathFunctionType.TODATE},
            {"ToDateUnix", XPathFunctionType.TODATEUNIX},
            {"Exists", XPathFunctionType.EXISTS},
            {"Empty", XPathFunctionType.EMPTY},
            {"DistinctValues", XPathFunctionType.DISTINCTVALUES},
            {"Filter", XPathFunctionType.FILTER},
            {"Page", XPathFunctionType.PAGE},
            {"TotalPages", XPathFunctionType.TOTALPAGES},
            {"IndexOf", XPathFunctionType.INDEXOF},
            {"Remove", XPathFunctionType.REMOVE},
            {"Columns", XPathFunctionType.COLUMNS},
            {"AllColumns", XPathFunctionType.ALLCOLUMNS},
            {"Sort", XPathFunctionType.SORT},
            {"MultiSort", XPathFunctionType.MULTISORT},
            {"Localize", XPathFunctionType.LOCALIZE},
            {"LocalizeValue", XPathFunctionType.LOCALIZEVALUE},
            {"SortedSearch", XPathFunctionType.SORTEDSEARCH},
            {"Search", XPathFunctionType.SEARCH},
            {"EntityEnabled", XPathFunctionType.ENTITYENABLED},
            {"EntityList", XPathFunctionType.ENTITYLIST},
            {"RuleEvaluateFilter", XPathFunctionType.RULEEVALUATEFILTER},
            {"MultipleXpathValues", XPathFunctionType.MULTIPLEXPATHVALUES},
            {"GetXPath", XPathFunctionType.GETXPATH},
            {"XPathMetavalue", XPathFunctionType.XPATHMETAVALUE},
            {"Rule", XPathFunctionType.RULE},
            {"CaseContext", XPathFunctionType.CASECONTEXT},
            {"GlobalFilter", XPathFunctionType.GLOBALFILTER},
            {"RelatedItems", XPathFunctionType.RELATEDITEMS},
            {"GetEntityName", XPathFunctionType.GETENTITYNAME},
            {"GetUserIdFromXpathContext", XPathFunctionType.GETUSERIDFROMXPATHCONTEXT},
            {"UserAuthInfo", XPathFunctionType.USERAUTHINFO},
            {"AllStakeholders", XPathFunctionType.ALLSTAKEHOLDERS},
            {"StakeholderAssociates", XPathFunctionType.STAKEHOLDERASSOCIATES},
            {"Stakeholders", XPathFunctionType.STAKEHOLDERS},
            {"EntityActions", XPathFunctionType.ENTITYACTIONS},
            {"ExecuteAction", XPathFunctionType.EXECUTEACTION},
            {"ExecuteConstructor", XPathFunctionType.EXECUTECONSTRUCTOR},
            {"ActivityItems", XPathFunctionType.ACTIVITYITEMS},
            {"GetActivityWork", XPathFunctionType.GETACTIVITYWORK},
            {"EntityTemplate", XPathFunctionType.ENTITYTEMPLATE},
            {"EntityConstructors", XPathFunctionType.ENTITYCONSTRUCTORS},
            {"KeyValueActions", XPathFunctionType.KEYVALUEACTIONS},
            {"FileNotUploaded", XPathFunctionType.FILENOTUPLOADED},
            {"FileUploaded", XPathFunctionType.FILEUPLOADED},
            {"IsInvalidEmail", XPathFunctionType.ISINVALIDEMAIL},
            {"LetterEdited", XPathFunctionType.LETTEREDITED},
            {"LetterNotEdited", XPathFunctionType.LETTERNOTEDITED},
            {"Thumbnail", XPathFunctionType.THUMBNAIL},
            {"GeneratePrintFiles", XPathFunctionType.GENERATEPRINTFILES},
            {"CalculateMaxSizeFile", XPathFunctionType.CALCULATEMAXSIZEFILE},
            {"CountPrintFiles", XPathFunctionType.COUNTPRINTFILES},
            {"BaNow", XPathFunctionType.BANOW},
            {"Constant", XPathFunctionType.CONSTANT},
            {"ExportTable", XPathFunctionType.EXPORTABLE},
            {"SendEmail", XPathFunctionType.SENDEMAIL},
            {"And", XPathFunctionType.AND},
            {"Or", XPathFunctionType.OR},
            {"AdhocEntityList", XPathFunctionType.ADHOCENTITYLIST},
            {"GetAdhocAttribName", XPathFunctionType.GETADHOCATTRIBNAME},
            {"GetAdhocAttribValue", XPathFunctionType.GETADHOCATTRIBVALUE},
            {"PredefinedValuesList", XPathFunctionType.PREDEFINEDVALUESLIST},
            {"AdhocSearch", XPathFunctionType.ADHOCSEARCH},
            {"AdhocSortedSearch", XPathFunctionType.ADHOCSORTEDSEARCH},
            {"GetAdhocQueryFilter", XPathFunctionType.GETADHOCQUERYFILTER},
            {"GetDisplayAttribNameEntity", XPathFunctionType.GETDISPLAYATTRIBUTENAMEENTITY},
            {"ResolveDisplayAttribNameEntity", XPathFunctionType.RESOLVEDISPLAYATTRIBNAMEENTITY},
            {"GetAdhocDefaultValueFilter", XPathFunctionType.GETADHOCDEFAULTVALUEFILTER},
            {"GetAdhocPredefinedValueByGuid", XPathFunctionType.GETADHOCPREDEFINEDVALUEBYGUID},
            {"GetCatalogContentById", XPathFunctionType.GETCATALOGCONTENTBYID},
        };

        /// <summary>
        /// Returns the type for an exact name match; a null token makes TryGetValue throw
        /// ArgumentNullException before the parser exception is reached.
        /// </summary>
        internal static XPathFunctionType GetFunctionTypeFromToken(String token)
        {
            XPathFunctionType type;
            if (types.TryGetValue(token, out type))
            {
               return type; 
            }
            else
            {
                // Any name not in the table, including one that differs only in letter case, ends
                // here.
                throw new XPathParserException("Invalid function token");
            }
        }
    }


}
