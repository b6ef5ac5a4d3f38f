/*
 * Gathers shared string constants: admin action keys for users and cases, admin keys for cases and
 * work items, a new-user ID key, and the "-" separator CaseIDRadNumberSep.
 */
namespace PrireNor.Defs
{
    public class AdminDefs
    {
        public const string UserActionKey = "UserAdminAction";
        public const string CaseActionKey = "CaseAdminAction";
        public const string CaseAdminKey = "CaseAdmin";
        public const string WorkItemAdminKey = "WorkItemAdmin";
        public const string CaseIDRadNumberSep = "-";
        public const string idNewUserKey = "idNewUser";
    }
}
