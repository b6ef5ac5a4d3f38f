/*
 * Base user record holding the id, full name, user name and domain; it can only be set from within
 * the assembly.
 */
namespace Prirenor.Archiving.UserDataSource
{
    internal class UserInfo
    {
        public int Id { get; internal set; }

        public string FullName { get; internal set; }

        public string UserName { get; internal set; }

        public string Domain { get; internal set; }
    }
}
