/*
 * Builds an ALTER TABLE statement that adds a single-column foreign key from the target table's
 * column to a column in another table. The setters gather the names and GetCreateScript formats
 * them. The other script getters return empty strings.
 */
namespace Prirenor.DataStore.Extract
{
    public class ForeignKey : IForeignKeyConstraint
    {
        private string _name;
        private string _targetTable;
        private string _targetColumn;
        private string _foreignTable;
        private string _foreignColumn;
        private ConstraintType _type;

        /// <summary>
        /// Constraint script
        /// </summary>
        private string ConstraintScript() {
            // WITH CHECK makes SQL Server check the rows already in the table, so the statement
            // fails if any existing value has no match in the referenced column.
            return string.Format("ALTER TABLE {0} WITH CHECK ADD  CONSTRAINT {1}  FOREIGN KEY ({2}) REFERENCES {3} ({4})", _targetTable, _name, _targetColumn, _foreignTable, _foreignColumn);
        }

        public void SetName(string name) {
            _name = name;
        }

        public string GetCreateScript() {
            return ConstraintScript();
        }

        public string GetAlterScript() {
            return string.Empty;
        }

        public string GetInsertScript() {
            return string.Empty;
        }

        public string GetUpdateScript() {
            return string.Empty;
        }

        public void SetTargetTable(string tableName) {
            _targetTable = tableName;
        }

        public void SetConstraintType(ConstraintType type) {
            _type = type;
        }

        /// <summary>
        /// Takes one column only; the key has no way to span several columns.
        /// </summary>
        public void SetTargetColumn(string columnName) {
            _targetColumn = columnName;
        }

        public void SetForeignTable(string tableName) {
            _foreignTable = tableName;
        }

        public void SetForeignColumn(string columnName) {
            _foreignColumn = columnName;
        }
    }
}
