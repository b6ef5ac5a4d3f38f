namespace PrireNor.WFES
{
    /// <summary>
    /// The null and empty tests of UtilCommons and CDAUtil in extension form, as CRenderTable and
    /// UserActivityMultiInstance call them on row values.
    /// </summary>
    internal static class ObjectExtensions
    {
        /// <summary>Null and DBNull are null.</summary>
        internal static bool IsNull(this object value)
        {
            return Prirenor.UtilCommon.UtilCommons.IsNull(value);
        }

        /// <summary>Null, DBNull and blank values are empty.</summary>
        internal static bool IsEmptyDB(this object value)
        {
            return Prirenor.DA.CDAUtil.IsEmptyDB(value);
        }
    }
}
