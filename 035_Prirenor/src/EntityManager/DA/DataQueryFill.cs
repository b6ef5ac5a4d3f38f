using System.Collections.Generic;

namespace PrireNor.EntityManager.DA
{
    /// <summary>
    /// Holds a table name and the columns to select from it, for GetEntityAttributes.
    /// </summary>
    internal class DataQueryFill
    {
        /// <summary>
		/// Gets or sets the name of the table.
		/// </summary>
		/// <value>The name of the table.</value>
		public string NameTable { get; set; }

        /// <summary>
        /// Gets or sets the names of the fields.
        /// </summary>
        /// <value>The names of the fields.</value>
        public List<string> NamesFields { get; set; }

        public DataQueryFill()
        {
            NamesFields = new List<string>();
        }

        /// <summary>
        /// Returns a string that represent the fields names
        /// </summary>
        /// <returns></returns>
        public string getNameFields()
        {
            // With no fields the result is "*". Otherwise the result is a comma-joined list such
            // as "f1,f2", with no quoting. A null list throws.
            var result = NamesFields.Count > 0 ? string.Empty : "*";

            result = this.ConcatValues(result);

            return result;
        }

        private string ConcatValues(string result)
        {
            if (this.NamesFields.Count > 0)
            {
                result = string.Join(",", NamesFields);
            }
            return result;
        }
    }
}
