/*
 * Turns a relational application row into an Application catalog object. BuildCatalogObject casts
 * its input, rejects a row whose display name is null, and then copies the row's fields into a new
 * Application. The caller must pass an ApplicationRelational; any other IMigratorObject makes the
 * cast throw InvalidCastException.
 */
using System;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Migrator.ApplicationsAndCategories.RelationalObjects;
using Prirenor.DA;
using Prirenor.Metadata.ProcessEngine.Applications;

namespace Prirenor.Metadata.Adapter.Migrator.ApplicationsAndCategories.Mappers
{
    internal class ApplicationMapper : IMapper
    {
        #region IMapper
        public MetadataObjectAdapter BuildCatalogObject( IMigratorObject relationalObject, CConfiguration configuration )
        {
            var applicationRelational = (ApplicationRelational)relationalObject;
            CheckDisplayName( applicationRelational );
            return GetApplicationObject( applicationRelational );
        }
        #endregion

        #region Private-methods
        private void CheckDisplayName(ApplicationRelational applicationRelational)
        {
            // Only null is rejected. An empty or whitespace display name passes through to the
            // Application unchanged.
            if ( applicationRelational.AppDisplayName == null )
                throw new ArgumentException( "Application " + applicationRelational.AppName + " has missing Display Name.", "applicationRelational.AppName" );
        }

        private Application GetApplicationObject(ApplicationRelational applicationRelational)
        {
            // DeployOnParent is always false here. IsSystem and Deleted from the row are not
            // carried over, and AppName becomes the CatalogName.
            var application = new Application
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
        #endregion

    }
}
