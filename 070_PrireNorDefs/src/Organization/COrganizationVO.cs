/*
 * A value object for an organization. The constructor sets every field once, and the properties
 * only read them back; they have no setters. The fields are protected, so a derived class can
 * still change them. The class is marked Serializable, so serializers that honour that attribute
 * can save and restore it field by field. Name and DisplayName return the same stored sName.
 * TimeZoneName shows the stored zone name only when the zone id is positive.
 */
using System;

namespace PrireNor.Defs.Organization
{
    /// <summary>
    /// Class to represent a generic organization
    /// </summary>
    [Serializable]
    public class COrganizationVO
    {
        #region Fields

        protected int iId;
        protected Guid _guidOrganization;
        protected string sName;
        protected DateTime dtCreationDate;
        protected int iHolidaySchemaId;
        protected int iWorkingTimeSchemaId;
        /// <summary>
        /// No property exposes this id; it only decides whether TimeZoneName returns the stored
        /// name.
        /// </summary>
        protected int iTimeZoneId;
        protected string sTimeZoneName;

        #endregion Fields

        #region Properties

        public Int32 Id
        {
            get
            {
                return iId;
            }
        }

        public Guid OrganitaionGuid
        {
            get
            {
                return _guidOrganization;
            }
        }

        public string Name
        {
            get
            {
                return sName;
            }
        }

        /// <summary>
        /// Returns sName, the same as Name; no separate display text is stored.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return sName;
            }
        }

        public DateTime CreationDate
        {
            get
            {
                return dtCreationDate;
            }
        }

        /// <summary>
        /// The constructor takes iHolidaySchemaId before iWorkingTimeSchemaId. Both are int, so
        /// swapping the arguments would silently swap these two properties.
        /// </summary>
        public Int32 WorkingTimeSchemaId
        {
            get
            {
                return iWorkingTimeSchemaId;
            }
        }

        public Int32 HolidaySchemaId
        {
            get
            {
                return iHolidaySchemaId;
            }
        }

        public string TimeZoneName
        {
            get
            {
                // Example: with iTimeZoneId 0 or -3, this returns empty even when a name was
                // stored. With 5, it returns sTimeZoneName, which is null if null was passed in.
                return iTimeZoneId > 0 ? sTimeZoneName : string.Empty;
            }
        }
        #endregion Properties
        #region Constructors

        /// <summary>
        ///  Receives all the values for the organization
        /// </summary>
        /// <param name="iId">Organization Id</param>
        /// <param name="sName">Organization Name</param>
        /// <param name="dtCreationDate">Organization Creation Date</param>
        /// <param name="iHolidaySchemaId">Default holiday schema</param>
        /// <param name="iWorkingTimeSchemaId">Default working time schema</param>
        /// <param name="iTimeZoneId">Time zone Id</param>
        /// <param name="sTimeZoneName">Time zone name</param>
        /// <param name="organizationGuid">Organization guid</param>
        public COrganizationVO(
            int iId,
            string sName,
            DateTime dtCreationDate,
            int iHolidaySchemaId,
            int iWorkingTimeSchemaId,
            int iTimeZoneId,
            string sTimeZoneName,
            Guid organizationGuid)
        {
            this.iId = iId;
            this.sName = sName;
            this.dtCreationDate = dtCreationDate;
            this.iHolidaySchemaId = iHolidaySchemaId;
            this.iWorkingTimeSchemaId = iWorkingTimeSchemaId;
            this.iTimeZoneId = iTimeZoneId;
            this.sTimeZoneName = sTimeZoneName;
            // organizationGuid is the last constructor parameter, so callers passing arguments by
            // position must put the Guid last.
            _guidOrganization = organizationGuid;
        }

        #endregion Constructors
    }
}
