/*
 * Builds the SQL text that switches checking back on for a named constraint on a table. Only
 * GetCreateScript returns text; the other script getters return empty strings.
 */
namespace Prirenor.DataStore.Extract
{
    public class CheckConstraint : ICheckConstraint
    {
        private string _name;
        private string _targetTable;
        private ConstraintType _type;

        /// <summary>
        /// Constraint script
        /// </summary>
        private string ConstraintScript() {
            // With table T and name N this yields "ALTER TABLE T CHECK CONSTRAINT N". Both setters
            // must be called first, or the missing parts are left blank.
            return string.Format("ALTER TABLE {0} CHECK CONSTRAINT {1}", _targetTable, _name);
        }

        public void SetName(string name) {
            _name = name;
        }

        public string GetCreateScript() {
            return ConstraintScript();
        }

        /// <summary>
        /// Returns an empty string, which tells callers there is no alter step for this object.
        /// </summary>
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
    }
}
