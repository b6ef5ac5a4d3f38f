/*
 * Asynchronous loader that, on its task, creates a CBLWFES and runs VerifyDeleteTemoraryFilesFlag
 * and then startWFE, in that order; MainLoader's LoadAsync waits on it through WhenAll.
 */
using Prirenor.Injection.Attributes;

using PrireNor.BL;

namespace Prirenor.WarmUp.Loaders.WFES
{
    [DefaultLifetimeScope(LifetimeScopeType.InstancePerDependency)]
    internal class WFESLoader : AbstractLoader, ILoader
    {
        public override ELoadingType LoadingType => ELoadingType.Asyncronous;

        protected override void DoLoad(string machineName)
        {
            CBLWFES oBLWFES = new CBLWFES();

            oBLWFES.VerifyDeleteTemoraryFilesFlag();

            oBLWFES.startWFE();
        }
    }
}
