namespace Prirenor.UtilCommon.FileUtil
{
    using System.IO;
    using System.Text;

    /// <summary>
    /// Thin wrappers over System.IO so that code deletes, checks and reads files through one place.
    /// </summary>
    public static class FileManager
    {
        public static void Delete(string path)
        {
            File.Delete(path);
        }
        public static bool Exists(string path)
        {
            return File.Exists(path);
        }
        public static string PathCombine(string path1, string path2)
        {
            return Path.Combine(path1, path2);
        }
        public static string ReadAllText(string path, Encoding encoding)
        {
            return File.ReadAllText(path, encoding);
        }
    }
}
