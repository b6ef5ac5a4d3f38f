using System;
using System.Data;
using PrireNor.Cache;
using PrireNor.Organization.DA;
using PrireNor.Defs;
using Prirenor.Settings;
using Prirenor.UtilCommon;

namespace PrireNor.Organization
{
    /**
	<summary>Organization user preferences</summary>
	*/
    [Serializable]
    public class CUserPreference : IDisposable
    {
        /// <summary>
        /// Defines the expiry time in minutes the organization cache will have
        /// </summary>
        internal readonly static int UserCacheExpiration = GetUserCacheExpiration();

        /// <summary>
        /// Holiday schema id, loaded on demand
        /// </summary>
        private int _holidaySchemaId;

        /// <summary>
        /// TimeZone name, loaded on demand
        /// </summary>
        private string _timeZoneName;

        #region Properties

        /**
		<summary>Unique preference id</summary>
		*/
        public int Id { get; }

        /**
		<summary>Notify by email property</summary>
		*/
        public bool NotifByEmail { get; }

        /**
		<summary>Notify by instant messenger property</summary>
		*/
        public bool NotifByMessenger { get; }

        /**
		<summary>Notify by cellphone property</summary>
		*/
        public bool NotifByCell { get; }

        /**
		<summary>The email account</summary>
		*/
        public string ContactEmail { get; }

        /**
		<summary>The related messenger account</summary>
		*/
        public string ContactMessenger { get; }

        /**
		<summary>The related cellphone account</summary>
		*/
        public string ContactCell { get; }

        /**
		<summary>Working time schema id</summary>
		*/
        public int WorkingTimeSchemaId { get; }

        /**
		<summary>Holiday schema id</summary>
		*/
        public int HolidaySchemaId
        {
            // A value of 0 means "not loaded yet", so a user whose resolved schema is also 0 is
            // looked up again on every read.
            get
            {
                //Load holidays Schemas
                if (_holidaySchemaId == 0)
                {
                    // The user's own schema comes first, then the organization default; see
                    // GetHolidaySchemaId.
                    _holidaySchemaId = GetHolidaySchemaId(UserId);
                }
                return _holidaySchemaId;
            }
        }

        /**
		<summary>Expiration date from cache</summary>
		*/
        public DateTime WFClassAccessCacheExpiry { get; }

        /**
		<summary>The TimeZone object id</summary>
		*/
        public int TimeZoneId { get; }

        /**
		<summary>The TimeZone name</summary>
		*/
        public string TimeZoneName
        {
            // An empty name means "not loaded yet"; the constructor sets it to "" so that the
            // first read triggers the lookup.
            get
            {
                //Load TimeZoneName
                if (String.IsNullOrEmpty(_timeZoneName))
                {
                    _timeZoneName = GetTimeZone(UserId);
                }
                return _timeZoneName;
            }
        }

        /**
		<summary>The user Id</summary>
		*/
        public int UserId { get; }

        #endregion Properties

        #region Constructors

        /**
		<summary>Constructor</summary>
		<param name="iId">Unique preference id</param>
		<param name="bNotifByEmail">Notifications by email</param>
		<param name="bNotifByMessenger">Notifications by Instant messenger</param>
		<param name="bNotifByCell">Notifications in cellphone</param>
		<param name="sContactEmail">Account email</param>
		<param name="sContactMessenger">Account messenger</param>
		<param name="sContactCell">cellphone number</param>
		<param name="dtWFClassAccessCacheExpiry">Expiration date from cache</param>
		<param name="iUserId">User id</param>
		<param name="iWorkingTimeSchemaId">Working days schema</param>
		<param name="iTimeZoneId">Time zone id</param>
		*/
        public CUserPreference(int iId,
                               bool bNotifByEmail,
                               bool bNotifByMessenger,
                               bool bNotifByCell,
                               string sContactEmail,
                               string sContactMessenger,
                               string sContactCell,
                               DateTime dtWFClassAccessCacheExpiry,
                               int iUserId,
                               int iWorkingTimeSchemaId,
                               int iTimeZoneId)
        {
            Id = iId;
            NotifByEmail = bNotifByEmail;
            NotifByMessenger = bNotifByMessenger;
            NotifByCell = bNotifByCell;
            ContactEmail = sContactEmail;
            ContactMessenger = sContactMessenger;
            ContactCell = sContactCell;
            WFClassAccessCacheExpiry = dtWFClassAccessCacheExpiry;
            UserId = iUserId;

            // A non-zero id passed in wins. A 0 triggers an immediate data access lookup during
            // construction, falling back to the organization's working time schema.
            WorkingTimeSchemaId = (iWorkingTimeSchemaId != 0) ? iWorkingTimeSchemaId : GetWorkingTimeSchemaId(UserId);

            // Holidays are determined so let's be lazy
            _holidaySchemaId = 0;

            // Those will be queried later if required
            TimeZoneId = iTimeZoneId;

            // This must be "" rather than a name, or TimeZoneName would never run its lookup
            // chain.
            _timeZoneName = "";
        }

        #endregion Constructors

        #region Methods

