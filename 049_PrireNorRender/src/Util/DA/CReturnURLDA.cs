/*
 * Stores return URLs in BARETURNURL and reads them back by their generated id. The text is saved
 * as UTF-8 bytes in a binary column and decoded as UTF-8 on read, so both methods must use the
 * same encoding.
 */
using System;
using System.Data;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;

namespace PrireNor.Render.Util.DA {
    public class CReturnURLDA {
        /// <summary>
        /// Constructor 
        /// </summary>
        public CReturnURLDA() { }
        #region Methods

        /// <summary>
        /// Save a new ReturnURL in database
        /// </summary>
        /// <returns>identificator in database</returns>
        public int SaveReturnURL(string sReturnURL)
        {
            string sSql = "INSERT INTO BARETURNURL(ReturnURL) VALUES (@ReturnURL)";
            byte[] bytes = Encoding.UTF8.GetBytes(sReturnURL);
            using (var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider()) {
                // An empty URL produces zero bytes, yet the declared parameter size is never below
                // 1.
                dataProvider.AddParameter("@ReturnURL", EDataType.Image, bytes.Length == 0 ? 1 : bytes.Length, bytes);
                // Returns the identity value generated for idBAReturnURL.
                return Convert.ToInt32(dataProvider.RunInsertIdentity(sSql, new AppTableIdentity("BAReturnURL", "idBAReturnURL")));
            }
        }

        /// <summary>
        /// Gets a returnURL by its identificator
        /// </summary>
        /// <param name="iId">identificator</param>
        /// <returns>Return's URL assigned</returns>
        public string GetReturnURL(int iId)
        {
            string sSQL = "SELECT ReturnURL FROM BARETURNURL WHERE idBAReturnURL = @ReturnURL";
            using (var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider()) {
                dataProvider.AddParameter("@ReturnURL", EDataType.Int, 0, iId);
                // Rows[0] throws when no row has this id.
                DataRow dr = dataProvider.RunQuery(sSQL, "TReturnURL").Tables[0].Rows[0];
                return Encoding.UTF8.GetString((byte[])dr["ReturnURL"]);
            }
        }

        #endregion
    }
}
