/*
 * Turns a DataTable of pending access requests into RequestObservation objects for one page. The
 * PaginationInfo decides which rows are read, and each row's user id is resolved to a CUser
 * through an IUserManager that is created only on first use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.Web.Services.Rest.UtilHandler.Model.ValueObject;
using PrireNor.Commons.Security;
using PrireNor.Organization;

namespace PrireNor.Web.Services.Rest.UtilHandler.Util
{
    public class HandlerVOAssembler
    {
        private Lazy<IUserManager> _userManager;

        IUserManager UserManager
        {
            get { return _userManager.Value; }
        }

        public HandlerVOAssembler(IUserManagerFactory userManagerFactory)
        {
            // The factory runs only when UserManager is first read, so a page with no rows never
            // creates a user manager.
            _userManager = new Lazy<IUserManager>(() =>
            {
                return userManagerFactory.CreateUserManager();
            });
        }

        #region Observation

        public List<RequestObservation> GetRequestInformation(DataTable dt, PaginationInfo pagInfo)
        {
            List<RequestObservation> result = new List<RequestObservation>();

            // pagInfo.hasRecords(i) ends the loop, and currentIndex(i) maps page position i to a
            // row index in dt.
            for (int i = 0; pagInfo.hasRecords(i); i++)
            {
                DataRow row = dt.Rows[pagInfo.currentIndex(i)];

                // A DBNull in idUser or requestDate makes Convert throw InvalidCastException,
                // while a DBNull requestObservation becomes an empty string.
                int idUser = Convert.ToInt32(row["idUser"]);
                DateTime requestDate = Convert.ToDateTime(row["requestDate"]);
                string requestObservation = Convert.ToString(row["requestObservation"]);

                RequestObservation observation = new RequestObservation(
                    UserManager.getUser(idUser),
                    requestDate,
                    requestObservation);

                result.Add(observation);
            }

            return result;
        }

        #endregion Observation
    }
}
