/*
 * Produces the text of one column definition for a CREATE TABLE or ALTER TABLE ADD statement. The
 * setters store the name, type, default text and identity settings, and GetCreateScript puts them
 * together. The other script getters return empty strings.
 */
using System.Globalization;


namespace Prirenor.DataStore.Extract
{
    public class Column : IColumn
    {
        private string _columnName;
        private string _columnType;
        private string _defaultValue;
        private bool _isIdentity;
        private int _seed;
        private int _increment;

        /// <summary>
        /// Column Script
        /// </summary>
        private string ColumnScript() {
            // Identity columns get "IDENTITY (seed,increment)" between the type and the default.
            // For example, name Id, type int, seed 1 and increment 1 give "Id int IDENTITY (1,1)
            // ".
            if (_isIdentity) {
                return string.Format("{0} {1} {2} ({3},{4}) {5}", _columnName, _columnType, "IDENTITY", _seed.ToString(CultureInfo.InvariantCulture), _increment.ToString(CultureInfo.InvariantCulture), _defaultValue);
            }

            // The default text is added as given. When it was never set, string.Format writes null
            // as an empty string, so "Name varchar(50) " is produced.
            return string.Format("{0} {1} {2}", _columnName, _columnType, _defaultValue);
        }

        public void SetName(string name) {
            _columnName = name;
        }

        public string GetCreateScript() {
            return ColumnScript();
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

        public void SetType(string columnType) {
            _columnType = columnType;
        }

        public void SetDefaultValue(string columnDefaultValue) {
            _defaultValue = columnDefaultValue;
        }

        /// <summary>
        /// The seed and increment are stored even when isIdentity is false, but only identity
        /// columns use them.
        /// </summary>
        public void SetIdentityValue(bool isIdentity, int seed, int increment) {
            _isIdentity = isIdentity;
            _seed = seed;
            _increment = increment;
        }
    }
}
