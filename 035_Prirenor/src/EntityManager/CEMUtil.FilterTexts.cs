using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using PrireNor.PAL;
using PrireNor.PAL.XPath;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Entity manager utilities: closed-items table names and filter texts.
    /// </summary>
    public static partial class CEMUtil
    {
        /// <summary>
        /// Name of the table that keeps the closed instances of an entity table.
        /// ASSUMED: the entity table's name with "_Closed" appended (inside the quotes when the
        /// name comes quoted, as CEntityDA passes it); the entity type does not change the name.
        /// </summary>
        public static string GetClosedItemsTable(string source, Prirenor.Interfaces.Entities.EntityType entityType)
        {
            if (string.IsNullOrEmpty(source))
                return source;
            char last = source[source.Length - 1];
            if (last == ']' || last == '"' || last == '`')
                return source.Substring(0, source.Length - 1) + "_Closed" + last;
            return source + "_Closed";
        }

        /// <summary>
        /// Replaces the xpaths written inside a filter with their values on the context.
        /// ASSUMED: an xpath is written between angle brackets with no blanks (&lt;Mail.subject&gt;,
        /// the notation of the rules' filters), read at the xpath context; a text or date value is
        /// written quoted, a number as is, an empty value as null.
        /// </summary>
        public static string replaceFilter(string filter, object context, string xpathContext)
        {
            if (string.IsNullOrEmpty(filter) || !(context is IXPathable xpathable))
                return filter;
            return Regex.Replace(filter, @"<([A-Za-z_][\w.]*)>", match =>
            {
                object value = XPathUtil.evaluateXPath(xpathable, match.Groups[1].Value, xpathContext);
                if (value == null || value is DBNull)
                    return "null";
                if (value is string || value is DateTime || value is Guid)
                    return "'" + Convert.ToString(value, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
                if (value is bool b)
                    return b ? "1" : "0";
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            });
        }

        /// <summary>
        /// Prepares a filter text for the entity's SQL query.
        /// ASSUMED: the text is used as written (no literal is moved into the parameters, which
        /// are left as given); the related tables and the flag do not change it.
        /// </summary>
        public static string parseWhereClause(string filter, Dictionary<string, object> parameters, CEntity entity, Hashtable relatedTables, bool useParameters)
        {
            return filter;
        }

        /// <summary>
        /// As parseWhereClause; also gives the entity attributes the filter names (by source or
        /// name, as a whole word).
        /// </summary>
        public static string parseWhereClause(string filter, Dictionary<string, object> parameters, CEntity entity, Hashtable relatedTables, bool useParameters, out List<CAttribute> filteredAttributes)
        {
            filteredAttributes = new List<CAttribute>();
            if (!string.IsNullOrEmpty(filter) && entity != null)
            {
                foreach (CAttribute attribute in entity.Attributes.Values)
                {
                    if (Regex.IsMatch(filter, @"\b(" + Regex.Escape(attribute.Source) + "|" + Regex.Escape(attribute.Name) + @")\b", RegexOptions.IgnoreCase))
                        filteredAttributes.Add(attribute);
                }
            }
            return parseWhereClause(filter, parameters, entity, relatedTables, useParameters);
        }

        /// <summary>
        /// Adapts a SQL filter text to a DataView filter on the cached rows.
        /// ASSUMED: the text is used as written (the comparisons, AND/OR and quoted texts SQL and
        /// DataView share).
        /// </summary>
        public static string parseDataViewFilter(DataTable data, string filter, CEntity entity)
        {
            return filter;
        }
        /// <summary>
        /// Whether an entity of one type may be changed to another (CEntityMD writes nothing when not).
        /// ASSUMED: the type stays, or changes between Master and Parameter (the change whose relations
        /// CEntityDA.IsValidTypeChange checks); any other change is not allowed.
        /// </summary>
        public static bool CanConvertEntityType(Prirenor.Interfaces.Entities.EntityType oldType, Prirenor.Interfaces.Entities.EntityType newType)
        {
            if (oldType == newType)
                return true;
            return (oldType == Prirenor.Interfaces.Entities.EntityType.Master && newType == Prirenor.Interfaces.Entities.EntityType.Parameter)
                || (oldType == Prirenor.Interfaces.Entities.EntityType.Parameter && newType == Prirenor.Interfaces.Entities.EntityType.Master);
        }

        /// <summary>
        /// Filter text on an attribute whose related entity is external, for an integer key.
        /// ASSUMED: the attribute's column compared (= or &lt;&gt;) with the related instance's local id.
        /// </summary>
        public static string GetRelatedEntityKeyAttribFilterText(CAttribute attribute, int relatedId, bool equals)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", attribute.Source, equals ? "=" : "<>", relatedId);
        }
    }
}
