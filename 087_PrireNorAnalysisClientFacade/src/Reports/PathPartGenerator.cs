/*
 * Builds a LEFT JOIN for one step of a dimension path, joining the step's target table on its
 * primary key to the source table's foreign key. One overload derives both aliases from a path
 * level and prefix; the other takes ready-made aliases and handles stakeholder-linked users.
 */
using Prirenor.Injection.Attributes;
using PrireNor.Defs;
using System;
using System.Globalization;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.InstancePerDependency)]
    class PathPartGenerator : IPathPartGenerator
    {
        private readonly TableAliasHelper _tableAliasHelper;
        private readonly string _wfuser = "WFUSER";
        private readonly string _associatedUser = "ASSOCIATEDUSER";

        public PathPartGenerator()
        {
            _tableAliasHelper = new TableAliasHelper();
        }

        /// <summary>
        /// Source gets level pathLevel and target pathLevel + 1, so steps chain: ORDERS to CUSTOMER
        /// on IDCUST = ID at level 1 with prefix "7" gives " LEFT JOIN CUSTOMER CUSTOMER_7_2 ON
        /// CUSTOMER_7_2.ID = ORDERS_7_1.IDCUST ".
        /// </summary>
        public string GetQueryPart(DimensionPathItem item, int pathLevel, string aliasPrefix)
        {
            var sourceTable = item.SourceTable;
            var targetTable = item.TargetTable;

            var sourceForeignKey = item.SourceForeignKey;
            var targetPrimaryKey = item.TargetPrimaryKey;

            var sourceTableAlias = _tableAliasHelper.GetTableAliasInPath(sourceTable, pathLevel, aliasPrefix);
            var targetTableAlias = _tableAliasHelper.GetTableAliasInPath(targetTable, pathLevel + 1, aliasPrefix);

            return string.Format(CultureInfo.InvariantCulture, " LEFT JOIN {0} {1} ON {1}.{2} = {3}.{4} ", targetTable, targetTableAlias, targetPrimaryKey, sourceTableAlias, sourceForeignKey);
        }

        public string GetQueryPart(DimensionPathItem item, string sourceTableAlias, string targetTableAlias)
        {
            var targetTable = item.TargetTable;

            var sourceForeignKey = item.SourceForeignKey;
            var targetPrimaryKey = item.TargetPrimaryKey;

            // A WFUSER target reached through ASSOCIATEDUSER with a stakeholder column is matched
            // through a BASTAKEHOLDERUSER subselect on the source's FINALENT and that column.
            if (!string.IsNullOrEmpty(item.TargetTable) && item.TargetTable.Equals(_wfuser, StringComparison.OrdinalIgnoreCase) && 
                !string.IsNullOrEmpty(sourceForeignKey) && sourceForeignKey.Equals(_associatedUser, StringComparison.OrdinalIgnoreCase) &&
                item.SourceForeignKeyStakeholder != null)
            {
               return " LEFT JOIN " + targetTable + " " + targetTableAlias +
                      " ON " + targetTableAlias + "." + targetPrimaryKey + " = " + " (SELECT IDUSER FROM BASTAKEHOLDERUSER WHERE IDENT = " +
                      sourceTableAlias + ".FINALENT AND IDSTAKEHOLDER = " + sourceTableAlias + "." + item.SourceForeignKeyStakeholder + ") ";
            }

            // Only the last comma-separated entry of the source alias is used, so "a,b,c" becomes
            // "c".
            if (sourceTableAlias.Split(',').Length > 0)
            {
                sourceTableAlias = sourceTableAlias.Split(',')[sourceTableAlias.Split(',').Length - 1];
            }

            return string.Format(CultureInfo.InvariantCulture, " LEFT JOIN {0} {1} ON {1}.{2} = {3}.{4} ", targetTable, targetTableAlias, targetPrimaryKey, sourceTableAlias, sourceForeignKey);
        }
    }
}
