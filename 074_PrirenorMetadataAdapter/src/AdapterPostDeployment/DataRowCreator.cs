/*
 * Turns relational adapter objects into DataRows inside a DataSet that is being prepared for
 * import. Add and AddEntityValue both find the target table by name and create it on first use
 * from the database schema. Later calls then reuse that table because it has been added to the
 * DataSet. Ordinary objects are copied into the row either through a registered column mapping or
 * by matching property names to column names by reflection. Entity values fill fixed key columns
 * first, then match their field dictionary to the remaining columns.
 */
using System.Reflection;
using System.Data;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Persistence;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Entities.Relational;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.ExceptionHandling;
using Prirenor.Metadata.Adapter.Process;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping;
using Prirenor.Metadata.Adapter.Interfaces;
using System.Collections.Generic;
using Newtonsoft.Json;



namespace Prirenor.Metadata.Adapter.AdapterPostDeployment
{
    [DefaultInterfaceImplementationAttribute(LifetimeScope = LifetimeScopeType.Transient)]
    class DataRowCreator : IDataRowable
    {
        /// <summary>
        /// Allows only letters, digits, underscores, dots and square brackets, because the name is
        /// formatted directly into SQL text in BuildSchemaDataTable.
        /// </summary>
        private static readonly Regex TableNamePattern = new Regex(@"^[A-Za-z0-9_.\[\]]+$");

        private readonly ITableColumnsMappingFactory _tableColumnsMappingFactory;
        private readonly IDataProviderFactory _dataProviderFactory;

        public DataRowCreator(ITableColumnsMappingFactory tableColumnsMappingFactory, IDataProviderFactory dataProviderFactory)
        {
            _tableColumnsMappingFactory = tableColumnsMappingFactory;
            _dataProviderFactory = dataProviderFactory;
        }

        /// <summary>
        /// The table name comes from the object's runtime type, not from any value on the object.
        /// So every instance of one type lands in the same table.
        /// </summary>
        public void Add(IRelationalObject relationalObject, DataSet dataToAdapt, CConfiguration configuration)
        {
            Type type = relationalObject.GetType();
            string tableName = AdapterPersisterCommon.GetTableName(type);
            var tableToFill = dataToAdapt.Tables.Contains(tableName) ? dataToAdapt.Tables[tableName] : this.BuildSchemaDataTable(dataToAdapt, tableName, configuration);
            var rowToAddInTable = BuildDataRow(type, relationalObject, tableToFill);
            tableToFill.Rows.Add(rowToAddInTable);
        }

        /// <summary>
        /// Add row to entity tables, depending on entValue type
        /// </summary>
        public void AddEntityValue(IRelationalObject relationalObject, DataSet dataToAdapt, CConfiguration configuration)
        {
            // The cast throws InvalidCastException for any other IRelationalObject. The target
            // table is named by the entity value's EntSRC rather than by its type, so one adapter
            // type can fill many entity tables.
            var entityValue = (EntityValuesRelationalAdapter)relationalObject;
            var tableName = entityValue.EntSRC;
            var tableToFill = dataToAdapt.Tables.Contains(tableName) ? dataToAdapt.Tables[tableName] : this.BuildSchemaDataTable(dataToAdapt, tableName, configuration);
            AddEntityValueToTable(entityValue, tableToFill);
        }

        private void AddEntityValueToTable(EntityValuesRelationalAdapter entityValue, DataTable tableToFill)
        {
            var rowToAddInTable = BuildEntityValueDataRow(entityValue, tableToFill);
            tableToFill.Rows.Add(rowToAddInTable);
        }

