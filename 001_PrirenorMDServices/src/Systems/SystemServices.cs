/*
 * Exposes PrirenorSystem metadata whose data is read from the older PrireNor systems store in
 * DataContext.Systems. SystemServices is a thin ServiceBase over the catalog services.
 * SystemSource is the relational source that loads all systems, or one by Guid, and maps each old
 * record to the metadata type through GetSystem. Querying by definition name and checking a name
 * within a parent are not supported and throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using PrireNor.BusinessEntities.Systems;
using PrireNor.DataServices;
using Prirenor.MD.BusinessEntities.Systems;
using Prirenor.MD.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Persistence.Relational;
using Prirenor.MD.BusinessEntities.Common;

namespace Prirenor.MD.Services.Systems
{
    /// <summary>
    /// System services
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class SystemServices : ServiceBase<PrirenorSystem>, ISystemServices
    {

        public SystemServices(ICatalogServices catalogServices)
            : base(catalogServices)
        {
        }
    }
}

namespace Prirenor.MD.Services.Systems
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class SystemSource : RelationalSourceBase<PrirenorSystem>, ISystemSource
    {
        /// <summary>
        /// Maps every record returned by GetAllSystems; a null list from the data context yields an
        /// empty list rather than null.
        /// </summary>
        protected override List<PrirenorSystem> OverrideLoad() 
        {
            List<PrireNorSystem> oldSystems = DataContext.Systems.GetAllSystems();
            List<PrirenorSystem> metaSystems = new List<PrirenorSystem>();

            if (oldSystems != null)
            {
                foreach (var oldSystem in oldSystems)
                { 
                    metaSystems.Add(GetSystem(oldSystem));
                }
            }

            return metaSystems;
        }

        
        /// <summary>
        /// Reads by Guid; a system not found yields null.
        /// </summary>
        protected override PrirenorSystem OverrideLoad(Guid id)
        {
            // An empty Guid is rejected before any lookup is made.
            if (id == Guid.Empty)
            {
                throw new ArgumentException("id");
            }

            PrireNorSystem oldSystem = DataContext.Systems.GetObjectByGuid<PrireNorSystem>(id); 
            if (oldSystem == null)
            {
                return null;
            }

            PrirenorSystem metSystem = GetSystem(oldSystem);

            return metSystem;
        }

        protected override List<PrirenorSystem> OverrideQuery(string defName, Operator oper, object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Unlike the Guid load, an empty Guid is not rejected here; existence simply means the
        /// lookup returned a record.
        /// </summary>
        public override bool ExistsById(Guid id)
        {
            PrireNorSystem oldSystem = DataContext.Systems.GetObjectByGuid<PrireNorSystem>(id);
            return oldSystem != null;
        }

        public override bool ExistsByName(string name)
        {
            PrireNorSystem oldSystem = DataContext.Systems.GetObjectByName<PrireNorSystem>(name);
            return oldSystem != null;
        }

        public override bool ExistsByName(string name, Guid? parentId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds a new PrirenorSystem from five old fields: the old Guid becomes Id, SystemName
        /// becomes Name, and EnableInt becomes EnableInterfaces.
        /// </summary>
        private PrirenorSystem GetSystem(PrireNorSystem oldSystem)
        {
            PrirenorSystem retSystem = new PrirenorSystem
            {
                Id = oldSystem.Guid,
                Name = oldSystem.SystemName,
                DisplayName = oldSystem.SystemDisplayName,
                Description = oldSystem.SystemDescription,
                EnableInterfaces = oldSystem.EnableInt
            };

            return retSystem;
        }
    }
}
