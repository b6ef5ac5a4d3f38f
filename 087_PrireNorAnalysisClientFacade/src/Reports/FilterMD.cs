/*
 * Holds one filter's settings: the table and column it targets, whether closed cases are included,
 * and the dimension parameter that carries the GUID, the selected values and the include-empty
 * flag. Private setters leave the object unchanged after construction.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class FilterMD
    {
        public string TableName { get; private set; }

        public string ColumnName { get; private set; }

        public bool IncludeClosedCases { get; private set; }

        public DimensionParameter DimensionParam { get; private set; }

        public FilterMD(string tableName, string columnName, bool includeClosedCases, DimensionParameter dimensionParam)
        {
            TableName = tableName;
            ColumnName = columnName;
            IncludeClosedCases = includeClosedCases;
            DimensionParam = dimensionParam;
        }
    }
}
