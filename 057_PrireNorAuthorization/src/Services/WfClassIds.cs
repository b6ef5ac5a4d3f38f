/*
 * Value-type record of an int id, a Guid and Deleted and Active flags, returned in lists by the
 * process services.
 */
using System;

namespace PrireNor.Authorization.Services
{
    public struct WfClassIds
    {
        public int Id;
        public Guid Guid;
        public bool Deleted;
        public bool Active;
    }
}
