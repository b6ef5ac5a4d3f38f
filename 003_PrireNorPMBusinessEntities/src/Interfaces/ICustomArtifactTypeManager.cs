using System;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    /// <summary>
    /// Represents a custom artifact type manager.
    /// </summary>
    public interface ICustomArtifactTypeManager : IDisposable
    {
        /// <summary>
        /// Gets the custom artifact types.
        /// </summary>
        CustomArtifactTypeCollection CustomArtifactTypes { get; }

        /// <summary>
        /// Loads the custom artifacts into the current XPDL engine.
        /// </summary>
        void LoadCustomArtifactTypes();

        /// <summary>
        /// Import a custom artifact types collection.
        /// </summary>
        /// <param name="collectionToImport">Collection to import.</param>
        /// <param name="overrideExisting">Override existing type.</param>
        void Import(CustomArtifactTypeCollection collectionToImport, bool overrideExisting);
        
        /// <summary>
        /// Load custom artifact types from a file.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <returns>Loaded custom artifact types.</returns>
        CustomArtifactTypeCollection LoadCustomArtifactTypesFromFile(string filePath);

        /// <summary>
        /// Save current custom artifact types to a file.
        /// </summary>
        void SaveCustomArtifactTypes();

        /// <summary>
        /// Save custom artifact types to a file.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <param name="customArtifactTypes">Custom artifacts types.</param>
        void SaveCustomArtifactTypesToFile(string fileName, CustomArtifactTypeCollection customArtifactTypes);
    }
}
