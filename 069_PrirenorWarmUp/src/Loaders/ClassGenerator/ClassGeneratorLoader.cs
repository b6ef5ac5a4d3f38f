/*
 * Runs a load step guarded by a static busy flag, so a Load call made while another is running
 * returns at once, and reports that flag through Status with progress fixed at zero.
 */
using System;
using System.Collections.Generic;
using System.Web;
using PrireNor.BL;
using PrireNor.Defs;

using Prirenor.WarmUp.Status;
using Prirenor.Injection.Attributes;

namespace Prirenor.WarmUp.Loaders.ClassGenerator
{
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    public class ClassGeneratorLoader : ILoader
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
                // Reset in finally so a throwing load cannot leave the flag stuck.
                isLoading = false;
            }
        }

        public LoaderStatus Status()
        {
            return new LoaderStatus() { IsLoading = isLoading, Progress = 0 };
        }
    }
}
