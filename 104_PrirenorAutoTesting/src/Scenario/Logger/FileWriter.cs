using System;
using System.IO;
using System.Text;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.Scenario.Logger
{
    /// <summary>
    /// handles file system
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class FileWriter : IFileWriter
    {
        #region fields

        /// <summary>
        /// The path provider
        /// </summary>
        private readonly IPathProvider _pathProvider;

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FileWriter"/> class.
        /// </summary>
        /// <param name="pathProvider">The path provider.</param>
        internal FileWriter(IPathProvider pathProvider)
        {
            _pathProvider = pathProvider;
        }

        #endregion

        #region IFileWriter

        /// <summary>
        /// Writes the file.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="message">The message.</param>
        public void WriteFile(string target, string fileName, string message)
        {
            // Failures are reported to the console instead of thrown, so a logging problem never
            // stops a test run.
            try
            {
                var basePath = GetLogPath(target);
                var finalPath = Path.Combine(basePath, fileName);

                // Ensure only singleton writes to file system at a time
                lock (this)
                using (var writer = new StreamWriter(finalPath, true, Encoding.UTF8))
                {
                    writer.WriteLine(message);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(Resources.Strings.file_writer_could_not_log, ex.Message, message);
            }
        }

        /// <summary>
        /// Exists file.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>true if exists the file. otherwise false.</returns>
        public bool ExistsFile(string target, string fileName)
        {
            var basePath = GetLogPath(target);
            var finalPath = Path.Combine(basePath, fileName);
            return File.Exists(finalPath);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Gets the log path.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>the path if exists. otherwise the current directory.</returns>
        private string GetLogPath(string target)
        {
            // An unknown target falls back to the working directory, which can change during the
            // process.
            if (!_pathProvider.ContainsKey(target))
                return Environment.CurrentDirectory;
            var path = _pathProvider[target];

            return path;
        }

        #endregion
    }
}
