/*
 * Wraps a loaded User for the "WFUSER" source; the alias points User at the Organizations.Data
 * entity.
 */
using PrireNor.PL.PersistenceEngine.Attributes;
using User = PrireNor.PL.Entities.PrireNorObjects.Organizations.Data.User;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs.SystemEntities
{
    public class WfUserItem : ISystemEntity
    {
        /// <summary>
        /// Unlike the other items, the field itself also carries the ById referencing attribute.
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        private User _user;

        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public User User
        {
            get { return _user; }
            set { _user = value; }
        }

        public int Id
        {
            // Forwards to idUser, so setting Id changes the wrapped User, which must not be null.
            get { return _user.idUser; }
            set { _user.idUser = value; }
        }

        public WfUserItem(User user)
        {
            _user = user;
        }
    }
}
