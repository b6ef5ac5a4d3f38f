namespace PrireNor.Defs
{
    /// <summary>
    /// Its numbering differs from CECMStatus.ECMStatus (DELETED is 1 here and 3 there), so the two
    /// enums cannot be cast into each other.
    /// </summary>
    public class CECMCMISStatus
    {
        public enum ECMCMISStatus
        {
            DELETED = 1,
            CHECKOUT = 2, /* Because compatibility of CMIS v1.0 workbench Alfresco */
            PERSISTED = 3,
            Versioned = 4,
            Updatable = 5
        }
    }
}
