/*
 * Holds one area's id, Guid, name and display name as attached to a user.
 */
namespace Prirenor.Archiving.UserDataSource
{
    internal sealed class AreaInfo
    {
        public int Id { get; internal set; }

        public System.Guid Guid { get; internal set; }

        public string Name { get; internal set; }

        public string DisplayName { get; internal set; }
    }
}
