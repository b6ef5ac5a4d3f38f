/*
 * Registers, for each AuthorizationObjectType, the IObjectGuidService class that turns an object's
 * integer id into its GUID, and defines two of those services. The attribute ties the mapping to
 * IObjectGuidServiceFactory, whose GetInstance(type) the authorization mapper calls to pick a
 * service. SkillGuidService and RoleGuidService each load their entity by id from the organization
 * data context and return its Guid.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.BusinessEntities.Organization;
using PrireNor.DataServices;

namespace Prirenor.MD.Services.Security
{
	[DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof(AuthorizationObjectType), BaseType = typeof(IObjectGuidService), MapProviderType = typeof(IObjectGuidServiceFactory))]
	internal class ObjectGuidServiceKeyTypeMapping : IKeyTypeMapping<AuthorizationObjectType, IObjectGuidService>
	{
		#region IKeyTypeMapping

		public KeyTypeMap<AuthorizationObjectType, IObjectGuidService> GetKeyTypeMapping()
		{
			KeyTypeMap<AuthorizationObjectType, IObjectGuidService> mapper = new KeyTypeMap<AuthorizationObjectType, IObjectGuidService>();

			// Each of the eighteen listed types is bound to its own service class; a type not
			// listed has no entry in this map.
			mapper.Add<AlarmGuidService>(AuthorizationObjectType.Alarms, Bind.To<AlarmGuidService>());
			mapper.Add<ApplicationGuidService>(AuthorizationObjectType.Applications, Bind.To<ApplicationGuidService>());
			mapper.Add<AsyncWorkItemsGuidService>(AuthorizationObjectType.AsyncWorkItems, Bind.To<AsyncWorkItemsGuidService>());
			mapper.Add<CaseNoteGuidService>(AuthorizationObjectType.CaseNotes, Bind.To<CaseNoteGuidService>());
			mapper.Add<CasesGuidService>(AuthorizationObjectType.Cases, Bind.To<CasesGuidService>());
			mapper.Add<DefaultUserGuidService>(AuthorizationObjectType.DefaultUser, Bind.To<DefaultUserGuidService>());
			mapper.Add<OrganizationGuidService>(AuthorizationObjectType.Organization, Bind.To<OrganizationGuidService>());
			mapper.Add<PagesGuidService>(AuthorizationObjectType.Pages, Bind.To<PagesGuidService>());
			mapper.Add<ParametricEntitiesGuidService>(AuthorizationObjectType.ParametricEntities, Bind.To<ParametricEntitiesGuidService>());
			mapper.Add<PolicyGuidService>(AuthorizationObjectType.Policy, Bind.To<PolicyGuidService>());
			mapper.Add<PositionGuidService>(AuthorizationObjectType.Position, Bind.To<PositionGuidService>());
			mapper.Add<QueryFormsGuidService>(AuthorizationObjectType.QueryForms, Bind.To<QueryFormsGuidService>());
			mapper.Add<RoleGuidService>(AuthorizationObjectType.Role, Bind.To<RoleGuidService>());
			mapper.Add<SkillGuidService>(AuthorizationObjectType.Skill, Bind.To<SkillGuidService>());
			mapper.Add<UserGroupGuidService>(AuthorizationObjectType.UserGroup, Bind.To<UserGroupGuidService>());
			mapper.Add<VocabularyGuidService>(AuthorizationObjectType.Vocabulary, Bind.To<VocabularyGuidService>());
			mapper.Add<WfClassGuidService>(AuthorizationObjectType.WfClass, Bind.To<WfClassGuidService>());
			// Modules is bound to AnalysisGuidService; the authorization mapper switches
			// workflow-class module-visibility permissions to this type.
			mapper.Add<AnalysisGuidService>(AuthorizationObjectType.Modules, Bind.To<AnalysisGuidService>());

			return mapper;
		}

		#endregion
	}

	[DefaultLifetimeScopeAttribute(Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class SkillGuidService : IObjectGuidService
    {
        public Guid GetObjectGuid(int objectId)
        {
            // Loads the Skill by its integer id from the organization data context and returns
            // only its Guid.
            return DataContext.Organization.GetObjectById<Skill>(objectId).Guid;
        }
    }

	[DefaultLifetimeScopeAttribute(Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class RoleGuidService : IObjectGuidService
    {
        public Guid GetObjectGuid(int objectId)
        {
            // Same lookup as SkillGuidService, for Role entities.
            return DataContext.Organization.GetObjectById<Role>(objectId).Guid;
        }
    }
}
