using PrireNor.BL.Process;
using PrireNor.Defs;
using PrireNor.Defs.BL;
using PrireNor.Defs.BL.Organization.UserProperty;
using Prirenor.Injection.Registration;

namespace PrireNor.BL
{
    /// <summary>
    /// Binds the business-logic facades to the interfaces the other parts resolve (070's IBL*,
    /// e.g. 017's CaseAccessServices takes IBLAuthorization and IBLWFES); 025's application
    /// builder lists this module. CBLGlobalization takes the user's time zone and is created by
    /// its callers, so it is not bound.
    /// </summary>
    public class PrireNorBLModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterType<IBLWFES, CBLWFES>();
            binder.RegisterType<IBLConfiguration, CBLConfiguration>();
            binder.RegisterType<IBLRule, CBLRule>();
            binder.RegisterType<IBLEntity, CBLEntity>();
            binder.RegisterType<IBLLog, CBLLog>();
            binder.RegisterType<IBLAlarm, CBLAlarm>();
            binder.RegisterType<IBLWorkPortal, CBLWorkPortal>();
            binder.RegisterType<IBLApplication, CBLApplication>();
            binder.RegisterType<IBLAuthorization, CBLAuthorization>();
            binder.RegisterType<IBLBusinessPolicy, CBLBusinessPolicy>();
            binder.RegisterType<IBLContentManager, CBLContentManager>();
            binder.RegisterType<IBLCache, CBLCache>();
            binder.RegisterType<IBLLocalization, CBLLocalization>();
            binder.RegisterType<IBLUpload, CBLUpload>();
            binder.RegisterType<IBLApplicationSettings, CBLApplicationSettings>();
            binder.RegisterType<IBLCasesMonitorQuery, CBLCasesMonitor>();
            binder.RegisterType<IBLClassGenerator, CBLClassGenerator>();
            binder.RegisterType<IUserPropertiesFacade, CUserPropertiesFacade>();
            binder.RegisterType<IProcessUtil, ProcessUtil>();
            binder.RegisterType<PrireNor.BL.Archiving.IDataLogFacade, PrireNor.BL.Archiving.DataLogFacade>();
            binder.RegisterFactory<PrireNor.BL.Entity.IActionExecutorFactory, PrireNor.BL.Entity.ActionExecutorFactory>();
            binder.RegisterType<PrireNor.BL.EntityTemplates.ITemplates, PrireNor.BL.EntityTemplates.Templates>();
        }
    }
}
