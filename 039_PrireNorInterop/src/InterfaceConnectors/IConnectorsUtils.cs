using Prirenor.Metadata.Connectors;

namespace PrireNor.Interop.InterfaceConnectors
{
    /// <summary>
    /// Interface IConnectorsUtils
    /// </summary>
    public interface IConnectorsUtils
    {
        /// <summary>
        /// Gets the connector package path.
        /// </summary>
        /// <param name="connectorFolderName">Name of the connector folder name.</param>
        /// <param name="version">The version.</param>
        /// <returns></returns>
        string GetConnectorPackagePath(string connectorFolderName, string version);

        /// <summary>
        /// Gets the current name of the environment type.
        /// </summary>
        /// <returns></returns>
        string GetCurrentEnvironmentTypeName();

        /// <summary>
        /// Gets the name of the project.
        /// </summary>
        /// <returns></returns>
        string GetProjectName();

        /// <summary>
        /// Determines whether [exist connector on file system] [the specified connector folder name].
        /// </summary>
        /// <param name="connectorFolderName">Name of the connector folder name.</param>
        /// <param name="version">The version.</param>
        /// <returns>
        ///   <c>true</c> if [exist connector on file system] [the specified connector folder name]; otherwise, <c>false</c>.
        /// </returns>
        bool ExistConnectorOnFileSystem(string connectorFolderName, string version);

        /// <summary>
        /// Unpackages the connector.
        /// </summary>
        /// <param name="connectorFolderName">Name of the connector folder name.</param>
        /// <param name="version">The version.</param>
        /// <param name="package">The package.</param>
        void UnpackageConnector(string connectorFolderName, string version, ConnectorPackage package);

        /// <summary>
        /// Determines whether [should replace package] [the specified connector folder name].
        /// </summary>
        /// <param name="connectorFolderName">Name of the connector folder name.</param>
        /// <param name="version">The version.</param>
        /// <param name="completeVersion">The complete version.</param>
        /// <returns>
        ///   <c>true</c> if [should replace package] [the specified connector folder name]; otherwise, <c>false</c>.
        /// </returns>
        bool ShouldReplacePackage(string connectorFolderName, string version, string completeVersion);

        /// <summary>
        /// Determines whether [should trace connectors].
        /// Temporal method to determine wheter bootstrap engine errors wil be traced or not.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [should trace connectors]; otherwise, <c>false</c>.
        /// </returns>
        bool ShouldTraceConnectors();

        /// <summary>
        /// Gets the connector template file content.
        /// </summary>
        /// <param name="connectorFolderName">Folder name of the connector.</param>
        /// <param name="templateName">Name of the template.</param>
        /// <returns>File content</returns>
        string GetConnectorTemplateFileContent(string connectorFolderName, string templateName);
    }
}
