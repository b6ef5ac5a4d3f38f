/*
 * Counts the rows of the VWBA_APPLICATION view through the shared data-access instance; Dispose
 * has nothing to release.
 */
using System;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.DA {
    public class CApplicationDA {
        private IDataAccess dataAccess;

        public CApplicationDA() {
            dataAccess = DataAccess.Instance();
        }

        /// <summary>
        /// Gets the number of applications
        /// </summary>
        /// <returns>number of applications</returns>
        public int getApplicationCount() {
            string query = "SELECT COUNT(*) FROM VWBA_APPLICATION";
            // The scalar COUNT result is converted to int.
            return Convert.ToInt32(this.dataAccess.getFromDbAsScalar(query));
        }

        public void Dispose() {
        }
    }
}
