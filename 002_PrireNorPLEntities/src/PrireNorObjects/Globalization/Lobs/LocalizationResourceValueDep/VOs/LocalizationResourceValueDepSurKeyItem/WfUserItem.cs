/*
 * Holds an Organizations.Data.User for localized values whose table entity has source "WFUSER".
 * The manager loads the user by the key text and builds this item by reflection only when the load
 * succeeds.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem
{
    using System.Diagnostics.CodeAnalysis;
    using PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem;

    using PrireNor.PL.Entities.PrireNorObjects.Organizations;
    using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
    using PrireNor.PL.PersistenceEngine.Attributes;

    /// <summary>
    /// WfUser item
    /// </summary>
    public class WfUserItem : ILocalizationResourceValueDepSurKeyItem
    {
        /// <summary>
        /// User.
        /// </summary>
        private Organizations.Data.User _user;
        /// <summary>
        /// Gets or sets User.
        /// </summary>
        [ReferenceRelationUsedAttribute(false)]
        [ReferencingMethodAttribute(ReferencingMethodType.ById)]        
        public Organizations.Data.User User { get { return _user; } set { _user = value; } }

        /// <summary>
        /// Value Property
        /// </summary>
        public int Value
        {
            // Serialize returns idUser of the wrapped user; this throws if User is null.
            get { return _user.idUser; }
            // Assigned values are ignored, so the key follows User.
            set { return; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="user">User</param>
        public WfUserItem(Organizations.Data.User user)
        {
            // GetSystemEntity calls this only after Load has returned a user, so that path never
            // passes null.
            _user = user;
        }
    }
}
