namespace Prirenor.Organization.Calendars.Organization
{
    /// <summary>
    /// User Manager (user layer) operations
    /// </summary>
    public interface IOrganizationManager
    {
        /// <summary>
        /// Find the work calendar id assigned to organization
        /// </summary>
        /// <param name="organization">organization to which we want to find its assigned work calendar id</param>
        /// <returns>Id of work calendar assigned to user</returns>
        int FindWorkingTimeSchemaId(PrireNor.Organization.COrganization organization);

        /// <summary>
        /// Find the holidays id assigned to organization
        /// </summary>
        /// <param name="organization">organization to which we want to find its assigned holidays id</param>
        /// <returns>Id of holidays assigned to user</returns>
        int FindHolidaysId(PrireNor.Organization.COrganization organization);

        /// <summary>
        /// Find the work calendar id assigned minor to those assigned users
        /// </summary>
        /// <param name="assignees">List of user should have the WorkCalendar and Holiday Id.</param>
        /// <param name="organization">Organization as default value if not assignees.</param>
        /// <returns>Id of work calendar assigned to those users</returns>
        int FindWorkingTimeSchemaId(System.Collections.Generic.List<PrireNor.Organization.CUser> assignees, PrireNor.Organization.COrganization organization);

        /// <summary>
        /// Find the holidays id assigned to assignees
        /// </summary>
        /// <param name="assignees">List of user should have the WorkCalendar and Holiday Id.</param>
        /// <param name="organization">Organization as default value if not assignees.</param>
        /// <returns>Id of holidays assigned to those users</returns>
        int FindHolidaysId(System.Collections.Generic.List<PrireNor.Organization.CUser> assignees, PrireNor.Organization.COrganization organization);
    }
}
