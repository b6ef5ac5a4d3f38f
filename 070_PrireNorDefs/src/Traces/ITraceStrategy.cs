namespace PrireNor.Defs.Traces
{

    /// <summary>
    /// Writes traces either from typed properties, which decide the file name, or straight to a
    /// named file.
    /// </summary>
    public interface ITraceStrategy<in T>
    {
        /// <summary>
        /// Writes trace in memory.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <param name="data">The data.</param>
        void Trace(T properties, string data);

        /// <summary>
        /// Writes a trace in specified file.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="data">The data.</param>
        void Trace(string fileName, string data);

        /// <summary>
        /// Writes a trace in specified file.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="fileName">The file name.</param>
        /// <param name="data">The data.</param>
        void Trace(string path, string fileName, string data);


        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <returns></returns>
        string GetFileName(T properties);

        /// <summary>
        /// Gets the name prefix.
        /// </summary>
        /// <returns></returns>
        string GetNamePrefix();

        /// <summary>
        /// Gets the name suffix.
        /// </summary>
        /// <returns></returns>
        string GetNameSuffix(string separator = "_");
    }
}
