namespace PrireNor.Defs {
    /// <summary>
    /// Field name descriptor
    /// </summary>
    public struct InternalFieldPath {
        /// <summary>
        /// MetaData ID
        /// </summary>
        public const string idCase = "idCase AS idCase";

        /// <summary>
        /// RadNumber Field's metadata
        /// </summary>
        public const string RadNumber = "radNumber AS radNumber";

        /// <summary>
        /// Workflow Class
        /// </summary>
        public const string idWfClass = "wfClsDisplayName AS wfClsDisplayName";

        /// <summary>
        /// Task State
        /// </summary>
        public const string TaskState = "wiEstimatedSolutionDate AS TaskState";

        /// <summary>
        /// Creation Date of the case
        /// </summary>
        public const string CreationDate = "casCreationDate AS casCreationDate";

        /// <summary>
        /// Expiry Date of the task based in the working calendar
        /// </summary>
        public const string ExpiryDate = "wiEstimatedSolutionDate AS wiEstimatedSolutionDate";

        /// <summary>
        /// Creation Date of the task
        /// </summary>
        public const string TaskCreationDate = "wiEntryDate AS wiEntryDate";

        /// <summary>
        /// Solution Date of the case. For a Closed only
        /// </summary>
        public const string SolutionDate = "casSolutionDate AS casSolutionDate";

        /// <summary>
        /// Define the WFClass Application
        /// </summary>
        public const string idApp = "appDisplayName AS appDisplayName";

        /// <summary>
        /// Category
        /// </summary>
        public const string idCategory = "catDisplayName AS catDisplayName";

        /// <summary>
        /// Current Task ID
        /// </summary>
        public const string idTask = "tskDisplayName AS CurrentTask";
        
        /// <summary>
        /// Pending User
        /// </summary>
        public const string idUser = "fullName AS CurrentUser";

        /// <summary>
        /// Assigned User LoginName
        /// </summary>
        public const string UserLoginName = "userName AS CurrentUserName";

        /// <summary>
        /// Assigned User Full Name
        /// </summary>
        public const string UserFullName = "fullName AS CurrentFullName";

        /// <summary>
        /// Current User Position
        /// </summary>
        public const string UserPosition = "posName AS CurrentPosition";

        /// <summary>
        /// Current User Position displayname
        /// </summary>
        public const string UserPositionDisplayName = "posDisplayName AS CurrentPosition";

        /// <summary>
        /// Current User Locations
        /// </summary>
        public const string UserLocation = "locName AS CurrentLocation";

        /// <summary>
        /// Case Creator
        /// </summary>
        public const string idCreator = "fullName AS Creator";

        /// <summary>
        /// Created User LoginName
        /// </summary>
        public const string CreatorLoginName = "userName AS CreatorUserName";

        /// <summary>
        /// Created User Full Name
        /// </summary>
        public const string CreatorFullName = "fullName AS CreatorFullName";

        /// <summary>
        /// Current Creator Position
        /// </summary>
        public const string CreatorPosition = "posName AS CreatorPosition";

        /// <summary>
        /// Current Creator Position - The position name is displaying
        /// </summary>
        public const string CreatorPositionDisplayName = "posDisplayName AS CreatorPosition";

        /// <summary>
        /// WorkItem Solutrion Date
        /// </summary>
        public const string wiSolutionDate = "wiSolutionDate AS wiSolutionDate";

        /// <summary>
        /// Case AncestorPath
        /// </summary>
        public const string AncestorPath = "ANCESTORPATH";

        /// <summary>
        /// Case UserFavorites
        /// </summary>
        public const string idWorkitem = "idWorkitem AS idWorkitem";

        /// <summary>
        /// At risk time in minutes
        /// </summary>
        public const string atRiskTime = "atRiskTime AS atRiskTime";

        /// <summary>
        /// Define the WFClass Application
        /// </summary>
        public const string wfClsName = "wfClsName AS wfClsName";

        /// <summary>
        /// Define the Connection to Workflow Application
        /// </summary>
        public const string appName = "appName AS appName";
    }
}
