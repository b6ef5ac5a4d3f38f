namespace PrireNor.WFES
{
    /// <summary>
    /// Table and column names CApplicationUtils builds its application and category queries with;
    /// the table names are also the names of the DataSet tables the results are read from.
    /// </summary>
    internal static class c
    {
        internal const string APPLICATION = "APPLICATION";
        internal const string CATEGORY = "CATEGORY";
        internal const string APP_ID = "idApplication";
        internal const string APP_DISPLAYNAME = "appDisplayName";
    }
}
