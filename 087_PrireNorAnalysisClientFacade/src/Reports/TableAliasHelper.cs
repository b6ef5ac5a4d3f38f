/*
 * Builds table aliases of the form table_prefix_level, cutting the end of the table name when the
 * alias would exceed 29 characters.
 */
using PrireNor.Defs;
using System.Globalization;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    class TableAliasHelper
    {
        public string GetTableAliasInPath(string originalTableName, int pathLevel, string aliasPrefix)
        {
            string aliasLength = string.Format("{0}_{1}_{2}", originalTableName, aliasPrefix, pathLevel);
            // A 27-character table with prefix "3" and level 2 gives 31 characters, so 2 are cut
            // and the alias is 29 long.
            if (aliasLength.Length > 30 - 1)
            {
                int totalCharacterToRemove = aliasLength.Length - 29;
                originalTableName = originalTableName.Remove(originalTableName.Length - (totalCharacterToRemove));
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}", originalTableName, aliasPrefix, pathLevel);
        }
    }
}
