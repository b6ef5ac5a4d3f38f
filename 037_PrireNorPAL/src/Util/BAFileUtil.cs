using System.IO;
using Prirenor.UtilCommon.FileUtil;

namespace PrireNor.PAL.Util
{
    /// <summary>
    /// Utilities for creating, deleting a reading and deleting files.
    /// </summary>
    public class BAFileUtil
    {
        /// <summary>
        /// create a file with the given path and content
        /// </summary>
        /// <param name="filePath">file path not include the base folder</param>
        /// <param name="content">file content</param>
        /// <exception cref="FileNotFoundException"></exception>
        /// <exception cref="IOException"></exception>
        public static void create(string filePath, string content)
        {
            // Overwrites any existing file and uses StreamWriter's default UTF-8 encoding; the
            // path is used as given.
            using (var fs = new StreamWriter(filePath, false))
            {
                fs.Write(content);
            }
        }

        /// <summary>
        /// Checks whether the specified path exists
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool ExistsFile(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// delete a file with the specified path
        /// </summary>
        /// <param name="filePath">file path not include the base folder</param>
        /// <returns></returns>
        public static bool delete(string filePath)
        {
            // Every failure is reported as false, with the exception discarded.
            try
            {
                FileManager.Delete(filePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks whether the specified directory exists
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool ExistsDirectory(string path)
        {
            return DirectoryManager.Exists(path);
        }

        /// <summary>
        /// delete a file with the given base folder path and file path
        /// </summary>
        /// <param name="path">base folder</param>
        /// <param name="filePath">file path</param>
        /// <returns>bool</returns>
        public static bool delete(string path, string filePath)
        {
            try
            {
                // The two parts are joined without a separator, so path must already end with one.
                FileManager.Delete(path + filePath);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// create a directory with the give path
        /// </summary>
        /// <param name="path">directory path</param>
        /// <returns>bool</returns>
        public static bool createDirectory(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns bare file names with no directory, and no subdirectories; a missing directory
        /// throws.
        /// </summary>
        public static string[] getDirectoryFileNames(string path)
        {
            string[] paths = Directory.GetFiles(path);
            for (int i = 0; i < paths.Length; i++)
            {
                paths[i] = Path.GetFileName(paths[i]);
            }
            return paths;
        }
    }
}
