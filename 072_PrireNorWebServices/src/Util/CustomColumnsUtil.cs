using System;
using System.Data;
using Prirenor.Settings;

namespace PrireNor.Web.Services.Util
{
class CustomColumnsUtil
{
    #region Public Methods

    /// <summary>
    /// Calculates the count of rows for the query on the filter.
    /// </summary>
    /// <param name="ds">The ds.</param>
    public static int GetCountRows(DataSet ds)
    {
        // With pagination disabled, the rows present are the full count. Otherwise a "TotalRows"
        // property on CASETABLE holds the full total. ds must contain CASETABLE.
        if (CSettingsFactory.GetBoolean("PRF_DisableQECasesPagination", false))
        {
            return ds.Tables["CASETABLE"].Rows.Count;
        }

        if (ds.Tables["CASETABLE"].ExtendedProperties.ContainsKey("TotalRows"))
        {
            return Convert.ToInt32(ds.Tables["CASETABLE"].ExtendedProperties["TotalRows"]);
        }
        else
        {
            return ds.Tables["CASETABLE"].Rows.Count;
        }
    }
    #endregion
}
}
