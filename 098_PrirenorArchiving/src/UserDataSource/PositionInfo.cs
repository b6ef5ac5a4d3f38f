/*
 * Holds one position's id, Guid and name as attached to a user.
 */
using System;

namespace Prirenor.Archiving.UserDataSource
{
    internal sealed class PositionInfo
    {
        public int Id { get; internal set; }

        public Guid Guid { get; internal set; }

        public string Name { get; internal set; }
    }
}
