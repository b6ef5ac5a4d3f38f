/*
 * Builds the lookup from metadata object kinds to their relational IMetadataSource interfaces.
 * GetKeyTypeMapping creates an empty KeyTypeMap and fills it with one Register call per business
 * entity, pairing the entity type with its source interface. The class attribute names Objects as
 * the key type, IMetadataSource as the base type, and IRelationalMetadataSourceProvider as the
 * provider that uses the map.
 */
using Prirenor.Catalog;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Persistence.Initialization;
using Prirenor.MD.Persistence;
using Prirenor.MD.BusinessEntities.Entities;
using Prirenor.MD.Services.Entities;
using Prirenor.MD.BusinessEntities.Forms;
using Prirenor.MD.BusinessEntities.Organizations;
using Prirenor.MD.Services.Forms;
using Prirenor.MD.Services.Organizations;
using Prirenor.MD.BusinessEntities.Processes;
using Prirenor.MD.BusinessEntities.Rules;
using Prirenor.MD.BusinessEntities.Multilanguage;
using Prirenor.MD.Services.Processes;
using Prirenor.MD.Services.Rules;
using Prirenor.MD.Services.Globalization;
using Prirenor.MD.BusinessEntities.Systems;
using Prirenor.MD.Services.Systems;
using Prirenor.MD.Services.Persistence.Util;

namespace Prirenor.MD.Services.Persistence.Relational.Server
{
    using QueryForm = Prirenor.MD.BusinessEntities.Forms.QueryForm;
    using Globalization = Prirenor.MD.BusinessEntities.Multilanguage.Globalization;

    [DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof(Objects), BaseType = typeof(IMetadataSource), MapProviderType = typeof(IRelationalMetadataSourceProvider))]
    class RelationalMetadataSourceKeyTypeMapping : BaseMetadataSourceKeyTypeMapping, IKeyTypeMapping<Objects, IMetadataSource>
    {
        #region IKeyTypeMapping Members

        /// <summary>
        /// Returns a new map with seventeen pairs on every call. The QueryForm and Globalization
        /// aliases above pin those two Register calls to the BusinessEntities types. An entity type
        /// with no line here gets no source from this map.
        /// </summary>
        public KeyTypeMap<Objects, IMetadataSource> GetKeyTypeMapping()
        {
            KeyTypeMap<Objects, IMetadataSource> map = new KeyTypeMap<Objects, IMetadataSource>();

            // Register comes from BaseMetadataSourceKeyTypeMapping; its first type argument is the
            // business entity and its second is the source interface that entity maps to.
            Register<Entity, IEntitySource>(map);
            Register<QueryForm, IQueryFormSource>(map);
            Register<Organization, IOrganizationSource>(map);
            Register<Position, IPositionSource>(map);
            Register<Role, IRoleSource>(map);
            Register<Skill, ISkillSource>(map);
            Register<UserGroup, IUserGroupSource>(map);
            Register<Application, IApplicationSource>(map);
            Register<CaseNote, ICaseNoteSource>(map);
            Register<ProcessClass, IProcessClassSource>(map);
            Register<Process, IProcessSource>(map);
            Register<Rule, IRuleSource>(map);
            Register<Globalization, IGlobalizationSoruce>(map);
            Register<Area, IAreaSource>(map);
            Register<Category, ICategorySource>(map);
            Register<Location, ILocationSource>(map);
            Register<PrirenorSystem, ISystemSource>(map);
            return map;
        }

        #endregion
    }
}
