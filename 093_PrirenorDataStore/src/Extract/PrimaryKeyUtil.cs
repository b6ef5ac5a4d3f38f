/*
 * Builds an ALTER TABLE statement that adds a single-column primary key. The setters record the
 * table, constraint name, column, clustering and sort order, and GetCreateScript formats them. The
 * other script getters return empty strings.
 */
namespace Prirenor.DataStore.Extract
{
    public class PrimaryKeyUtil : IPrimaryKeyConstraint
    {
        private string _name;
        private string _targetTable;
        private string _targetColumn;
        private bool _isClustered;
        private bool _isAsc;
        private ConstraintType _type;

        /// <summary>
        /// Constraint script
        /// </summary>
        private string ConstraintScript() {
            // With clustering off the keyword is left out, so SQL Server picks the default. For
            // example, table T, name PK_T, column id, clustered and ascending give "ALTER TABLE T
            // ADD CONSTRAINT PK_T PRIMARY KEY CLUSTERED (id ASC)". Leaving isAsc false produces
            // DESC.
            return string.Format("ALTER TABLE {0} ADD CONSTRAINT {1} PRIMARY KEY {2} ({3} {4})", _targetTable, _name, _isClustered ? "CLUSTERED" : string.Empty, _targetColumn, _isAsc ? "ASC" : "DESC");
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

        public void SetTargetColumn(string columnName) {
            _targetColumn = columnName;
        }

        public void SetIsClustered(bool isClustered) {
            _isClustered = isClustered;
        }

        public void SetIsAsc(bool isAsc) {
            _isAsc = isAsc;
        }
    }
}