        /// <summary>
        /// Does the same work as AddEntityValueToTable, but turns null-constraint and conversion
        /// failures into an ImportException. That exception carries the table name and a JSON dump
        /// of the entity value and the row. The row is still null in the dump when the failure
        /// happened while building it.
        /// </summary>
        private void AddEntityValueToTableDebugMode(EntityValuesRelationalAdapter entityValue, DataTable tableToFill)
        {
            DataRow rowToAddInTable = null;

            try
            {
                rowToAddInTable = BuildEntityValueDataRow(entityValue, tableToFill);
                tableToFill.Rows.Add(rowToAddInTable);
            }
            catch (NoNullAllowedException e)
            {
                TrhrowDetailedException(entityValue, tableToFill, rowToAddInTable, e,
                    "can not add entityValue with null value");
            }
            catch (ArgumentException e)
            {
                TrhrowDetailedException(entityValue, tableToFill, rowToAddInTable, e,
                    "can not add entityValue with not correct value");
            }
        }

        /// <summary>
        /// Never returns normally; it always throws, with the original exception kept as the inner
        /// exception.
        /// </summary>
        private void TrhrowDetailedException(EntityValuesRelationalAdapter entityValue, DataTable tableToFill,
            DataRow row, Exception ex, string customMessage)
        {
            var dicDebugInfo = new Dictionary<string, object>
            {
                {"entityValue", entityValue},
                {"row", row}
            };

            string message = string.Format(@"{0}. 
                Table {1} {2} 
                {3}", ex.Message, tableToFill.TableName, customMessage, JsonConvert.SerializeObject(dicDebugInfo));
            throw new ImportException(DependenciesErrorType.RowCreator, message, ex);
        }

        private DataRow BuildEntityValueDataRow(EntityValuesRelationalAdapter entityValue, DataTable tableToFill)
        {
            var row = tableToFill.NewRow();
            // The first primary-key column holds the id. A table with no primary key throws
            // IndexOutOfRangeException here.
            var columnNameId = tableToFill.PrimaryKey[0].ColumnName;
            var columnNameGuidEnty = AdapterPersisterCommon.GetGuidColumn(entityValue.EntSRC);
            var columnNameFinalEnt = "FINALENT";
            // For example, EntSRC "Customer" gives the optional disable column "DSBLCUSTOMER".
            // FINALENT, by contrast, is written without a check and must exist.
            var columnNameDsbl = "DSBL" + entityValue.EntSRC.ToUpper();


            row[columnNameId] = entityValue.IdEntityValue;
            row[columnNameGuidEnty] = entityValue.GuidEntityValue;
            row[columnNameFinalEnt] = entityValue.FinalEnt;

            if (row.Table.Columns.Contains(columnNameDsbl))
            {
                row[columnNameDsbl] = entityValue.Disable;
            }

            // The four key columns set above are skipped, compared case-insensitively. Every other
            // column takes the first field whose key matches its name ignoring case. A column with
            // no matching field, or a null or DBNull value, keeps the new row's default.
            foreach (DataColumn column in tableToFill.Columns)
            {
                if (column.ColumnName.ToUpper() != columnNameId.ToUpper() &&
                    column.ColumnName.ToUpper() != columnNameGuidEnty.ToUpper() &&
                    column.ColumnName.ToUpper() != columnNameFinalEnt.ToUpper() &&
                    column.ColumnName.ToUpper() != columnNameDsbl.ToUpper())
                {
                    var columnValue =
                        entityValue.Fields.Where(pair => pair.Key.ToLower().Equals(column.ColumnName.ToLower()))
                            .Select(pair => pair.Value)
                            .FirstOrDefault();

                    // On Oracle an empty string becomes a single space before the type checks
                    // below.
                    if (columnValue != null && columnValue != DBNull.Value)
                    {
                        //If Oracle is working with empty strings replace them to space
                        if (columnValue.ToString() == string.Empty && _dataProviderFactory.GetDataProvider().ProviderType == EProviderType.Oracle)
                        {
                            columnValue = " ";
                        }

                        if (columnValue is ValueOfFieldEntityTypeAdapter)
                        {
                            row[column.ColumnName] = ((ValueOfFieldEntityTypeAdapter)(columnValue)).Value;
                        }
                        else
                        {
                           // Binary columns expect the field as Base64 text and store the decoded
                           // bytes; any other column takes the value as it is.
                           row[column.ColumnName] = column.DataType == typeof(byte[]) ? Convert.FromBase64String(columnValue.ToString()) : columnValue;
                        }                     
                    }
                }
            }

            return row;
        }

        private DataRow BuildDataRow(Type type, IRelationalObject relationalObject, DataTable tableToFill)
        {
            var row = tableToFill.NewRow();

            ITableColumnsMapping tableColumnsMapping = null;
            // A mapping registered for the type takes priority; without one, properties are
            // matched to columns by name.
            if (_tableColumnsMappingFactory.TryGetInstance(type, out tableColumnsMapping))
            {
                FillDataRowWithMapper(type, relationalObject, tableColumnsMapping, row);

            }
            else
            {
                FillDataRowGeneric(type, relationalObject, row);
            }

            return row;
        }

        private void FillDataRowGeneric(Type type, IRelationalObject relationalObject, DataRow row)
        {
            foreach (PropertyInfo prop in type.GetProperties())
            {
                var value = prop.GetValue(relationalObject);
               
                if (value != null && row.Table.Columns.Contains(prop.Name))
                {
                    // A zero on an auto-increment column is skipped so the table's own counter
                    // supplies the id. Any other value, including a nonzero one on that column,
                    // overwrites the row value.
                    if (!row.Table.Columns[prop.Name].AutoIncrement || Convert.ToInt32(value) != 0)
                    {
                        row[prop.Name] = value;
                    }
                }
            }
        }

        private static bool IsNecesaryStringButValueIsNull(DataRow row, string columnName, object value)
        {
            // True for a non-nullable string column whose value is null or empty. Note that the
            // lookup uses the mapped column name.
            return row.Table.Columns[columnName].DataType == typeof (string) 
                && !row.Table.Columns[columnName].AllowDBNull
                && (value == null || (value.GetType().IsAssignableFrom(typeof(string)) 
                && string.IsNullOrEmpty((string)value)));
        }

        /// <summary>
        /// The mapping's keys are property names and its values are column names. For example,
        /// {"Name": "NAMECOL"} copies the Name property into NAMECOL.
        /// </summary>
        private static void FillDataRowWithMapper(Type type, IRelationalObject relationalObject, ITableColumnsMapping tableColumnsMapping, DataRow row)
        {
            Dictionary<string,string> mapping = tableColumnsMapping.GetMapping();

            foreach (string propName in mapping.Keys)
            {
                var value = type.GetProperty(propName).GetValue(relationalObject);
                
                // A null or empty value for a required string column becomes " " so the row can
                // satisfy the non-null constraint. Other null values are left unset.
                if(IsNecesaryStringButValueIsNull(row, mapping[propName], value))
                {
                    value = " ";
                }

                if (value != null)
                {
                    row[mapping[propName]] = value;
                }
            }
        }

        private DataTable BuildSchemaDataTable(DataSet dataToAdapt, string tableName, CConfiguration configuration)
        {
            // Rejects a null name or any character outside the pattern before the name is used in
            // SQL, throwing ArgumentException.
            if (tableName == null || !TableNamePattern.IsMatch(tableName))
            {
                throw new ArgumentException("Invalid table name", "tableName");
            }

            DataTable tableOriginal;
            using (var dataProvider = _dataProviderFactory.CreateDataProvider(configuration))
            {
                // The "1<>1" filter returns no rows, only the table's column schema. The provider
                // is disposed as soon as the query returns.
                tableOriginal = dataProvider.RunQuery(String.Format("select * from {0} where 1<>1", tableName), tableName, true).Tables[0];
            }
            // A DataTable can belong to only one DataSet, and the queried table already belongs to
            // the provider's result. So a copy is what gets added to the caller's DataSet.
            var tableToFill = tableOriginal.Copy();
            dataToAdapt.Tables.Add(tableToFill);
            return tableToFill;
        }
    }
}
