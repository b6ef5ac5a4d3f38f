/*
 * Describes the columns of a query result. The constructor reads each DataColumn's extended
 * properties, such as attribute path, header, data type, late binding, order and alias, and stores
 * one ResultColumnMetadata per column, keyed by attribute path and ignoring case.
 * GetQueryResultMetadata then builds either entity metadata, with business keys and the columns
 * named in the definition's OutputXPaths, or plain metadata listing every indexed column.
 * Subclasses read the same protected index and definition to build their own metadata.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA.Defs;
using PrireNor.EntityManager;
using PrireNor.WFES.Query.Processor;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using System.Data;

namespace PrireNor.WFES.Query.Facade
{
    class QueryResultMetadataAssembler
    {
        protected QueryDefinition _definition;
        private DataTable _queryResult;
        /// <summary>
        /// This is keyed by ATTRIBPATH, or by the column name when that property is missing, and
        /// compares keys ignoring case. Both GetQueryResultMetadata versions look up columns
        /// through it.
        /// </summary>
        protected Dictionary<string, ResultColumnMetadata> _columnsDataByXpath = new Dictionary<string, ResultColumnMetadata>(StringComparer.OrdinalIgnoreCase);

        public QueryResultMetadataAssembler(QueryDefinition definition, DataTable queryResult)
        {
            this._definition = definition;
            this._queryResult = queryResult;

            // Each column defaults to its own name for path and display name, to order 0, and to
            // late binding off. Extended properties override these values when they are present.
            foreach (DataColumn col in queryResult.Columns)
            {
                var columnData = new ResultColumnMetadata();

                var columnName = col.ColumnName;
                var attribPath = col.ColumnName;
                string columnHeaderMapper = null;
                var displayName = col.ColumnName;
                bool latebinding = false;
                int outorder = 0;

                // Convert.ToInt32 and Convert.ToBoolean throw on values they cannot convert. For
                // example, a LATEBINDING string other than "True" or "False", in any case, throws
                // FormatException.
                if (col.ExtendedProperties["OUTPUTORDER"] != null)
                    outorder = Convert.ToInt32(col.ExtendedProperties["OUTPUTORDER"]);

                if (col.ExtendedProperties["ATTRIBPATH"] != null)
                    attribPath = col.ExtendedProperties["ATTRIBPATH"].ToString();

                if (col.ExtendedProperties["COLUMNHEADER"] != null)
                    displayName = col.ExtendedProperties["COLUMNHEADER"].ToString();

                if (col.ExtendedProperties["LATEBINDING"] != null)
                    latebinding = Convert.ToBoolean(col.ExtendedProperties["LATEBINDING"].ToString());

                if (col.ExtendedProperties[QueryConsts.ColumnHeaderMapperProperty] != null)
                    columnHeaderMapper = col.ExtendedProperties[QueryConsts.ColumnHeaderMapperProperty].ToString();

                var dataType = GetDataType(col);

                columnData.ColumnName = columnName;
                columnData.Xpath = attribPath;
                // Without a header mapper property, the attribute path is used as the mapper.
                columnData.HeaderMapper = (columnHeaderMapper != null) ? columnHeaderMapper : attribPath;
                columnData.DataType = dataType;
                columnData.DisplayName = displayName;
                columnData.LateBinding = latebinding;
                columnData.OutputOrder = outorder;
                columnData.FieldName = columnName.ToLower();

                // The alias is null when the INTERNALALIAS property is missing.
                columnData.Alias = col.ExtendedProperties["INTERNALALIAS"]?.ToString();

                // Dictionary.Add throws ArgumentException when two columns share an attribute
                // path, differing in case included.
                this._columnsDataByXpath.Add(attribPath, columnData);
            }
        }

        /// <summary>
        /// An ATTRIBDATATYPE property is parsed as an EDataType name. Enum.Parse is case-sensitive
        /// here and throws ArgumentException for an unknown name. Without that property, the CLR
        /// type of the column decides.
        /// </summary>
        private EDataType GetDataType(DataColumn dc)
        {
            EDataType result = EDataType.Numeric;

            if (dc.ExtendedProperties["ATTRIBDATATYPE"] != null)
            {
                result = (EDataType)Enum.Parse(typeof(EDataType), dc.ExtendedProperties["ATTRIBDATATYPE"].ToString());
            }
            else
            {
                // Decimal and Double map to Money, TimeSpan to DateTime, and Single to Numeric.
                // Any type not listed, such as Guid or byte[], falls back to the Numeric default.
                // For example, a Byte column gives TinyInt.
                switch (dc.DataType.Name)
                {
                    case "Boolean":
                        result = EDataType.Boolean;
                        break;
                    case "Byte":
                        result = EDataType.TinyInt;
                        break;
                    case "Char":
                        result = EDataType.Char;
                        break;
                    case "DateTime":
                        result = EDataType.DateTime;
                        break;
                    case "Decimal":
                        result = EDataType.Money;
                        break;
                    case "Double":
                        result = EDataType.Money;
                        break;
                    case "Int16":
                        result = EDataType.Numeric;
                        break;
                    case "Int32":
                        result = EDataType.Numeric;
                        break;
                    case "Int64":
                        result = EDataType.Numeric;
                        break;
                    case "SByte":
                        result = EDataType.Numeric;
                        break;
                    case "Single":
                        result = EDataType.Numeric;
                        break;
                    case "String":
                        result = EDataType.VarChar;
                        break;
                    case "TimeSpan":
                        result = EDataType.DateTime;
                        break;
                    case "UInt16":
                        result = EDataType.Numeric;
                        break;
                    case "UInt32":
                        result = EDataType.Numeric;
                        break;
                    case "UInt64":
                        result = EDataType.Numeric;
                        break;
                    default:
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Subclasses may override this. The base version loads the entity definition through
        /// CEntityManager to work out business keys.
        /// </summary>
        public virtual QueryResultMetadata GetQueryResultMetadata()
        {
            QueryResultMetadata result = null;

            if (_definition is EntityQueryDefinition)
            {
                var definition = (EntityQueryDefinition)this._definition;

                var resultMetadata = new EntityQueryResultMetadata();

                // Id entidad
                resultMetadata.IdEntity = (definition.IdEntity);

                // Primary keys
                CEntity entity = CEntityManager.GetEntity(definition.IdEntity);

                // Non-replicated entities backed by an executable statement use their business key
                // attributes. Each one must have a result column with that name, or the dictionary
                // indexer throws KeyNotFoundException. Other entities get one business key, named
                // "id", but only when the surrogate key column is present.
                if (entity.SourceType == PrireNor.Defs.EntitySourceType.ExecutableStatement && !entity.Replicated)
                {
                    foreach (PrireNor.EntityManager.CAttribute busKeyAttr in entity.BizKeyAttributes)
                    {
                        QueryBusinessKeyColumnResultMetadata businessKeyMetadata = new QueryBusinessKeyColumnResultMetadata(this._columnsDataByXpath[busKeyAttr.Name]);
                        businessKeyMetadata.BusinessKeyName = busKeyAttr.Name;
                        resultMetadata.BusinessKeys.Add(businessKeyMetadata);
                    }
                }
                else if (this._columnsDataByXpath.ContainsKey(entity.SurrogateKey))
                {
                    QueryBusinessKeyColumnResultMetadata businessKeyMetadata = new QueryBusinessKeyColumnResultMetadata(this._columnsDataByXpath[entity.SurrogateKey]);
                    businessKeyMetadata.BusinessKeyName = "id";
                    resultMetadata.BusinessKeys.Add(businessKeyMetadata);
                }

                result = resultMetadata;

                // Columns
                foreach (string columnXPath in this._definition.OutputXPaths)
                {
                    // Only the exact lower-case "id" is skipped here. The lookup that follows
                    // ignores case, so "ID" is added as a column when a matching column exists.
                    if (columnXPath == "id")
                    {
                        continue;
                    }
                    if (this._columnsDataByXpath.ContainsKey(columnXPath))
                    {
                        QueryColumnResultMetadata columnMd = new QueryColumnResultMetadata(this._columnsDataByXpath[columnXPath]);
                        result.Columns.Add(columnMd);
                    }
                }
            }
            else
            {
                // Non-entity definitions list every indexed result column, whatever their
                // OutputXPaths contain.
                result = new QueryResultMetadata();
                foreach (var col in this._columnsDataByXpath.Values)
                {
                    QueryColumnResultMetadata columnMd = new QueryColumnResultMetadata(col);
                    result.Columns.Add(columnMd);
                }
            }

            return result;
        }
    }
}
