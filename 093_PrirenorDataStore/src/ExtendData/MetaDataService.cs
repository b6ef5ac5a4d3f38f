/*
 * Reads the source database's ENTITY and ATTRIB metadata to work out how process data is joined.
 * GetPvTableJoin and GetPvTableName find the entity of type 0 that has an attribute pointing at a
 * process table, and use its name to address the PV and PVCL tables. GetForeignColumnForJoin finds
 * the attribute linking one entity to another, which becomes a join's ON column. GetMainTable
 * picks the case table from the path's Type flags without querying. Each lookup builds a provider
 * from the given ConfigurationSet and uses only the first matching row.
 */
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using System;
using System.Linq;

namespace Prirenor.DataStore.ExtendData
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class MetadataService : IMetadataService
    {
        IConfigurationService _configurationService;

        public MetadataService(IConfigurationService configurationService)
        {
            _configurationService = configurationService;
        }

        /// <summary>
        /// Returns the attribName of the attribute on previousTable's entity whose related entity
        /// is actualTable. Both names are bound as parameters. First throws
        /// InvalidOperationException when no such attribute exists; when several exist, only the
        /// first is used.
        /// </summary>
        public string GetForeignColumnForJoin(string previousTable, string actualTable, ConfigurationSet sourceConfiguration)
        {
            _configurationService = new ConfigurationService();
            string query = "    SELECT attribName     FROM ATTRIB attr     WHERE idEnt = (\tSELECT idEnt                     FROM ENTITY                    WHERE entName = @previousTable)     AND idEntRelated = (SELECT idEnt                         FROM ENTITY                         WHERE entName = @actualTable)";
            var sourceProvider = _configurationService.BuildProvider(sourceConfiguration);
            sourceProvider.AddParameter("@previousTable", previousTable);
            sourceProvider.AddParameter("@actualTable", actualTable);
            var data = sourceProvider.RunQuery(query,"DATA").Tables["DATA"].Rows.Cast<System.Data.DataRow>().First();
            return data["attribName"].ToString();
        }

        public string GetPvTableJoin(Path actualPath,ConfigurationSet sourceConfiguration)
        {
            string query = "    SELECT entName     FROM ENTITY     WHERE idEnt IN    (         SELECT idEnt         FROM ATTRIB         WHERE idEntRelated IN (\tSELECT idEnt                                 FROM Entity                                 WHERE entName = @processTable)     )     AND entType = 0 ";
            var sourceProvider = _configurationService.BuildProvider(sourceConfiguration);
            sourceProvider.AddParameter("@processTable", actualPath.Table);
            // First throws when no type-0 entity links to the process table; when several do, the
            // first row decides the PV table.
            string pvTableName = sourceProvider.RunQuery(query, "DATA").Tables["DATA"].Rows.Cast<System.Data.DataRow>().First()["entName"].ToString();

            // For example, PV entity "Invoice" with path table "Customer" and Column "idCustomer"
            // yields a join over PVInvoice UNION ALL PVCLInvoice, aliased pv, on pv.idCase =
            // c.idCase. That is followed by LEFT OUTER JOIN Customer ON Customer.idCustomer =
            // pv.{PVTABLEFK}. The caller must give its main table the alias c.
            string joinPv = "    INNER JOIN (        SELECT * FROM PV{PVTABLE}         UNION ALL         SELECT * FROM PVCL{PVTABLE}     ) AS pv on pv.idCase = c.idCase     LEFT OUTER JOIN {PROCESSTABLE} ON {PROCESSTABLE}.{PROCESSTABLEPK} = pv.{PVTABLEFK}".Replace("{PVTABLE}", pvTableName).
                Replace("{PROCESSTABLE}",actualPath.Table).
                Replace("{PROCESSTABLEPK}",actualPath.Column.Name);
            // The foreign column is looked up last and fills the one remaining placeholder.
            string foreignColumn = GetForeignColumnForJoin(pvTableName, actualPath.Table, sourceConfiguration);
            return joinPv.Replace("{PVTABLEFK}", foreignColumn);
        }

        public string GetMainTable(Path firstPath)
        {
            // Closed is checked first, so a path with both Closed and Open set yields WFCASECL. A
            // non-process path, or one with neither flag, throws.
            if (firstPath.Type.Process && firstPath.Type.Include.Closed)
            {
                return "WFCASECL";
            }
            if (firstPath.Type.Process && firstPath.Type.Include.Open)
            {
                return "WFCASE";
            }

            throw new Exception("Not a valid process");
        }
        public string GetPvTableQuery(Path actualPath, ConfigurationSet sourceConfiguration)
        {
            // UNION ALL over SELECT * needs the PV and PVCL tables to have the same number of
            // columns.
            string query = "    SELECT * FROM PV{PVTABLE}     UNION ALL     SELECT * FROM PVCL{PVTABLE} ";
            string pvTableName = GetPvTableName(actualPath, sourceConfiguration);
            return query.Replace("{PVTABLE}", pvTableName);
        }

        private string GetPvTableName(Path actualPath, ConfigurationSet sourceConfiguration)
        {
            // The same metadata lookup as in GetPvTableJoin: the name of a type-0 entity with an
            // attribute related to the process table, taken from the first row only.
            string query = "    SELECT entName     FROM ENTITY     WHERE idEnt IN    (         SELECT idEnt         FROM ATTRIB         WHERE idEntRelated IN (\tSELECT idEnt                                 FROM Entity                                 WHERE entName = @processTable)     )     AND entType = 0 ";
            var provider = _configurationService.BuildProvider(sourceConfiguration);
            provider.AddParameter("@processTable", actualPath.Table);
            return provider.RunQuery(query, "DATA").Tables["DATA"].Rows.Cast<System.Data.DataRow>().
                First()["entName"].ToString();
        }
    }
}
