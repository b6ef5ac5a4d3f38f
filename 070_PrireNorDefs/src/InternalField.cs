namespace PrireNor.Defs {
    /// <summary>
    /// Internal Field Definition
    /// </summary>
    public struct InternalField {
        /// <summary>
        /// MetaData ID
        /// </summary>
        public const string idCase = "IDCASE";

        /// <summary>
        /// RadNumber Field's metadata
        /// </summary>
        public const string RadNumber = "RADNUMBER";

        /// <summary>
        /// Workflow Class
        /// </summary>
        public const string idWfClass = "IDWFCLASS";

        /// <summary>
        /// Process State
        /// </summary>
        public const string ProcessState = "PROCESSSTATE";

        /// <summary>
        /// Task State
        /// </summary>
        public const string TaskState = "TASKSTATE";

        /// <summary>
        /// Creation Date of the case
        /// </summary>
        public const string CreationDate = "CREATIONDATE";

        /// <summary>
        /// Expiry Date of the task based in the working calendar
        /// </summary>
        public const string ExpiryDate = "EXPIRYDATE";

        /// <summary>
        /// Expired Days of the task
        /// </summary>
        public const string ExpiredDays = "EXPIREDDAYS";

        /// <summary>
        /// Extended Expiry Date of the task based in the working calendar
        /// </summary>
        public const string ExtendedExpiryDate = "EXTENDEDEXPIRYDATE";

        /// <summary>
        /// Creation Date of the task
        /// </summary>
        public const string TaskCreationDate = "TASKCREATIONDATE";

        /// <summary>
        /// Solution Date of the case. For a Closed only
        /// </summary>
        public const string SolutionDate = "SOLUTIONDATE";

        /// <summary>
        /// Define the WFClass Application
        /// </summary>
        public const string idApp = "IDAPPLICATION";

        /// <summary>
        /// Category
        /// </summary>
        public const string idCategory = "IDCATEGORY";

        /// <summary>
        /// Current Task ID
        /// </summary>
        public const string idTask = "IDTASK";

        /// <summary>
        /// Current Task ID for displaying into the grids
        /// </summary>
        public const string idTask_ForDisplaying = "IDTASK_ID";

        /// <summary>
        /// Previous Task ID
        /// </summary>
        public const string idPrevTask = "IDPREVTASK";

        /// <summary>
        /// Pending User
        /// </summary>
        public const string idUser = "IDUSER";

        /// <summary>
        /// Assigned User LoginName
        /// </summary>
        public const string UserLoginName = "USERLOGINNAME";

        /// <summary>
        /// Assigned User Full Name
        /// </summary>
        public const string UserFullName = "USERFULLNAME";

        /// <summary>
        /// Current User Position
        /// </summary>
        public const string UserPosition = "USERPOSITION";

        /// <summary>
        /// Current User Role
        /// </summary>
        public const string UserRole = "USERROLE";

        /// <summary>
        /// Current User Skill
        /// </summary>
        public const string UserSkill = "USERSKILL";

        /// <summary>
        /// Current User Locations
        /// </summary>
        public const string UserLocations = "USERLOCATIONS";

        /// <summary>
        /// Singular field name, distinct from USERLOCATIONS. The two keys are not interchangeable.
        /// </summary>
        public const string UserLocation = "USERLOCATION";

        /// <summary>
        /// Case Creator
        /// </summary>
        public const string idCreator = "IDCREATOR";

        /// <summary>
        /// Created User LoginName
        /// </summary>
        public const string CreatorLoginName = "CREATORLOGINNAME";

        /// <summary>
        /// Created User Full Name
        /// </summary>
        public const string CreatorFullName = "CREATORFULLNAME";

        /// <summary>
        /// Current Creator Position
        /// </summary>
        public const string CreatorPosition = "CREATORPOSITION";

        /// <summary>
        /// Previous User Assigned
        /// </summary>
        public const string idPrevAssigned = "IDPREVASSIGNED";

        /// <summary>
        /// Assigned User LoginName
        /// </summary>
        public const string PrevAssignedLoginName = "PREVASSIGNEDLOGINNAME";

        /// <summary>
        /// Assigned User Full Name
        /// </summary>
        public const string PrevAssignedFullName = "PREVASSIGNEDFULLNAME";

        /// <summary>
        /// Current User Position
        /// </summary>
        public const string PrevAssignedPosition = "PREVASSIGNEDPOSITION";

        /// <summary>
        /// Users
        /// </summary>
        public const string Users = "USERS";

        /// <summary>
        /// WorkItem Solutrion Date
        /// </summary>
        public const string wiSolutionDate = "WISOLUTIONDATE";

        /// <summary>
        /// Field for the task types of a case.
        /// </summary>
        public const string TaskTypes = "TASKTYPES";

        /// <summary>
        /// Case AncestorPath
        /// </summary>
        public const string AncestorPath = "ANCESTORPATH";

        /// <summary>
        /// Case Organization
        /// </summary>
        public const string Organization = "ORGANIZATION";

        /// <summary>
        /// Case AllResults
        /// </summary>
        public const string AllResults = "ALLRESULTS";

        /// <summary>
        /// Case UserFavorites
        /// </summary>
        public const string UserFavorites = "USERFAVORITES";

        /// <summary>
        /// Case UserFavorites
        /// </summary>
        public const string idWorkitem = "IDWORKITEM";

        /// <summary>
        /// At risk time in minutes
        /// </summary>
        public const string atRiskTime = "ATRISKTIMEMIN";

        /// <summary>
        /// Identifier Guid Workflow
        /// </summary>
        public const string LiveProcessGuid = "GUIDADHOCPROCESS";

        /// <summary>
        /// Identifier Guid Activity
        /// </summary>
        public const string LiveTaskGuid = "GUIDADHOCTASK";

        /// <summary>
        /// Class Name of the case
        /// </summary>
        public const string wfClsName = "WFCLSNAME";
        
        /// <summary>
        /// Class Name of the case
        /// </summary>
        public const string wfClsDisplayName = "WFCLSDISPLAYNAME";
        /// <summary>
        /// Application name
        /// </summary>
        public const string appName = "APPNAME";
    }
}
