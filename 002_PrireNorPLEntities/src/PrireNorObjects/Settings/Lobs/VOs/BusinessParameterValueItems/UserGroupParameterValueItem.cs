/*
 * Holds the UserGroup chosen as a business parameter value and renders it as text for storage.
 */
using PrireNor.PL.Entities.PrireNorObjects.Security;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Settings.Lobs.VOs.BusinessParameterValueItems
{
    public class UserGroupParameterValueItem : IBusinessParameterValueItem
    {
        private readonly UserGroup _userGroup;

        public UserGroupParameterValueItem(UserGroup userGroup)
        {
            _userGroup = userGroup;
        }

        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public UserGroup UserGroup
        {
            get
            {
                return _userGroup;
            }
        }

        /// <summary>
        /// Uses the group's idBAUserGroup rather than an Id property, and returns null when there
        /// is no group, which Deserialize reads back as no group.
        /// </summary>
        public string Value
        {
            get
            {
                if (_userGroup != null)
                {
                    return _userGroup.idBAUserGroup.ToString();
                }

                return null;
            }
        }
    }
}
