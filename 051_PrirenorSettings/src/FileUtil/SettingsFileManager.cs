/*
 * Thin static wrappers over System.IO file and path calls, for reading and writing settings files.
 * Write hands back a stream that starts empty, whether or not the file already existed.
 */
namespace Prirenor.Settings.FileUtil
{
    using System.IO;
    using System.Text;
    internal static class SettingsFileManager
    {
        public static FileStream Create(string path)
        {
            return File.Create(path);
        }
        public static void Delete(string path)
        {
            File.Delete(path);
        }
        public static bool Exists(string path)
        {
            return File.Exists(path);
        }
        public static FileStream FileModeManager(string path, FileMode fm)
        {
            return new FileStream(path, fm);
        }
        public static FileStream OpenRead(string path)
        {
            return File.OpenRead(path);
        }
        public static string PathCombine(string path1, string path2)
        {
            return Path.Combine(path1, path2);
        }
        public static byte[] ReadAllBytes(string path)
        {
            return File.ReadAllBytes(path);
        }
        public static string ReadAllText(string path, Encoding encodig)
        {
            return File.ReadAllText(path, encodig);
        }
        public static FileStream Write(string path)
        {
            // FileMode.Truncate throws if the file is missing, so it is used only when the file
            // exists; for example, an existing 100-byte file opens at length 0, while a missing
            // path is created by OpenOrCreate.
            if (Exists(path))
                return SettingsFileManager.FileModeManager(path, FileMode.Truncate);
            else
                return SettingsFileManager.FileModeManager(path, FileMode.OpenOrCreate);
        }
        public static void WriteAllBytes(string paht, byte[] bytes)
        {
            File.WriteAllBytes(paht, bytes);
        }
        public static BinaryWriter WriteBinary(BinaryWriter _bw, byte[] aBuffer)
        {
            _bw.Write(aBuffer);
            // The writer, and with it its underlying stream, is closed here, so the returned
            // writer cannot be written to again.
            _bw.Close();

            return _bw;
        }
    }
}
