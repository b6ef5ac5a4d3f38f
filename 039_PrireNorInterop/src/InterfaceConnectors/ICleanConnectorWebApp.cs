using PrireNor.Interop.InterfaceConnectors.Model;
using System.Collections.Generic;

namespace PrireNor.Interop.InterfaceConnectors
{
    /// <summary>
    /// Interface ICleanConnectorWebApp
    /// </summary>
    public interface ICleanConnectorWebApp
    {
        /// <summary>
        /// To support backguard compatibility with bootstrapper version 1.x also used in the back office.
        /// Is subscribe at the end of the execution of the back office. This event validates if the cache file
        /// exceeds the 20 mb, if so, delete the old unused versions
        /// </summary>
        void RegisterCleanEvent();

        /// <summary>
        /// To support backguard compatibility with bootstrapper version 1.x also used in the back office.
        /// Removes all the cached files.
        /// </summary>
        /// <returns>ConnectorResponse instance</returns>
        ConnectorResponse RemoveAll();

        /// <summary>
        /// To support backguard compatibility with bootstrapper version 1.x also used in the back office.
        /// Removes all the versions of the connectors from a project
        /// </summary>
        /// <param name="project">Project name</param>
        /// <returns>ConnectorResponse instance</returns>
        ConnectorResponse Remove(string project);

        /// <summary>
        /// To support backguard compatibility with bootstrapper version 1.x also used in the back office.
        /// Removes all the versions of a connectors from a project.
        /// </summary>
        /// <param name="project">Project name</param>
        /// <param name="connector">Connector name</param>
        /// <returns>ConnectorResponse instance</returns>
        ConnectorResponse Remove(string project, string connector);

        /// <summary>
        /// To support backguard compatibility with bootstrapper version 1.x also used in the back office.
        /// Removes a connector with a specific version.
        /// </summary>
        /// <param name="project">Project name</param>
        /// <param name="connector">Connector name</param>
        /// <param name="version">Version wanted to be deleted</param>
        /// <returns>ConnectorResponse instance</returns>
        ConnectorResponse Remove(string project, string connector, string version);

        /// <summary>
        /// To support backguard compatibility with bootstrapper version 1.x also used in the back office.
        /// </summary>
        /// <param name="parameters">additional params for the delete service</param>
        /// <returns>ConnectorResponse instance</returns>
        ConnectorResponse CallDeleteService(Dictionary<string, string> parameters);

        /// <summary>
        /// To support backguard compatibility with bootstrapper version 1.x also used in the back office.
        /// </summary>
        /// <param name="url">Url of the delete service</param>
        /// <returns>ConnectorResponse instance</returns>
        ConnectorResponse CallDeleteService(string url);
    }
}
