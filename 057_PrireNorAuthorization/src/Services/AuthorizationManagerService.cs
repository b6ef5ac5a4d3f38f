/*
 * Serves authorization metadata from the injected metadata adapter, either as full objects or as
 * shallow ones wrapped in AuthorizationData and marked shallow. GetAuthorizationConfiguration
 * takes such a wrapper list and keeps the entries whose parent is the given object id. It fetches
 * each shallow match in full and writes it back into its wrapper, then keeps the entries of the
 * requested object type. It orders them by override flag according to the environment and flattens
 * their items into one list. Passing the same shallow list to repeated calls therefore loads each
 * matching entry from the adapter at most once.
 */
using PrireNor.Defs;
using Prirenor.BusinessEntities.Rules;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Prirenor.MD.Services.Security;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Authorization.Services
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class AuthorizationManagerService : IAuthorizationManagerService, IDisposable
    {
        private readonly IAuthorizationServices _authorizationServices;

        private IMetadataAdapterService _metadataAdapter;

        public AuthorizationManagerService(IAuthorizationServices authorizationServices, IMetadataAdapterService metadataAdapter)
        {
            _authorizationServices = authorizationServices;
            _metadataAdapter = metadataAdapter;
        }

        public List<Prirenor.Metadata.Authorization.Authorization> GetAllAuthorizationConfiguration()
        {
            var allAuthorization = new List<Prirenor.Metadata.Authorization.Authorization>();
            // Every returned item is cast to Authorization in the loop, so an item of another type
            // raises InvalidCastException.
            var all = _metadataAdapter.GetAll(Prirenor.Catalog.Objects.Authorization, LoadType.FullLoad);

            foreach (Prirenor.Metadata.Authorization.Authorization item in all)
            {
                allAuthorization.Add(item);
            }
            return allAuthorization;
        }

        public List<AuthorizationData> GetAllShallowAuthorizationConfiguration()
        {
            var all = _metadataAdapter.GetAll(Prirenor.Catalog.Objects.Authorization, LoadType.NoRelations).Cast<Prirenor.Metadata.Authorization.Authorization>()
                                                                            .ToList();

            if (all == null)
            {
                all = new List<Prirenor.Metadata.Authorization.Authorization>();
            }

            var allAuthorization = all.Select(auth => new AuthorizationData {
                Authorization = auth,
                IsShallowCopy = true
            }).ToList();

            return allAuthorization;

        }

        public List<AuthorizationJsonItem> GetAuthorizationConfiguration(
            List<AuthorizationData> allAuthorizations,	
            AuthorizationObjectType oObjectType,
            Guid iObjectId,
            EnvironmentType environment)
        {
            var isRuntime = environment == EnvironmentType.Runtime;

            // The parent filter runs before the loading Select, so only children of the object are
            // fetched in full. The type filter runs after it, so children of other types are
            // loaded too. The query is lazy: it runs, and changes the caller's wrappers, only when
            // the foreach below enumerates it.
            var consultedAuth = allAuthorizations.Where(auth => auth.Authorization.ParentId.HasValue && auth.Authorization.ParentId.Value == iObjectId)
                                                 .Select(auth => {
                    // This piece of code is added to avoid severeal copies of a metadata on cache
                    if (auth.IsShallowCopy)
                    {
                        // Id.Value throws InvalidOperationException when the shallow entry has no
                        // id. The loaded object replaces the shallow one in the caller's wrapper,
                        // so later calls with the same list reuse it.
                        auth.Authorization = (Prirenor.Metadata.Authorization.Authorization)_metadataAdapter.GetById(auth.Authorization.Id.Value, LoadType.FullLoad);
                        auth.IsShallowCopy = false;
                    }
                    return auth;
                })
                .Where(auth => auth.Authorization.AuthorizationObjectType == oObjectType);
            if (isRuntime)
            {
                // Descending order puts true before false and keeps ties in list order. With A (no
                // override) and B (override), runtime yields A then B, and any other environment
                // yields B then A.
                consultedAuth = consultedAuth.OrderByDescending(auth => !auth.Authorization.HasOverride);
            }
            else
            {
                consultedAuth = consultedAuth.OrderByDescending(auth => auth.Authorization.HasOverride);
            }

            var result = new List<AuthorizationJsonItem>();
            foreach (var auth in consultedAuth)
            {
                foreach (var item in auth.Authorization.Items)
                {
                    result.Add(item);
                }
            }

            return result;
        }

        #region IDisposable Members
        private bool _disposed;

        /// <summary>
        /// Dispose service
        /// </summary>
        public void Dispose()
        {
            if (!this._disposed)
            {
                this._disposed = true;
                GC.SuppressFinalize(this);
            }
        }

        ~AuthorizationManagerService()
        {
            this.Dispose();
        }
        #endregion
    }

    public class AuthorizationData
    {
        /// <summary>
        /// Internal setters mean only this assembly can swap in the loaded object and clear the
        /// shallow flag.
        /// </summary>
        public Prirenor.Metadata.Authorization.Authorization Authorization { get; internal set; }

        internal bool IsShallowCopy { get; set; }
    }
}
