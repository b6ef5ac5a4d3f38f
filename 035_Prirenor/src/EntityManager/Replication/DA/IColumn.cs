namespace PrireNor.EntityManager.Replication.DA
{
    #region Interface

    /// <summary>
    /// Represents the column value that
    /// will be used to merge data into
    /// the destination table
    /// </summary>
    internal interface IColumn
    {
        /// <summary>
        /// Gets or sets the value used to insert or update 
        /// into the corresponding column
        /// </summary>
        string Value { get; set; }

        /// <summary>
        /// Returns a formatted string that represent
        /// the value that will be used in a merge update 
        /// or insert command
        /// </summary>
        /// <param name="prefix">Prefix used in the column</param>
        /// <returns>Column prefix concat value</returns>
        string GetFormattedValue(string prefix);
    }

    #endregion

}
