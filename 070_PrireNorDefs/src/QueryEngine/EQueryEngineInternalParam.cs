namespace PrireNor.Defs.QueryEngine {
    /// <summary>
    /// Enumeration with the params' names MadewithPrirenorXXXX 
    /// </summary>
    public enum EQueryEngineInternalParam {
        /// <summary>
        /// Application id
        /// </summary>
        Application_Id,
        /// <summary>
        /// Application guid
        /// </summary>
        Application_Guid,
        /// <summary>
        /// Application display name
        /// </summary>
        Application_DisplayName,
        /// <summary>
        /// Gets the Category Id selected when the sch was executed
        /// </summary>
        Category_Id,

        /// <summary>
        /// Id of workflow
        /// </summary>
        WFClass_Id,
        /// <summary>
        /// Guid of workflow
        /// </summary>
        WFClass_Guid,
        /// <summary>
        /// Name of workflow (obtain with wfclass id)
        /// </summary>
        WFClsName,
        /// <summary>
        /// Display name of the process model
        /// </summary>
        WFClass_DisplayName,
        /// <summary>
        /// Id of the case
        /// </summary>
        Case_Id,
        /// <summary>
        /// Guid of the case
        /// </summary>
        Case_Guid,
        /// <summary>
        /// RAD of the case
        /// </summary>
        Case_RadNumber,
        /// <summary>
        /// Case's state
        /// </summary>
        Case_State,
        /// <summary>
        /// Display if the current case is closed or not
        /// </summary>
        Case_IsClosed,
        /// <summary>
        /// Gets the case creation date
        /// </summary>
        Case_CreationDate,
        /// <summary>
        /// Gets the case solution date
        /// </summary>
        Case_SolutionDate,

        /// <summary>
        /// Gets the case's Current Task Identifier
        /// </summary>
        Case_CurrentTask_Id,
        /// <summary>
        /// Gets the case's Current Task Identifier for displaying purposes only
        /// </summary>
        Case_CurrentTask_Id_ForDisplaying,
        /// <summary>
        /// Gets the case's Current Task Guid
        /// </summary>
        Case_CurrentTask_Guid,
        /// <summary>
        /// Display name of current task
        /// </summary>
        Case_CurrentTask_DisplayName,
        /// <summary>
        /// Gets the current task creation date
        /// </summary>
        Case_CurrentTask_CreationDate,
        /// <summary>
        /// Gets the current task expiration date
        /// </summary>
        Case_CurrentTask_ExpiryDate,
        /// <summary>
        /// Gets the state of the current task
        /// </summary>
        Case_CurrentTask_State,
        /// <summary>
        /// Gets the current task estimated solution date
        /// </summary>
        Case_CurrentTask_EstimatedSolutionDate,
        /// <summary>
        /// Task identifier of the case previous to the current one
        /// </summary>
        Case_PreviousTask_Id,
        /// <summary>
        /// Gets the ID of the user creator of the case
        /// </summary>
        Case_CreatorUser_Id,
        /// <summary>
        /// Gets the name of the user creator of the case
        /// </summary>
        Case_CreatorUser_FullName,
        /// <summary>
        /// Gets the name of the user creator of the case as UserName
        /// </summary>
        Case_CreatorUser_UserName,
        /// <summary>
        /// Gets the position ID of the user creator
        /// </summary>
        Case_CreatorUser_Position_Id,
        /// <summary>
        /// Gets the position name of the user creator
        /// </summary>
        Case_CreatorUser_Position_DisplayName,
        /// <summary>
        /// Gets the ID of the current user in the case
        /// </summary>
        Case_CurrentUser_Id,
        /// <summary>
        /// Gets the name of the current user in the case
        /// </summary>
        Case_CurrentUser_FullName,
        /// <summary>
        /// Gets the user name of the current user in the case
        /// </summary>
        Case_CurrentUser_UserName,
        /// <summary>
        /// Gets the current position of the current user in the case
        /// </summary>
        Case_CurrentUser_Position_Id,
        /// <summary>
        /// Gets the position the current user holds
        /// </summary>
        Case_CurrentUser_Position_DisplayName,
        /// <summary>
        /// Gets the role of the current user
        /// </summary>
        Case_CurrentUser_Role_Id,
        /// <summary>
        /// Gets the skill of the current user
        /// </summary>
        Case_CurrentUser_Skill_Id,
        /// <summary>
        /// Gets the location of the current user
        /// </summary>
        Case_CurrentUser_Location_Id,
        /// <summary>
        /// Gets a list of all the users (current and inbox users) that are able to work on the active task
        /// </summary>
        Case_CurrentUser_AllUsers,
        /// <summary>
        /// Gets the ID user that worked on the case previously in the process
        /// </summary>
        Case_Previous_Id,
        /// <summary>
        /// Gets the full name of the user that worked previously on the case
        /// </summary>
        Case_PreviousUser_FullName,
        /// <summary>
        /// Gets the user name of the user that worked previously on the case
        /// </summary>
        Case_PreviousUser_UserName,
        /// <summary>
        /// Gets the previous user position
        /// </summary>
        Case_PreviousUser_Position_Name,
        /// <summary>
        /// Gets the user fovorites
        /// </summary>
        Case_UserFavorites,

        /// <summary>
        /// Gets the current work item identifier
        /// </summary>
        Workitem_Id,
        /// <summary>
        /// Gets the Workflow AtRiskTime (an int value for workflow)
        /// </summary>
        Workflow_AtRiskTime,
        /// <summary>
        /// Guid of LiveProcess
        /// </summary>
        Live_Process_Guid,
        /// <summary>
        /// Guid of the task
        /// </summary>
        Live_Task_Guid,
        // Parameters the query engine (096) reads (WorkitemsQueryFacade)
        VERALLTASKS,
        IDUSERS,
        // The templates entity filter of the work portal's query forms (042 QueryFormsManager)
        EntityId,
        // The organization filter of the web services' case analysis (072 QueryHandlerFacade)
        Filtered
    }
}
