/*
 * Guards Load with a static busy flag so overlapping calls return at once; inside, it creates a
 * CBLWorkPortal business object and disposes it in finally if it was created, before clearing the
 * flag, while Status reports the flag with zero progress.
 */
using System;
using System.Collections.Generic;
using System.Web;
using PrireNor.BL;
using PrireNor.Defs;

using Prirenor.WarmUp.Status;
using Prirenor.Injection.Attributes;

namespace Prirenor.WarmUp.Loaders.Workportal
{
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    public class WorkportalLoader : ILoader
    {

        IBLWorkPortal oBLWorkPortal;
        static bool isLoading = false;

        public void Load(HttpServerUtility Server, LoadType loadType = LoadType.ALL, List<string> loaders = null)
        {
            if (isLoading)
            {
                return;
            }

            isLoading = true;
            try
            {                
                oBLWorkPortal = new CBLWorkPortal();
            }
            finally
            {
                // Skipped when the constructor threw, since the field then stays null.
                if (oBLWorkPortal != null)
                {
                    oBLWorkPortal.Dispose();
                    oBLWorkPortal = null;
                }
                isLoading = false;
            }
        }

        public LoaderStatus Status()
        {
            return new LoaderStatus() { IsLoading = isLoading, Progress=0 };
        }
    }
}
