/*
 * Presents a DataTable of entity query results through QueryResultsHandler and acts as its own
 * IQueryOutputResults. Each row becomes a list of values. When the metadata names a primary key
 * column, the row key comes first and GetAllOutputColumns prepends the matching column, so the two
 * lists stay aligned. Late-bound columns are not read from the table; they are fetched per cell
 * through EntityManagerFacade using that key. Several output-settings members throw
 * NotSupportedException, so callers must not read them on this handler.
 */
using System.Collections.Generic;
using System.Data;
using PrireNor.Defs;
using PrireNor.WFES.Query;

namespace PrireNor.WFES.Query.Facade
{
    public class NewEntityQueryResultsHandler : PrireNor.WFES.Query.QueryResultsHandler, PrireNor.WFES.Query.IQueryOutputResults
    {
        /// <summary>
        /// Supplies the key column name, the entity id for late-bound lookups and the query columns
        /// passed to the base.
        /// </summary>
        private readonly NewEntityQueryResultMetadata _metadata;
        private readonly EMFacade _entityManagerFacade;

        /// <summary>
        /// The base receives null for its output-results argument, because a constructor
        /// initializer cannot reference this. The handler then assigns itself to base.WIQuery once
        /// construction reaches the body.
        /// </summary>
        public NewEntityQueryResultsHandler(DataTable dataTable,
                                    int? pageSize,
                                    NewEntityQueryResultMetadata metadata,
                                    bool tooMuchResults)
            : base(dataTable, null, pageSize, metadata.Columns)
        {
            _metadata = metadata;
            _entityManagerFacade = new EntityManagerFacade();
            TooMuchResults = tooMuchResults;
            base.WIQuery = this;
        }

        /// <summary>
        /// With key column Id and query columns A and B, this returns Id, A, B. Without a key
        /// column, the base list is returned unchanged.
        /// </summary>
        public override List<ResultColumnMetadata> GetAllOutputColumns()
        {
            List<ResultColumnMetadata> resp = base.GetAllOutputColumns();

            if (_metadata.PrimaryKeyColumn != null)
            {
                // Inserts the key column first so it matches the key that GetRowData adds as the first
                // value of each row.
                resp.Insert(0, BuildResultColumnMetadata(_dataTable.Columns[_metadata.PrimaryKeyColumn]));
            }

            return resp;
        }

        /// <summary>
        /// Returns null when no key column is configured, so late-bound lookups then receive a null
        /// key.
        /// </summary>
        protected object GetRowKey(DataRow tableRow)
        {
            if (_metadata.PrimaryKeyColumn == null)
            {
                return null;
            }
            return tableRow[_metadata.PrimaryKeyColumn];
        }

        /// <summary>
        /// Each row starts with its entity key when a key column is named, followed by one value per query column; late-bound
        /// columns are looked up through the entity manager, one call per cell.
        /// </summary>
        protected override List<object> GetRowData(int row)
        {
            List<object> resp = new List<object>();
            DataRow tableRow = _dataTable.Rows[row];

            object entityKey = GetRowKey(tableRow);
            if (_metadata.PrimaryKeyColumn != null)
            {
                resp.Add(entityKey);
            }

            foreach (QueryColumnResultMetadata columnMetadata in base.QueryColumns)
            {
                object value = null;
                if (!columnMetadata.LateBinding)
                {
                    value = tableRow[columnMetadata.ColumnName];
                }
                else
                {
                    value = GetLateBindingValue(columnMetadata, entityKey);
                }

                resp.Add(value);
            }

            return resp;
        }

        /// <summary>
        /// Every late-bound column is read from the single entity type given by the metadata
        /// IdEntity.
        /// </summary>
        private object GetLateBindingValue(ResultColumnMetadata columnMetadata, object entitykey)
        {
            int idEntity = _metadata.IdEntity;
            return _entityManagerFacade.GetAttributeValue(idEntity, entitykey, columnMetadata.Xpath);
        }

        /// <summary>
        /// Not supported; reading it throws.
        /// </summary>
        public bool OnlyClosedOrAbortedCases
        {
            get { throw new System.NotSupportedException(); }
        }

        /// <summary>
        /// Always false, so this handler never asks for the graphic query column.
        /// </summary>
        public bool ShowGraphicQueryColumn
        {
            get { return false; }
        }

        /// <summary>
        /// Explicit implementation, reachable only through IQueryOutputResults, and it throws when
        /// read.
        /// </summary>
        string IQueryOutputResults.TaskColumnName
        {
            get { throw new System.NotSupportedException(); }
        }

        public CustomizedDataResults CustomizedDataResults
        {
            get { throw new System.NotSupportedException(); }
        }

        List<string> IQueryOutputResults.EntityParamColumns
        {
            get { throw new System.NotSupportedException(); }
        }

        /// <summary>
        /// Fixed by the constructor flag passed in by the caller.
        /// </summary>
        public bool TooMuchResults { get; private set; }

        public bool AllowAllResults { get; private set; }

        public bool AllowAllResultsSearch { get; private set; }
    }
}