        /**
		<summary>Retrieves the according working time schema</summary>
		<param name="iWorkingTimeSchemaId">Working time schema id</param>
		*/
        public static CWorkingTimeSchema GetWorkingTimeSchema(int iWorkingTimeSchemaId)
        {
            // Schemas are cached globally under region "WTS", keyed by the id as a string, so all
            // users with the same schema share one instance.
            var oWorkingTimeSchema = (CWorkingTimeSchema)CCacheManager.GlobalCache.GetData("WTS", iWorkingTimeSchemaId.ToString());

            if (oWorkingTimeSchema == null)
            {
                var ds = new CUserPreferenceDA();
                DataTable workingTimeSchemaTable = ds.getWorkingTimeSchema(iWorkingTimeSchemaId);
                // The data access object is disposed before the table is read. The DataTable is
                // already filled, so the rows stay usable.
                ds.Dispose();

                // When there are no rows, nothing is cached and null is returned, so the next call
                // for the same id queries again.
                if (workingTimeSchemaTable.Rows.Count > 0)
                {
                    // Only the first row is used. A null name becomes "".
                    oWorkingTimeSchema = new CWorkingTimeSchema(
                        Convert.ToInt32(workingTimeSchemaTable.Rows[0]["idWorkingTimeSchema"]),
                        UtilCommons.NullToString(workingTimeSchemaTable.Rows[0]["wtsName"], ""));

                    CCacheManager.GlobalCache.Add("WTS", iWorkingTimeSchemaId.ToString(), oWorkingTimeSchema);
                }
            }
            return oWorkingTimeSchema;
        }

        /// <summary>
        /// Gets the holiday schema id
        /// </summary>
        /// <param name="iUserId">User id</param>
        /// <returns>Holiday schema</returns>
        private static int GetHolidaySchemaId(int iUserId)
        {
            // Search for user exception
            var ds = new CUserPreferenceDA();
            // A per-user holiday schema takes priority; 0 means the user has none.
            int iHolidaySchemaId = ds.getHolidaySchemaId(iUserId);

            ds.Dispose();

            if (iHolidaySchemaId == 0)
            {
                //Try loading default schema
                iHolidaySchemaId = COrganizationManager.GetInstance().getUserOrganization(iUserId).HolidaySchemaId;
            }

            return iHolidaySchemaId;
        }

        /// <summary>
        /// Gets the user working time schema
        /// </summary>
        /// <param name="iUserId">User id</param>
        /// <returns>Working time schema</returns>
        private static int GetWorkingTimeSchemaId(int iUserId)
        {
            var ds = new CUserPreferenceDA();
            // A per-user working time schema takes priority; 0 means the user has none.
            int iWorkingTimeSchemaId = ds.getWorkingTimeSchemaId(iUserId);

            ds.Dispose();

            if (iWorkingTimeSchemaId == 0)
            {
                //Try loading default schema
                iWorkingTimeSchemaId = COrganizationManager.GetInstance().getUserOrganization(iUserId).WorkingTimeSchema.Id;
            }

            return iWorkingTimeSchemaId;
        }

        /// <summary>
        /// Gets the user TimeZone name
        /// </summary>
        /// <param name="iUserId">User id</param>
        /// <returns>TimeZone name</returns>
        private string GetTimeZone(int iUserId)
        {
            string sTimeZoneName;
            var ds = new CUserPreferenceDA();

            sTimeZoneName = ds.getTimeZone(iUserId, TimeZoneId);
            ds.Dispose();

            // This compares to string.Empty exactly, so a null from the data access layer is
            // returned as is and does not fall through.
            if (sTimeZoneName == string.Empty)
            {
                //Try loading the organization TimeZone
                sTimeZoneName = COrganizationManager.GetInstance().getUserOrganization(iUserId).TimeZoneName;

                // TimeZone was not found in Organization either, try the Server's TimeZone if defined
                if (sTimeZoneName == string.Empty)
                {
                    // A setting that is only whitespace counts as not defined.
                    if (CSettingsFactory.Settings["ServerTimeZone"] != null && CSettingsFactory.Settings["ServerTimeZone"].Trim() != "")
                    {
                        sTimeZoneName = CSettingsFactory.Settings["ServerTimeZone"];
                    }
                    else
                    {
                        // Server TimeZone is not defined either, use the current TimeZone
                        sTimeZoneName = PrireNor.Globalization.TimeZone.OlsonTimeZone.CurrentTimeZone.Name;
                    }
                }
            }

            return sTimeZoneName;
        }

        /// <summary>
        /// Get Cache expiration for users. Default: 15 minutes
        /// </summary>
        /// <returns>Number of minutes</returns>
        private static int GetUserCacheExpiration()
        {
            try
            {
                // A value that cannot be converted to an int throws and falls back to 15 minutes.
                return int.Parse(CSettingsFactory.Settings["EXPCACHE_USERS"]);
            }
            catch
            {
                return 15;
            }
        }
        #endregion Methods

        #region IDisposable

        /// <summary>
        /// Flag: Has Dispose already been called?
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Public implementation of Dispose pattern callable by consumers.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
            }
        }

        #endregion IDisposable
    }
}
