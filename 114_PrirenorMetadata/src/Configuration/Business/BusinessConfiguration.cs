using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Configuration.Business
{
    /// <summary>
    /// The business options of the configuration.
    /// </summary>
    public class BusinessConfiguration : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.BusinessConfiguration; }
        }

        /// <summary>
        /// The notifications (abort, alarms, ...) configured by name.
        /// </summary>
        public List<Notification> Notifications { get; set; } = new List<Notification>();

        /// <summary>
        /// The form users fill in for their preferences; null when none is configured.
        /// </summary>
        public Guid? UserPreferencesForm { get; set; }

        /// <summary>
        /// The culture every user works in; blank when each user keeps his own.
        /// </summary>
        public string GlobalCulture { get; set; }

        /// <summary>
        /// The code of the language resources fall back to.
        /// </summary>
        public string DefaultLanguage { get; set; }

        /// <summary>Whether the inbox groups work items by case number (100 AuthenticationService, the user's client settings).</summary>
        public bool GroupByCaseNumber { get; set; }

        /// <summary>Whether work items assigned to everyone open read-only until one user takes them (017 TakeOwnershipManager).</summary>
        public bool EnableReadOnlyModeForAssignationTypeEveryone { get; set; }

        /// <summary>Whether the release button stays enabled in that read-only mode (017 TakeOwnershipManager).</summary>
        public bool AlwaysEnableReleaseButtonOnReadOnlyMode { get; set; }
    }
}
