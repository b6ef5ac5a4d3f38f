/*
 * Serves authorization entities from the catalog and, after loading, rebuilds the group or role
 * reference on each item. GetById loads with indexes and GetByIdWithoutIndexes without; both pass
 * a found authorization through GetUserGroupOrRole. GetByParentIdAndType queries
 * AuthorizationTypeIndex, fully loads the first match, and returns a new Authorization when
 * nothing matches. HasOverrideByParent and GetObjectAuthorizationId rely on that non-null result.
 * GetAll reloads every base entry with GetById, while ShallowGetAll loads everything without
 * indexes and skips the item rebuild.
 */
using System.Collections.Generic;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.MD.Catalog;
using PrireNor.DataServices;
using System;
using PrireNor.BusinessEntities.Organization;
using Vision.Defs;

namespace Prirenor.MD.Services.Security
{
	[DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class AuthorizationServices : ServiceBase<Authorization>, IAuthorizationServices
    {
		private ICatalogServices _catalogService;

		public AuthorizationServices(ICatalogServices catalogService) : base(catalogService)
        {
			_catalogService = catalogService;
        }


        public Authorization GetById(Guid guid)
        {
            var authorization = _catalogService.Load<Authorization>(guid, EMetadataItem.Indexes);
            
            if(authorization != null)
                authorization = GetUserGroupOrRole(authorization);

            return authorization;
        }

        public Authorization GetByIdWithoutIndexes(Guid guid)
        {
            Authorization authorization = _catalogService.Load<Authorization>(guid, EMetadataItem.None);

            if(authorization != null)
                authorization = GetUserGroupOrRole(authorization);

            return authorization;
        }

        public Authorization GetByParentIdAndType(Guid? parentId, AuthorizationObjectType authorizationObjectType)
        {
            // The type is matched by its enum name as a string, scoped to parentId; a null query
            // result is treated as an empty list.
            var authorizations = _catalogService.Query<Authorization>("AuthorizationTypeIndex", Operator.Equals, new StringValue(authorizationObjectType.ToString()), parentId, false) ??
                                new List<Authorization>();
			// This new object is what callers get when nothing matches, so the method never
			// returns null.
			Authorization authorization = new Authorization();

            //We always expect a single result or none, if more than one found just fetch the first
            if (authorizations.Count != 0)
                authorization = GetById(authorizations[0].Id);

            return authorization;
        }

        public List<Authorization> GetAll()
        {
            var authorizations = base.GetAll() ?? new List<Authorization>();
            var result = new List<Authorization>();
            // Each entry costs one more catalog load; if GetById returns null for an entry, that
            // null is added to the result.
            foreach(var auth in authorizations)
            {
                //Full load, get full object
                result.Add(GetById(auth.Id));
            }

            return result;
        }

        public List<Authorization> ShallowGetAll()
        {
			var authorizations = _catalogService.Load<Authorization>(EMetadataItem.None);
			if (authorizations == null)
				authorizations = new List<Authorization>();

			return authorizations;
        }


        public bool HasOverrideByParent(Guid parentId, AuthorizationObjectType authorizationObjectType)
        {
            var authorization = this.GetByParentIdAndType(parentId, authorizationObjectType);
            // With no match this reads HasOverride from the fallback object built in
            // GetByParentIdAndType.
            return authorization.HasOverride;
        }

        public Guid? GetObjectAuthorizationId(Guid parentId, AuthorizationObjectType authorizationObjectType)
        {
            var authorization = this.GetByParentIdAndType(parentId, authorizationObjectType);
            // An Id of Guid.Empty is reported as null, meaning no authorization exists for the
            // parent and type.
            return authorization.Id == Guid.Empty ? (Guid?)null : authorization.Id;
        }

        private Authorization GetUserGroupOrRole(Authorization authorization)
        {
            // Each item's reference is replaced by a new AuthorizedUserGroup or AuthorizedRole
            // built from its Id alone. Any type other than UserGroup takes the role branch, so
            // item.AuthorizationRole is dereferenced there.
            foreach(AuthorizationItem item in authorization.Items)
            {
                if(item.Type == AuthorizationItemType.UserGroup)
                    item.AuthorizationGroup = new AuthorizedUserGroup(item.AuthorizationGroup.Id);
                else
                    item.AuthorizationRole = new AuthorizedRole(item.AuthorizationRole.Id);
            }

            return authorization;
        }
    }
}
