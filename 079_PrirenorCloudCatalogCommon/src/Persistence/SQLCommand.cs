using System;
using System.Collections.Generic;
using System.Data;

namespace Prirenor.Cloud.Catalog.Common.Persistence
{
    /// <summary>
    /// Object that represents a Sql command
    /// </summary>
    public class SQLCommand
    {
        #region Properties

        /// <summary>
        /// Type of operations that could be executed over this command object
        /// </summary>
        public CommandType Type { get; set; }

        /// <summary>
        /// Text that contains the Command Type program to execute over sql
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// List of Parameters to be used in this ejecutaion
        /// </summary>
        public List<DatabaseQueryParameter> Parameters { get; set; }
        #endregion
    }
}
