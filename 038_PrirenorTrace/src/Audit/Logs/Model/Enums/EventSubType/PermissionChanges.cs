namespace Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType
{
    /// <summary>
    /// Possible options for the Permission Changes log type. Contains the event subtype.
    /// </summary>
    public enum PermissionChanges
    {
        None,
        ChangeUserPreferences,
        SendUserPassword,
        LPAddUser,
        LPRemoveUser,
        LPAddGroupUser,
        LPRemoveGroupUser,
        LPAddCollaborator,
        LPRemoveCollaborator,
        LPAddUserReport,
        LPRemoveUserReport,
        /// <summary>
        /// Numbers jump from 10 to 14, so 11 to 13 have no name; give new entries explicit values
        /// to avoid them.
        /// </summary>
        AdministratorChange = 14,
        AdministratorChangeError = 15,
        // Changes made by the system, not by a user (031 PrepareUserDataToCleanProcessor)
        Automatic = 16
    }
}
