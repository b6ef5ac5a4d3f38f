namespace PrireNor.Defs
{
    public class CECMStatus
    {
        public enum ECMStatus
        {
            /// <summary>
            /// Starts at 1; 0 is not a member, and UNDEFINED is an explicit 6, not the default.
            /// </summary>
            LOCAL = 1,
            PERSISTED = 2,
            DELETED = 3,
            READONLY = 4,
            CHECKEDOUT = 5,
            UNDEFINED = 6,
            Versioned = 7,
            Updatable = 8,
            PrivateWorkingCopy = 9,
            // The states 067's RenderUtil.getActionResponse switches on; their numbers are not known.
            Busy = 10,
            Available = 11,
            Released = 12,
            // Names 035 (the entity manager) uses.
            New = 13,
            Delete = 14,
            NotInECM = 15,
            NotArchived = 16,
            Checkedin = 17,
            ToBeCreated = 18,
            ToBeEdited = 19
        }
    }
}
