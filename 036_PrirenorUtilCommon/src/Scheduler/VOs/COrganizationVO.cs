/*
 * Holds an organization's identity, name, creation date, schema ids and time zone, set once
 * through the constructor and exposed through read-only properties.
 */
using System;

namespace Prirenor.UtilCommon.Scheduler.VOs
{
    /// <summary>
    /// Marked for runtime serialization, which works on the protected fields rather than the
    /// properties.
    /// </summary>
    [Serializable]
    public class COrganizationVO
    {
        protected int iId;
        protected Guid _guidOrganization;
        protected string sName;
        protected DateTime dtCreationDate;
        protected int iHolidaySchemaId;
        protected int iWorkingTimeSchemaId;
        protected int iTimeZoneId;
        protected string sTimeZoneName;

        public int Id { get { return iId; } }

        public Guid OrganitaionGuid { get { return _guidOrganization; } }

        public string Name { get { return sName; } }

        /// <summary>
        /// Returns the same stored name as Name.
        /// </summary>
        public string DisplayName { get { return sName; } }

        public DateTime CreationDate { get { return dtCreationDate; } }

        public int WorkingTimeSchemaId { get { return iWorkingTimeSchemaId; } }

        public int HolidaySchemaId { get { return iHolidaySchemaId; } }

        public string TimeZoneName
        {
            get
            {
                // The stored zone name counts only for a positive zone id; e.g. id 0 with name
                // "UTC" yields an empty string.
                return iTimeZoneId > 0 ? sTimeZoneName : String.Empty;
            }
        }

        /// <summary>
        /// Parameters map one to one onto the fields; the organization GUID comes last though it
        /// sits second among the fields.
        /// </summary>
        public COrganizationVO(int iId,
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
            _guidOrganization = organizationGuid;
        }
    }
}
