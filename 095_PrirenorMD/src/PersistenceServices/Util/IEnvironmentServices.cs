namespace Prirenor.MD.PersistenceServices.Util
{
    /// <summary>
    /// Reads environment kind and build values from the environment info file.
    /// </summary>
    public interface IEnvironmentServices
    {
        /// <summary>
        /// IS the environment a development environment
        /// </summary>
        bool IsDevelopmentEnvironment();

        /// <summary>
        /// is it a production environment
        /// </summary>
        bool IsProductionEnvironment();

        /// <summary>
        /// gets a value in the PRIRENOR_INFO file
        /// </summary>
        string GetPrirenorInfoValue(string key);

        /// <summary>
        /// Gets the target db build using the PRIRENOR
        /// </summary>
        int GetDbBuildValue();
    }
}
