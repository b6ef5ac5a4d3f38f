/*
 * Makes the workflow manager's asynchronous work-item job available as a singleton injectable
 * service. A Hangfire job passes in its perform context and the work-item info, and both go
 * unchanged to the shared CWorkflowManager instance.
 */
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.WorkflowEngine;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using Hangfire.Server;

namespace PrireNor.WFES.WFE.Services
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class WFBackgroundExecution : IWFBackgroundExecution
    {
        public void DoAsynchExecutionsJob(PerformContext backgroundJobContext, AsynchWorkitemVO asynchWorkitemInfo)
        {
            CWorkflowManager.WfManager.DoAsynchExecutionsJob(backgroundJobContext, asynchWorkitemInfo);
        }
    }
}
