/*
 * Builds the SQL for a table from column and constraint objects. The create script is a single
 * CREATE TABLE holding every column's definition. The constraint scripts come back as a separate
 * list because each one is its own ALTER TABLE statement and needs the table to exist. Columns and
 * constraints must be defined before the getters that read them are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.DataStore.Extract
{
    public class Table : ITable
    {
        private string _tableName;
        private List<IColumn> _columns;
        private List<IConstraint> _constraints;

        /// <summary>
        /// Table script
        /// </summary>
        private string TableScript() {
            // With name T and columns "a int " and "b int " this gives "CREATE TABLE T( a int , b
            // int   ) ".
            return string.Format("CREATE TABLE {0}( {1} ) ", _tableName, GetColumns());
        }

        /// <summary>
        /// Get Columns
        /// </summary>
        private string GetColumns() {
            // Each column script gets ", " after it, and the last comma is then removed. An empty
            // column list has no comma, so LastIndexOf returns -1 and Remove throws.
            var auxColumns = string.Empty;

            foreach (var columnSqlObject in _columns) {
                auxColumns += columnSqlObject.GetCreateScript();
                auxColumns += ", ";
            }

            return auxColumns.Remove(auxColumns.LastIndexOf(",", StringComparison.InvariantCultureIgnoreCase), 1);
        }

        private List<string> GetConstraints() {
            // Asks each constraint for its create script, in list order.
            return _constraints.Select(constraint => constraint.GetCreateScript()).ToList();
        }

        private string GetAddColumn(IColumn column) {
            return string.Format("ALTER TABLE {0} ADD {1} ", _tableName, column.GetCreateScript());
        }

        public void SetName(string name) {
            _tableName = name;
        }

        public string GetCreateScript() {
            return TableScript();
        }

        public string GetAlterScript() {
            // Builds "ALTER TABLE name ADD" only for the first column in the list, and throws if
            // the list is empty.
            return GetAddColumn(_columns[0]);
        }

        public string GetInsertScript() {
            return string.Empty;
        }

        public string GetUpdateScript() {
            return string.Empty;
        }

        public void DefineColumns(List<IColumn> columns) {
            // Stores the caller's list itself, not a copy, so changes the caller makes later show
            // up in the scripts.
            _columns = columns;
        }

        public void DefineConstraints(List<IConstraint> constraints) {
            _constraints = constraints;
        }

        public List<string> GetConstraintList() {
            return GetConstraints();
        }
    }
}
