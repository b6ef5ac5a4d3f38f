namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Holds the metadata of one custom report column; new instances start out valid.
    /// </summary>
    internal class CustomColumn
    {
        #region Attributes

        /// <summary>
        /// Gets or sets the type of the column.
        /// </summary>
        /// <value>
        /// The type of the column.
        /// </value>
        public ECustomColumnType ColumnType { get; set; }


        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        /// <value>
        /// The order.
        /// </value>
        public int Order { get; set; }

        /// <summary>
        /// Gets or sets the id workflow.
        /// </summary>
        /// <value>
        /// The id workflow.
        /// </value>
        public int IdWorkflow { get; set; }

        /// <summary>
        /// Gets or sets the id of the workflow class
        /// </summary>
        /// <value>
        /// The id workflow.
        /// </value>
        public int IdWfclass { get; set; }

        /// <summary>
        /// Gets or sets the name of the display.
        /// </summary>
        /// <value>
        /// The name of the display.
        /// </value>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the internal name of the column.
        /// </summary>
        /// <value>
        /// The name of the internal column.
        /// </value>
        public string InternalColumnName { get; set; }

        /// <summary>
        /// Gets or sets the name of the column.
        /// </summary>
        /// <value>
        /// The name of the column.
        /// </value>
        public string ColumnPath { get; set; }

        /// <summary>
        /// Gets or sets the name of the column.
        /// </summary>
        /// <value>
        /// The name of the column.
        /// </value>
        public string ColumnName { get; set; }

        /// <summary>
        /// Gets or sets the analysis path.
        /// </summary>
        /// <value>
        /// The analysis path.
        /// </value>
        public string AnalysisPath { get; set; }

        /// <summary>
        /// Gets or sets the context entity.
        /// </summary>
        /// <value>
        /// The context entity.
        /// </value>
        public System.Nullable<System.Guid> ContextEntity { get; set; }

        /// <summary>
        /// Gets or sets if the column is valid.
        /// </summary>
        /// <value>
        /// The column validity.
        /// </value>
        public bool ValidColumn { get; set; }

        /// <summary>
        /// Gets or sets the id internal column.
        /// </summary>
        /// <value>
        /// The id internal column.
        /// </value>
        public int IdInternalColumn { get; set; }

        #endregion
        #region Constructors
        public CustomColumn(int idWorkflow, int index, int idWfClass)
        {
            this.IdWorkflow = idWorkflow;
            this.Index = index;
            this.IdWfclass = idWfClass;
            // Columns are valid by default until a caller clears the flag.
            this.ValidColumn = true;
        }
        #endregion

    }
}
