/*
 * Holds one location's id, Guid, name and display name as attached to a user.
 */
using System;

namespace Prirenor.Archiving.UserDataSource
{
    internal sealed class LocationInfo
    {
        public int Id { get; internal set; }

        public Guid Guid { get; internal set; }

        public string Name { get; internal set; }

        public string DisplayName { get; internal set; }
    }
}
