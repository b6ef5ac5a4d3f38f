namespace PrireNor.WFES.Query
{
    using Prirenor.DA.Defs;

    /// <summary>
	/// Structure class that holds a filter's metadata
	/// </summary>
	public struct SQLQueryParam 
	{
		public Prirenor.DA.Defs.EDataType eDataType;
		public int iMaxLength;
		public object oValue;
		public string typeName;

		/// <summary>
		/// Sets only the data type and value; the max length is 0 and the type name is null.
		/// </summary>
		public SQLQueryParam(EDataType eDataType, object oValue)
		{
			this.eDataType = eDataType;
			iMaxLength = 0;
			this.oValue = oValue;
            typeName = null;
        }

		/// <summary>
		/// Also records a maximum length for the parameter.
		/// </summary>
		public SQLQueryParam(EDataType eDataType, int iMaxLength, object oValue)
		{
			this.eDataType = eDataType;
			this.iMaxLength = iMaxLength;
			this.oValue = oValue;
            typeName = null;
        }

		/// <summary>
		/// Also records a type name; the max length is 0.
		/// </summary>
		public SQLQueryParam(EDataType eDataType, object oValue, string typeName)
		{
			this.eDataType = eDataType;
			this.typeName = typeName;
			this.oValue = oValue;
			iMaxLength = 0;
		}
	}

	/// <summary>
	/// Shared names for the query dataset, tables, relations and extended column properties, kept
	/// readonly so callers cannot reassign them.
	/// </summary>
	public sealed class QueryConsts 
	{
		/// <summary>
		/// Holds the name of the dataset where we will store the attributes for
		/// a given work item query
		/// </summary>
		public static readonly string QueryDataSet="QUERY";

		/// <summary>
		/// Holds the name of the datatable where we will store information about the cases
		/// </summary>
		public static readonly string CaseTable="CASETABLE";

		/// <summary>
		/// Holds the name of the datatable where we will store information about the tasks
		/// </summary>
		public static readonly string TaskTable="TASKTABLE";

		/// <summary>
		/// Holds the name of the datatable where we will store information about the diagram levels
		/// </summary>
		public static readonly string AppLevelTable="APPLEVELTABLE";

		/// <summary>
		/// Holds the name of the datarelation between the Case and the Task tables
		/// </summary>
		public static readonly string CaseTaskRelation="CASETASK";

		/// <summary>
		/// Holds the name of the datarelation between the Category and the Diagram Level tables
		/// </summary>
		public static readonly string AppLevelCategoryRelation="APPLEVELCATEGORY";

		/// <summary>
		/// Holds the separator where an attribute is formed from a class definition and an attribute
		/// </summary>
		public static readonly char AttrSeparator='.';

		/// <summary>
		/// Define an identifier for an extended property to identify the output order 
		/// of each column of the WIQuery Datatable
		/// </summary>
		public static readonly string OutputOrderProperty="OUTPUTORDER";

		/// <summary>
		/// Define an identifier for an extended property to identify the header column
		/// of a given column that will be rendered on the screen
		/// </summary>
		public static readonly string ColumnHeaderProperty="COLUMNHEADER";
        
		/// <summary>
		/// Define an identifier for an extended property to identify that a given column
		/// will use late binding
		/// </summary>
		public static readonly string LateBindingHeaderProperty="LATEBINDING";
        
		/// <summary>
		/// Define an identifier for an extended property to identify the path for
		/// a given attribute
		/// </summary>
		public static readonly string AttributePathProperty="ATTRIBPATH";
        
		/// <summary>
		/// Define an identifier for an extended property to identify that the user does not want
        /// to find a column header's value.
		/// </summary>
		public static readonly string IgnoreLinkHeader="IGNOREHEADERLINK";

        /// <summary>
        /// Holds the name of the column where the workflow path will be placed
        /// </summary>
        public static readonly string WorkflowPathColumn="BAWorkflowPath";

        /// <summary>
        /// Define an identifier for an extended property to identify the attribute DataType
        /// </summary>
        public static readonly string AttributeDataTypeProperty = "ATTRIBDATATYPE";

        /// <summary>
        /// Define an identifier for an extended property to identify the attribute AttributeId
        /// </summary>
        public static readonly string AttributeIdProperty = "ATTRIBUTEID";

        /// <summary>
        /// Define an identifier for an extended property to identify the attribute Localized name
        /// </summary>
        public static readonly string LocalizedColumnNameProperty = "LocalizedColumnName";

        /// <summary>
        /// Holds the name of the extended property with the smart folder filter's internal alias of a column
        /// </summary>
        public static readonly string InternalAlias = "INTERNALALIAS";

        /// <summary>
        /// Holds the name of the extended property with the xpath a column header is mapped from
        /// </summary>
        public static readonly string ColumnHeaderMapperProperty = "COLUMNHEADERMAPPER";

        /// <summary>
        /// Dummy output order desnote the output is not requested by the user
        /// </summary>
        public static readonly int FakeOutputOrder=600;

        /// <summary>
        /// Maximum number of columns in a query filter
        /// </summary>
        public static readonly short MaximumQueryColumns = 1000;

        /// <summary>
        /// Fake AppId defined to identify adhoc processes in a query
        /// </summary>
        public const int AdhocProcessFakeApplicationId = -100;
    }
}
