/*
 * Gathers fixed column-name strings as compile-time constants in one struct, in two groups: the
 * names in their stored casing, then the same names in upper case. The struct holds no instance
 * state, so callers read the constants directly by type name.
 */
namespace PrireNor.Render.Util
{
    /// <summary>
    /// Contains all special render cols.
    /// </summary>
    public struct SpecialRenderCol
    {
        /// <summary>
        /// A member name and its value can differ, since the value is the column key, so matches go
        /// against the value and not against the member name.
        /// </summary>
        public const string CurrentTaskState = "TaskState";
        public const string RadNumber = "radNumber";
        public const string CurrentTask = "CurrentTask";
        /// <summary>
        /// For example, TaskCreationDate holds "wiEntryDate", and the three date values here share
        /// the "wi" prefix.
        /// </summary>
        public const string TaskCreationDate = "wiEntryDate";
        public const string ExpirationDate = "wiEstimatedSolutionDate";
        public const string ExtendedExpirationDate = "wiExtEstimatedSolutionDate";
        public const string CurrentUser = "CurrentUser";
        public const string CurrentUserName = "CurrentUserName";
        public const string CurrentFullName = "CurrentFullName";
        public const string CurrentPosition = "CurrentPosition";
        public const string CurrentLocation = "CurrentLocation";
        public const string SubProcImgState = "ImgState";
        public const string TaskAssignee = "wassignee";
        public const string CaseState = "idcasestate";

        /// <summary>
        /// Each value below equals its namesake above in upper case, so "wiEntryDate" becomes
        /// "WIENTRYDATE". Changing a value in either group means changing its twin so the two stay
        /// equal.
        /// </summary>
        public const string CurrentTaskStateUPPER = "TASKSTATE";
        public const string RadNumberUPPER = "RADNUMBER";
        public const string CurrentTaskUPPER = "CURRENTTASK";
        public const string TaskCreationDateUPPER = "WIENTRYDATE";
        public const string ExpirationDateUPPER = "WIESTIMATEDSOLUTIONDATE";
        public const string ExtendedExpirationDateUPPER = "WIEXTESTIMATEDSOLUTIONDATE";
        public const string CurrentUserUPPER = "CURRENTUSER";
        public const string CurrentUserNameUPPER = "CURRENTUSERNAME";
        public const string CurrentFullNameUPPER = "CURRENTFULLNAME";
        public const string CurrentPositionUPPER = "CURRENTPOSITION";
        public const string CurrentLocationUPPER = "CURRENTLOCATION";
        public const string SubProcImgStateUPPER = "IMGSTATE";
        public const string CaseStateUPPER = "IDCASESTATE";
    }
}
