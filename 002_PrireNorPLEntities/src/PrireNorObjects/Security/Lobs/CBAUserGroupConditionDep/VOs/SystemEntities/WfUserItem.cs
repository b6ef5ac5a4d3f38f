using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Security.Lobs.CBAUserGroupConditionDep.VOs.SystemEntities
{
    /// <summary>
    /// Class for implement an SystemEntity
    /// </summary>
    public class WfUserItem : ISystemEntity
    {
        /// <summary>
        /// The wrapped user record; Id reads and writes straight through to it.
        /// </summary>
        private User _user;
        /// <summary>
        /// Gets or sets the value of WFUser
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public User User
        {
            get { return _user; }
            set { _user = value; }
        }

        /// <summary>
        /// Gets or sets the value of Id
        /// </summary>
        public int Id
        {
            // Id is the user's idUser, so setting it changes the wrapped record itself, and a null
            // user throws here.
            get { return _user.idUser; }
            set { _user.idUser = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="user">user</param>
        public WfUserItem(User user)
        {
            _user = user;
        }
    }
}
