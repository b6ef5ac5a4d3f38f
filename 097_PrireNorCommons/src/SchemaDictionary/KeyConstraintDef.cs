namespace PrireNor.Commons.SchemaDictionary
{
    /// <summary>
    /// A key constraint of a table: its name and the column it covers
    /// (Vision.DA's AppTableWithSinglePk names it after the table).
    /// </summary>
    public class KeyConstraintDef
    {
        public KeyConstraintDef(string name, string columnName)
        {
            Name = name;
            ColumnName = columnName;
        }

        public string Name { get; private set; }

        public string ColumnName { get; private set; }
    }
}
