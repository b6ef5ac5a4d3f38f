using System;
using System.IO;

namespace Vision.Util
{
    /// <summary>
    /// File helpers of the Vision libraries.
    /// </summary>
    public static class CFile
    {
        /// <summary>
        /// Folder the application started from, without the trailing separator (for a web
        /// application, its root folder).
        /// </summary>
        public static string ApplicationStartupPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); }
        }
    }
}
