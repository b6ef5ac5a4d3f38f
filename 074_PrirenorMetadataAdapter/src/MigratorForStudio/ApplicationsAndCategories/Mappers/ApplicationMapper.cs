/*
 * Turns a relational application row into a catalog Application object. BuildCatalogObject casts
 * the row and rejects it when the display name is null. It then copies name, display name, id,
 * description, state and entity GUID into a new Application with DeployOnParent false.
 */
using Prirenor.DA;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.RelationalObjects;
using System;

namespace Prirenor.Metadata.Adapter.MigratorForStudio.ApplicationsAndCategories.Mappers
{
    internal class ApplicationMapper : IMapper
    {
        public Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter BuildCatalogObject(IRelationalObject relationalObject, CConfiguration configuration)
        {
            // The cast throws InvalidCastException when the row is not an ApplicationRelational;
            // the configuration argument is not used.
            ApplicationRelational applicationRelational = (ApplicationRelational)relationalObject;
            CheckDisplayName(applicationRelational);
            return GetApplicationObject(applicationRelational);
        }

        private void CheckDisplayName(Interfaces.RelationalObjects.ApplicationRelational applicationRelational)
        {
            // Only null is rejected, so an empty display name passes through.
            if (applicationRelational.AppDisplayName == null)
            {
                // The message names the application by AppName so the failing row can be found.
                throw new ArgumentException(string.Format("Application {0} has missing Display Name.", applicationRelational.AppName), "applicationRelational.AppName");
            }
        }

        private Prirenor.Metadata.ProcessEngine.Applications.Application GetApplicationObject(ApplicationRelational applicationRelational)
        {
            Metadata.ProcessEngine.Applications.Application application =
                new Metadata.ProcessEngine.Applications.Application
                {
                    CatalogName = applicationRelational.AppName,
                    DisplayName = applicationRelational.AppDisplayName,
                    Id = applicationRelational.GuidApplication,
                    Description = applicationRelational.AppDescription,
                    MetadataState = applicationRelational.DplyApplication,
                    Entity = applicationRelational.GuidEntity,
                    DeployOnParent = false
                };

            return application;
        }
    }
}
