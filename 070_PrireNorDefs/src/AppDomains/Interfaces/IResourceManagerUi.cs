namespace PrireNor.Defs.AppDomains.Interfaces {
    /// <summary>
    /// Handle persistent connection to resource web services
    /// </summary>
    public interface IResourceManagerUi {

        /// <summary>
        /// Finds the key specified in the current culture resource file or using the global resource handler
        /// </summary>
        /// <param name="key">Key value</param>
        string GetString(string key);
    }
}
