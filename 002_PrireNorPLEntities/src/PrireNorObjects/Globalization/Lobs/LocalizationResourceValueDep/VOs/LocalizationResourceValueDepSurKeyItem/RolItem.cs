/*
 * Holds a Role found for a localized value whose table entity has source "ROLE".
 * GetSystemEntity<Role, RolItem> loads the role by the key text and constructs this item only when
 * the load returns a role.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem
{
    using System.Diagnostics.CodeAnalysis;
    using PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem;
    using PrireNor.PL.Entities.PrireNorObjects.Organizations;
    using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
    using PrireNor.PL.PersistenceEngine.Attributes;

    /// <summary>
    /// Role item.
    /// </summary>
    public class RolItem : ILocalizationResourceValueDepSurKeyItem
    {
        /// <summary>
        /// Role.
        /// </summary>
        private Role _role;

        /// <summary>
        /// Gets or sets Role.
        /// </summary>
        [ReferenceRelationUsedAttribute(false)]
        [ReferencingMethodAttribute(ReferencingMethodType.ById)]       
        public Role Role { get { return _role; } set { _role = value; } }

        /// <summary>
        /// Value Property
        /// </summary>
        public int Value
        {
            // Serialize writes idRole back; a null Role makes this throw.
            get { return _role.idRole; }
            // Assignments are dropped, so Value stays equal to the wrapped role's id.
            set { return; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="role">Role</param>
        public RolItem(Role role)
        {
            // Activator.CreateInstance supplies the loaded Role here.
            _role = role;
        }
    }
}
