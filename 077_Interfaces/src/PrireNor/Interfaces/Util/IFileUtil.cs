using Prirenor.Injection.ServiceLocator;
using System.IO;

namespace Prirenor.Interfaces.Util
{
    /// <summary>
    /// Name:    FileUtil
    /// Date:    19/10/2007
    /// Description: This class wraps some IO functions, and makes some methods platform independants
    /// </summary>
    public interface IFileUtil
    {
        /// <summary>
        /// Sets complete controll to all users of the specified path
        /// </summary>
        /// <param name="path">The path to set the rights</param>
        void SetFullControlPathRights(string path);

        /// <summary>
        /// File.GetDirectoryName
        /// </summary>
        string GetDirectoryName();

        /// <summary>
        /// File.WriteAllText
        /// </summary>
        void WriteAllText(string path, string text);

        /// <summary>
        /// Path.Combine
        /// </summary>
        string Combine(params string[] paths);

        /// <summary>
        /// File.Exists
        /// </summary>
        bool Exists(string path);

        /// <summary>
        /// File.ReadAllText
        /// </summary>
        string ReadAllText(string path);

        /// <summary>
        /// Directory.CreateDirectory
        /// </summary>
        DirectoryInfo CreateDirectory(string path);

        /// <summary>
        /// Convert.FromBase64String
        /// </summary>
        byte[] FromBase64String(string s);
    }
}
