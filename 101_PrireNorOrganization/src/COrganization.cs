using System;
using PrireNor.Organization.DA;
using Prirenor.UtilCommon.Scheduler.VOs;

namespace PrireNor.Organization
{
    /// <summary>
    /// Class organization
    /// </summary>
    [Serializable]
    public class COrganization : COrganizationVO
    {
        /// Working time schema of the organization
        private CWorkingTimeSchema workingTimeSchema;

        /// To control the Dispose
        private bool disposed;

        /// <summary>
        /// Gets the working time schema.
        /// </summary>
        public CWorkingTimeSchema WorkingTimeSchema
        {
            // Loads the schema on first access through the manager singleton, which caches by id;
            // a null result is not remembered, so the lookup repeats.
            get
            {
                if (this.workingTimeSchema == null)
                {
                    this.workingTimeSchema = COrganizationManager.GetInstance().getWorkingTimeSchema(this.iWorkingTimeSchemaId);
                }

                return this.workingTimeSchema;
            }
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="iId">Organization ID</param>
        /// <param name="sName">Organization name</param>
        /// <param name="dtCreationDate">Creation date</param>		
        public COrganization(int iId, string sName, DateTime dtCreationDate,
            int iHolidaySchemaId, int iWorkingTimeSchemaId, int iTimeZoneId, Guid organizationGuid)
            : base(iId, sName, dtCreationDate, iHolidaySchemaId, iWorkingTimeSchemaId, iTimeZoneId, "", organizationGuid)
        {
            //..Get the TimeZone name from the Db
            this.sTimeZoneName = this.getTimeZoneName();
        }

        /// <summary>
        /// Free resources for process
        /// </summary>
        public void Dispose()
        {
            // Only sets the flag; nothing else is released.
            if (!this.disposed)
            {
                this.disposed = true;
            }
        }

        /// <summary>
        /// Gets the name of the time zone.
        /// </summary>
        /// <returns>returns the time zone.</returns>
        private string getTimeZoneName()
        {
            COrganizationDA organizationDA = new COrganizationDA();
            string retVal = organizationDA.getTimeZoneName(this.iTimeZoneId);
            organizationDA.Dispose();

            return retVal;
        }
    }
}
