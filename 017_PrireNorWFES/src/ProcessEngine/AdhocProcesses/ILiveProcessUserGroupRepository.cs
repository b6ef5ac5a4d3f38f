/*
 * Declares create, save, delete and list operations for user groups; deletion takes only the group
 * id.
 */
using Prirenor.Metadata.Organization;
using System;
using System.Collections.Generic;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
    public interface ILiveProcessUserGroupRepository
    {
        void Create(UserGroup group);
        void Save(UserGroup group);
        void Delete(Guid groupId);
        IList<UserGroup> GetAll();
    }
}
