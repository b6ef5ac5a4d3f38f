using System;
using System.Collections;
using System.Collections.Generic;

namespace PrireNor.Organization
{
    /// <summary>
    /// getOrganizations is documented to return null, not an empty list, when there are none, and
    /// GetUniqueOrganization may return null. Callers check for null before use.
    /// SaveUserWorkingTimeData reports failure through its return value.
    /// </summary>
    public interface IOrganizationManager
    {
        /// <summary>
        /// Gets an organization by its id
        /// </summary>
        /// <param name="iOrganizationId">Organizations’ Id</param>
        /// <returns>An object type COrganization</returns>
        COrganization getOrganization(int iOrganizationId);

        /// <summary>
        /// Gets the list of available organizations - Source DAL
        /// </summary>
        /// <returns>All available organizations. Null if none</returns>
        ArrayList getOrganizations();

        /// <summary>
        /// Gets an organization by its id. (Using all params)
        /// </summary>
        /// <param name="iOrganizationId">Organization’s id</param>
        /// <returns>An object type COrganization</returns>
        COrganization getOrganizationEx(int iOrganizationId);

        /// <summary>
        /// Gets the first organization
        /// </summary>
        /// <returns>An object type COrganization</returns>
        COrganization getOrganizationEx();

        /// <summary>
        /// Gets the number of organizations
        /// </summary>
        /// <returns>Number of organizations</returns>
        int getOrganizationsCount();

        /// <summary>
        /// Determines if we're running in a multi-organizational mode
        /// </summary>
        /// <returns>A boolean with the info</returns>
        bool isMultiOrganization();

        /// <summary>
        /// Gets the process definition’s organization
        /// </summary>
        /// <param name="idProcess">Process id</param>
        /// <returns>An object type COrganization</returns>
        COrganization getOrganizationByProcess(int idProcess);

        /// <summary>
        /// Gets the user organization
        /// </summary>
        /// <param name="idUser">User id</param>
        /// <returns>An object type COrganization</returns>
        COrganization getUserOrganization(int idUser);

        /// <summary>
        /// Gets the working time schema based on the user id
        /// </summary>
        /// <param name="iWorkingTimeSchema">Working time id schema</param>
        /// <returns>An ObjectType CWorkingTimeSchema</returns>
        CWorkingTimeSchema getWorkingTimeSchema(int iWorkingTimeSchema);

        /// <summary>
        /// Gets the working time schema list from bd
        /// </summary>
        /// <returns>List of CWorkingTimeSchema</returns>
        List<CWorkingTimeSchema> getWorkingTimeSchema();

        /// <summary>
        /// Gets Working time schema by user id
        /// </summary>
        /// <param name="iUserId">User id</param>
        /// <returns>A working time schema</returns>
        CWorkingTimeSchema getWorkingTimeSchemaByUserId(int iUserId);

        /// <summary>
        /// Gets the working time data schema by user id
        /// </summary>
        /// <param name="iUserId">User id</param>
        /// <returns>A working time user data collection</returns>
        CWorkingTimeUserDataCollection getWorkingTimeUserDataCollection(int iUserId);

        /// <summary>
        /// Gets the first organization or null
        /// </summary>
        /// <returns>First orgainzation or null</returns>
        COrganization GetUniqueOrganization();

        /// <summary>
        /// Saves the user working time schema data
        /// </summary>
        /// <param name="idUser">User Id</param>
        /// <param name="guidDefaultBaseSchema">Id of the WorkCalendar to save</param>
        /// <param name="data">Collection of the fields of the WorkCalendar to save</param>
        /// <returns>True if the operation was made successfully</returns>
        bool SaveUserWorkingTimeData(int idUser, Guid guidDefaultBaseSchema, PrireNor.Organization.WorkingTime.WorkingTimeSchemaData data);
    }

}
