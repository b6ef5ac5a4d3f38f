namespace PrireNor.Defs {
    /// <summary>
    /// RenderGrid services clases
    /// to render a especial value
    /// </summary>
    public struct SpecialRenderCol {
        /// <summary>
        /// Current Task
        /// </summary>
        public const string CurrentTaskState = "TaskState";
        /// <summary>
        /// Case's Number of radication
        /// </summary>
        public const string RadNumber = "radNumber";
        /// <summary>
        /// Current Task
        /// </summary>
        public const string CurrentTask = "CurrentTask";
        /// <summary>
        /// Task's Creation date
        /// </summary>
        public const string TaskCreationDate = "wiEntryDate";
        /// <summary>
        /// Task's Expiration date
        /// </summary>
        public const string ExpirationDate = "wiEstimatedSolutionDate";

        /// <summary>
        /// Task's Extended Expiration date
        /// </summary>
        public const string ExtendedExpirationDate = "wiExtEstimatedSolutionDate";
        /// <summary>
        /// Current User
        /// </summary>
        public const string CurrentUser = "CurrentUser";
        /// <summary>
        /// Current UserName
        /// </summary>
        public const string CurrentUserName = "CurrentUserName";
        /// <summary>
        /// Current User's full name
        /// </summary>
        public const string CurrentFullName = "CurrentFullName";
        /// <summary>
        /// Current User's position
        /// </summary>
        public const string CurrentPosition = "CurrentPosition";
        /// <summary>
        /// Current User's Location
        /// </summary>
        public const string CurrentLocation = "CurrentLocation";
        /// <summary>
        /// SubProcCase Icon
        /// </summary>
        public const string SubProcImgState = "ImgState";

        #region Upper case
        /// <summary>
        /// Current Task
        /// </summary>
        public const string CurrentTaskStateUPPER = "TASKSTATE";
        /// <summary>
        /// Case's Number of radication
        /// </summary>
        public const string RadNumberUPPER = "RADNUMBER";
        /// <summary>
        /// Current Task
        /// </summary>
        public const string CurrentTaskUPPER = "CURRENTTASK";
        /// <summary>
        /// Task's Creation date
        /// </summary>
        public const string TaskCreationDateUPPER = "WIENTRYDATE";
        /// <summary>
        /// Task's Expiration date
        /// </summary>
        public const string ExpirationDateUPPER = "WIESTIMATEDSOLUTIONDATE";

        /// <summary>
        /// Task's Extended Expiration date
        /// </summary>
        public const string ExtendedExpirationDateUPPER = "WIEXTESTIMATEDSOLUTIONDATE";
        /// <summary>
        /// Current User
        /// </summary>
        public const string CurrentUserUPPER = "CURRENTUSER";
        /// <summary>
        /// Current UserName
        /// </summary>
        public const string CurrentUserNameUPPER = "CURRENTUSERNAME";
        /// <summary>
        /// Current User's full name
        /// </summary>
        public const string CurrentFullNameUPPER = "CURRENTFULLNAME";
        /// <summary>
        /// Current User's position
        /// </summary>
        public const string CurrentPositionUPPER = "CURRENTPOSITION";
        /// <summary>
        /// SubProcCase Icon
        /// </summary>
        public const string SubProcImgStateUPPER = "IMGSTATE";
        #endregion
    }
}
