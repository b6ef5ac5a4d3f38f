using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.PersistenceEngine.Attributes;
using Vision.Defs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem.SystemEntities
{
    /// <summary>
    /// Value for the system enity wfUser item.
    /// </summary>
    public class WfUserItem : IPrireNorSystemEntityInstance
    {
        /// <summary>
        /// stored wfUser.
        /// </summary>
        private User _user;

        /// <summary>
        /// Gets or sets user.
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public User User
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
            }
        }

        /// <summary>
        /// Gets or sets user Id.
        /// </summary>
        public int Id
        {
            get
            {
                // Id and Name read through the stored user, so a null user only fails when they
                // are first used.
                return _user.idUser;
            }
            set
            {
                // Setting Id writes into the wrapped User entity, which every other holder of it
                // will also see.
                _user.idUser = value;
            }
        }

        /// <summary>
        /// Gets or sets user name.
        /// </summary>
        public string Name
        {
            get
            {
                return _user.userName;
            }
            set
            {
                // Setting Name changes userName on the shared User object.
                _user.userName = value;
            }
        }

        /// <summary>
        /// constructor of the class.
        /// </summary>
        /// <param name="user"></param>
        public WfUserItem(User user)
        {
            // The user is stored as given, and null is not rejected here.
            _user = user;
        }
    }
}
