using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Entity manager utilities: the filter texts of the legacy forms' search dialogs and combos (049).
    /// </summary>
    public static partial class CEMUtil
    {
        /// <summary>
        /// Prepares a search dialog's filter for the entity's query (as parseWhereClause) and maps the source of each
        /// entity attribute the filter names to the attribute's path, so the caller can add it to the query's outputs.
        /// ASSUMED: the attributes are found as in parseWhereClause (by source or name, as a whole word).
        /// </summary>
        public static string ParseJSDFilterClause(string filter, Dictionary<string, object> parameters, CEntity entity, Hashtable relatedTables, Dictionary<string, string> mapValues, bool useParameters)
        {
            List<CAttribute> filteredAttributes;
            string parsed = parseWhereClause(filter, parameters, entity, relatedTables, useParameters, out filteredAttributes);
            foreach (CAttribute attribute in filteredAttributes)
                mapValues[attribute.Source] = attribute.Name;
            return parsed;
        }

        /// <summary>
        /// Whether the filter names (by source or name, as a whole word) an attribute of the entity that does not
        /// point at a virtual entity: such a filter has to be run against the database.
        /// </summary>
        public static bool containsAttibuteNotVirtual(string filter, CEntity entity)
        {
            if (string.IsNullOrEmpty(filter) || entity == null)
                return false;
            foreach (CAttribute attribute in entity.Attributes.Values)
            {
                if (Regex.IsMatch(filter, @"\b(" + Regex.Escape(attribute.Source) + "|" + Regex.Escape(attribute.Name) + @")\b", RegexOptions.IgnoreCase)
                    && (attribute.IdRelatedEntity <= 0 || !attribute.RelatedEntity.IsVirtual))
                    return true;
            }
            return false;
        }
    }
}
