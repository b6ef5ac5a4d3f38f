using System;
using PrireNor.Organization.DA;

namespace PrireNor.Organization
{
    /// <summary>
    /// Value object for a location. Locations form a tree through ParentLocationId; the time zone
    /// name is looked up on demand rather than stored.
    /// </summary>
    [Serializable]
    public class CLocation : IDisposable
    {
        /*********************************************************************
        * Atributtes
        *********************************************************************/
        ///Identifier Location
        private int iId;
        /// <summary>
        /// Get the identifier
        /// </summary>
        public int Id
        {
            get
            {
                return iId;
            }
        }

        /// This is the location's name
        private string sName;
        /// <summary>
        /// Get the name
        /// </summary>
        public string Name
        {
            get
            {
                return sName;
            }
        }

        /// Identifier 
        private int iParentLocationId;
        /// <summary>
        /// Get the iParentLocationId
        /// </summary>
        public int ParentLocationId
        {
            get
            {
                return iParentLocationId;
            }
        }

        /// Identifier 
        private int iWorkingTimeSchemaId;
        /// <summary>
        /// Get the iWorkingTimeSchemaId
        /// </summary>
        public int WorkingTimeSchemaId
        {
            get
            {
                return iWorkingTimeSchemaId;
            }
        }

        /// Identifier 
        private int iTimeZoneId;

        /// <summary>
        /// Gets the TimeZone name.
        /// </summary>
        public string TimeZoneName
        {
            get
            {
                // A time zone id of zero or less means none was set, and the database is not
                // queried.
                if (this.iTimeZoneId > 0)
                {
                    // Every read of TimeZoneName opens a new data-access object and queries the
                    // database; nothing is cached, so read it once in loops.
                    return this.getTimeZoneName(this.iTimeZoneId);
                }
                else
                {
                    return "";
                }
            }
        }

        /// To control the Dispose
        private bool disposed = false;

        /// Sets the value of the Location guid
        private Guid _locationGuid;

        /// <summary>
        /// Gets the location guid.
        /// </summary>
        public Guid LocationGuid
        {
            get
            {
                return _locationGuid;
            }
        }

        /*********************************************************************
        * Methods
        *********************************************************************/
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iId">Id</param>
        /// <param name="sName">Name</param>
        public CLocation(int iId, string sName, int iParentLocationId)
        {
            this.iId = iId;
            this.sName = sName;
            this.iParentLocationId = iParentLocationId;
            // The short constructor leaves the working time schema id at 0 and the guid at
            // Guid.Empty; only the time zone is set explicitly, so TimeZoneName returns an empty
            // string.
            this.iTimeZoneId = 0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iId">Id</param>
        /// <param name="sName">Name</param>
        /// <param name="iParentLocationId">iParentLocationId</param>
        /// <param name="iWorkingTimeSchema">iWorkingTimeSchema</param>
        public CLocation(int iId, string sName, int iParentLocationId, int iWorkingTimeSchema, int iTimeZoneId, string locationGuid)
        {
            this.iId = iId;
            this.sName = sName;
            this.iParentLocationId = iParentLocationId;
            this.iWorkingTimeSchemaId = iWorkingTimeSchema;
            this.iTimeZoneId = iTimeZoneId;
            // Guid.Parse throws on a null or malformed guid string, so the full constructor fails
            // for rows without a valid guid.
            this._locationGuid = Guid.Parse(locationGuid);
        }

        /// <summary>
        /// Gets the name of the time zone.
        /// </summary>
        /// <param name="iTimeZoneId"></param>
        /// <returns></returns>
        private string getTimeZoneName(int iTimeZoneId)
        {
            COrganizationDA organizationDA = new COrganizationDA();
            string retVal = organizationDA.getTimeZoneName(iTimeZoneId);
            // Dispose is skipped if getTimeZoneName throws.
            organizationDA.Dispose();

            return retVal;
        }

        /// <summary>
        /// Free the memory
        /// </summary>
        public void Dispose()
        {
            if (!this.disposed)
            {
                this.disposed = true;
            }
        }
    }
}
