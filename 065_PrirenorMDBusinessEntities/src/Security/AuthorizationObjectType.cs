namespace Prirenor.MD.BusinessEntities.Security
{
    /// <summary>
    /// Defines an authorization object type
    /// </summary>
    public enum AuthorizationObjectType
    {
        /// <summary>
        /// None is -1, so the default zero is ParametricEntities, not None.
        /// </summary>
        None = -1,
        ParametricEntities = 0,
        Pages = 1,
        WfClass = 2,
        Policy = 3,
        Cases = 4,
        Alarms = 5,
        AsyncWorkItems = 6,

        /// <summary>
        /// Value 7 is unused; numbering resumes at 8.
        /// </summary>
        Position = 8,
        Skill = 9,
        Role = 10,
        UserGroup = 11,
        Organization = 12,
        DefaultUser = 13,
        Vocabulary = 14,
        Applications = 15,
        CaseNotes = 16,
        QueryForms = 17,
        Analysis = 18,
        Stakeholders = 19,
        SoaServices = 20,
        RPACallback = 21,
        /// <summary>
        /// Added for module visibility (AuthorizationMapper); original number unknown.
        /// </summary>
        Modules = 22,
        // Process filters (057 CProcessAuthorizationManager)
        ProcessFilter = 23,
        // Entity tabs (072 EntityHandlerController)
        Tab = 24
    }

    /// <summary>
    /// Defines the status of a permission
    /// </summary>
    public enum AuthorizationPermissionStatus
    {
        /// <summary>
        /// Deny is zero, so an uninitialized status reads as Deny rather than None.
        /// </summary>
        Deny = 0,
        Allow = 1,
        None = 2
    }

    /// <summary>
    /// Defines an authorization permission.
    /// </summary>
    public enum AuthorizationPermissionType
    {
        /// <summary>
        /// FullControl is zero, so an uninitialized permission reads as FullControl.
        /// </summary>
        FullControl = 0,
        ViewData = 1,
        Create = 2,
        Delete = 3,
        Modify = 4,
        Use = 5,
        NewCase = 6,
        Manage = 7,
        Export = 8,
        /// <summary>
        /// Analize and Analysis are separate values, 9 and 10.
        /// </summary>
        Analize = 9,
        Analysis = 10,
        /// <summary>
        /// Added for module visibility on workflow classes (AuthorizationMapper); original number unknown.
        /// </summary>
        ModuleVisibility = 11,
        // Process filters (057 CProcessAuthorizationManager)
        ViewProcessFilter = 12,
        // Processes whose tasks a user may work on (042 CSelectCategoryItem)
        TasksWorkdone = 13
    }
   
}
