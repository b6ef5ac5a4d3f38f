/*
 * Runs the portal's start against fakes of the settings loader, the integrity and host validators,
 * the maintenance window manager and the catalog services. The fake validators append their names
 * to _checks, so a test can see how far start got and in what order. The version validator throws
 * _versionFailure when a test sets it. Dispose clears the static maintenance-window flag that
 * start sets, before the base cleanup runs.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog.Interfaces;
using Prirenor.Settings;
using PrireNor.Configuration.Web.Settings;
using PrireNor.Defs;
using PrireNor.Defs.Validations.Host;
using PrireNor.Defs.Validations.Integrity;
using PrireNor.EntityManager.MaintenanceWindow;
using PrireNor.Util.MaintenanceWindow;
using Xunit;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// The work portal's start up to its database: it builds the container, takes the remote settings,
    /// checks the database build version and the pipeline, and disables the login while no package is imported.
    /// </summary>
    [Collection("ServiceLocator")]
    public class GlobalAsaxStartTests : GlobalAsaxSite
    {
        /// <summary>
        /// The validators this class fakes add their names here in the order start calls them.
        /// </summary>
        private readonly List<string> _checks = new List<string>();
        /// <summary>
        /// Null lets the version check pass. A test sets it before start to make that check throw
        /// this very instance.
        /// </summary>
        private Exception _versionFailure;

        public GlobalAsaxStartTests()
        {
            Injector.RegisterInstance<ISettingLoadService>(new Fake<ISettingLoadService>()
                .On("LoadRemoteSettings", a => new Dictionary<string, string> { { "EngineRunningInCloud", "true" } }).Object);
            Injector.RegisterInstance<IIntegrityServiceValidator>(new Fake<IIntegrityServiceValidator>()
                .On("ValidateDBBuildVersion", a => { _checks.Add("ValidateDBBuildVersion"); if (_versionFailure != null) throw _versionFailure; return null; }).Object);
            Injector.RegisterInstance<IHostServiceValidator>(new Fake<IHostServiceValidator>()
                .On("ValidateIntegratedPipeline", a => { _checks.Add("ValidateIntegratedPipeline"); return null; }).Object);
            Injector.RegisterInstance<IMaintenanceWindowManager>(new Fake<IMaintenanceWindowManager>()
                .On("MustDisableLoginWithoutImportedPackage", a => true).Object);
            Injector.RegisterInstance<ICatalogQLSettingsManager>(new Fake<ICatalogQLSettingsManager>()
                .On("SetEngineOnPremiseCatalog3Settings", a => null).Object);
            Injector.RegisterInstance<ICatalogQLClientServices>(new Fake<ICatalogQLClientServices>()
                .On("ValidateIndexesAndTags", a => null).Object);
        }

        [Fact]
        public void StartTakesTheRemoteSettingsChecksTheDatabaseAndDisablesTheLoginWithoutAnImportedPackage()
        {
            var app = App("Default.aspx");

            // Waited for, as Application_Start does: Catalog 3 is enabled on a task of its own.
            app.Start().Wait();

            // The remote setting "EngineRunningInCloud" must be readable through CSettingsFactory
            // once start has finished.
            Assert.True(CSettingsFactory.GetBoolean("EngineRunningInCloud", false));
            // The database version is checked before the pipeline.
            Assert.Equal(new[] { "ValidateDBBuildVersion", "ValidateIntegratedPipeline" }, _checks);
            // Because MustDisableLoginWithoutImportedPackage answers true, start forces the
            // maintenance window on.
            Assert.True(PollFunctionVerifyMaintenanceWindow.NeedForceMaintenanceWindow);
        }

        [Fact]
        public void StartStopsAtADatabaseOfAnotherBuild()
        {
            _versionFailure = new CDatabaseVersionException();
            var app = App("Default.aspx");

            // Start is not awaited here. Assert.Same shows that the version failure is thrown by
            // the call itself, not wrapped in a task or an AggregateException.
            Assert.Same(_versionFailure, Record.Exception(() => { app.Start(); }));
            // The pipeline check never runs once the version check fails.
            Assert.Equal(new[] { "ValidateDBBuildVersion" }, _checks);
        }

        public override void Dispose()
        {
            // The flag is static and start sets it, so it is cleared before the base cleanup runs,
            // for the next test.
            PollFunctionVerifyMaintenanceWindow.NeedForceMaintenanceWindow = false;
            base.Dispose();
        }
    }
}
