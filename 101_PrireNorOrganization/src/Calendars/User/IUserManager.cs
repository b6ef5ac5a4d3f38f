namespace Prirenor.Organization.Calendars.User
{
    /// <summary>
    /// User Manager (user layer) operations
    /// </summary>
    public interface IUserManager
    {
        /// <summary>
        /// Find the work calendar id assigned to user through user preferences
        /// </summary>
        /// <param name="userPreference">User preference of user we want to find the assigned work calendar id</param>
        /// <returns>Work calendar id assigned to user</returns>
        int FindWorkingTimeSchemaId(PrireNor.Organization.CUserPreference userPreference);

        /// <summary>
        /// Find the holidays id assigned to user
        /// </summary>
        /// <param name="userPreference"> User preference of user we want to find the assigned holidays id </param>
        /// <returns>Holidays id assigned to user</returns>
        int FindHolidaysId(PrireNor.Organization.CUserPreference userPreference);

        /// <summary>
        /// Find the user id
        /// </summary>
        /// <param name="userPreference">user preferences</param>
        /// <returns></returns>
        int FindUserId(PrireNor.Organization.CUserPreference userPreference);
    }
}
