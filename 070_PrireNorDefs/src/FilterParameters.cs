using System;
using System.Collections.Generic;

namespace PrireNor.Defs
{
    public class FilterParameters
    {
        /// <summary>
        /// Gets the parameters.
        /// </summary>
        /// <value>The parameters.</value>
        public Dictionary<string, object> Parameters { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterParameters"/> class.
        /// </summary>
        public FilterParameters()
        {
            // Names are compared ignoring case, so "Id" and "ID" count as the same key.
            Parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Adds a new parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The value.</param>
        public void AddParameter(string parameter, object value)
        {
            // Dictionary.Add throws ArgumentException on a duplicate name, including one that
            // differs only by case, and ArgumentNullException on a null name.
            this.Parameters.Add(parameter, value);
        }
    }
}
