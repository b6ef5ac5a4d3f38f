/*
 * Looks up a user field's code by its numeric id, using one query through the data provider from
 * the shared factory.
 */
#region Using
using Prirenor.DA;
using System;
using System.Data;

#endregion

namespace PrireNor.WorkPortal.DA
{
    public class CUserSettingsDA
    {
        #region Methods
        public CUserSettingsDA() { }

        public string GetUserFieldCode(int idUserField)
        {
            // The result table is named USERFIELD so the next line can find it by that name.
            DataSet ds = CDataServiceFactory.getDatabaseFactory().createDataProvider().RunQuery(String.Format("SELECT userFieldCode FROM USERFIELD WHERE idUserField = {0}", idUserField), "USERFIELD");
            // Reads only the first row, so if no row matches the id, Rows[0] throws.
            return ds.Tables["USERFIELD"].Rows[0]["userFieldCode"].ToString();
        }
        #endregion

    }
}
