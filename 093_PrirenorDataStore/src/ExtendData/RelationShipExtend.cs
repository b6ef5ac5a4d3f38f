/*
 * Copies relationship paths from a source database into per-table copies on the target.
 * CreateRelation walks each relationship's EntityPath. A process path yields a PV-prefixed table
 * pairing idCase with an int column named after the path's table, plus a table holding the path's
 * Column and optional ColumnRelation. A non-process path gets only the second kind, and only when
 * it has a ColumnRelation. AddData follows the same branching, reading PV rows through
 * MetadataService and column rows through GetSelectData, and hands each result to InsertData.
 * InsertData must write into exactly the tables and columns that CreateRelation made.
 */
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Prirenor.DataStore.ExtendData
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class RelationshipExtend : IRelationshipExtend
    {
        /// <summary>
        /// Both services are created in the constructor, and the MetadataService shares this same
        /// ConfigurationService.
        /// </summary>
        private readonly IConfigurationService _configurationService;
        private readonly IMetadataService _metadataService;
        public RelationshipExtend()
        {
            _configurationService = new ConfigurationService();
            _metadataService = new MetadataService(_configurationService);
        }

        public void CreateRelation(RelationshipContract contract)
        {
            for (int i = 0; i < contract.Relationships.Count; i++)
            {
                // One provider per relationship, built from its Target set, runs every CREATE
                // TABLE for that relationship.
                var configuration = _configurationService.BuildProvider(contract.Relationships[i].Configuration.Target);
                foreach (var actualPath in contract.Relationships[i].EntityPath)
                {
                    // Type must be non-null here, and its Process flag decides whether the PV
                    // table is also created.
                    if (actualPath.Type.Process)
                    {
                        // For table "Customer" this runs "CREATE TABLE dbo.PVCustomer (idCase int
                        // NULL, Customer int NULL)".
                        string createQuery = " CREATE TABLE dbo.{TABLE_NAME} ({COLUMNS}) ".Replace("{TABLE_NAME}", "PV"+actualPath.Table);
                        List<string> columns = new List<string>();
                        var column = "idCase int NULL";
                        columns.Add(column);
                        column = $"{actualPath.Table} int NULL";
                        columns.Add(column);
                        createQuery=createQuery.Replace("{COLUMNS}",string.Join(", ",columns));
                        configuration.RunQuery(createQuery);

                        createQuery = " CREATE TABLE dbo.{TABLE_NAME} ({COLUMNS}) ".Replace("{TABLE_NAME}", actualPath.Table);
                        columns = new List<string>();
                        column = actualPath.Column.Name
                                        + " " + actualPath.Column.Type;
                        // The length is left out only for "int", in any case. Column "idCustomer"
                        // of type int gives "idCustomer int NULL ", while "name" varchar with
                        // length 50 gives "name varchar(50) NULL ".
                        column = column + (actualPath.Column.Type.Equals("int", StringComparison.InvariantCultureIgnoreCase)
                                        ? " "
                                        : $"({actualPath.Column.Length}) ")
                                        + "NULL ";
                        columns.Add(column);
                        if (actualPath.ColumnRelation != null)
                        {
                            column = actualPath.ColumnRelation.Name
                                            + " " + actualPath.ColumnRelation.Type;
                            column = column + (actualPath.ColumnRelation.Type.Equals("int", StringComparison.InvariantCultureIgnoreCase)
                                            ? " "
                                            : $"({actualPath.ColumnRelation.Length}) ")
                                            + "NULL ";
                            columns.Add(column);
                        }
                        createQuery = createQuery.Replace("{COLUMNS}", string.Join(", ", columns));
                        configuration.RunQuery(createQuery);
                        
                    }
                    else if(actualPath.ColumnRelation != null)
                    {
                        // A non-process path gets a table only when it has a ColumnRelation. Paths
                        // with neither are skipped here and again in AddData.
                        string createQuery = " CREATE TABLE dbo.{TABLE_NAME} ({COLUMNS}) ".Replace("{TABLE_NAME}", actualPath.Table);
                        List<string> columns = new List<string>();
                        var column = actualPath.Column.Name
                                        + " " + actualPath.Column.Type
                                        + (actualPath.Column.Type.Equals("int", StringComparison.InvariantCultureIgnoreCase)
                                        ? " "
                                        : $"({actualPath.Column.Length}) ")
                                        + "NULL ";
                        columns.Add(column);
                        column = actualPath.ColumnRelation.Name
                                        + " " + actualPath.ColumnRelation.Type
                                        + (actualPath.ColumnRelation.Type.Equals("int", StringComparison.InvariantCultureIgnoreCase)
                                        ? " "
                                        : $"({actualPath.ColumnRelation.Length}) ")
                                        + "NULL ";
                        columns.Add(column);
                        createQuery = createQuery.Replace("{COLUMNS}", string.Join(", ", columns));
                        configuration.RunQuery(createQuery);
                    }
                }
            }
        }
        public void AddData(RelationshipContract contract)
        {

            foreach (var relation in contract.Relationships)
            {
                var source = _configurationService.BuildProvider(relation.Configuration.Source);

                foreach (var actualPath in relation.EntityPath)
                {
                    // A process path loads twice: first its PV rows into the PV-prefixed table,
                    // then its own columns into the plain table.
                    if (actualPath.Type.Process)
                    {
                        // Returns the union of PV and PVCL rows for the entity that metadata links
                        // to this path's table.
                        string pvQuery = _metadataService.GetPvTableQuery(actualPath, relation.Configuration.Source);
                        var pvData = source.RunQuery(pvQuery, "DATA").Tables["DATA"];
                        // Passing Process, which is true here, as pvTable routes these rows to PV
                        // plus Table under columns idCase and the table name.
                        InsertData(actualPath, relation.Configuration.Target, pvData, actualPath.Type.Process);
                        string dataQuery = GetSelectData(actualPath);
                        var data = source.RunQuery(dataQuery, "DATA").Tables["DATA"];
                        InsertData(actualPath, relation.Configuration.Target, data, false);
                        continue;
                    }
                    // A non-process path without a ColumnRelation had no table created, so it is
                    // not loaded.
                    if(actualPath.ColumnRelation != null)
                    {
                        string dataQuery = GetSelectData(actualPath);
                        var data = source.RunQuery(dataQuery, "DATA").Tables["DATA"];
                        InsertData(actualPath, relation.Configuration.Target, data, false);
                    }
                }
            }
        }
        /// <summary>
        /// Writes the rows of data into one target table, through a provider built from
        /// targetConfiguration and disposed when the using block ends. pvTable chooses both the
        /// table name (PV plus Table, or Table alone) and the columns (idCase and the table name,
        /// or Column with the optional ColumnRelation). The k-th column of data binds to the k-th
        /// parameter. Values that UtilCommons.IsNull reports as null go in as VarChar DBNull.Value
        /// with size 0.
        /// </summary>
        private void InsertData(Path actualPath, ConfigurationSet targetConfiguration, DataTable data, bool pvTable)
        {
            string query = " INSERT INTO {TABLE} ({COLUMNS}) VALUES ({VALUES}) ";
            var target = new ConfigurationService().BuildProvider(targetConfiguration);
            var columns = new List<string>();
            using (target)
            {
                string currentQuery = query;
                currentQuery = currentQuery.Replace("{TABLE}", pvTable ? "PV"+actualPath.Table : actualPath.Table);
                for (int i = 0; i < data.Rows.Count; i++)
                {
                    if(pvTable)
                    {
                        columns.Add("idCase");
                        columns.Add(actualPath.Table);
                    }
                    else
                    {
                        columns.Add(actualPath.Column.Name);
                        if (actualPath.ColumnRelation != null) columns.Add(actualPath.ColumnRelation.Name);
                    }
                    string valueColumns = string.Join(", ", columns);
                    currentQuery = currentQuery.Replace("{COLUMNS}", valueColumns);
                    var parameters = columns.Select(p => "@" + p).ToList();
                    string values = string.Join(", ", parameters);
                    currentQuery = currentQuery.Replace("{VALUES}", values);
                    target.ClearParameters();
                    for (int columnIndex = 0; columnIndex < data.Columns.Count; columnIndex++)
                    {
                        var column = data.Columns[columnIndex];
                        if (UtilCommons.IsNull(data.Rows[i][column.ColumnName]))
                        {
                            target.AddParameter(parameters[columnIndex], EDataType.VarChar, 0, DBNull.Value);
                            continue;
                        }
                        target.AddParameter(parameters[columnIndex], data.Rows[i][column.ColumnName]);
                    }
                    target.RunQuery(currentQuery);
                }
            }
        }

        /// <summary>
        /// Selects Column, then ColumnRelation when present, e.g. "SELECT idCustomer, idRegion FROM
        /// Customer". This order matches InsertData's column order for non-PV tables, which its
        /// positional binding relies on.
        /// </summary>
        public string GetSelectData(Path actualPath)
        {
            string query = "SELECT {COLUMNS} FROM {TABLE}"
                            .Replace("{TABLE}",actualPath.Table);
            var columns = new List<string>();
            columns.Add(actualPath.Column.Name);
            if (actualPath.ColumnRelation != null) columns.Add(actualPath.ColumnRelation.Name);
            return query.Replace("{COLUMNS}",string.Join(", ",columns));
        }
    }
}
