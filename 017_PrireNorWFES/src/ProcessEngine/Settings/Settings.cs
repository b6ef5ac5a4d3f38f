/*
 * Reads engine settings from CSettingsFactory and the injected environment service, and converts
 * each value to its type. A missing value falls back: 0 for the test assignation user, Guid.Empty
 * for the default group, and true as the EnableEmail fallback.
 */
using System;
using Prirenor.DA;
using Prirenor.DataServices;
using Prirenor.Injection.Attributes;
using Prirenor.Settings;

namespace PrireNor.WFES.ProcessEngine.Settings
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class Settings : ISettings
    {
        private readonly Defs.BAEnvironment.IBusinessEnvironmentService _businessEnvironmentService;

        public Settings(Defs.BAEnvironment.IBusinessEnvironmentService businessEnvironmentService)
        {
            this._businessEnvironmentService = businessEnvironmentService;
        }

        public int GetTestAssignationUserId()
        {
            // An absent key returns 0. A present non-numeric value makes Convert.ToInt32 throw
            // FormatException.
            if (CSettingsFactory.Settings["TestAssignationUserId"] == null)
            {
                return 0;
            }
            return Convert.ToInt32(CSettingsFactory.Settings["TestAssignationUserId"]);
        }

        public Guid GetGuidDefaultAssignationUserGroup()
        {
            // TryParse leaves Guid.Empty for a null or malformed setting, so callers get
            // Guid.Empty rather than an exception.
            Guid organizationSyncNet;
            Guid.TryParse(CSettingsFactory.Settings["DefaultAssignationUserGroup"], out organizationSyncNet);
            return organizationSyncNet;
        }

        public Defs.EnvironmentType GetCurrentEnvironmentType()
        {
            return this._businessEnvironmentService.GetCurrentEnvironment().EnvType;
        }

        public IDataProvider GetDataProvider()
        {
            // Creates a new data provider from the default configuration on each call.
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
        }

        public bool HasEnableMail()
        {
            return CSettingsFactory.GetBoolean("EnableEmail", true);
        }
    }
}
