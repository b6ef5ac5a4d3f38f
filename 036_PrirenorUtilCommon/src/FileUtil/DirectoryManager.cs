namespace Prirenor.UtilCommon.FileUtil
{
    using System.IO;

    /// <summary>
    /// Thin wrappers over System.IO so that code creates, checks and deletes folders through one place.
    /// </summary>
    public static class DirectoryManager
    {
        public static void Create(string path)
        {
            Directory.CreateDirectory(path);
        }
        public static void Delete(string path, bool recursive)
        {
            Directory.Delete(path, recursive);
        }
        public static bool Exists(string path)
        {
            return Directory.Exists(path);
        }
        /// <summary>
        /// Full path of the folder that holds the given path; throws for a root, which has none.
        /// </summary>
        public static string GetParent(string path)
        {
            return Directory.GetParent(path).FullName;
        }
    }
}
