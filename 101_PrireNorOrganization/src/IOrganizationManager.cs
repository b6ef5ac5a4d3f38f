using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Entities;

namespace PrireNor.Organization
{
    /// <summary>
    /// Description for interface PrireNor.Organization.IOrganizationManager.
    /// </summary>
    public interface IOrganizationManager
    {

        //return cache application to register new dll
        void RefreshCacheApplication();

        /// <summary>
        /// Returns a new Schema instance for a work calendar Userdefinition
        /// </summary>
        /// <param name="iUserId">Work calendar user identifier</param>
        /// <param name="dDate">System Date to consult, if NULL, default setting will be considered</param>
        /// <returns>Workcalendar user schema</returns>
        CWorkingTimeUserDataCollection GetWorkingTimeSchemaByUser(int iUserId, DateTime? dDate);

        /// <summary>
        /// Reports whether the last operation failed; GetExceptionString gives its text.
        /// </summary>
        bool ExceptionOcurred();
        string GetExceptionString();

        /// <summary>
        /// Stores the calendar data string for the given calendar id.
        /// </summary>
        void SetGeneralCalendarSchema(int iCalendarId, string data);

        /// <summary>
        /// Returns the assigned work calendar schema
        /// </summary>
        /// <param name="iUserId">User identifier</param>
        /// <returns></returns>
        CWorkingTimeSchema GetAssignedWorkingTimeSchema(int iUserId);

        /// <summary>
        /// Assigns a Work calendar schema to a user
        /// </summary>
        /// <param name="iUserId">User identifier</param>
        /// <param name="guidWorkingTimeSchema">Work calendar schema identifier</param>
        void SetUserCalendarSchemaForUser(int iUserId, Guid guidWorkingTimeSchema);

        IList<CWorkingTimeSchema> GetAllWorkingTimeSchemas();
        /// <summary>
        /// Checks whether another schema already uses this name; iId is passed so a schema can keep
        /// its own name.
        /// </summary>
        bool CheckExistenceOfWorkTimeSchemaName(string sName, int iId);
        /// <summary>
        /// Saves the name of the schema with the given calendar id.
        /// </summary>
        void SetCalendarSchema(int iCalendarId, string sName);
        void DeleteCalendarSchema(int iCalendarId);

        /// <summary>
        /// Returns one schema by its row id.
        /// </summary>
        CWorkingTimeSchema GetWorkingTimeSchema(int iId);
    }

    /// <summary>
    /// Locator
    /// </summary>
    public class OrganizationManagerServiceLocator : Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IOrganizationManager>
    {
    }
}
