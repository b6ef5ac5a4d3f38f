/*
 * Guards Load with a static busy flag so overlapping calls return at once, and reports the flag
 * via Status with progress always zero; it also holds a helper that asks an IBLEntity to load
 * metadata for all entities.
 */
using System;
using System.Collections.Generic;
using System.Web;
using PrireNor.BL;
using PrireNor.Defs;

using Prirenor.WarmUp.Status;
using Prirenor.Injection.Attributes;

namespace Prirenor.WarmUp.Loaders.Entities
{
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    public class EntitiesLoader : ILoader
    {

        private static bool isLoading = false;

        public void Load(HttpServerUtility Server, LoadType loadType = LoadType.ALL, List<string> loaders = null)
        {
            if (isLoading)
            {
                return;
            }

            isLoading = true;
            try
            {
            }
            finally
            {
                isLoading = false;
            }
        }

        public LoaderStatus Status()
        {
            return new LoaderStatus() { IsLoading = isLoading, Progress = 0 };
        }

        /// <summary>
        /// Pass-through only: the caller supplies the business object, and this method does not
        /// dispose it.
        /// </summary>
        private void LoadAllEntitiesMetadata(IBLEntity oBLEntity)
        {
            oBLEntity.loadAllEntitiesMetadata();
        }
    }
}
