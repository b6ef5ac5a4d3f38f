using System;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.AdhocProcesses.Model
{
    /// <summary>
    /// Which users the user service reads: by numeric ids, by guids and/or by a part of the full
    /// name, at most MaxRows of them (0 means no limit).
    /// </summary>
    public class UserFilterVO
    {
        public HashSet<long> UserIds { get; set; }

        public HashSet<Guid> UserGuidIds { get; set; }

        public string FullName { get; set; }

        public bool IncludePicture { get; set; }

        public bool? IncludeDisabledUsers { get; set; }

        public int MaxRows { get; set; }

        public UserFilterVO()
        {
        }

        public UserFilterVO(HashSet<long> userIds, string fullName = null, bool includeUserPicture = false, bool? includeDisabledUsers = null)
        {
            UserIds = userIds;
            FullName = fullName;
            IncludePicture = includeUserPicture;
            IncludeDisabledUsers = includeDisabledUsers;
        }
    }
}
